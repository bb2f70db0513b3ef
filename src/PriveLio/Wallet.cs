using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
    /// <summary>
    /// The player's items by id, each kept in PlayerPrefs under "Wallet.&lt;id&gt;". Gain and Use
    /// write PlayerPrefs at once; Save flushes them to disk. itemChangedCallback gets the item and
    /// the amount it changed by.
    /// </summary>
    public static class Wallet
    {
        public static Action<InventoryItem, int> itemChangedCallback;

        static Dictionary<string, InventoryItem> items = new Dictionary<string, InventoryItem>();

        static Wallet()
        {
            Engine.Resetting += () =>
            {
                items.Clear();
                itemChangedCallback = null;
            };
        }

        static string Key(string id)
        {
            return "Wallet." + id;
        }

        /// <summary>
        /// The item, or null when the player never had any of it.
        /// </summary>
        public static InventoryItem Get(string id)
        {
            InventoryItem item;
            if (items.TryGetValue(id, out item))
                return item;

            if (!PlayerPrefs.HasKey(Key(id)))
                return null;

            item = new InventoryItem(id, PlayerPrefs.GetInt(Key(id)));
            items[id] = item;
            return item;
        }

        public static int GetItemCount(string id)
        {
            InventoryItem item = Get(id);
            return item == null ? 0 : item.count;
        }

        public static void Gain(string id, int count, string reason)
        {
            Change(id, count, reason);
        }

        /// <summary>
        /// Grants every reward of a shop item.
        /// </summary>
        public static void Gain(ShopItem shopItem, string reason)
        {
            for (int i = 0; i < shopItem.rewards.Length; i++)
            {
                Change(shopItem.rewards[i].itemId, shopItem.rewards[i].count, reason);
            }
        }

        /// <summary>
        /// Takes count away.
        /// </summary>
        public static void Use(string id, int count, string reason = null)
        {
            Change(id, -count, reason);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        static void Change(string id, int amount, string reason)
        {
            InventoryItem item = Get(id);
            if (item == null)
            {
                item = new InventoryItem(id, 0);
                items[id] = item;
            }

            item.count += amount;
            PlayerPrefs.SetInt(Key(id), item.count);
            Debug.Log("Wallet " + id + " " + amount + " (" + reason + ") = " + item.count);

            if (itemChangedCallback != null)
                itemChangedCallback(item, amount);
        }
    }
}
