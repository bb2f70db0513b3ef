/*
 * Places copies of the item prefabs evenly along the spline, cycling through the items frequency
 * times, and parents them under this object. Clear destroys every child immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineDecorator : MonoBehaviour {

	public BezierSpline spline;

	public int frequency;

	public bool lookForward;

	public Transform[] items;

	public Vector3 offset;

	public void Clear() 
	{
		// Children are gathered first so they aren't destroyed while the transform's child list is
		// being iterated.
		List<GameObject> children = new List<GameObject> ();
		foreach (Transform child in transform) {
			children.Add(child.gameObject);
		}
				
		children.ForEach (child => DestroyImmediate (child));
	}
	
	public void Build () {
		if(frequency <= 0 || items == null || items.Length == 0) {
			return;
		}

		float stepSize = frequency * items.Length;

		// A looped spline divides by the copy count so the last copy doesn't land on the first; an
		// open spline divides by count − 1 to reach both ends. For example, 2 × 3 = 6 copies give
		// a step of 0.2 when open and 1/6 when looped. A single copy gets step 1 and sits at 0.
		if ( spline.Loop || stepSize == 1) {
			stepSize = 1f / stepSize;
		}
		else {
			stepSize = 1f / (stepSize - 1f);
		}

		int placedObjects = 0;
		
		for(int i=0; i<frequency; ++i) {
			for(int j=0; j<items.Length; ++j, ++placedObjects) {

				Transform item = Instantiate(items[j]);

				item.name = items[j].name + "_" + placedObjects.ToString("0");

				Vector3 position = spline.GetPointByDistance(placedObjects * stepSize)  + offset;

				// Set before parenting, so this acts as a world position, and assigning parent
				// keeps the world position.
				item.transform.localPosition = position;

				if(lookForward) {
					item.transform.LookAt(position + spline.GetDirection(placedObjects * stepSize));
				}
			
				item.transform.parent = transform;
			}
		}
	}
}
