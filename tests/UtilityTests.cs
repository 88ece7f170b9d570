/*
 * Tests standalone helpers, one per test: the SecureInt wrappers, a bounded cache, spline and
 * envelope curves, a helix index mapping, the log pipeline, config id ranges, alliance tech
 * experience and two effect components. Each test builds its own objects, and the tests that touch
 * Host-backed services construct a Host first. The only shared code is the reflection helper
 * Field, which lets a test look past a public property to the field behind it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

public class UtilityTests
{
    /// <summary>
    /// Reads a private instance field by reflection, so a test can compare the stored value with
    /// the value the property returns. If the name is unknown, GetField returns null and the call
    /// throws.
    /// </summary>
    static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void SecureIntsKeepTheirValueWhileTheStoredFieldDiffers()
    {
        new Host();
        SecureInt i = new SecureInt();
        SecureUInt u = new SecureUInt();
        bool differed = false;
        i.val = 5;
        u.val = 4000000000u;
        // Five rounds of x*3-7 starting from 5 give 8, 17, 44, 125 and 368, which equals 5*243 -
        // 7*121. The uint starts near its top, so 4000000005 checks that values above int.MaxValue
        // survive.
        for (int n = 0; n < 5; n++)
        {
            i.val = i.val * 3 - 7;
            u.val = u.val + 1;
            // The test passes if the stored mValue differs from the read value in any one of the
            // rounds.
            differed |= (int)Field(i, "mValue") != i.val;
        }
        Assert.Equal(5 * 243 - 7 * 121, i.val);
        Assert.Equal(4000000005u, u.val);
        Assert.True(differed);
    }

    [Fact]
    public void FrequencyCacheEvictsTheLeastRecentlyUsedAndHandsItToTheCallback()
    {
        List<string> destroyed = new List<string>();
        // Capacity is 2. The callback receives the evicted value ("B"), not its key.
        FrequencyCache<string> cache = new FrequencyCache<string>(2, s => destroyed.Add(s));
        cache.AddObject("a", "A");
        cache.AddObject("b", "B");
        string found;
        // Reading "a" marks it as recently used, so adding "c" evicts "b" instead.
        Assert.True(cache.TryGetObject("a", out found));
        cache.AddObject("c", "C");
        Assert.Equal(new[] { "B" }, destroyed);
        Assert.False(cache.TryGetObject("b", out found));
        Assert.True(cache.TryGetObject("a", out found));
        // Clear hands every remaining value to the callback, here C before A.
        cache.Clear();
        Assert.Equal(new[] { "B", "C", "A" }, destroyed);
    }

    [Fact]
    public void SplinePassesItsControlPointsAndTheEnvelopeFollowsIt()
    {
        CRSpline spline = new CRSpline();
        Vector3[] points = { new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(2, 0, 0), new Vector3(3, 1, 0) };
        foreach (Vector3 p in points)
        {
            spline.AddSplinePoint(p);
        }
        // With four control points, the parameters 1/3 and 2/3 land exactly on the two inner
        // points.
        Assert.Equal(points[1], spline.GetInterpolatedSplinePoint(1f / 3));
        Assert.Equal(points[2], spline.GetInterpolatedSplinePoint(2f / 3));

        EnvelopeGraph graph = new EnvelopeGraph();
        graph.AddItem(new Vector2(0, 0));
        graph.AddItem(new Vector2(10, 1));
        // Without a spline, the two items interpolate linearly: x = 3 on a 0..10 span gives 0.3.
        Assert.Equal(0.3f, graph.GetValue(3f), 4);
        graph.SetSpline(spline);
        // With a spline set, the value at 5 is 1.5 rather than the linear 0.5. Past the last item
        // (x = 10) the result is 0.
        Assert.Equal(1.5f, graph.GetValue(5f), 4);
        Assert.Equal(0f, graph.GetValue(11f));
    }

    [Fact]
    public void HelixIndexAndCoordinateMapBothWays()
    {
        // Indices start at 1 at the origin.
        Assert.Equal(1, HelixArrayCalaculater.GetIndex(0, 0));
        Assert.Equal(9, HelixArrayCalaculater.GetIndex(1, 1));
        // Checks the mapping both ways over the first 49 indices.
        for (int index = 1; index <= 49; index++)
        {
            WorldCoordinate c = HelixArrayCalaculater.GetCoordinate(index);
            Assert.Equal(index, HelixArrayCalaculater.GetIndex(c.X, c.Y));
        }
    }

    [Fact]
    public void LogPipelineWritesItsLogFileAndKeepsConsoleItems()
    {
        // A fresh folder keeps log files from earlier runs out of the Single check below.
        string dir = Path.Combine(Path.GetTempPath(), "logpipe-" + Guid.NewGuid());
        new Host(dir);
        LogPipeline.Startup(LogPipeline.LogTarget.All);
        LogPipeline.Log("hello", "", LogType.Log);
        LogPipeline.Log("boom", "at Main", LogType.Exception);
        Assert.Equal(2, LogPipeline.logs.Count);
        LogPipeline.Terminate();
        string[] files = Directory.GetFiles(Path.Combine(dir, "log_pipeline"), "dw_*.log");
        Assert.Single(files);
        // Each entry is written as "[Type]message", followed by its stack text on a new line when
        // that text is non-empty. Carriage returns are stripped so the check holds with either
        // line ending.
        Assert.Equal("[Log]hello\n[Exception]boom\nat Main\n", File.ReadAllText(files[0]).Replace("\r", ""));
        // After Terminate has written the file, the in-memory list is null.
        Assert.Null(LogPipeline.logs);
    }

    [Fact]
    public void ConfigAddressMapsAnIdToItsTable()
    {
        ConfigAddress address = new ConfigAddress();
        // Keys are string starting ids. 1234567 and 1200001 fall under the 1200000 start, and
        // 399999 under 300000. 77 lies below both starts and gets the empty string.
        address.BuildDB(new Hashtable { { "1200000", "buildings" }, { "300000", "itemlist" } });
        Assert.Equal("buildings", address.GetConfigName(1234567));
        Assert.True(address.IsBuilding(1200001));
        Assert.True(address.IsItem(399999));
        Assert.False(address.IsResearch(399999));
        Assert.Equal(string.Empty, address.GetConfigName(77));
    }

    [Fact]
    public void AllianceTechGivesTheExpOfTheAskedLevel()
    {
        // Levels 1 to 3 return exps at that index. Level 4 is past maxExpIndex and returns
        // TotalExp, 60.
        AllianceTechInfo tech = new AllianceTechInfo { exps = new[] { 0, 10, 20, 30, 0, 0 }, maxExpIndex = 3, TotalExp = 60 };
        Assert.Equal(new[] { 10, 20, 30, 60 }, new[] { tech.GetExp(1), tech.GetExp(2), tech.GetExp(3), tech.GetExp(4) });
    }

    [Fact]
    public void ReplaceColorAndZScaleComputeFromTheirSettings()
    {
        new Host();
        GameObject go = new GameObject("fx");
        ReplaceColor replace = go.AddComponent<ReplaceColor>();
        Color key;
        ColorUtility.TryParseHtmlString("#929292FF", out key);
        // The component fills its table on its own, with 21 entries in all.
        Assert.Equal(new Color32(0xDD, 0xD2, 0xB1, 0xFF), (Color32)replace.replaceColor[key]);
        Assert.Equal(21, replace.replaceColor.Count);

        ZScaleAnimation z = go.AddComponent<ZScaleAnimation>();
        // With ratio 1, min 0.5 and max 2, a z of -250 yields the minimum scale and -5000 the
        // maximum.
        z.cameraRalationRatio = 1f;
        z.ScaleMin = 0.5f;
        z.ScalseMax = 2f;
        go.transform.position = new Vector3(0, 0, -250);
        Assert.Equal(Vector3.one * 0.5f, z.GetScale());
        go.transform.position = new Vector3(0, 0, -5000);
        Assert.Equal(Vector3.one * 2f, z.GetScale());
    }
}
