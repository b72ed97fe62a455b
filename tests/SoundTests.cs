/*
 * Checks the sound manager built from the host's prefab: music, effect and voice playback, the
 * saved on/off settings, lowering the music under voice lines, and that only one manager survives.
 * Each test starts from a cleared scene and empty PlayerPrefs. The expected lengths are those of
 * the clip files: bgm01 3 s, bgm02 2 s, se01 0.5 s, cv01 1 s and cv02 2 s.
 */
using UnityEngine;
using Xunit;

public class SoundTests
{
	GameObject prefab;
	SoundManager sound;

	// As the game starts: the scene has no SoundManager, so ShareInstance instantiates the prefab.
	public SoundTests ()
	{
		// Clear destroys the last test's manager, so the cached instance compares equal to null
		// and ShareInstance makes a fresh copy.
		EngineHost.Clear();
		PlayerPrefs.DeleteAll();
		prefab = Host.SoundManagerPrefab();
		sound = SoundManager.ShareInstance;
	}

	[Fact]
	public void MusicKeepsASameNamedClipAndResumesWhereItStopped ()
	{
		sound.PlayBGM(0);
		Assert.True(sound.isPlayBGM);
		EngineHost.Step(1f);
		// A newly loaded clip named bgm01 is a different object from the playing one, yet the
		// position is expected to stay at 1 s rather than restart.
		Assert.Equal(3f, sound.PlayBGM(Host.Clips("bgm01")[0]));
		Assert.Equal(1f, sound._audioBGM.time, 3);
		sound.StopBGM();
		EngineHost.Step(1f);
		Assert.False(sound.isPlayBGM);
		sound.PlayBGM();
		Assert.Equal(1f, sound._audioBGM.time, 3);
		Assert.Equal(2f, sound.PlayBGM(sound._musicCollect[1], false));
		Assert.Equal("bgm02", sound.AudioClipBGM.name);
		Assert.Equal(0f, sound._audioBGM.time);
		// 2.5 s passes the 2 s end of the non-looping bgm02, so the stub source reports that it
		// has stopped.
		EngineHost.Step(2.5f);
		Assert.False(sound.isPlayBGM);
		sound.PlayBGM(0);
		Assert.Equal(0f, sound.PlayBGM((AudioClip)null));
		Assert.False(sound.isPlayBGM);
	}

	[Fact]
	public void SettingsAreSavedAndSoundOffStillGivesLengths ()
	{
		Assert.True(sound.enableBGM);
		sound.PlayBGM(0);
		sound.enableBGM = false;
		Assert.False(sound.isPlayBGM);
		Assert.Equal(0, PlayerPrefs.GetInt("enableBGM"));
		sound.enableBGM = true;
		Assert.True(sound.isPlayBGM);
		sound.enableSound = false;
		Assert.False(sound.enableSound);
		Assert.Equal(0.5f, sound.PlaySE(0));
		Assert.Equal(1f, sound.PlayCV(0));
		Assert.False(sound._audioSE.isPlaying || sound._audioCV.isPlaying);
		Assert.Equal(1f, sound.volumeBGM);
	}

	[Fact]
	public void EffectsPlayFromTheListAndStop ()
	{
		sound._seCollect = new AudioClip[] { sound._seCollect[0], null };
		Assert.Equal(0.5f, sound.PlaySE(0));
		Assert.True(sound._audioSE.isPlaying);
		Assert.Equal(0f, sound.PlaySE(1));
		Assert.Equal(2f, sound.PlaySE(sound._cvCollect[1]));
		Assert.Equal("cv02", sound._audioSE.clip.name);
		sound.StopSE();
		Assert.False(sound._audioSE.isPlaying);
	}

	[Fact]
	public void VoiceDucksTheMusicUntilTheLongestLineEndsThenRestoresIt ()
	{
		sound.PlayBGM(0);
		sound.volumeBGM = 0.8f;
		Assert.Equal(1f, sound.PlayCV(0));
		Assert.Equal(0.1f, sound.volumeBGM);
		EngineHost.Step(0.5f);
		Assert.Equal(2f, sound.PlayCV(1));
		EngineHost.Step(1f);
		// The clock is at 1.5 s. The first 1 s line is over, but the 2 s line that started at 0.5
		// s still runs until 2.5 s, so the music stays lowered.
		Assert.Equal(0.1f, sound.volumeBGM);
		EngineHost.Step(1.1f);
		EngineHost.Step(0.15f);
		// The clock is at 2.75 s, past the end of both lines; 0.45 is halfway from the lowered 0.1
		// back to 0.8.
		Assert.Equal(0.45f, sound.volumeBGM, 2);
		EngineHost.Step(0.2f);
		Assert.Equal(0.8f, sound.volumeBGM);
	}

	[Fact]
	public void StopCVLiftsTheDuckAtOnce ()
	{
		sound.PlayBGM(0);
		sound.PlayCV(1);
		EngineHost.Step(0.5f);
		sound.StopCV();
		Assert.False(sound._audioCV.isPlaying);
		EngineHost.Step(0.1f);
		EngineHost.Step(0.4f);
		Assert.Equal(1f, sound.volumeBGM);
		sound.PlayCV(sound._cvCollect[0], false);
		Assert.Equal(1f, sound.volumeBGM);
		Assert.Equal(0f, sound.PlayCV(null));
		Assert.False(sound._audioCV.isPlaying);

		// A new line right after StopCV ducks again and the music still comes back.
		sound.PlayCV(1);
		EngineHost.Step(0.5f);
		sound.StopCV();
		sound.PlayCV(0);
		for(int i = 0; i < 20; i++) EngineHost.Step(0.1f);
		Assert.Equal(1f, sound.volumeBGM);
	}

	[Fact]
	public void OneSoundManagerStaysAndTheListenerToggles ()
	{
		Assert.Equal("SoundManager(Clone)", sound.gameObject.name);
		Assert.Same(sound.gameObject, sound._audioBGM.gameObject);
		// The copy of the prefab is expected to destroy itself, which makes it compare equal to
		// null, while the first manager stays.
		GameObject second = (GameObject)Object.Instantiate(prefab);
		Assert.True(second == null);
		Assert.Same(sound, SoundManager.ShareInstance);
		Assert.False(sound.AuidoStateToggle());
		Assert.True(sound.AuidoStateToggle());

		// A script on the same object asks for the manager before the manager's own Awake.
		GameObject placed = new GameObject("Placed");
		Resources.AddAsset("Placed", placed);
		placed.AddComponent<AsksForSoundOnAwake>();
		placed.AddComponent<SoundManager>();
		EngineHost.Clear();
		// Clone adds every component before it calls Awake in order. So the call in
		// AsksForSoundOnAwake should find the not-yet-woken manager in the scene instead of
		// loading the prefab.
		Object.Instantiate(placed);
		Assert.Equal("Placed(Clone)", SoundManager.ShareInstance.gameObject.name);
	}
}

class AsksForSoundOnAwake : MonoBehaviour
{
	void Awake () { Assert.NotNull(SoundManager.ShareInstance); }
}
