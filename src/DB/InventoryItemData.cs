/*
 * An inventory item's id and the id it is equipped by; decoding keeps either field when the row's
 * value is missing or unparsable.
 */
using System.Collections;

namespace DB
{
    public class InventoryItemData : BaseData
    {
        public long itemId;
        public long equippedBy;

        public override void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "item_id", ref itemId);
            DatabaseTools.UpdateData(data, "equipped_by", ref equippedBy);
        }
    }
}
