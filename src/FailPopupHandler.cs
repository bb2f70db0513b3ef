/*
 * Shows the level-failed message. Debby levels get the Debby picture and text, and all other
 * levels get the other picture. The popup closes with ClearPopupHandler.RESULT values, so its
 * caller can treat retry and close the same way as for the clear popup.
 */
using PriveLio;
using UnityEngine;

public class FailPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;

	public GameObject rony;
	
	public GameObject debby;
	
	public tk2dTextMesh text;
    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
    	// Both objects are set each time, so a reused popup never shows both.
    	if ( GameUtils.GM.CurrentLevel.isDefeatDebby )
    	{
    		rony.SetActive(false);
    		debby.SetActive(true);
    		
    		text.text = "You failed to defeat Debby.";
    	}
    	else 
    	{
    		rony.SetActive(true);
    		debby.SetActive(false);
    		
    		text.text = "Out of moves...";
    	}
    }

    public void OnLeavePopup()
    {
    }

	/////////////////////////////////////////////////////
    // * callback - menu
    void OnEscape()
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("FailPopup", ClearPopupHandler.RESULT.CLOSE);
    }
    
    void OnClickRetry(tk2dUIItem item)
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("FailPopup", ClearPopupHandler.RESULT.RETRY);
    }

    void OnClickClose(tk2dUIItem item)
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("FailPopup", ClearPopupHandler.RESULT.CLOSE);
    }
}
