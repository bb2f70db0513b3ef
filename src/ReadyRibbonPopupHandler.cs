/*
 * Shows a level's mission ribbon briefly. Entry requires a Data.Level, then the start sound plays
 * at 0.7 s and the popup closes itself at 1.0 s via Invoke.
 */
using PriveLio.Diagnostics;
using UnityEngine;

public class ReadyRibbonPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public Mission mission;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		Debugger.Assert(param is Data.Level, "RibbonPopupHandler.OnEnterPopup : Param is wrong.");

		Data.Level level = (Data.Level)param;
		mission.UpdateMission(level, 1.2f, false);

		BMSoundHelper.Play("common_popupIn");
	}

	public void OnDidEnterPopup()
	{
		Invoke("PlaySound", 0.7f);
		Invoke("ClosePopup", 1.0f);
	}

	private void PlaySound()
	{
		BMSoundHelper.Play("play_start");
	}

	private void ClosePopup()
	{
		Scene.ClosePopup("ReadyRibbonPopup");
	}

	public void OnLeavePopup()
	{
	}
}
