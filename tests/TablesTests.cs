/*
 * Checks the table loaders against the text files under Resources and against short tables given
 * inline as a TextAsset. Each loader keeps static tables, so every test reloads what it reads. The
 * constructor clears the scene and PlayerPrefs, so neither earlier objects nor VIP ownership carry
 * over between tests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using _table;

// The scripts keep static singletons and tables, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TablesTests
{
	public TablesTests ()
	{
		EngineHost.Clear();
		PlayerPrefs.DeleteAll();
	}

	[Fact]
	public void ImagesLoadByNameAndBackgroundsFromBGNew ()
	{
		ImgData.Load();
		Assert.Equal("face_a1", ImgData.GetSprite("face_a1").name);
		Assert.Null(ImgData.GetSprite("none"));
		Assert.Equal("bg_room", ImgData.GetSpriteBG("bg_room").name);
		Assert.Null(ImgData.GetSpriteBG("none"));
	}

	[Fact]
	public void EpisodesLoadTheirScenesWithSoundsSpritesAndTheCGSplit ()
	{
		ImgData.Load();
		EpisodeDefined.Load();
		EpisodeDefined.Data episode = EpisodeDefined.GetData(101);
		Assert.Equal("出会い", episode.title);
		// Looking up by character and number reaches the same loaded entry as looking up 102.
		Assert.Same(EpisodeDefined.GetData(102), EpisodeDefined.GetData("chara_a", 2));
		Assert.Equal(2, EpisodeDefined.GetDatas().Length);
		Assert.Equal(2, EpisodeDefined.lastIndex);

		EpisodeData.Data first = episode.episodeData.GetData(1);
		Assert.Equal(3f, first.audioBGM.length);
		Assert.Equal("cv01", first.audioVoice.name);
		Assert.Equal("face_a2", first.spriteFace2.name);
		Assert.Equal("bg_room", first.spriteBG.name);
		Assert.Null(first.spriteCG);
		Assert.Equal(0.5f, first.effect_sec);
		EpisodeData.Data second = episode.episodeData.GetData(2);
		Assert.Equal("cg_a01", second.pathCG);
		Assert.Equal("cg_a02", second.spriteCG2.name);
		Assert.Null(second.audioSE);
		Assert.Equal(2, episode.episodeData.GetDatas(101).Length);
		Assert.Equal("cg_a01", EpisodeDefined.GetData(102).episodeData.GetData(3).pathCG);
		// A scene with a single CG keeps an empty string, not null, as its second path.
		Assert.Equal("", EpisodeDefined.GetData(102).episodeData.GetData(3).pathCG2);
		EpisodeData scenes = new EpisodeData();
		// The first row has six fields and is expected to be dropped; the second, with its
		// trailing empty fields, is kept.
		scenes.Load(new TextAsset("1,101,1,chara_a,1,cv01\n2,101,2,chara_a,2,cv02,bgm01,,chara_a,face_a2,,,,,,,\n"));
		Assert.Null(scenes.GetData(1));
		Assert.NotNull(scenes.GetData(2));
	}

	[Fact]
	public void EpisodesAndEventsWithoutSceneRowsAreLeftOut ()
	{
		// Three rows: one with no table name, one whose table exists and one whose table file is
		// missing; only 201 is expected in the list.
		EpisodeDefined.Load(new TextAsset("0,200,short,chara_a,1\n1,201,a,chara_a,1,episode_101\n2,202,b,chara_a,2,no_such_table\n"));
		Assert.Equal(new[] { 201 }, EpisodeDefined.GetDatas().Select(d => d.define));
		EventDefined.Load(new TextAsset("1,a,event_001\n2,b,no_such_table\n"));
		Assert.Equal(new[] { 1 }, EventDefined.GetDatas().Select(d => d.index));
		// An event left out of the list can still be found by its index.
		Assert.NotNull(EventDefined.GetData(2));
	}

	[Fact]
	public void TextsJoinTheirLines ()
	{
		EpisodeStringData.Load();
		Assert.Equal(new[] { "こんにちは。", "今日はいい天気だね。" }, EpisodeStringData.GetStrings(1));
		Assert.Equal("また明日。", EpisodeStringData.GetString(2));
		// GetString gives an empty string for an unknown index, while GetStrings gives null for
		// one, as the repeated-index test shows.
		Assert.Equal("", EpisodeStringData.GetString(99));
		EventStringData.Load();
		Assert.Equal("花火がきれい。\n一緒に見られてよかった。", EventStringData.GetString(1));
		MenuStringData.Load();
		Assert.Equal(new[] { "はじめから" }, MenuStringData.GetStrings(1));
	}

	[Fact]
	public void RowsDropTrailingEmptyColumnsAcrossLineEndsAndSkipEmptyLines ()
	{
		EventStringData.Load(new TextAsset("7,x,,,\r\n\r\n,skipped\r\n8,y,,z,\r\n"));
		Assert.Equal(new[] { "x" }, EventStringData.GetStrings(7));
		// Row 7 loses its trailing empty fields. Row 8 keeps the empty field between y and z,
		// which becomes a blank line when the fields are joined.
		Assert.Equal("y\n\nz", EventStringData.GetString(8));
	}

	[Fact]
	public void ARepeatedIndexEndsTheLoadAndAMissingFileIsLogged ()
	{
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		// Loading stops at the second index 1, so row 3 after it is never read.
		MenuStringData.Load(new TextAsset("1,a\n2,b\n1,c\n3,d\n"));
		Assert.Equal("b", MenuStringData.GetString(2));
		Assert.Null(MenuStringData.GetStrings(3));
		// The second row repeats the name a, and the first sprite is the one kept.
		ImgData.Load(new TextAsset("a,Img/face_a1\na,Img/face_a2\n"));
		Assert.Equal("face_a1", ImgData.GetSprite("a").name);
		CreaditData.Load("Table/no_such_table");
		Assert.Equal(0, CreaditData.Count);
		// The stub's Debug.Log writes to Console, so the redirected writer collects the error
		// lines.
		Assert.Contains("MenuStringData Load erro", log.ToString());
		Assert.Contains("ImgData Load erro", log.ToString());
	}

	[Fact]
	public void EventsLoadTheirScenes ()
	{
		EventDefined.Load();
		EventDefined.Data ev = EventDefined.GetData(1);
		Assert.Equal("花火大会", ev.title);
		Assert.Equal("cv02", ev.episodeData.GetData(1).voice);
		Assert.Single(EventDefined.GetDatas());
	}

	[Fact]
	public void MenusFilterByCharacterAndTypeAndShowVipOnlyOnceOwned ()
	{
		MenuDefined.Load();
		Assert.Equal(new[] { 1 }, MenuDefined.GetDatas(0, MenuDefined.PLAY_TYPE.ONE).Select(d => d.index));
		Assert.Equal(new[] { 2 }, MenuDefined.GetDatas(0, MenuDefined.PLAY_TYPE.NORMAL).Select(d => d.index));
		Assert.Equal(new[] { 4 }, MenuDefined.GetDatas(1, MenuDefined.PLAY_TYPE.NORMAL).Select(d => d.index));
		Assert.Empty(MenuDefined.GetDatas(0, MenuDefined.PLAY_TYPE.VIP));
		// ItemManager reads PlayerPrefs under the item's name, and E_ITEM_TYPE.vip gives "vip". So
		// a value of 1 here counts as owning VIP.
		PlayerPrefs.SetInt("vip", 1);
		Assert.Equal(new[] { 1, 3 }, MenuDefined.GetDatas(0, MenuDefined.PLAY_TYPE.ONE | MenuDefined.PLAY_TYPE.VIP).Select(d => d.index));
		MenuData.Load();
		Assert.Equal("cv02", MenuData.GetDatas(3)[0].voice);
	}

	[Fact]
	public void CreditsLoad ()
	{
		CreaditData.Load();
		Assert.Equal(2, CreaditData.Count);
		Assert.Equal(2, CreaditData.lastIndex);
		Assert.Equal("シナリオ", CreaditData.GetData(2).text);
		Assert.Equal("bg_room", CreaditData.GetData(2).spriteBG.name);
		Assert.Equal(2f, CreaditData.GetData(2).audioBGM.length);
		// Row 1 has no music column and so no clip; row 2 names bgm02.
		CreaditData.Load(new TextAsset("1,企画,bg_room\n2,シナリオ,bg_room,bgm02\n"));
		Assert.Null(CreaditData.GetData(1).audioBGM);
		Assert.NotNull(CreaditData.GetData(2));
	}
}
