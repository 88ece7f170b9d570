/*
 * Describes one property: its ids, display format, localization key, images, sign, priority, short
 * key, category, and the internal ids of its sub-properties.
 */
using System;
using System.Collections.Generic;

public class PropertyDefinition
{
    public enum FormatType
    {
        None,
        Value,
        Percent
    }

    public long InternalID;
    public string ID;
    public FormatType Format;
    public string LocKey;
    public string TargetImage;
    public string Image;
    public bool Negative;
    public int Priority;
    public string ShortKey;
    public string Category;
    public List<int> Subproperties = new List<int>();

    public PropertyDefinition(long internalID, string id, FormatType format, string locKey, string targetImage, string image, bool negative, int priority, string shortKey, string category)
    {
        InternalID = internalID;
        ID = id;
        Format = format;
        LocKey = locKey;
        TargetImage = targetImage;
        Image = image;
        Negative = negative;
        Priority = priority;
        ShortKey = shortKey;
        Category = category;
    }

    /// <summary>
    /// Case-insensitive; for example "percent" gives Percent. A null, empty or unrecognised string
    /// gives None.
    /// </summary>
    public static FormatType ParseFormatType(string type)
    {
        FormatType format;
        if (string.IsNullOrEmpty(type) || !Enum.TryParse(type, true, out format))
        {
            return FormatType.None;
        }
        return format;
    }

    /// <summary>
    /// Zero is skipped as "no sub-property". Duplicates are kept.
    /// </summary>
    public void AddSubproperty(int internalID)
    {
        if (internalID != 0)
        {
            Subproperties.Add(internalID);
        }
    }
}
