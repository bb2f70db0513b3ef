/*
 * Lazily builds two app-wide caches: a single UncleBill, and the shop item array parsed from the
 * ShopItems text asset. Both are dropped when Engine raises Resetting, so the next access rebuilds
 * them.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using PriveLio;

/// <summary>
/// App-wide services. UncleBill is the app's billing instance.
/// </summary>
public static class Context
{
    static PriveLio.Store.UncleBill uncleBill;

    static Context()
    {
        Engine.Resetting += () => uncleBill = null;
    }

    public static PriveLio.Store.UncleBill UncleBill
    {
        get
        {
            if (uncleBill == null)
                uncleBill = new PriveLio.Store.UncleBill();
            return uncleBill;
        }
    }
}

/// <summary>
/// The store catalogue (Resources/ShopItems.json), looked up through the billing instance.
/// </summary>
public static class ShopCatalog
{
    static ShopItem[] items;

    static ShopCatalog()
    {
        Engine.Resetting += () => items = null;
    }

    static ShopItem[] Items
    {
        get
        {
            if (items == null)
                items = JsonConvert.DeserializeObject<ShopItem[]>(Resources.Load<TextAsset>("ShopItems").text);
            return items;
        }
    }

    /// <summary>
    /// The bill argument is never read. Both lookups search the same shared array and return its
    /// first match, or the element type's default when nothing matches.
    /// </summary>
    public static ShopItem GetShopItemByID(this PriveLio.Store.UncleBill bill, string id)
    {
        return Array.Find(Items, item => item.id == id);
    }

    public static ShopItem GetShopItemByPriceID(this PriveLio.Store.UncleBill bill, string priceID)
    {
        return Array.Find(Items, item => item.priceID == priceID);
    }
}
