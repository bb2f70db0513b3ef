/*
 * Grants a package's completion reward as soon as the popup opens. param must be a Package; its
 * rewardCoin is shown, added to the wallet with source Reward, saved, and the package is marked
 * isGainReward and saved. Closing grants nothing more.
 */
using PriveLio;
using PriveLio.Context;
using PriveLio.Store;
using Common.Constants;
using Data;
using UnityEngine;

public class RewardPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
	
	public tk2dTextMesh coinCount;
		

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
        BMSoundHelper.Play("common_popupIn");

		// * 설정된 보상코인을 획득시킨다.
		Package package = (Package)param;
		int rewardCoin = package.rewardCoin;

		// #,###0 shows 0 as 0 coins and 1200 as 1,200 coins.
		coinCount.text = string.Format("{0:#,###0} coins", rewardCoin);
		coinCount.Commit();

		Wallet.Gain("coin", rewardCoin, "Reward");
		Wallet.Save();

		package.record.isGainReward = true;
		package.SaveContext();
    }

	public void OnLeavePopup()
	{
        BMSoundHelper.Play("common_popupOut");
    }

	private void OnEscape()
	{
		BMSoundHelper.Play("common_btn");

		Scene.ClosePopup("RewardPopup");
	}

	private void OnClickOK(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_getCoin");
		
		Scene.ClosePopup("RewardPopup");
	}
}
