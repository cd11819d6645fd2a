/*
 * Checks how ViewPortAdjuster fits a 640 by 960 play area to the screen. A wider screen keeps 2:3
 * between side bars; a taller one shows more height down to an aspect of 430/949 and letterboxes
 * below it. setClip narrows the camera to a sub-area.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ViewPortTests : EngineTest {

	static (Camera, ViewPortAdjuster) MainCamera(int width, int height) {
		Host.SetScreen(width, height);
		var go = new GameObject("Main Camera");
		Camera cam = go.AddComponent<Camera>();
		return (cam, go.AddComponent<ViewPortAdjuster>());
	}

	[Fact]
	public void AWiderScreenKeepsTheTwoToThreeAreaBetweenSideBars() {
		(Camera cam, ViewPortAdjuster via) = MainCamera(1536, 2048);
		// At 2:3, a height of 2048 is 1365.3 wide, which is 0.8889 of 1536, leaving 0.0556 on each
		// side.
		Assert.Equal(0.0556f, cam.rect.x, 3);
		Assert.Equal(0.8889f, cam.rect.width, 3);
		Assert.Equal(1f, cam.rect.height, 3);
		Assert.Equal(2f / 3f, cam.aspect, 3);
		Assert.Equal(480f, cam.orthographicSize);
		Assert.False(via.bannerArea);
	}

	[Theory]
	[InlineData(640, 960, 480f, 0f, 0f, false)]		// the reference screen
	[InlineData(1080, 1920, 568.9f, 0f, 88.9f, true)]	// taller: the view grows and flags banner room
	[InlineData(400, 1000, 706f, 0.0587f, 226f, true)]	// below 430/949: letterboxed at that aspect
	public void TallerScreensKeepTheWidthAndGrowOrLetterboxTheHeight(int w, int h, float ortho, float rectY, float offy, bool banner) {
		(Camera cam, ViewPortAdjuster via) = MainCamera(w, h);
		// At 1080 by 1920 the 640 width shows 1137.8 high, half of which is 568.9, and offy is
		// 568.9 - 480 = 88.9. At 400 by 1000 the height is capped at 640 * 949 / 430 = 1412.5,
		// giving a rect 0.883 high.
		Assert.Equal(ortho, cam.orthographicSize, 1);
		Assert.Equal(rectY, cam.rect.y, 3);
		Assert.Equal(offy, via.offy, 1);
		Assert.Equal(banner, via.bannerArea);
		Assert.Equal(0f, cam.rect.x);
	}

	[Fact]
	public void SetClipNarrowsTheCameraToAGameAreaAndRenderedFramesAreCounted() {
		(Camera cam, ViewPortAdjuster via) = MainCamera(640, 960);
		// The rect values are the arguments over the screen: 160/640, 240/960 and 320/640, and the
		// orthographic size is half of 480.
		via.setClip(0f, 160f, 240f, 320f, 480f);
		Assert.Equal(0.25f, cam.rect.x, 3);
		Assert.Equal(0.25f, cam.rect.y, 3);
		Assert.Equal(0.5f, cam.rect.width, 3);
		Assert.Equal(240f, cam.orthographicSize, 3);
		Assert.Equal(0f, via.transform.position.x, 3);
		Assert.Equal(0f, via.transform.position.y, 3);

		Host.Step(3);
		Assert.Equal(3, via.cameco);
	}
}
