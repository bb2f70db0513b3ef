/*
 * Offers to continue for 25 coins with a 10 second countdown. The closedPopup flag stops a second
 * close path from starting while one is in progress. The coin label is refreshed after spending
 * and after returning from the store.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using UnityEngine;

public class ContinuePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;

	public tk2dTextMesh coinText;
	
	public tk2dTextMesh timerText;
	
	/// <summary>
	/// Set before asking the scene to close, then replaced by the close call's result, so a refused
	/// close lets the buttons work again.
	/// </summary>
	bool closedPopup;
	
	int timer = 10;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
    	timer = 10;
    	timerText.text = timer.ToString();
    	timerText.Commit();
		coinText.text = string.Format("{0:#,###0}", Wallet.GetItemCount("coin"));
		coinText.Commit();
		
		closedPopup = false;
		
		StartCoroutine(CoTimer());
    }

    public void OnLeavePopup()
    {
    }
    
    IEnumerator CoTimer()
    {
    	// Counts down once a second to 0 and only updates the label.
    	while ( timer > 0 )
    	{
    		yield return new WaitForSeconds(1f);

    		timer--;
    		
    		timerText.text = timer.ToString();
    		timerText.Commit();
    	}    	
    }
    
    void SetCurrentCoin()
    {
		int coin = Wallet.GetItemCount("coin");
		// Animates the label to the wallet's current count.
		tk2dTextMeshEx.IncreaseNumberWithAnimation(coinText, coin, 0.5f);
    }

	/////////////////////////////////////////////////////
    // * callback - menu
    void OnEscape()
    {
    	if ( closedPopup )		return;
    	
    	closedPopup = true;
    	
    	BMSoundHelper.Play("common_btn");
    	
    	closedPopup = Scene.ClosePopup("ContinuePopup", false);
    }

	void ClosePopup()
	{
		// Closes with true, meaning the player paid to continue; the escape and close paths pass
		// false.
		closedPopup = Scene.ClosePopup("ContinuePopup", true);
	}

    void OnClickContinue(tk2dUIItem item)
    {
    	if ( closedPopup )		return;
    	
    	BMSoundHelper.Play("common_btn");
    	
    	// With fewer than 25 coins the store opens instead, and the label is refreshed when it
    	// closes. Otherwise 25 coins are spent and saved, input is blocked, and the popup closes
    	// after 1 s so the count-down can be seen.
    	if ( Wallet.GetItemCount("coin") < 25 )
    	{
    		Scene.ShowPopup("StorePopup", null, (param) => {
    			SetCurrentCoin();	
    		});
    	}
    	else
    	{
			Wallet.Use("coin", 25, null);
			Wallet.Save();
			
			SetCurrentCoin();
			
			closedPopup = true;
			Invoke("ClosePopup", 1f);
    	}
    }

    void OnClickClose(tk2dUIItem item)
    {
    	if ( closedPopup )		return;
    	
    	closedPopup = true;
    	
    	BMSoundHelper.Play("common_btn");
    	
    	closedPopup = Scene.ClosePopup("ContinuePopup", false);
    }

    /// <summary>
    /// Unlike the other buttons, this one does not check closedPopup.
    /// </summary>
    void OnClickCoin(tk2dUIItem item)
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ShowPopup("StorePopup", null, (param) => {
    		SetCurrentCoin();	
    	});
    }
}
