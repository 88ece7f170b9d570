/*
 * Computes dragon quest progress from the required value after the formula's last '='. Formulas
 * containing '@' compare the count DB_DragonSkill.GetLevelCount gives for that value against
 * Count; other formulas with a positive value compare the player's dragon level with the value
 * itself; anything else falls back to the stats lookup.
 */
using DB;
using UnityEngine;
public class DragonBasePresent
    : BasePresent
{
    public DragonBasePresent()
    {
    }


    public override void Refresh()
    {
        int requireValue = GetRequireValueFromFormula();
        string formulaString = Formula;
        int addressLeftIndex = formulaString.IndexOf('@');
        int equalRightIndex = formulaString.LastIndexOf('=');

        if (addressLeftIndex > -1)
        {
            string requireStr = formulaString.Substring(equalRightIndex + 1);
            DB.DatabaseTools.UpdateData(requireStr, ref requireValue);
        }

        if (addressLeftIndex > -1 && requireValue > 0)
        {
            long count = 0;
            count = DBManager.inst.DB_DragonSkill.GetLevelCount(requireValue);
            if (count > Count)
            {
                count = Count;
            }
            ProgressValue = Mathf.Clamp01((float)count / Count);
            ProgressContent = count + "/" + Count;
        }
        else if (requireValue > 0)
        {
            long count = 0;
            if (PlayerData.inst.dragonData != null)
                count = PlayerData.inst.dragonData.Level;
            // The level is capped at the requirement: dragon level 7 against '=10' shows 7/10 and
            // 0.7, level 12 shows 10/10.
            if (requireValue < count)
            {
                count = requireValue;
            }
            ProgressValue = Mathf.Clamp01((float)count / requireValue);
            ProgressContent = count + "/" + requireValue;
        }
        else
        {
            UseStats();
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
