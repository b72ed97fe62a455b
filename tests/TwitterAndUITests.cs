/*
 * Checks the Twitter manager, the on-screen console, the ad buttons and the button lock against
 * the stubs. Each test starts with a cleared scene, a console label and a fresh TwitterManager,
 * and the constructor's Step gives them their Start. Clearing also destroys the previous SPTwitter
 * object, so SPTwitter.Instance then makes a new one that is signed out.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TwitterAndUITests
{
	UILabel label;
	TwitterManager twitter;
	TWResult result;

	public TwitterAndUITests ()
	{
		EngineHost.Clear();
		label = Host.ConsoleLabel();
		twitter = new GameObject("TwitterManager").AddComponent<TwitterManager>();
		EngineHost.Step(0.02f);
	}

	[Fact]
	public void LoginSignsInAndLoadsTheUserThenSignsOut ()
	{
		twitter.Login(r => result = r);
		Assert.True(TwitterManager.islogin);
		Assert.True(twitter.authComplete);
		Assert.Equal("player", result.data);
		Assert.NotNull(SPTwitter.Instance.userInfo.profile_image);
		// Calling Login while signed in signs out instead.
		twitter.Login(r => result = r);
		Assert.False(TwitterManager.islogin);
		Assert.False(SPTwitter.Instance.IsAuthed);
		// UIConsole joins logged lines with \n. The tail shows the user-data result, then the
		// second call's connect and log-out lines.
		Assert.EndsWith("OnUserDataRequestCompleteAction result :player\nConnect \nLogOut ", label.text);

		// A script on the same object asks for the manager before the manager's own Awake.
		GameObject placed = new GameObject("Placed");
		Resources.AddAsset("Placed", placed);
		placed.AddComponent<AsksForTwitterOnAwake>();
		placed.AddComponent<TwitterManager>();
		EngineHost.Clear();
		Object.Instantiate(placed);
		Assert.Equal("Placed(Clone)", TwitterManager.Instance.gameObject.name);
	}

	[Fact]
	public void PostFailsWhileSignedOutAndSucceedsSignedIn ()
	{
		twitter.Post("hello", r => result = r);
		Assert.False(result.IsSucceeded);
		Assert.EndsWith("Oops! Posting failed. Something went wrong.", label.text);
		twitter.Login(null);
		twitter.Post("hello", r => result = r);
		// Signing out after posting leaves the kept text and the result in place.
		twitter.Login(null);
		Assert.True(result.IsSucceeded);
		Assert.Equal("hello", SPTwitter.Instance.postedText);
		Assert.Contains("Congrats. You just posted something to Twitter!", label.text);
	}

	[Fact]
	public void ScreenshotIsTakenAtTheEndOfTheFrameAndPosted ()
	{
		bool called = false;
		// The callback receives null here. Nothing runs until the end of the next frame, when the
		// stub resumes coroutines that wait on WaitForEndOfFrame.
		twitter.OnScreenshot(r => called = r == null);
		Assert.False(called);
		EngineHost.Step(0.02f);
		Assert.True(called);
		// A full screen of pixels, which is 320 by 240 in the stub.
		Assert.Equal(Screen.width * Screen.height, twitter.textureScreenshot.GetPixels32().Length);
		twitter.Login(null);
		twitter.PostScreenshot("shot", null);
		Assert.Same(twitter.textureScreenshot, SPTwitter.Instance.postedImage);

		Texture2D texture = new Texture2D(2, 1, TextureFormat.RGB24, false);
		texture.SetPixels32(new[] { new Color32(1, 2, 3, 255), new Color32(4, 5, 6, 255) });
		twitter.SetTexture(texture);
		// The manager's texture is expected to hold the given pixels.
		Assert.Equal(texture.GetPixels32(), twitter.textureScreenshot.GetPixels32());
		twitter.PostScreenshot("texture", texture, null);
		twitter.Login(null);
		Assert.Same(texture, SPTwitter.Instance.postedImage);
	}

	[Fact]
	public void AdButtonsShowThroughADManager ()
	{
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		UIAD ad = new GameObject("UIAD").AddComponent<UIAD>();
		ad.showGameFeat();
		ad.showAndcEasy();
		ad.showAndcNormal();
		ad.showAndcHard();
		// Easy, normal and hard map to Andc ad types 0, 1 and 2.
		Assert.Equal("ADManager: game list\nADManager: Andc ad 0\nADManager: Andc ad 1\nADManager: Andc ad 2\n", log.ToString());
	}

	[Fact]
	public void ButtonEnableShowsObjhideOnlyWhileDisabled ()
	{
		GameObject go = new GameObject("Button");
		UIButton button = go.AddComponent<UIButton>();
		UIButtonEnable enable = go.AddComponent<UIButtonEnable>();
		enable.objhide = new GameObject("Lock");
		enable.isEnabled = true;
		Assert.False(enable.objhide.activeSelf);
		enable.isEnabled = false;
		Assert.False(button.isEnabled);
		Assert.False(enable.isEnabled);
		Assert.True(enable.objhide.activeSelf);
	}

	[Fact]
	public void ConsoleJoinsLinesAndKeepsNothingBeforeItAwakes ()
	{
		EngineHost.Clear();
		// This is logged before any console exists, so the test expects it to be lost.
		UIConsole.Log("lost");
		UILabel fresh = Host.ConsoleLabel();
		UIConsole.Log("a");
		UIConsole.Log("b");
		Assert.Equal("a\nb", fresh.text);
	}
}

class AsksForTwitterOnAwake : MonoBehaviour
{
	void Awake () { Assert.NotNull(TwitterManager.Instance); }
}
