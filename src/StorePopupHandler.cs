/*
 * Runs a store popup that lays out purchasable items, buys them through Store.UncleBill, credits
 * the wallet and restores earlier purchases. Entering draws the coin count at once and subscribes
 * to wallet changes, so later changes animate the count; leaving unsubscribes. Every successful
 * purchase rebuilds the layout, so a non-consumable that is now owned drops out of the list.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;


public class StorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera             cam;
    [SerializeField]
    private GameObject         curtain;
    public tk2dTextMesh         coinCount;

    public tk2dUIScrollableArea scroll ;
    public StoreItem[]          storeItems ;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("common_popupIn", false, 1.0f);

        Invalidate();
        UpdateCoinCountInfo();

        Wallet.itemChangedCallback += OnChangedItem;
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("common_popupOut", false, 1.0f);

        Wallet.itemChangedCallback -= OnChangedItem;
    }

    private void OnChangedItem(InventoryItem item, int count)
    {
        SetCurrentCoin();
    }

    private void UpdateCoinCountInfo()
    {
        int count = Wallet.GetItemCount("coin");
        // "#,###0" groups thousands and keeps a single zero: 12345 shows as "12,345" and 0 as "0".
        coinCount.text = string.Format("{0:#,###0}", count);
    }

    private void SetCurrentCoin ()
    {
        int count = Wallet.GetItemCount("coin");
        // Hands the label and the new count to an animated number update lasting 0.5 seconds,
        // instead of setting the text at once.
        tk2dTextMeshEx.IncreaseNumberWithAnimation(coinCount, count, 0.5f);
    }


    private void OnEscape()
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);
        Scene.ClosePopup("StorePopup");
    }

    //------------------------------------------------------------------------
    // 복구 및 업데이트 코드 시작 
    //
    private void Invalidate()
    {
        int   item_count = 0;
        Vector3 position = new Vector3(0f, -1.22f, 0f);
        for (int i = 0; i < storeItems.Length; ++i) {
            ShopItem shop_item = Context.UncleBill.GetShopItemByID(storeItems[i].iap);

            // Consumables are always shown. A non-consumable is shown only while the wallet holds
            // none of its first reward item.
            if (shop_item.consumable ||
               (!shop_item.consumable && Wallet.GetItemCount(shop_item.rewards[0].itemId) <= 0)) {
                storeItems[i].transform.localPosition = position;
                item_count++;

                // Shown items stack downward from y -1.22 in steps of 2.04, and hidden ones take
                // no slot. For example, three shown items sit at -1.22, -3.26 and -5.30, and the
                // content length becomes 3*2.04+0.3 = 6.42.
                position.y -= 2.04f;
                storeItems[i].gameObject.SetActive(true);

            } else {
                storeItems[i].gameObject.SetActive(false);
            }
        }

        scroll.ContentLength = item_count * 2.04f+0.3f;
    }

    public void OnClickItem(StoreItem item)
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);

        Debugger.Assert(item != null, "StorePopupHandler.OnClickItem : item is null");

        string itemID = item.iap;
        ShopItem shopItem = Context.UncleBill.GetShopItemByID(itemID);
        Debugger.Assert(shopItem != null, "shopitem not found : " + item.transform.parent.name);

        // Input stays locked until the purchase callback runs. On success only the first reward is
        // credited and saved, the list is rebuilt, and Close is invoked by name after one second,
        // so renaming Close stops the popup from closing.
        Scene.Lock(true, "Loading...");
        Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, (success) => {
            Scene.Unlock();
            if (success) {
                Wallet.Gain(shopItem.rewards[0].itemId, shopItem.rewards[0].count, "iap");
                Wallet.Save();

                Invalidate();
                SetCurrentCoin();
                Invoke("Close", 1f);
            }
        });
     }

    private void Close()
    {
        Scene.ClosePopup("StorePopup");
    }



    private void OnClickRestore(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);

        Scene.Lock(true, "Loading...");
        Store.UncleBill.RestoreAllPurchases((string[] items) => {
            Scene.Unlock();
            if (items != null) {
                for (int i = 0; i < items.Length; ++i) {
                    ShopItem shopItem = Context.UncleBill.GetShopItemByPriceID(items[i]);
                    if (shopItem != null && shopItem.consumable == false) {
                        ShopItem.Package package = shopItem.rewards[0];
                        InventoryItem wallet_item = Wallet.Get(package.itemId);
                        // A non-consumable is granted again only when its first reward item is
                        // missing or at zero, so restoring twice does not double it.
                        if (wallet_item == null || wallet_item.count == 0) {
                            Wallet.Gain(shopItem, "restore");
                            Wallet.Save();
                        }
                    }
                    else {
                        Debug.Log("UncleBill.UpdateInventory Skipping Item : " + items[i]);
                    }
                }
            }
            // The restored flag is written whenever the callback runs, even when items is null.
            PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
        });
    }

    
    private void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);
        Scene.ClosePopup("StorePopup");
    }
}
