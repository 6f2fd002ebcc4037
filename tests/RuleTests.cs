/*
 * Checks LinkInfo width scaling and PlayerPrefsX bool arrays stored in a file-backed PlayerPrefs.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void ScalingALinkScalesItsWidths()
    {
        LinkInfo link = new LinkInfo { obj = new GameObject("link"), width = 2 };
        // A factor of 1.5 on width 2 gives a scaled width of 3, a half of 1.5 and an x scale of
        // 1.5.
        link.updateScaleAndScaleProps(1.5f, 1);
        Assert.Equal(3, link.widthScaled);
        Assert.Equal(1.5f, link.widthScaledHalf);
        Assert.Equal(1.5f, link.obj.transform.localScale.x);
    }

    [Fact]
    public void ABoolArrayHasItsDefaultUntilSavedThenRoundTrips()
    {
        // A fresh temp file holds nothing, so the default fills all three slots.
        PlayerPrefs.path = Path.GetTempFileName();
        Assert.Equal(new[] { true, true, true }, PlayerPrefsX.GetBoolArray("flags", true, 3));
        PlayerPrefsX.SetBoolArray("flags", new[] { true, false, true });
        PlayerPrefs.path = PlayerPrefs.path;
        // The stored three values win over both the false default and the length of 20.
        Assert.Equal(new[] { true, false, true }, PlayerPrefsX.GetBoolArray("flags", false, 20));
    }
}
