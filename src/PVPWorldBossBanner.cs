/*
 * Fills a world boss banner with the boss's localized name and level from its config entry, then
 * places the circle sprite at the left edge of the name. A tile without boss data gets only the
 * base update, and a missing config leaves the texts unchanged.
 */
using UnityEngine;
using DB;

public class PVPWorldBossBanner : SpriteBanner
{
    [SerializeField]
    protected TextMesh m_bossName;

    [SerializeField]
    protected TextMesh m_bossLevel;

    [SerializeField]
    protected UISpriteMesh m_circle;
    
    public override void UpdateUI(TileData tile)
    {
        base.UpdateUI(tile);
        WorldBossData worldBossData = tile.WorldBossData;
        if (worldBossData != null)
        {
            WorldBossStaticInfo bossInfo = ConfigManager.inst.DB_WorldBoss.GetData(worldBossData.configId);
            if (bossInfo != null)
            {
                m_bossName.text = bossInfo.LocalName;
                m_bossLevel.text = bossInfo.Level.ToString();
            }

            if (m_bossName)
            {
                Bounds bounds = m_bossName.GetComponent<Renderer>().bounds;
                Vector3 symbolPos = new Vector3(bounds.min.x, bounds.center.y, bounds.center.z);
                symbolPos = m_bossName.transform.InverseTransformPoint(symbolPos);
                // Moves the circle by half its width from the name's left edge, e.g. a width of 40
                // places it 20 units further left.
                symbolPos.x = symbolPos.x - 0.5f * m_circle.width;
                m_circle.transform.localPosition = symbolPos;
            }
        }
    }
}
