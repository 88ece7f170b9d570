/*
 * Holds alliance shop entries, each pairing an item id with an alliance level requirement and fund
 * and honor prices. BuildDB parses rows into two dictionaries, keyed by ID and by internal id. It
 * then rebuilds a list from the internal-id dictionary so entries can be read by position. Name
 * and Description are not stored on the row; they come from the item table on each read.
 */
using System.Collections;
using System.Collections.Generic;

public class AllianceShopInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "itemid")]
    public long ItemId;
    [Config(Name = "allianceLv")]
    public int AllianceLevel;
    [Config(Name = "fund_price")]
    public int FundPrice;
    [Config(Name = "honor_price")]
    public int HonorPrice;
    [Config(Name = "image")]
    public string ImageIcon;

    public string ImageIconPath
    {
        get
        {
            // The icon name is prefixed with the item-icon texture folder. For example, "gem"
            // becomes "Texture/ItemIcons/gem".
            return "Texture/ItemIcons/" + ImageIcon;
        }
    }

    public string Name
    {
        get
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(ItemId);
            return item.LocName;
        }
    }

    public string Description
    {
        get
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(ItemId);
            return item.LocDescription;
        }
    }
}

public class ConfigAllianceShop
{
    private Dictionary<long, AllianceShopInfo> m_AllianceShopInfoDictByInternalId = null;
    private Dictionary<string, AllianceShopInfo> m_AllianceShopInfoDictByUniqueId = null;
    private List<AllianceShopInfo> m_AllianceShopInfoList = null;

    private ConfigParse m_Parser = new ConfigParse();
    public void BuildDB(object result)
    {
        m_Parser.Parse<AllianceShopInfo, string>(result as Hashtable, "ID", out m_AllianceShopInfoDictByUniqueId, out m_AllianceShopInfoDictByInternalId);
        // A new list is created on every BuildDB, so positions follow the enumeration order of the
        // internal-id dictionary as loaded.
        m_AllianceShopInfoList = new List<AllianceShopInfo>();
        var itr = m_AllianceShopInfoDictByInternalId.GetEnumerator();
        while (itr.MoveNext())
        {
            m_AllianceShopInfoList.Add(itr.Current.Value);

        }
    }

    public AllianceShopInfo GetByInternalId(long internalId)
    {
        AllianceShopInfo info;
        // Leaves info null for an unknown internal id, so the method returns null.
        m_AllianceShopInfoDictByInternalId.TryGetValue(internalId, out info);
        return info;
    }

    public AllianceShopInfo GetByUniqueId(string uniqueId)
    {
        AllianceShopInfo info;
        m_AllianceShopInfoDictByUniqueId.TryGetValue(uniqueId, out info);
        return info;
    }

    public int GetAllianceShopInfoCount()
    {
        // This throws NullReferenceException before the first BuildDB, because the list is still
        // null.
        return m_AllianceShopInfoList.Count;
    }

    public AllianceShopInfo GetAllianceShopInfoByIndex(int index)
    {
        // The index must be from 0 to Count - 1; any other value makes List throw
        // ArgumentOutOfRangeException.
        return m_AllianceShopInfoList[index];
    }
}
