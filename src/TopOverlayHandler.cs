/*
 * Shows a top bar with the coin count and a package or package/level label, and handles the back
 * and coin taps. The label is set once on entry from the parameter. The coin count is drawn at
 * once, then animated on each wallet change until leaving unsubscribes.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Scenes;
using PriveLio.Diagnostics;

public class TopOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
    [SerializeField]
    private Camera              cam;
    [SerializeField]
    private GameObject         curtain;

	public	GameObject			topUI;
    public  tk2dTextMesh        coinCount;
    public  tk2dTextMesh        starCount;


    public void DoDataExchange()
    {

    }

    public void OnEnterUIOveray(object param)
    {
        Debugger.Assert(param != null, "TopOverlayHandler param is null");

        // The parameter must be an object array whose first element is a boxed int package.
        // Outside the package scene a second boxed int level is also required; for example, {3,
        // 12} shows "3/12".
        object[] paramList = (object[])param;
        int targetPackage = (int)paramList[0];

        if ( Scene.CurrentScene().name == "PackageScene" )
        {
            starCount.text = targetPackage.ToString();
            starCount.Commit();
        }
        else
        {

            int targetLevel   = (int)paramList[1];
            starCount.text    = string.Format("{0}/{1}", targetPackage, targetLevel);
            starCount.Commit();
        }

        UpdateCoinCountInfo();



        Wallet.itemChangedCallback += OnChangedItem;
        
    }

    public void OnLeaveUIOveray()
    {
        Wallet.itemChangedCallback -= OnChangedItem;
    }



    void Awake()
    {
        // Scales the bar uniformly by Coordinate.ratio once, when the object wakes.
        topUI.transform.localScale = Vector3.one * Coordinate.ratio;
    }

    private void OnChangedItem(InventoryItem item, int count)
    {
        SetCurrentCoin();
    }

    private void UpdateCoinCountInfo()
    {
        int count = Wallet.GetItemCount("coin");
        coinCount.text = string.Format("{0:#,###0}", count);
    }

    private void SetCurrentCoin ()
    {
        int count = Wallet.GetItemCount("coin");
        tk2dTextMeshEx.IncreaseNumberWithAnimation(coinCount, count, 0.5f);
    }

    private void OnClickBack(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);

        // From the package scene, back goes to the main scene; from any other scene it goes to the
        // package scene.
        if ( Scene.CurrentScene().name == "PackageScene" ) 
        {
            Scene.ChangeTo("MainScene");
        }
        else
        {
            Scene.ChangeTo("PackageScene", false);
        }
    }

    private void OnClickCoin(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);
        // Opens the store popup, whose purchases change the wallet and so animate this bar's coin
        // count through OnChangedItem.
        Scene.ShowPopup("StorePopup");
    }
}
