using UI;

public class SpeedUpPopUp : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public long jobId;
        public ItemBag.ItemType speedupType;
        public bool canUseSpeedupArtifact;
        public bool canUseCommonSpeedup;
    }
}
