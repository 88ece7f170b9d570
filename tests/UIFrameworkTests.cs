/*
 * Drives the UI manager and several widgets in a booted host: popups and dialogs with their
 * stacks, system blockers, alerts, toasts, a ButtonBar grid, a UIPager and the HUD and page
 * tracing around a dialog. Boot gives each test a fresh persistent folder, default server data and
 * three seconds of start-up. Most checks read host.Dump, which lists the object tree as names
 * indented two spaces per level with label text shown as text="...", and count matches with a
 * regex.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// An empty Dialog subclass; the test adds it to the prefab list under its own name so that "open
/// SampleDlg Dlg" can create it.
/// </summary>
public class SampleDlg : Dialog
{
}

public class UIFrameworkTests
{
    static Host Boot()
    {
        Host host = new Host(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "uiframework-" + System.Guid.NewGuid())).FullName);
        host.StartServer();
        host.Boot();
        host.Wait(3f);
        return host;
    }

    static int Count(string text, string pattern)
    {
        return Regex.Matches(text, pattern).Count;
    }

    [Fact]
    public void PopupsAndDialogsOpenStackGoBackAndClose()
    {
        // Resources.Root is static, so it is restored in finally and the temporary resource folder
        // is deleted.
        string real = Resources.Root;
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "uiframework-" + System.Guid.NewGuid())).FullName;
        // The redirected root holds the real prefab list plus a SampleDlg entry, and only the
        // prelude text asset is copied over.
        File.WriteAllText(Path.Combine(dir, "prefabs.txt"), File.ReadAllText(Path.Combine(real, "prefabs.txt")) + "\nSampleDlg = SampleDlg\n");
        Directory.CreateDirectory(Path.Combine(dir, "TextAsset", "Prelude"));
        File.Copy(Path.Combine(real, "TextAsset", "Prelude", "prelude.json"), Path.Combine(dir, "TextAsset", "Prelude", "prelude.json"));
        Resources.Root = dir;
        try
        {
            Host host = Boot();
            int yes = 0, no = 0;
            UIManager.inst.OpenPopup("MessageBoxWith2Buttons", new MessageBoxWith2Buttons.Parameter { title = "T", content = "C", yes = "Y", no = "N", yesCallback = () => yes++, noCallback = () => no++ });
            host.Frames(1);
            Assert.Contains("text=\"C\"", host.Dump("MessageBoxWith2Buttons(Clone)"));
            // Run answers with one line naming the full path of the clicked object; the yes button
            // calls only yesCallback, and the popup stack is left empty.
            Assert.Equal("clicked UIManager/uiRoot/ui2DCamera/MessageBoxWith2Buttons(Clone)/yesButton\n", host.Run("click yesButton"));
            Assert.Equal(1, yes);
            Assert.Equal(0, no);
            Assert.Equal(0, UIManager.inst.popupStackCount);
            Assert.DoesNotContain("MessageBoxWith2Buttons", host.Dump());

            // The first open shows no back button; the second open makes the stack two deep and
            // shows a back button, yet only one SampleDlg clone exists.
            host.Run("open SampleDlg Dlg");
            Assert.Null(Host.Find("BT_Back"));
            host.Run("open SampleDlg Dlg");
            Assert.Equal(2, UIManager.inst.dialogStackCount);
            Assert.Equal(1, Count(host.Dump(), "SampleDlg\\(Clone\\)"));
            // Back pops one level and keeps the dialog, and close clears the stack and removes the
            // clone.
            host.Run("click BT_Back");
            Assert.Equal(1, UIManager.inst.dialogStackCount);
            Assert.True(UIManager.inst.IsDlgExist("SampleDlg"));
            Assert.Null(Host.Find("BT_Back"));
            host.Run("click BT_Close");
            Assert.Equal(0, UIManager.inst.dialogStackCount);
            Assert.Null(Host.Find("SampleDlg(Clone)"));
            // Neither of these opens may add to either stack or log an exception.
            UIManager.inst.OpenPopup("Missing/NoSuchPopup", null);
            UIManager.inst.OpenDlg("Mail/MailMainDlg", null, true, true, true);
            Assert.Equal(0, UIManager.inst.popupStackCount + UIManager.inst.dialogStackCount);
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            Resources.Root = real;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ABlockerShownTwiceIsHiddenByOneHide()
    {
        Host host = Boot();
        int closed = 0;
        UIManager.inst.onAllSystemBlockerClosed += b => closed++;
        // The blocker is shown twice, but a single hide removes it and the closed event fires only
        // once.
        UIManager.inst.ShowSystemBlocker("FullScreenWait");
        UIManager.inst.ShowSystemBlocker("FullScreenWait");
        host.Frames(1);
        Assert.True(UIManager.inst.HasSystemBlocker);
        Assert.Equal("FullScreenWait(Clone)\n  normalWait\n", host.Dump("FullScreenWait(Clone)"));
        UIManager.inst.HideSystemBlocker("FullScreenWait");
        host.Frames(1);
        Assert.False(UIManager.inst.HasSystemBlocker);
        Assert.Null(Host.Find("FullScreenWait(Clone)"));
        Assert.Equal(1, closed);
    }

    [Fact]
    public void AlertShowsItsDescriptionAndTitleAndItsCloseButtonHidesIt()
    {
        Host host = Boot();
        // The description comes first and the title second; without a title the blocker shows
        // Error.
        Alert.Show("Lost connection", "Network");
        host.Frames(1);
        string shown = host.Dump("CommonBlocker(Clone)");
        Assert.Contains("ErrorWarning_Description  text=\"Lost connection\"", shown);
        Assert.Contains("ErrorWarning_Title  text=\"Network\"", shown);
        host.Run("click BT_Close");
        Assert.False(UIManager.inst.HasSystemBlocker);
        Alert.Show("Only a description");
        host.Frames(1);
        Assert.Contains("title  text=\"Error\"", host.Dump("CommonBlocker(Clone)"));
    }

    [Fact]
    public void AChoiceBlockerShowsItsWarningAfterOneWithoutIt()
    {
        Host host = Boot();
        // The first choice blocker has no warning and is closed with its left button before the
        // second one is shown.
        UIManager.inst.ShowSystemBlocker("CommonBlocker", new CommonBlocker.Parameter { type = CommonBlocker.CommonBlockerType.choice, descriptionText = "Leave?" });
        host.Run("click Choice_LeftButton");
        // ChoiceWarning is or-ed onto the default choice flags, so the warning panel is added to
        // the usual choice layout.
        UIManager.inst.ShowSystemBlocker("CommonBlocker", new CommonBlocker.Parameter { type = CommonBlocker.CommonBlockerType.choice, displayType = CommonBlocker.Parameter.DEFUALT_CHOICE | CommonBlocker.PanelChangeType.ChoiceWarning, warningText = "No way back" });
        host.Frames(1);
        Assert.Contains("Choice_Warning  text=\"No way back\"", host.Dump("CommonBlocker(Clone)"));
    }

    [Fact]
    public void ToastsWaitForLoadingThenShowOneAfterAnotherAndFade()
    {
        Host host = Boot();
        GameEngine engine = new GameObject("GameEngine").AddComponent<GameEngine>();
        int closed = 0;
        // Toasts queue until the game mode is CityMode: after a second in the default mode nothing
        // is shown. After the switch the first toast appears, closes with its callback, and the
        // second follows and then fades out.
        UIManager.inst.toast.Show("first", () => closed++, 1f);
        UIManager.inst.toast.Show("second", null, 1f);
        host.Wait(1f);
        Assert.DoesNotContain("first", host.Dump());
        engine.CurrentGameMode = GameEngine.GameMode.CityMode;
        host.Wait(0.5f);
        Assert.Contains("m_Content  text=\"first\"", host.Dump());
        host.Wait(1.6f);
        Assert.Equal(1, closed);
        Assert.Contains("m_Content  text=\"second\"", host.Dump());
        host.Wait(2.1f);
        Assert.DoesNotContain("second", host.Dump());
    }

    [Fact]
    public void AButtonBarGridLaysOutItsToggles()
    {
        Host host = Boot();
        GameObject template = new GameObject("tab");
        template.AddComponent<UIToggle>();
        ButtonBar bar = new GameObject("bar").AddComponent<ButtonBar>();
        bar.toggleItemPrefab = template.GetComponent<UIToggle>();
        // Three toggles are made from the template and laid out one cellWidth apart, and the first
        // starts selected.
        bar.count = 3;
        host.Frames(2);
        UIGrid grid = bar.GetComponent<UIGrid>();
        Assert.Equal(new[] { 0f, grid.cellWidth, 2 * grid.cellWidth }, grid.GetChildList().Select(t => t.localPosition.x));
        Assert.Equal(new[] { true, false, false }, grid.GetChildList().Select(t => t.GetComponent<UIToggle>().value));
        bar.SelectedIndex = 2;
        Assert.Equal(new[] { false, false, true }, grid.GetChildList().Select(t => t.GetComponent<UIToggle>().value));
        // Shrinking to one toggle leaves one child, which is selected, and an instantiated copy
        // builds the same single child.
        bar.count = 1;
        host.Frames(1);
        Assert.Equal(new[] { true }, grid.GetChildList().Select(t => t.GetComponent<UIToggle>().value));
        ButtonBar saved = Object.Instantiate(bar);
        host.Frames(1);
        Assert.Single(saved.GetComponent<UIGrid>().GetChildList());
    }

    [Fact]
    public void APagerShowsItsDotsAndMovesPagesOnItsArrows()
    {
        Host host = Boot();
        GameObject root = new GameObject("pager");
        // The root stays inactive while the parts are attached, so the pager's own set-up doesn't
        // run before its fields are assigned.
        root.SetActive(false);
        UIPager pager = root.AddComponent<UIPager>();
        pager.ButtonLeft = Part<UIButton>(root, "left");
        pager.ButtonRight = Part<UIButton>(root, "right");
        pager.Grid = Part<UIGrid>(root, "grid");
        pager.PrefabDot = Part<Transform>(root, "dotItem").gameObject;
        // The dot prefab gets a child sprite named DOT_FOREGROUND_NAME, which is the dot line the
        // dumps below match.
        Part<UISprite>(pager.PrefabDot, UIPager.DOT_FOREGROUND_NAME);
        root.SetActive(true);
        int page = 1;
        pager.CallbackLeft = () => pager.SetPage(--page);
        pager.CallbackRight = () => pager.SetPage(++page);
        // Starting at page 1 of 3 shows three dots and hides the left arrow; the arrow callbacks
        // change page and call SetPage themselves.
        pager.Init(1, 3);
        host.Frames(1);
        Assert.Equal(3, Count(host.Dump("pager"), "dotItem\\(Clone\\)"));
        Assert.Contains("dotItem(Clone)\n      dot\n", host.Dump("pager"));
        Assert.Null(Host.Find("left"));
        host.Run("click right");
        host.Run("click right");
        Assert.Equal(3, page);
        // On page 3 the right arrow is hidden and only one dot foreground is listed; going back to
        // page 2 shows the right arrow again.
        Assert.Null(Host.Find("right"));
        Assert.Equal(1, Count(host.Dump("pager"), " dot\n"));
        host.Run("click left");
        Assert.Equal(2, page);
        Assert.NotNull(Host.Find("right"));
    }

    static T Part<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        // A Transform can't be added with AddComponent, so the new object's own transform is
        // returned for that type.
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    [Fact]
    public void ADialogHidesTheHudAndTracesItsPageUntilItCloses()
    {
        Host host = Boot();
        host.Wait(2f);
        // Clears earlier trace entries so that only the dialog's open and close are counted.
        Ixnelix.IxnelixBi.Instance.traced.Clear();
        host.Run("open TimeLimitedGoal/TimeLimitedGoalDlg Dlg");
        // The dialog hides the public HUD while it is open, and closing it shows the HUD again.
        Assert.False(UIManager.inst.publicHUD.IsShow);
        host.Run("click TimeLimitedGoalDlg(Clone)/BT_Close");
        Assert.True(UIManager.inst.publicHUD.IsShow);
        // Exactly two traced events, open_page then close_page, and both name the dialog's clone
        // as page_id.
        Assert.Equal(new[] { "open_page", "close_page" }, Ixnelix.IxnelixBi.Instance.traced.Select(t => t.Split(' ')[0]));
        Assert.All(Ixnelix.IxnelixBi.Instance.traced, t => Assert.Contains("\"page_id\":\"TimeLimitedGoalDlg(Clone)\"", t));
    }
}
