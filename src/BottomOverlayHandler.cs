/*
 * Positions a bottom UI bar and opens the menu popup from it. Entering the overlay places the bar
 * and subscribes to wallet changes, which re-place the bar until leaving removes the handler.
 * Enter and leave must be paired, or the handler is added twice and runs twice per change.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Scenes;
using PriveLio.Diagnostics;

public class BottomOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public GameObject bottomUI;




    public void DoDataExchange()
    {

    }

    public void OnEnterUIOveray(object param)
    {
        Wallet.itemChangedCallback += OnChangedItem;

        SetBottomUI();
    }

    public void OnLeaveUIOveray()
    {
        Wallet.itemChangedCallback -= OnChangedItem;

    }

    void Awake()
    {
        bottomUI.transform.localScale = Vector3.one * Coordinate.ratio;
    }

    private void SetBottomUI()
    {
        // When IsRich is true the bar sits at a fixed height of 0.5. Otherwise its y is the banner
        // height in pixels, converted to a world length through the main camera.
        if (Store.UncleBill.IsRich)
        {
            bottomUI.transform.localPosition = new Vector3(0, 0.50f, -5f);
        }
        else
        {
            int height  = AdManagerV3.GetBannerHeightInPixel();
            float realY = BMTool.ConvertPixelToWorldLength(Camera.main, height);
            bottomUI.transform.localPosition = new Vector3(0, realY, -5f);
        }
    }

    private void OnChangedItem(InventoryItem item, int count)
    {
        SetBottomUI();
    }

    private void OnClickMenu(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);
        // In the play scene the tap is ignored once the game is over. When the menu closes, play
        // resumes only if the state is still PAUSE, so a state set while the menu was open is
        // kept.
        if ( Scene.CurrentScene().name == "PlayScene" )
        {
            if ( GameUtils.GM.State == GAMESTATE.OVER ) 
                return ;
            GameUtils.GM.State = GAMESTATE.PAUSE;
            Scene.ShowPopup("MenuPopup", null, (close) => {
                if ( GameUtils.GM.State == GAMESTATE.PAUSE ) 
                    GameUtils.GM.State = GAMESTATE.PLAY ;
            }) ;
        }
        else
        {
            Scene.ShowPopup("MenuPopup");
        }
    }
}
