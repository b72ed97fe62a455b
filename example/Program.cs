// The host's part, which the engine and the game's scene would do: it loads the tables, builds the
// scene's objects and the SoundManager prefab, then steps frames while it presses what a player would.
using System.Linq;
using UnityEngine;
using _table;

public static class Host
{
	/// <summary>
	/// Looks up each name through SoundData.GetAudio and keeps their order; a name with no
	/// Sound/&lt;name&gt;.wav file gives a null entry.
	/// </summary>
	public static AudioClip[] Clips ( params string[] names )
	{
		return names.Select(SoundData.GetAudio).ToArray();
	}

	// The SoundManager prefab at the path ShareInstance asks for: the listener, three sources and
	// the clip lists.
	public static GameObject SoundManagerPrefab ()
	{
		GameObject go = new GameObject("SoundManager");
		// Registering before adding components matters. AddAsset takes the object out of the
		// scene, and AddComponent calls Awake only for objects in the scene. So the prefab's own
		// SoundManager never wakes; only an instantiated copy does.
		Resources.AddAsset("Prefabs/SoundManager", go);
		SoundManager sm = go.AddComponent<SoundManager>();
		sm._listen = go.AddComponent<AudioListener>();
		sm._audioBGM = go.AddComponent<AudioSource>();
		sm._audioSE = go.AddComponent<AudioSource>();
		sm._audioCV = go.AddComponent<AudioSource>();
		// Index calls use these list positions: PlayBGM(0) plays bgm01 and PlayCV(1) plays cv02.
		sm._musicCollect = Clips("bgm01", "bgm02");
		sm._seCollect = Clips("se01");
		sm._cvCollect = Clips("cv01", "cv02");
		return go;
	}

	public static UILabel ConsoleLabel ()
	{
		GameObject go = new GameObject("UIConsole");
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<UIConsole>().label = label;
		return label;
	}

	static void Print ( string s )
	{
		System.Console.WriteLine(s);
	}

	static void Main ()
	{
		// ImgData is loaded ahead of the episode tables, in the same order the episode test uses.
		ImgData.Load();
		EpisodeStringData.Load();
		EventStringData.Load();
		MenuStringData.Load();
		EpisodeDefined.Load();
		EventDefined.Load();
		MenuDefined.Load();
		MenuData.Load();
		CreaditData.Load();

		// The prefab is only registered here; the manager itself is created from it at the first
		// ShareInstance below.
		SoundManagerPrefab();
		UILabel label = ConsoleLabel();
		TwitterManager twitter = new GameObject("TwitterManager").AddComponent<TwitterManager>();
		UIAD ad = new GameObject("UIAD").AddComponent<UIAD>();
		GameObject buttonObject = new GameObject("Button");
		buttonObject.AddComponent<UIButton>();
		UIButtonEnable button = buttonObject.AddComponent<UIButtonEnable>();
		button.objhide = new GameObject("Lock");
		// The first frame: Start runs on every component added so far.
		EngineHost.Step(0.02f);

		Print("Episodes:");
		foreach(EpisodeDefined.Data episode in EpisodeDefined.GetDatas())
		{
			Print("  " + episode.define + " " + episode.title + " (" + episode.character + ", level " + episode.open_level + ")");
			foreach(EpisodeData.Data row in episode.episodeData.GetDatas(episode.define))
				Print("    " + row.sequence + ": " + EpisodeStringData.GetString(row.string_index).Replace("\n", " / ")
					+ " [voice " + row.voice + ", music " + row.soundBGM + ", CG " + row.pathCG + " " + row.pathCG2 + "]");
		}
		foreach(EventDefined.Data ev in EventDefined.GetDatas())
			Print("Event " + ev.index + " " + ev.title + ": " + EventStringData.GetString(ev.episodeData.GetData(1).string_index).Replace("\n", " / "));
		// Asks for all three play types for character 0. VIP menus are expected only once
		// PlayerPrefs holds a positive "vip", and nothing here sets it.
		foreach(MenuDefined.Data menu in MenuDefined.GetDatas(0, MenuDefined.PLAY_TYPE.ONE | MenuDefined.PLAY_TYPE.NORMAL | MenuDefined.PLAY_TYPE.VIP))
			Print("Menu " + menu.index + " " + menu.type + ": " + MenuData.GetDatas(menu.index).Length + " scene(s)");
		for(int i = 1; i <= CreaditData.lastIndex; i++)
			Print("Credit " + i + ": " + CreaditData.GetData(i).text + " (music " + CreaditData.GetData(i).audioBGM.length + " s)");

		SoundManager sound = SoundManager.ShareInstance;
		// Episode 101's first scene: the tables test expects its music to be bgm01 at 3 s and its
		// voice to be cv01 at 1 s.
		EpisodeData.Data scene = EpisodeDefined.GetData(101).episodeData.GetData(1);
		Print("Music " + scene.soundBGM + ": " + sound.PlayBGM(scene.audioBGM) + " s, volume " + sound.volumeBGM);
		Print("Voice " + scene.voice + ": " + sound.PlayCV(scene.audioVoice) + " s");
		// Fourteen 0.1 s frames span the 1 s line and the time after it. So the printed volumes
		// show the music lowered while the voice plays and then brought back.
		for(int i = 0; i < 14; i++)
		{
			EngineHost.Step(0.1f);
			Print("  " + (i + 1) * 100 + " ms: music volume " + sound.volumeBGM.ToString("0.00"));
		}

		twitter.Login(result => Print("Sign in: " + result.data));
		// The screenshot callback runs only at the end of the next frame. So the Step below must
		// come before PostScreenshot sends the texture.
		twitter.OnScreenshot(result => Print("Screenshot: " + twitter.textureScreenshot.width + "x" + twitter.textureScreenshot.height));
		EngineHost.Step(0.02f);
		twitter.PostScreenshot("Episode " + scene.define, result => Print("Post: " + result.data));
		ad.showAndcNormal();
		button.isEnabled = false;
		Print("Button disabled: lock shown " + button.objhide.activeSelf);
		button.isEnabled = true;
		Print("Button enabled: lock shown " + button.objhide.activeSelf);
		Print("Console:\n" + label.text);
	}
}
