/*
 * Shows building quests from a formula naming a building category and optionally a level. Refresh
 * parses both, asks CityManager for the building count, highest level and a level-based count,
 * then chooses one of three measures; it also sets the display-count and upgrade flags that
 * NeedDisplayCount and IsUpgarde report, which read false until a Refresh sets them.
 */
using UnityEngine;

public class QuestBuildPresent
    : BasePresent
{
    bool _needUpgrade = false;
    bool _needDisplayCount = false;
    public QuestBuildPresent()
    {

    }

    public override void Refresh()
    {
        string category = string.Empty;
        int buildLevel = -1;

        string formulaString = Formula;
        int andIndex = formulaString.IndexOf('&');
        int equalLeftIndex = formulaString.IndexOf('=');
        int equalRightIndex = formulaString.LastIndexOf('=');
        long questCount = Count;
        _needDisplayCount = false;
        if (andIndex > -1)
        {
            // With '&', the category sits between the first '=' and the '&' and the level follows
            // the last '=': 'type=barracks&level=5' gives barracks and 5. Without '&' the level
            // stays -1.
            category = formulaString.Substring(equalLeftIndex + 1, andIndex - equalLeftIndex - 1);
            string levelString = formulaString.Substring(equalRightIndex + 1);
            DB.DatabaseTools.UpdateData(levelString, ref buildLevel);
        }
        else
        {
            category = formulaString.Substring(equalLeftIndex + 1);
        }

        long buildCount = CityManager.inst.GetBuildingCount(category, true);
        long maxLevel = CityManager.inst.GetBuildMaxLevel(category);
        long buildCountOverLevel = CityManager.inst.GetBuildingCountOverLevel(buildLevel, category);

        _needDisplayCount = (questCount > 1);
        // The upgrade hint is off without a building, without a parsed level, or for level 1 with
        // Count 1; otherwise it is on exactly when Count is 1.
        if (buildCount == 0 || buildLevel < 0 || (buildLevel == 1 && questCount == 1))
        {
            _needUpgrade = false;
        }
        else
        {
            _needUpgrade = (questCount == 1);
        }

        // No level, or level 0: the number of buildings against Count.
        if (buildLevel <= 0)
        {
            if (buildCount > questCount)
            {
                buildCount = questCount;
            }
            ProgressValue = (float)buildCount / questCount;
            ProgressContent = buildCount + "/" + questCount;
        }
        else if (questCount > 1)
        {
            if (buildCountOverLevel > questCount)
            {
                buildCountOverLevel = questCount;

            }
            ProgressValue = (float)buildCountOverLevel / questCount;
            ProgressContent = buildCountOverLevel + "/" + questCount;
        }
        else
        {
            // Single building with a level: the highest built level against the required one, so
            // level 3 against 5 shows 3/5.
            if (maxLevel > buildLevel)
            {
                maxLevel = buildLevel;
            }
            ProgressValue = (float)maxLevel / buildLevel;
            ProgressContent = maxLevel + "/" + buildLevel;
        }
    }

    public override bool NeedDisplayCount
    {
        get
        {
            return _needDisplayCount;
        }
    }

    public override int IconType
    {
        get
        {
            if (Data.Type == PresentData.DataType.Achievement)
            {
                return base.IconType;
            }
            return ICON_GAMEOBJECT;
        }
    }

    public override bool IsUpgarde
    {
        get
        {
            if (Data.Type == PresentData.DataType.Quest)
            {
                return _needUpgrade;
            }
            else
            {
                return false;
            }
        }
    }
}
