/*
 * Christmas login calendar popup. Each ShowChristmasEveContent call loads the frame and Father
 * Christmas textures, wires up and refreshes every slot renderer under itemRoot, and switches from
 * the calendar to the Father Christmas view once the day-25 gift has been claimed. Pressing a
 * claimable card opens the gift popup, whose claim callback refreshes the calendar and plays the
 * fade-in when day 25 was the day claimed.
 */
using UnityEngine;

public class SuperLoginChristmasEvePopup : UI.Popup
{
    public UITexture christmasEveFrame;
    public UITexture fatherChristmas;
    public UnityEngine.Animation fatherChristmasAnim;

    public GameObject itemRoot;

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        ShowChristmasEveContent();
    }

    private void OnDailyCardPressed(SuperLoginMainInfo mainInfo)
    {
        if(mainInfo == null)
        {
            return;
        }
        
        UI.UIManager.inst.OpenPopup("SuperLogin/SuperLoginChristmasEveGiftPopup", new SuperLoginChristmasEveGiftPopup.Parameter() { mainInfo = mainInfo, onGiftReceived = OnGiftClaimed});
    }

    private void OnGiftClaimed(int day)
    {
        ShowChristmasEveContent();

        // The animation plays only for the claim that completes day 25, not when the popup is
        // reopened later.
        if (day == 25 && Is25thDayGiftReceived())
        {
            fatherChristmasAnim.Play("FatherChristmasFadeIn");
        }
    }

    private void ShowChristmasEveContent()
    {
        BuilderFactory.Instance.HandyBuild(christmasEveFrame, "Texture/SuperLogin/Advent/advent_dialog_decorative_image", null, false, false, string.Empty);
        BuilderFactory.Instance.HandyBuild(fatherChristmas, "Texture/SuperLogin/Advent/advent_father_christmas_image", null, true, false, string.Empty);

        var slotRenderer = itemRoot.GetComponentsInChildren<ChristmasEveItemSlotRenderer>();
        if (slotRenderer != null)
        {
            for (int i = 0; i < slotRenderer.Length; i++)
            {
                // Removing before adding keeps one subscription per slot, even though this runs on
                // every show and after every claim.
                slotRenderer[i].onDailyCardPressed -= OnDailyCardPressed;
                slotRenderer[i].onDailyCardPressed += OnDailyCardPressed;
                slotRenderer[i].UpdateUI();
            }
        }

        NGUITools.SetActive(itemRoot, !Is25thDayGiftReceived());
        NGUITools.SetActive(fatherChristmas.transform.parent.gameObject, Is25thDayGiftReceived());
    }

    private bool Is25thDayGiftReceived()
    {
        var superLoginMainList = ConfigManager.inst.DB_SuperLoginMain.GetSuperLoginMainInfoListByGroup("super_log_in_christmas");
        if (superLoginMainList != null)
        {
            // The check reads the day-25 config entry's state; with no group or no day-25 entry
            // the calendar stays shown.
            var eveDayInfo = superLoginMainList.Find(x => x.day == 25);
            if (eveDayInfo != null)
            {
                return eveDayInfo.RewardState == SuperLoginPayload.DailyRewardState.HAS_GOT;
            }
        }

        return false;
    }

    public void OnCloseBtnPressed()
    {
        UI.UIManager.inst.ClosePopup(this.ID, null);
    }
}
