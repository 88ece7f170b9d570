/*
 * Shows a place quest as all or nothing: the required stronghold level picks a rural block from
 * config, and the quest counts as done when the city's block map holds '1' for that block's
 * internal id. A missing block config or map entry shows 0/1.
 */
using DB;
using UnityEngine;

public class PlaceBasePresent
    : BasePresent
{
    public PlaceBasePresent()
    {

    }

    public override void Refresh()
    {
        int levelValue = 0;

        string formulaString = Formula;
        int andIndex = formulaString.IndexOf('&');
        int equalIndex = formulaString.LastIndexOf('=');

        // The level is read only when the formula contains '&'; otherwise it stays 0 and the block
        // for level 0 is looked up.
        if (andIndex > -1)
        {
            string valueString = formulaString.Substring(equalIndex + 1);
            DatabaseTools.UpdateData(valueString, ref levelValue);
        }

        RuralBlockInfo blockInfo = ConfigManager.inst.DB_RuralBlock.GetDataByStrongholdLev(levelValue);
        if (null != blockInfo)
        {
            var cityData = DBManager.inst.DB_City.Get(PlayerData.inst.cityId);
            string internalKey = blockInfo.internalId.ToString();
            if (null != cityData.blockInfo && cityData.blockInfo.ContainsKey(internalKey)
                && "1" == cityData.blockInfo[internalKey].ToString())
            {
                ProgressValue = 1;
                ProgressContent = "1/1";
            }
            else
            {
                ProgressValue = 0;
                ProgressContent = "0/1";
            }
        }
        else
        {
            ProgressValue = 0;
            ProgressContent = "0/1";
        }
    }

    public override int IconType
    {
        get
        {
            return ICON_UITEXTURE;
        }
    }
}
