/*
 * Maps each header of a config table to this row's value in the same column, so a product id can
 * be looked up by project name.
 */
using System.Collections;
using System.Collections.Generic;

public class IAPPlatformNewInfo
{
    public long internalId;
    private Dictionary<string, string> _productIds = new Dictionary<string, string>();

    public IAPPlatformNewInfo(long internalId, ArrayList headers, ArrayList row)
    {
        this.internalId = internalId;
        for (int i = 0; i < headers.Count; i++)
        {
            // Headers and row share column indexes. A repeated header keeps the value of its last
            // column.
            _productIds[headers[i].ToString()] = ConfigManager.GetString(row, i);
        }
    }

    public string GetProductID(string project)
    {
        string productId;
        // An unknown project gives null.
        _productIds.TryGetValue(project, out productId);
        return productId;
    }
}
