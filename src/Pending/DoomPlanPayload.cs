using System.Collections.Generic;

public class DoomPlanPayload
{
    private static DoomPlanPayload _instance;

    public static DoomPlanPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DoomPlanPayload();
            }
            return _instance;
        }
    }

    public bool ShowIcon()
    {
        return false;
    }

    public void OpenDetail(bool auto = true, List<long> dialgos = null)
    {
    }
}
