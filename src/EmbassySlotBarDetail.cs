/*
 * Fills one troop row from the unit config: icon, localized name and tier as a Roman numeral,
 * followed by the count. The count is set even when no config exists for the troop class, and in
 * that case the other fields keep their previous content.
 */
using UnityEngine;
using DB;

public class EmbassySlotBarDetail : MonoBehaviour
{

	[System.Serializable]
	protected class Panel
	{
        public UITexture troopIcon;
        public UILabel troopName;
        public UILabel troopCount;
        public UILabel troopLevel;
    }
    [SerializeField]
	private Panel panel;

    public void Setup(string troopClass, int count)
    {
        var unitInfo = ConfigManager.inst.DB_Unit_Statistics.GetData(troopClass);
        if (unitInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(panel.troopIcon, unitInfo.Troop_ICON, null, true);
            panel.troopName.text = I2.Loc.ScriptLocalization.Get(unitInfo.Troop_Name_LOC_ID,true);
            // Converts the tier to a Roman numeral through a helper meant for values below ten.
            panel.troopLevel.text = Utils.GetRomaNumeralsBelowTen(unitInfo.Troop_Tier);
        }
        panel.troopCount.text = count.ToString();
    }

    /// <summary>
    /// Maps the five listed troop classes to sprite names and returns an empty string for any other
    /// class.
    /// </summary>
    private string _GetTroopSpriteName(string troopClass)
    {
        switch (troopClass)
        {
            case ("infantry"):
                return "pic_infantry";
            case ("ranged"):
                return "pic_ranged";
            case ("cavalry"):
                return "pic_cavalry";
            case ("artillery_close"):
                return "pic_artillery_close";
            case ("artillery_distance"):
                return "pic_artillery_distant";
            default:
                return string.Empty;
        }
    }

    private string _GetTroopName(string troopClass)
    {
        return troopClass;
    }
}
