/*
 * Checks that PluginUtility.SaveScreenShot answers through its callback only after the next frame.
 * The answer is "1" when the image lands in Pictures and "0" when the file is missing, and a
 * second request replaces the first request's callback.
 */
using System.IO;
using net.jp.zensatra.util;
using UnityEngine.StandIn;
using Xunit;

public class PluginUtilityTests : EngineTest {

	public PluginUtilityTests() {
		// xUnit builds a new instance for each test, so both classes are registered before every
		// test.
		Host.RegisterJavaClass(typeof(UtilPlugin));
		Host.RegisterJavaClass(typeof(com.unity3d.player.UnityPlayer));
	}

	[Fact]
	public void ASavedScreenshotReachesTheCallerInTheNextFrame() {
		string shot = Path.Combine(dataPath, "tmp.png");
		File.WriteAllBytes(shot, new byte[] { 1, 2, 3 });
		string result = null;
		PluginUtility.instance.SaveScreenShot(shot, code => result = code);
		Assert.Null(result);
		Host.Step();
		Assert.Equal("1", result);
		Assert.Single(Directory.GetFiles(Path.Combine(dataPath, "Pictures")));
	}

	[Fact]
	public void OnlyTheLatestCallerHearsAndAMissingImageReportsFailure() {
		string first = null, second = null;
		PluginUtility.instance.SaveScreenShot(Path.Combine(dataPath, "none.png"), code => first = code);
		PluginUtility.instance.SaveScreenShot(Path.Combine(dataPath, "none.png"), code => second = code);
		Host.Step();
		Assert.Null(first);
		Assert.Equal("0", second);
	}
}
