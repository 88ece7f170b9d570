/// <summary>
/// An account being moved to another device or server; its popup shows at login.
/// </summary>
public class AccountMovePayload
{
    private static AccountMovePayload _instance;

    public static AccountMovePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AccountMovePayload();
            }
            return _instance;
        }
    }

    public bool IsMovingAccount;

    public void ShowAccountMove()
    {
        UI.UIManager.inst.OpenPopup("AccountMove/AccountMovePopup", null);
    }
}
