/*
 * Turns the glow child off on every enable and disable; SetGlow toggles it in between.
 */
using UnityEngine;

using PriveLio;

public class CarrotBubble : MonoBehaviour
{

	public GameObject glow;

	void OnEnable ()
	{
		SetGlow (false);
	}

	void OnDisable ()
	{
		SetGlow (false);
	}

	public void SetGlow (bool isActive)
	{
		glow.SetActive (isActive);
	}
}
