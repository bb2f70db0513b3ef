/*
 * Tells the player how many more stars a package needs and offers to unlock it with coins.
 * OnEnterPopup expects an object[] of {Package, current star count}. It fills the star text, lays
 * out the row from that text's rendered width, and shows the coin price. Unlocking goes to the
 * store when coins are short. Otherwise it unlocks the package's first level, spends the coins and
 * closes with true; other exits pass false.
 */
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;
using Common.Constants;
using Data;
using UnityEngine;

public class NotEnoughStarPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	public tk2dTextMesh requireStarCountText;
	public tk2dTextMesh price;
	public tk2dTextMesh text;
	public Transform textRoot;

	/// <summary>
	/// package and starCount are set in OnEnterPopup; SetRequireStarCount and OnClickUnlockNow read
	/// them.
	/// </summary>
	private Package package;
	
	private int starCount;

	private void Awake()
	{
		Scene.GetHandler(gameObject);
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object _param)
	{
		Debugger.Assert(_param is object[], "NotEnoughStarPopupHandler.OnEnterPopup : Param is wrong.");

		object[] obj = (object[])_param;

		BMSoundHelper.Play("common_popupIn");

		package = (Package)obj[0];
		starCount = (int)obj[1];

		SetRequireStarCount();

		// The text follows 4.32 plus the star text width plus a 0.28 gap. With a width of 0.5, the
		// text sits at x 5.1; adding 3.44 gives 8.54, so the root is centered at -4.27.
		float width = 4.32f + requireStarCountText.GetComponent<Renderer>().bounds.size.x + 0.28f;
		text.transform.localPosition = new Vector3(width, -0.07f, -1f);

		width += 3.44f;
		textRoot.localPosition = new Vector3(-width * 0.5f, -0.46f, -1f);
		
		// * 텍스트 뿌려준다.
		price.text = package.unLockCoinCount == 0 ? "0" : string.Format("{0:#,###}", package.unLockCoinCount);
		// The explicit zero case exists because the #,### format prints nothing for 0; 1500 shows
		// as 1,500.
		price.Commit();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("common_popupOut");
	}

	private void SetRequireStarCount()
	{
		// For example, 30 stars required with 22 owned shows 8.
		int requireStarCount = package.unLockStarCount - starCount;
		requireStarCountText.text = requireStarCount.ToString();
		requireStarCountText.Commit();
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("common_btn");

		Scene.ClosePopup("NotEnoughStarPopup", false);
	}

	private void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_btn");

		Scene.ClosePopup("NotEnoughStarPopup", false);
	}

	private void OnClickUnlockNow(tk2dUIItem item)
	{
		// Only a price strictly above the balance sends the player to the store; an equal balance
		// is enough.
		if (package.unLockCoinCount > Wallet.GetItemCount("coin"))
		{
			Scene.ShowPopup("StorePopup");
			return;
		}

		package.levels[0].record.isLock = false;
		package.levels[0].SaveContext();

		Wallet.Use("coin", package.unLockCoinCount, null);
		Wallet.Save();

		Scene.ClosePopup("NotEnoughStarPopup", true);
	}
}
