/*
 * Scales form to full size when Coordinate.ratio exceeds 0.85, otherwise to 0.85.
 */
using PriveLio.Diagnostics;

using UnityEngine;

public class StretcherForm : MonoBehaviour 
{
    //꼭 prefab 에서 세팅해줄것 
    public GameObject form;

	void Awake() 
    {
        float ratio = Coordinate.ratio > 0.85f ? 1.0f : 0.85f;
		form.transform.localScale =  Vector3.one * ratio;	
	}
}
