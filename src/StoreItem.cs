/*
 * Holds a store entry's IAP id and forwards a click to StorePopupHandler.OnClickItem with itself,
 * then waits one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreItem : MonoBehaviour 
{
	public string iap;

	private IEnumerator CoOnClickItem(tk2dUIItem item)
	{
		Scene.SendMessage<StorePopupHandler>("OnClickItem", this, SendMessageOptions.RequireReceiver);

		yield return new WaitForSeconds(1f);
	}
}
