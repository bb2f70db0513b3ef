/*
 * Shows one of two tutorial pages, chosen by an int passed on entry, and closes on the close
 * button or escape.
 */
using PriveLio;
using UnityEngine;

public class HowToPlayPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private tk2dCamera cam;

    [SerializeField]
    private GameObject curtain;
    
    public GameObject tutorial1;
    
    public GameObject tutorial2;

	int tutorialLevel;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
    	// The parameter must be a boxed int; anything else throws at this cast.
    	tutorialLevel = (int) param;
    	SetTutorial(tutorialLevel);
    }

    public void OnDidEnterPopup()
    {
    	
    }

    public void OnLeavePopup()
    {
    }
    
    void SetTutorial(int tutorialLevel)
    {
    	// Only 1 selects the first page; every other value, including 0, shows the second.
    	if ( tutorialLevel == 1 )
    	{
    		tutorial1.SetActive(true);
    		tutorial2.SetActive(false);
    	}
    	else 
    	{
    		tutorial1.SetActive(false);
    		tutorial2.SetActive(true);	
    	}
    }

	/////////////////////////////////////////////////////
    // * callback - menu
    void OnClickClose()
    {
		BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("HowToPlayPopup");
    }
    
    void OnEscape()
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("HowToPlayPopup");
    }
}
