using System.Collections;
using UI;

/// <summary>
/// Speeds a job up with gold: shows the time the job has left and the gold that finishes it, which
/// the use button spends. The time is read again each second, so a reply that shortens the job shows,
/// and the popup closes once the job is over.
/// </summary>
public class SpeedUpPopUp : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public long jobId;
        public ItemBag.ItemType speedupType;
        public bool canUseSpeedupArtifact;
        public bool canUseCommonSpeedup;
    }

    public UILabel timeLabel;
    public UILabel goldLabel;

    private Parameter _param;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter;
        Oscillator.Instance.secondEvent += OnSecond;
        Refresh();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int time)
    {
        Refresh();
    }

    private void Refresh()
    {
        JobHandle job = JobManager.Instance.GetUnfinishedJob(_param.jobId);
        if (!job)
        {
            UIManager.inst.ClosePopup(ID);
            return;
        }
        timeLabel.text = Utils.FormatTime(job.LeftTime());
        goldLabel.text = ItemBag.CalculateCost(job.LeftTime(), 0, job.GetJobID()).ToString();
    }

    public void OnUseClick()
    {
        JobHandle job = JobManager.Instance.GetUnfinishedJob(_param.jobId);
        if (!job)
        {
            return;
        }
        Hashtable postData = new Hashtable();
        postData.Add("job_id", job.GetJobID());
        postData.Add("gold", ItemBag.CalculateCost(job.LeftTime(), 0, job.GetJobID()));
        MessageHub.inst.GetPortByAction("City:speedUpByGold").SendRequest(postData, null, true);
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
