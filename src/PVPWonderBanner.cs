/*
 * Renders the map banner for a wonder tile: state text with a countdown, a mega-defense marker,
 * the owner's or king's name with alliance acronym and symbol, and a name color set by the tile's
 * relation to the local player. UpdateUI caches the tile in m_tileData and refreshes everything.
 * SecondTick, which runs on each Oscillator second while the banner is enabled, re-reads that
 * cached tile to refresh only the state text and the defense marker. The name, symbol and color
 * change only on the next UpdateUI.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using I2.Loc;

public class PVPWonderBanner : SpriteBanner
{
    [SerializeField]
    protected GameObject m_root;
    [SerializeField]
    protected TextMesh m_stateName;
    [SerializeField]
    protected TextMesh m_remainTime;
    [SerializeField]
    protected GameObject m_super;
    [SerializeField]
    protected TextMesh m_superLabel;
    [SerializeField]
    protected UILabel m_invadeState;
    [SerializeField]
    protected GameObject timeBg;
    [SerializeField]
    protected TextMesh timeLabel;
    [SerializeField]
    protected UILabel stateLable;
    protected TileData m_tileData;
    public PVPAllianceSymbol m_Symbol;
    public GameObject m_RootNode;
    public GameObject m_Knife;

    /// <summary>
    /// Colors are given as 0-255 channels divided by 255: pale yellow for the local player and cyan
    /// for allies.
    /// </summary>
    private static readonly Color playerColor = new Color(255 / 255f, 255 / 255f, 175 / 255f, 1);
    private static readonly Color enemyColor = Color.red;
    private static readonly Color allyColor = new Color(94 / 255f, 249 / 255f, 249 / 255f, 1);
    private static readonly Color neutralColor = Color.white;

    /// <summary>
    /// Subscribes while enabled; OnDisable removes the same handler.
    /// </summary>
    public void OnEnable()
    {
        Oscillator.Instance.secondEvent += SecondTick;
    }

    public void OnDisable()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= SecondTick;
        }
    }

    /// <summary>
    /// Refreshes from the tile cached by the last UpdateUI; both helpers return early on a null
    /// tile.
    /// </summary>
    protected void SecondTick(int delta)
    {
        UpdateStateUI(m_tileData);
        UpdateSuper(m_tileData);
    } 

    /// <summary>
    /// The tile is cached before anything else, so per-second ticks use the same tile as this
    /// refresh.
    /// </summary>
    public override void UpdateUI(TileData tile)
    {
        m_tileData = tile;
        base.UpdateUI(tile);
        UpdateStateUI(tile);
        UpdateBannerUI(tile);
        UpdateSuper(tile);
    }

    /// <summary>
    /// Shows the marker first, then hides it again unless the tile has remaining mega-defense time;
    /// the label text is set only while that time is positive.
    /// </summary>
    private void UpdateSuper(TileData tile)
    {
        if (tile == null || null == tile.WonderData)
        {
            return;
        }
        
        if (m_super != null)
        {
            m_super.gameObject.SetActive(true);
            int remainTime = SuperDefendPayload.Instance.GetRemainTime(tile);
            if (remainTime > 0)
            {
                m_superLabel.text = Utils.XLAT("march_mega_defense_in_progress_name");
            }
            else
            {
                m_super.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// A null tile or a tile without wonder data hides the whole state block.
    /// </summary>
    protected void UpdateStateUI(TileData tile)
    {
        if (tile == null || null == tile.WonderData)
        {
            m_root.SetActive(false);
            return;
        }

        m_root.SetActive(true);
        m_stateName.text = GetStateString(tile.WonderData);

        // The two protected invasion substates use the UILabel pair; every other case uses the
        // TextMesh pair.
        if(tile.WonderData.State == "fighting" &&((tile.WonderData.SubState == "occupy_other_protected")|| (tile.WonderData.SubState == "recapture_protected")) )
        {
            m_remainTime.gameObject.SetActive(false);
            m_stateName.gameObject.SetActive(false);

            stateLable.gameObject.SetActive(true);
            m_invadeState.gameObject.SetActive(true);

            m_invadeState.text = GetStateLeftTime(tile.WonderData);
            stateLable.text = GetStateString(tile.WonderData);
        }
        else
        {
            m_stateName.gameObject.SetActive(true);
            stateLable.gameObject.SetActive(false);

            m_remainTime.gameObject.SetActive(true);
            m_invadeState.gameObject.SetActive(false);
            m_remainTime.text = GetStateLeftTime(tile.WonderData);
        }
    }
    
    /// <summary>
    /// Both protected substates map to the same defense text, protected and unOpen share one text,
    /// and any other state yields an empty string.
    /// </summary>
    protected string GetStateString(DB.WonderData wonderData)
    {
        string result = string.Empty;
        switch (wonderData.State)
        {
            case "fighting":
                {
                    if(wonderData.SubState == "occupy_other_protected")
                    {
                        result = ScriptLocalization.Get("throne_invasion_defense_situation_name", true);
                    }
                    else if (wonderData.SubState == "recapture_protected")
                    {
                        result = ScriptLocalization.Get("throne_invasion_defense_situation_name", true);
                    }
                    else
                    {
                        result = ScriptLocalization.Get("throne_challenge_status", true);
                    }
                }
                break;
            case "protected":
            case "unOpen":
                result = ScriptLocalization.Get("throne_protected_status", true);
                break;
        }

        return result;
    }
    
    /// <summary>
    /// Hides the time background and label on every call and shows them again only for
    /// occupy_other_protected with a non-zero owner uid, so each call also resets them.
    /// </summary>
    protected string GetStateLeftTime(DB.WonderData wonderData)
    {
        timeBg.gameObject.SetActive(false);
        timeLabel.gameObject.SetActive(false);

        string result = string.Empty;

        // An unowned wonder under normal fighting shows no countdown.
        if(wonderData.State == "fighting" && wonderData.OWNER_ALLIANCE_ID == 0 && wonderData.SubState == "normal")
        {
            result = string.Empty;
        }
        else if(wonderData.State == "fighting"  &&(wonderData.SubState == "occupy_other_protected"))
        {
            if(wonderData.OWNER_UID != 0)
            {
                timeBg.gameObject.SetActive(true);
                timeLabel.gameObject.SetActive(true);
                Dictionary<string, string> para = new Dictionary<string, string>();

                // The countdown is StateChangeTime minus server time, e.g. 5000 - 4700 gives 300
                // seconds.
                para.Add("0", Utils.FormatTime((int)wonderData.StateChangeTime - NetServerTime.inst.ServerTimestamp, true, false, true));
                timeLabel.text = ScriptLocalization.GetWithPara("throne_invasion_competion_status", para, true);
            }

            // The message depends on whether the wonder is on the local player's world.
            if(wonderData.WORLD_ID ==  PlayerData.inst.userData.world_id)
            {
                result = Utils.XLAT("throne_invasion_other_occupy_open_name");
            }
            else
            {
                result = Utils.XLAT("throne_invasion_repel_lift_description");
            }
        }
        else if(wonderData.State == "fighting"  &&(wonderData.SubState == "recapture_protected"))
        {
            // The recapture countdown runs to Sub_State_Change_Time rather than StateChangeTime.
            result = Utils.FormatTime(wonderData.Sub_State_Change_Time - NetServerTime.inst.ServerTimestamp, true, false, true);
        }
        else
        {
            // Counts down to the next state change; at or past it, e.g. change 1000 at time 1000,
            // the text is empty.
            int leftTime = (int)wonderData.StateChangeTime - NetServerTime.inst.ServerTimestamp;
            if (leftTime <= 0)
            {
                result = string.Empty;
            }
            else
            {
                result = Utils.FormatTime(leftTime, true, false, true);
            }
        }

        return result;
    }
    
    public void UpdateBannerUI(TileData tile)
    {
        DB.UserData userData = tile.UserData;
        DB.WonderData WonderData = tile.WonderData;
        // The name block is shown for owned tiles, and for protected wonders even without an
        // owner.
        m_RootNode.SetActive(tile.OwnerID != 0);
        if (WonderData != null && WonderData.State == "protected")
        {
            m_RootNode.SetActive(true);
        }
        string acronym = string.Empty;
        DB.AllianceData allianceData = DBManager.inst.DB_Alliance.Get(tile.AllianceID);
        // A protected wonder with no tile user falls back to the king's user and alliance,
        // replacing the tile's alliance lookup.
        if (userData == null && WonderData != null && WonderData.State == "protected")
        {
            userData = DBManager.inst.DB_User.Get(WonderData.KING_UID);
            allianceData = DBManager.inst.DB_Alliance.Get(WonderData.KING_ALLIANCE_ID);
        }
        if (allianceData != null)
        {
            acronym = string.Format("({0})", allianceData.allianceAcronym);
            m_Symbol.gameObject.SetActive(true);
            m_Symbol.SetSymbols(allianceData.allianceSymbolCode);
        }
        else
        {
            m_Symbol.gameObject.SetActive(false);
        }
        string name = string.Empty;
        if (userData != null)
        {
            name = userData.userName;
            // Adds a world suffix for foreigners not owning this tile as the local player, and for
            // pit users; e.g. "(ABC)" + "Name" on world 12 becomes "(ABC)Name.k12".
            if ((userData.IsForeigner && tile.OwnerID !=  PlayerData.inst.uid) || userData.IsPit)
            {
                name = name + ".k" + userData.world_id;
            }
        }
        base.Name = acronym + name;
        // The knife marker shows for any foreign or pit user, including on the local player's own
        // tile.
        m_Knife.SetActive(userData != null && (userData.IsForeigner || userData.IsPit) );
        
        // The color uses tile.UserData, not the king fallback chosen above.
        UpdateNameColor(tile);
        if (m_NameRenderer)
        {
            // Converts the name's world bounds into the label's local space, then places the
            // symbol 50 units left of the left edge and the knife 50 units right of the right
            // edge.
            Bounds bounds = m_NameRenderer.bounds;
            Vector3 symbolPos = new Vector3(bounds.min.x, bounds.center.y, bounds.center.z);
            symbolPos = m_NameLabel.transform.InverseTransformPoint(symbolPos);
            symbolPos.x = symbolPos.x - 50f;
            m_Symbol.transform.localPosition = symbolPos;

            Vector3 knifePos = new Vector3(bounds.max.x, bounds.center.y, bounds.center.z);
            knifePos = m_NameLabel.transform.InverseTransformPoint(knifePos);
            knifePos.x = knifePos.x + 50f;
            m_Knife.transform.localPosition = knifePos;
        }
    }

    /// <summary>
    /// Order of checks: own tile gives the player color; if the player has an alliance and the tile
    /// matches it, the ally color; otherwise a foreign tile user gives the enemy color and anything
    /// else the neutral color.
    /// </summary>
    private void UpdateNameColor(TileData tile)
    {
        if (tile.OwnerID == PlayerData.inst.uid)
        {
            m_NameLabel.color = playerColor;
        }
        else
        {
            DB.AllianceData self = PlayerData.inst.allianceData;
            if (self != null)
            {
                if (tile.AllianceID == PlayerData.inst.allianceId)
                {
                    m_NameLabel.color = allyColor;
                }
                else
                {
                    DB.UserData user = tile.UserData;
                    if (user != null && user.IsForeigner)
                    {
                        m_NameLabel.color = enemyColor;
                    }
                    else
                    {
                        m_NameLabel.color = neutralColor;
                    }
                }
            }
            else
            {
                DB.UserData user = tile.UserData;
                if (user != null && user.IsForeigner)
                {
                    m_NameLabel.color = enemyColor;
                }
                else
                {
                    m_NameLabel.color = neutralColor;
                }
            }
        }
    }
}
