/// <summary>
/// 红点任务显示数据，功能红点可复用
/// 
/// </summary>
public class PresentData
{
    //载入图片的父路径
    public string ImageParentPath { get; set; }

    public long ConfigID { get; set; }

    public DataType Type { get; set; }

    public string RewardIcon { get; set; }

    /// <summary>
    /// Id of the live quest or achievement record that IsFinish reads; ConfigID keys the static
    /// config row.
    /// </summary>
    public long DataID { get; set; }

    public long Count { get; set; }

    public string Image { get; set; }

    public string Formula { get; set; }

    public string TexturePath { get; set; }

    public enum DataType
    {
        /// <summary>
        /// CreateData builds nothing for None, and IsFinish reports false for it as for
        /// AllianceAchievement.
        /// </summary>
        None,
        /// <summary>
        /// 主页的每日任务
        /// </summary>
        Quest,
        /// <summary>
        /// 我的成就
        /// </summary>
        Achievement,
        /// <summary>
        /// 联盟成就
        /// </summary>
        AllianceAchievement
    }
}
