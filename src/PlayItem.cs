/*
 * Shows one play item button. A locked item shows a lock icon; an unlocked one shows the item
 * sprite, dimmed to half alpha when inactive. The owned count comes from the wallet, and a plus
 * sign replaces it when none are owned.
 */
using UnityEngine;
using PriveLio;

public class PlayItem : MonoBehaviour {

	public BUBBLE_ITEM type;
	public tk2dTextMesh countText;
	public tk2dSprite icon;
	public tk2dSprite countBg;
	public GameObject plus;
	
	public int count;
	public bool isActive;

	// 아이템 데이터 셋팅
	public void SetData( bool isUnlock, bool init ) {

		if( isUnlock ) {
			// 이미지
			icon.spriteName = "item_"+type.ToString().ToLower();
			icon.color = Color.white;

			// init forces the item active; otherwise the earlier isActive is kept.
			if( init ) {
				isActive = true;
			} 

			SetActive( isActive );

		} else {					
			isActive = false;
			icon.spriteName = "icon_lock";
			icon.color = Color.white;
		}
		
		// The count background appears only for unlocked items.
		countBg.gameObject.SetActive( isUnlock );
		
		SetCount();
	}
	
	public void SetActive( bool _isActive ) {
		isActive = _isActive;
		
		if( isActive ) {
			icon.color = Color.white;
			countBg.color = Color.white;
		} else {
			icon.color = new Color( 1, 1, 1, 0.5f );
			countBg.color = new Color( 1, 1, 1, 0.5f );
		}
	}
	
	// 갯수 셋팅
	public void SetCount() {
		
		// The lowercase enum name is the wallet key, the same name used as the icon sprite suffix.
		string key = type.ToString().ToLower();

		count = PriveLio.Wallet.GetItemCount(key);
		
		// A count of zero or less shows the plus sign instead of a number.
		if(count > 0) {
			plus.SetActive(false);
			countText.gameObject.SetActive( true );
			countText.text = count.ToString();
			countText.Commit();
		} else {
			plus.SetActive(true);
			countText.gameObject.SetActive( false );			
		}
	}
}
