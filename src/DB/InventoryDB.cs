/*
 * Indexes inventory items by "item_id" and finds the items equipped by a given id.
 */
using System.Collections.Generic;

namespace DB
{
    public class InventoryDB : KeyedDB<long, InventoryItemData>
    {
        public InventoryDB() : base("item_id")
        {
        }

        public List<InventoryItemData> GetEquippedItemsByID(long uid)
        {
            List<InventoryItemData> items = new List<InventoryItemData>();
            foreach (InventoryItemData item in Datas.Values)
            {
                // Passing 0 also matches every item whose equippedBy was never decoded, since that
                // field defaults to 0.
                if (item.equippedBy == uid)
                {
                    items.Add(item);
                }
            }
            return items;
        }
    }
}
