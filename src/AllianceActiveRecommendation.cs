/*
 * Drives a timed alliance recommendation for a player with no alliance and a city of level 3 or
 * more. One coroutine handle is kept, and every start cancels the previous job. Joining an
 * alliance cancels the job. Leaving, or a city update while no job runs, restarts it after one
 * minute. A hidden tip or an empty reply schedules the next try after five minutes.
 */
using System.Collections;
using UnityEngine;
using DB;

public class AllianceActiveRecommendation : MonoBehaviour
{
    public const float ONE_MINUTE = 60f;
    public const float FIVE_MINUTES = 300f;

    public AllianceRecommendTip m_Tip;

    private Coroutine m_RecommendCoroutine;

    void Start()
    {
        AllianceManager.Instance.onJoin += OnJoin;
        AllianceManager.Instance.onLeave += OnLeave;
        DBManager.inst.DB_City.onDataUpdate += OnCityDataChanged;
        m_Tip.gameObject.SetActive(false);

        StartRecommendJob(ONE_MINUTE);
    }

    void OnDestroy()
    {
        AllianceManager.Instance.onJoin -= OnJoin;
        AllianceManager.Instance.onLeave -= OnLeave;
        // The city handler is removed only while the engine is available and not shutting down, so
        // teardown does not reach DBManager then.
        if (GameEngine.IsAvailable && !GameEngine.IsShuttingDown)
        {
            DBManager.inst.DB_City.onDataUpdate -= OnCityDataChanged;
        }

        StopRecommendJob();
    }

    void OnJoin()
    {
        m_Tip.Hide();
        StopRecommendJob();
    }

    void OnLeave()
    {
        StartRecommendJob(ONE_MINUTE);
    }

    void OnCityDataChanged(long cityId)
    {
        if (cityId == PlayerData.inst.playerCityData.cityId)
        {
            if(m_RecommendCoroutine == null)
                StartRecommendJob(ONE_MINUTE);
        }
    }

    void OnTipHide()
    {
        StartRecommendJob(FIVE_MINUTES);
    }

    void StartRecommendJob(float delay)
    {

        StopRecommendJob();

        // If either condition fails, the handle stays null and nothing is scheduled.
        if (PlayerData.inst.allianceId == 0 && PlayerData.inst.playerCityData.level >= 3)
        {
            m_RecommendCoroutine = StartCoroutine(RecommendJob(delay));
        }
    }

    void StopRecommendJob()
    {
        if (m_RecommendCoroutine != null)
        {
            StopCoroutine(m_RecommendCoroutine);
            m_RecommendCoroutine = null;
        }
    }

    IEnumerator RecommendJob(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Clearing the handle once the wait ends lets OnCityDataChanged start a new job while the
        // request is pending or after it.
        m_RecommendCoroutine = null;

        // For any other recommendation type, nothing is requested and this run schedules no
        // further job.
        if (AllianceManager.Instance.ActiveRecommendationType == ActiveRecommendationType.Alliance)
        {
            Hashtable postData = new Hashtable();
            postData["lang"] = Language.Instance.GetAllianceLanguage();
            MessageHub.inst.GetPortByAction("Alliance:recommendOneAlliance")
            .SendRequest(postData, (ret, orgData) =>
            {
                Hashtable data = orgData as Hashtable;
                if (data != null)
                {
                    AllianceSearchItemData item = new AllianceSearchItemData();
                    item.Decode(data);
                    // An alliance id of 0 counts as no recommendation and retries in five minutes,
                    // the same as a missing reply.
                    if (item.allianceID != 0)
                    {
                        m_Tip.Show(item, OnTipHide);
                    }
                    else
                    {
                        StartRecommendJob(FIVE_MINUTES);
                    }
                }
                else
                {
                    StartRecommendJob(FIVE_MINUTES);
                }
            },
            false);
        }
    }
}
