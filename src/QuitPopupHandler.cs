/*
 * Confirms quitting. In MainScene the quit button exits through NativeInterface; elsewhere it
 * closes with true, while escape and the close button pass false. Close only sets a flag. Update
 * performs that close once OnDidEnterPopup has run, and each entry clears both flags.
 */
using PriveLio;
using PriveLio.Diagnostics;
using Common.Constants;
using UnityEngine;

public class QuitPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	private bool isClose = false;
	private bool didEnterPopup = false;
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		isClose = false;
		didEnterPopup = false;

        BMSoundHelper.Play("common_popupIn");
	}

	public void OnDidEnterPopup()
	{
		didEnterPopup = true;
	}

	public void OnLeavePopup()
	{
        BMSoundHelper.Play("common_popupOut");
    }

	private void OnEscape()
	{
		BMSoundHelper.Play("common_btn");

		Scene.ClosePopup("QuitPopup", false);
	}

	private void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_btn");

		Scene.ClosePopup("QuitPopup", false);
	}

	private void OnClickQuit()
	{
		BMSoundHelper.Play("common_btn");

		if (Scene.CurrentScene().name.Equals("MainScene"))
		{
			NativeInterface.ApplicationQuit();
		}
		else
		{
			Scene.ClosePopup("QuitPopup", true);
		}
	}

	public void Close()
	{
		isClose = true;
	}

	private void Update()
	{
		if (didEnterPopup && isClose)
		{
			isClose = false;
			Scene.ClosePopup("QuitPopup", false);
		}
	}
}
