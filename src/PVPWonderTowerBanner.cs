/*
 * Renders the map banner for a wonder tower: owner name with alliance acronym and symbol, a knife
 * marker for foreign or pit owners, a name color set by relation to the local player, and a
 * mega-defense marker. UpdateUI refreshes all of these and caches the tile. While enabled,
 * SecondTick re-reads the cached tile on each Oscillator second and refreshes only the defense
 * marker. Unlike the wonder banner, it has no state text and no fallback to a king.
 */
using UnityEngine;
using DB;


public class PVPWonderTowerBanner : SpriteBanner
{
    private static readonly Color playerColor = new Color(255 / 255f, 255 / 255f, 175 / 255f, 1);
    private static readonly Color enemyColor = Color.red;
    private static readonly Color allyColor = new Color(94 / 255f, 249 / 255f, 249 / 255f, 1);
    private static readonly Color neutralColor = Color.white;

    public PVPAllianceSymbol m_Symbol;
    public GameObject m_RootNode;
    public GameObject m_Knife;

    [SerializeField]
    protected GameObject m_super;
    [SerializeField]
    protected TextMesh m_superLabel;

    protected TileData m_tileData;

    /// <summary>
    /// The base update runs first, then the tile is cached for per-second ticks.
    /// </summary>
    public override void UpdateUI(TileData tile)
    {
        base.UpdateUI(tile);

        m_tileData = tile;

        // The name block is shown only for tiles with a non-zero owner.
        m_RootNode.SetActive(tile.OwnerID != 0);
        string acronym = string.Empty;
        DB.AllianceData allianceData = DBManager.inst.DB_Alliance.Get(tile.AllianceID);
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
        DB.UserData user = tile.UserData;
        string name = string.Empty;
        if (user != null)
        {
            name = user.userName;
            // Foreigners not owning this tile as the local player, and pit users, get a ".k" +
            // world id suffix, e.g. "Name.k12".
            if ((user.IsForeigner && tile.OwnerID !=  PlayerData.inst.uid) || user.IsPit)
            {
                name = name + ".k" + user.world_id;
            }
        }
        base.Name = acronym + name;
        // The knife marker shows for any foreign or pit user, including the local player.
        m_Knife.SetActive( user != null && (user.IsForeigner || user.IsPit));

        UpdateNameColor(tile);

        UpdateSuper(tile);

        // Places the symbol 50 units left and the knife 50 units right of the name's bounds, in
        // the name label's local space.
        if (m_NameRenderer)
        {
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
    /// Only a null tile is rejected here; wonder data is not required. The marker is shown first
    /// and hidden when no mega-defense time remains.
    /// </summary>
    private void UpdateSuper(TileData tile)
    {
        if (tile == null)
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
    /// Subscribes while enabled; OnDisable removes the same handler when the Oscillator is
    /// available.
    /// </summary>
    public void OnEnable()
    {
        Oscillator.Instance.secondEvent += SecondTick;
    }
    
    protected void SecondTick(int delta)
    {
        UpdateSuper(m_tileData);
    } 

    public void OnDisable()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= SecondTick;
        }
    }

    /// <summary>
    /// Own tile gives the player color; a matching alliance, checked only when the player has one,
    /// gives the ally color; a foreign tile user gives the enemy color, and anything else the
    /// neutral color.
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
