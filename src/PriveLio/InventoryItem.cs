namespace PriveLio
{
    /// <summary>
    /// What the wallet holds of one item (coin, superguide, rainbow, bomb, ...).
    /// </summary>
    public class InventoryItem
    {
        public string id;
        public int count;

        public InventoryItem(string _id, int _count)
        {
            id = _id;
            count = _count;
        }
    }
}
