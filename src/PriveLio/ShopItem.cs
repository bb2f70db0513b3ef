namespace PriveLio
{
    /// <summary>
    /// A store product from Resources/ShopItems.json: consumable packs can be bought again and
    /// again, a non-consumable once. rewards are what the wallet gains for it.
    /// </summary>
    public class ShopItem
    {
        public string id;
        public string priceID;
        public bool consumable;
        public Package[] rewards;

        /// <summary>
        /// The product id the billing service sells this item under.
        /// </summary>
        public string GetPriceID()
        {
            return priceID;
        }

        public class Package
        {
            public string itemId;
            public int count;
        }
    }
}
