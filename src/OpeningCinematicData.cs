/*
 * Plain data holders: one cinematic entry with a name, text and clip, and a list of such entries.
 */
using System.Collections.Generic;

/// <summary>
/// 开场动画基础数据
/// </summary>

public class OpeningCinematicData
{
	public string name;
	public string text;
    public string cinematicclip;
}

public class OpeningCinematicSequence
{
	public List<OpeningCinematicData> tData;
}
