// Stand-in for the U8 channel SDK's payment parameters: what the game fills in for a payment.
public class U8PayParams
{
    public string productId;
    public string productName;
    public string productDesc;
    public int price;
    public int buyNum;
    public string serverId;
    public string serverName;
    public string roleId;
    public string roleName;
    public int roleLevel;
    public string vip;
    public string extension;
}
