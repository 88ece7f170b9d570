/// <summary>
/// UI task present
/// </summary>
public class BasePresent
{
    /// <summary>
    /// Icon kinds read by IconPath: texture and game-object icons get a folder prefix, while a
    /// sprite icon matches no case and gets an empty path.
    /// </summary>
    public const int ICON_UISPRITE = 0;
    public const int ICON_UITEXTURE = 1;
    public const int ICON_GAMEOBJECT = 2;

    /// <summary>
    /// Source of Image, Count, Formula, Type and the finished state; Create does not set it, so the
    /// caller must assign it before Refresh or any of those getters.
    /// </summary>
    public PresentData Data { get; set; }
    float _progressValue = 0;

    
    /// <summary>
    /// Reads as 1 whenever IsFinish holds, whatever Refresh stored, so a finished item always shows
    /// a full bar; IsFinish is evaluated on every read.
    /// </summary>
    protected float ProgressValue
    {
        get{
            if (IsFinish)
            {
                return 1;
            }
            return _progressValue;
        }
        set
        {
            _progressValue = value;
        }
    }

    /// <summary>
    /// Parses the text after the last '=' of the formula through DatabaseTools.UpdateData, e.g.
    /// 'level=5' gives 5; a formula without '=' gives -1.
    /// </summary>
    protected int GetRequireValueFromFormula()
    {
        string formula = Formula;
        int ret = -1;
        int equalIndex = formula.LastIndexOf('=');
        if (equalIndex > -1)
        {
            string requireTag = formula.Substring(equalIndex + 1);
            DB.DatabaseTools.UpdateData(requireTag, ref ret);
        }
        return ret;
    }

    /// <summary>
    /// Holds 'done/total' text; it starts as '0/1' until a Refresh writes it.
    /// </summary>
    string _progressContent = "0/1";
    protected string ProgressContent
    {
        get
        {
            // Finished items show their total on both sides, so '3/10' reads as '10/10'; text
            // without '/' is returned unchanged.
            if (IsFinish && !string.IsNullOrEmpty(_progressContent))
            {
                string[] arr = _progressContent.Split('/');
                if (arr.Length > 1)
                {
                    return arr[1] + "/" + arr[1];
                }
            }
            
            return _progressContent;
        }
        set
        {
            _progressContent = value;
        }
    }

    public void Finish()
    {
    }

    public long ConfigID { get; set; }
    public long DataID { get; set; }

    private int _questIconType = ICON_UITEXTURE;
    /// <summary>
    /// Texture by default; subclasses override it to pick sprite or game-object icons.
    /// </summary>
    public virtual int IconType
    {
        get { return _questIconType; }
    }

    public string IconPath
    {
        get
        {
            string path = string.Empty;
            switch (IconType)
            {
                case ICON_UITEXTURE:
                    path = TexturePath + Image;
                    break;
                case ICON_GAMEOBJECT:
                    path = BuildIconPath + Image;
                    break;
            }
            return path;
        }
    }

    public string Image
    {
        get
        {
            return Data.Image;
        }
    }

    public virtual string TexturePath
    {
        get
        {
            return Data.ImageParentPath;
        }
    }

    public string BuildIconPath
    {
        get
        {
            // Building icon prefab prefix; IconPath appends Image to it for ICON_GAMEOBJECT.
            return "Prefab/UI/BuildingPrefab/ui_";
        }
    }

    bool _upgrade = false;
    public virtual bool IsUpgarde
    {
        get
        {
            return _upgrade;
        }
    }

    public long Count
    {
        get
        {
            return Data.Count;
        }
    }

    bool _needDisplayCount = false;
    public virtual bool NeedDisplayCount
    {
        get
        {
            return _needDisplayCount;
        }
    }

    public string GetRewardIcon()
    {
        return Data.RewardIcon;
    }

    public float GetProgressBarValue()
    {
        return ProgressValue;
    }

    /// <summary>
    /// Default progress is all or nothing: 0 with '0/1', or 1 with '1/1' once IsFinish holds;
    /// subclasses replace this with real counts.
    /// </summary>
    public virtual void Refresh()
    {
        ProgressContent = "0/1";
        ProgressValue = 0;

        if (IsFinish)
        {
            ProgressValue = 1;
            ProgressContent = "1/1";
        }
    }

    //判断任务是否完成
    public bool IsFinish
    {
        // Delegates to PresentDataFactory, which reads the live quest or achievement record for
        // Data on each call.
        get { return PresentDataFactory.Instance.IsFinish(Data); }
    }

    public virtual string Formula
    {
        get
        {
            return Data.Formula;
        }
    }

    /// <summary>
    /// Progress from the player stat keyed by the formula string itself: a missing stat counts as 0
    /// and the value is capped at Count, so a stat of 12 against Count 10 shows 10/10 and 1.0.
    /// </summary>
    protected void UseStats()
    {
        string formula = Formula;

        DB.StatsData stats = DB.DBManager.inst.DB_Stats.Get(formula);

        var questCount = Count;
        long userStats = 0;
        if (null != stats)
        {
            userStats = stats.count;
        }

        if(userStats > questCount)
        {
            userStats = questCount;
        }

        // The float cast keeps the ratio fractional; long division would turn 3/10 into 0.
        ProgressValue = (float)userStats / questCount;
        ProgressContent = userStats + "/" + questCount;
    }

    public string GetProgressContent()
    {
        return ProgressContent;
    }

    /// <summary>
    /// Maps a quest category to its presenter; several categories share one class and any unknown
    /// category gets the plain all-or-nothing BasePresent. Only the two ids are set here, so Data
    /// still has to be assigned.
    /// </summary>
    public static BasePresent Create(string category, long configId, long questId)
    {
        BasePresent present = null;
        switch (category)
        {
            case "build":
                present = new QuestBuildPresent();
                break;
            case "train":
                present = new QuestTrainPresent();
                break;
            case "pve":
                present = new QuestPVEPresent();
                break;
            case "pvp":
                present = new QuestPVPPresent();
                break;
            case "research":
                present = new QuestResearchPresent();
                break;
            case "alliance_join":
            case "alliance_help":
                present = new QuestAllaincePresent();
                break;
            case "resource_collect":
            case "resource_rate":
            case "resource":
                present = new QuestResourcePresent();
                break;
            case "legend_recruit":
            case "legend_skill_up":
            case "legend_xp_item":
                present = new QuestLegendPresent();
                break;
            // This category gets the timer-quest presenter, which reads DataID as a timer-quest
            // key.
            case "legend_quest":
                present = new AllianceQuestUIPresent();
                break;
            case "dragon":
                present = new DragonBasePresent();
                break;
            case "place":
                present = new PlaceBasePresent();
                break;
            case "wish_well":
            case "wish":
                present = new WishBasePresent();
                break;
            case "lord":
                present = new LordBasePresent();
                break;
            case "equip":
            case "equip_equipment":
            case "equip_dk_equipment":
                present = new EquipBasePresent();
                break;
            case "cure_wounded":
            case "wounded":
                present = new QuestHealPresent();
                break;
            case "tele":
            case "reward":
            case "dk_equip":
            case "resource_boost":
            case "alliance_tech":
            case "gve":
                present = new UseStatsPresent();
                break;
            case "dragon_knight_arena":
            case "dragonknight_upgrade":
            case "dragonknight_active_talent":
                present = new DragonKnightPresent();
                break;
            case "donate":
                present = new DonatePresent();
                break;
            case "portal":
                present = new PortalPresent();
                break;
            default:
                present = new BasePresent();
                break;

        }
        if (null != present)
        {
            present.ConfigID = configId;
            present.DataID = questId;
        }
        return present;
    }
}
