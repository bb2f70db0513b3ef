/*
 * Holds two editable points, p0 and p1, and has no behavior of its own.
 */
using UnityEngine;

public class Line : MonoBehaviour {
	public Vector3 p0 ;
	public Vector3 p1;
}
