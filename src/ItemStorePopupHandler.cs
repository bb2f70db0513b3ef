/*
 * Popup for buying one or three of a bubble item with coins. OnEnterPopup takes a BUBBLE_ITEM, and
 * SetUI fills text, icons, prices and the coin balance from the fixed table in GetItemStoreInfo.
 * Buy buttons go through OnClickItem, which lets only one purchase start until isClickItem is
 * cleared. CoOnClickBuy either opens StorePopup when coins are short, or grants the item, spends
 * the coins, saves and closes the popup.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using System;

public class ItemStorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public tk2dTextMesh price1;
	public tk2dTextMesh price3;
	public tk2dTextMesh coinText;
	public tk2dSprite bg;
	public tk2dSprite icon;
	public tk2dSprite icon1;
	public tk2dSprite icon2;
	
	public BUBBLE_ITEM type;

	ItemStore itemStoreInfo;
	/// <summary>
	/// Purchase guard. It is cleared by SetUI and by the StorePopup callback. After a successful
	/// buy it stays set, so no second purchase can start before the popup closes.
	/// </summary>
	bool isClickItem;

	public class ItemStore
	{
		public string title;
		public string description;
		public string spriteName;
		public string bgSpriteName;
		public string shopItem;
		public int price1;
		public int price3;
	}

	#region IHandlerBase implementation
	public void DoDataExchange(){}
	#endregion

	#region IPopupWnd implementation
	public void OnEnterPopup (object param)
	{
		// The param must be a BUBBLE_ITEM, because the cast below would fail for anything else.
		Debugger.Assert(param is BUBBLE_ITEM, "ItemStorePopupHandler type is null");
		BMSoundHelper.Play("common_popupIn");
		type = (BUBBLE_ITEM)param;

		SetUI();
	}

	public void OnLeavePopup (){
		BMSoundHelper.Play("common_popupOut");
	}
	#endregion

	void OnEscape()
    {
		BMSoundHelper.Play("common_btn");
		Scene.ClosePopup("ItemStorePopup",false);
    }

	void SetUI()
	{
		itemStoreInfo = GetItemStoreInfo();

		title.text = itemStoreInfo.title;
		title.Commit();

		description.text = itemStoreInfo.description;
		description.Commit();

		int coin = Wallet.GetItemCount ("coin");
		// Thousands separators with at least one digit: 1234 shows "1,234" and 0 shows "0".
		coinText.text = string.Format("{0:#,###0}", coin);
		coinText.Commit ();

		icon.spriteName = itemStoreInfo.spriteName;
		icon1.spriteName = itemStoreInfo.spriteName;
		icon2.spriteName = itemStoreInfo.spriteName;

		bg.spriteName = itemStoreInfo.bgSpriteName;

		price1.text = itemStoreInfo.price1.ToString();
		price1.Commit();

		price3.text = itemStoreInfo.price3.ToString();
		price3.Commit();

		isClickItem = false;
	}

	/// <summary>
	/// Builds display and price data for the current type. For an unlisted type it asserts, and the
	/// returned object keeps null strings and zero prices.
	/// </summary>
	ItemStore GetItemStoreInfo()
	{
		ItemStore itemStore = new ItemStore();

		switch(type)
		{
			case BUBBLE_ITEM.SUPERGUIDE:
				itemStore.title = "Super guide";
				itemStore.description = "Super guide can be used for precision targeting!";
				itemStore.spriteName = "item_superguide";
				itemStore.bgSpriteName = "bg_itemstore_1";
				itemStore.shopItem = "superguide";
				itemStore.price1 = 70;
				itemStore.price3 = 185;
				break;
			case BUBBLE_ITEM.RAINBOW:
				itemStore.title = "Rainbow";
				itemStore.description = "Rainbow Bubbles can be matched with any colors!";
				itemStore.spriteName = "item_rainbow";
				itemStore.bgSpriteName = "bg_itemstore_2";
				itemStore.shopItem = "rainbow";
				itemStore.price1 = 60;
				itemStore.price3 = 160;
				break;
			case BUBBLE_ITEM.BOMB:
				itemStore.title = "Bomb";
				itemStore.description = "Bomb bubble can blow up two rows of bubbles around it!";
				itemStore.spriteName = "item_bomb";
				itemStore.bgSpriteName = "bg_itemstore_2";
				itemStore.shopItem = "bomb";
				itemStore.price1 = 60;
				itemStore.price3 = 160;
				break;
			default:
				Debugger.Assert(false, "ItemStorePopup GetItemStoreInfo - type is wrong! ("+type+")");
				break;
		}
		
		return itemStore;
	}

	void SetCurrentCoin()
	{
		int coin = Wallet.GetItemCount ("coin");
		
		coinText.IncreaseNumberWithAnimation(coin);
	}

	void ShowStorePopup()
	{
		// Once StorePopup's callback runs, the balance is refreshed with animation and buying is
		// allowed again.
		Scene.ShowPopup("StorePopup",null,(param)=>{

			SetCurrentCoin();

			isClickItem = false;

		});
	}

#region onclick
	void OnClickShop(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_btn");
		ShowStorePopup();
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_btn");

		Scene.ClosePopup("ItemStorePopup",false);
	}

	void OnClickItem(tk2dUIItem item)
	{
		if(isClickItem)
			return;

		isClickItem = true;
		BMSoundHelper.Play("common_btn");

		StartCoroutine(CoOnClickBuy (item));
	}
#endregion

	IEnumerator CoOnClickBuy(tk2dUIItem item)
	{
		int needCoin = 0;
		int getItemCount = 0;

		// Only the button named "Item1" buys one item. Any other name buys three at price3, for
		// example three super guides for 185 coins.
		if(item.name.Equals("Item1"))
		{
			needCoin = itemStoreInfo.price1;
			getItemCount = 1;
		}
		else
		{
			needCoin = itemStoreInfo.price3;
			getItemCount = 3;
		}

		// With too few coins nothing is spent. Store popup's callback clears isClickItem so the
		// player can retry.
		if(Wallet.GetItemCount("coin") < needCoin)
		{
			ShowStorePopup();
		}
		else
		{			
			// The item is granted before the coins are deducted, and both changes are saved
			// together.
			Wallet.Gain(itemStoreInfo.shopItem, getItemCount,"ItemStore");
			Wallet.Use("coin", needCoin, null);
			Wallet.Save();

			SetCurrentCoin();

			// Leaves a second for the coin animation before the popup closes.
			yield return new WaitForSeconds (1.0f);
			Scene.ClosePopup("ItemStorePopup",true);
		}
	}
}
