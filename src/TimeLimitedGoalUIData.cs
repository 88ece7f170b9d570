/*
 * Decode builds a row from one Hashtable and recurses into its children list, so groups can nest
 * to any depth. The getters turn the row into display text and icon data.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One row of the current-score list: what scored and how much; a group row holds its children.
/// </summary>
public class TimeLimitedGoalUIData
{
    public long Type;
    public string Name;
    public long Score;
    public bool IsMaxScore;
    public string ImagePath = string.Empty;
    public string SpriteName = string.Empty;
    public string QualityImagePath = string.Empty;
    public List<TimeLimitedGoalUIData> Children = new List<TimeLimitedGoalUIData>();

    public bool IsGroup
    {
        // A row counts as a group only when it has children; IsParent gives the same answer.
        get { return Children.Count > 0; }
    }

    public bool IsParent
    {
        get { return IsGroup; }
    }

    public int ChildrenCount
    {
        get { return Children.Count; }
    }

    public string GetFulllName()
    {
        // Name is a localization key passed through XLAT.
        return Utils.XLAT(Name);
    }

    public string GetFulllNameWithCount()
    {
        // For example, a group with 3 children shows the localized name followed by " (3)".
        return GetFulllName() + " (" + ChildrenCount + ")";
    }

    public string GetScore()
    {
        return Score.ToString();
    }

    public IconData GetIconData()
    {
        return new IconData(ImagePath);
    }

    public static TimeLimitedGoalUIData Decode(Hashtable ht)
    {
        TimeLimitedGoalUIData data = new TimeLimitedGoalUIData();
        DB.DatabaseTools.UpdateData(ht, "type", ref data.Type);
        DB.DatabaseTools.UpdateData(ht, "name", ref data.Name);
        DB.DatabaseTools.UpdateData(ht, "score", ref data.Score);
        DB.DatabaseTools.UpdateData(ht, "image", ref data.ImagePath);
        // Only a boxed bool true marks the row as max; a missing key or any other type gives
        // false.
        data.IsMaxScore = ht["is_max"] is bool && (bool)ht["is_max"];
        foreach (object child in ht["children"] as ArrayList ?? new ArrayList())
        {
            data.Children.Add(Decode(child as Hashtable));
        }
        return data;
    }
}
