/*
 * Plays the sequence that follows a Chapter07 clear by waiting fixed spans of game time. At each
 * point it checks scene names, which pose children are shown, scales and texts. clearedChapter07
 * starts the host to chapter select and then sets GameManager's chapter, mode and first-clear flag
 * directly, so a later scene can be loaded without playing the chapter. named finds an active
 * object by name, pose joins the names of its active children, and scale reads its local scale.
 * The last test checks the raster mesh vertex by vertex.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 9: the ending sequence after Chapter07 (epilogue, credits, ending, finish, share, opening)
/// and the raster effect on the opening's background.
/// </summary>
public class EndingTests
{
	/// <summary>
	/// Chapter select, then the state MainController leaves on clearing Chapter07, then the epilogue.
	/// </summary>
	static void clearedChapter07(Harness h, bool hard, bool firstClear)
	{
		h.start();
		h.run("wait 1.1");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
		// Loads Chapter07's JSON the way the game does, so the chapter info matches a real clear.
		TextAsset txt = Resources.Load("Chapter/Chapter07", typeof(TextAsset)) as TextAsset;
		GameManager.currentChapterInfo = JsonUtility.FromJson<ChapterInfo>(txt.text);
		GameManager.modeHard = hard;
		GameManager.currentChapterFirstClear = firstClear;
	}

	static GameObject named(string name)
	{
		// Only active objects count; with none found it returns null, and pose or scale then
		// throw.
		return EngineHost.sceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
	}

	/// <summary>The names of the shown children of the object named name.</summary>
	static string pose(string name)
	{
		// One name in the result means exactly one pose child is active.
		return string.Join(",", named(name).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name));
	}

	static Vector3 scale(string name)
	{
		return named(name).transform.localScale;
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void endingPlaysThroughEachSceneInOrder(bool hard)
	{
		using var h = new Harness();
		clearedChapter07(h, hard, true);
		EngineHost.loadScene("EpilogueScene");

		// The waits add up: poses are checked at 0.2, 21.2, 25.2 and 40.2 seconds into the
		// epilogue, and the roll starts by 42.7.
		h.run("wait 0.2");
		Assert.Equal("Bimyo", pose("sunFace"));
		Assert.Equal("Front", pose("girl"));
		Assert.Equal("Sleep", pose("boy"));
		h.run("wait 21");
		Assert.Equal("FrontKasa", pose("girl"));
		// The light grows from scale 1 to 10 between the 21.2 and 25.2 second checks.
		Assert.Equal(1f, scale("lightObject").x, 3);
		Assert.False(named("sunParticle").GetComponent<ParticleSystem>().isStopped);
		h.run("wait 4");
		Assert.Equal("Ganbaru", pose("sunFace"));
		Assert.Equal(10f, scale("lightObject").x, 3);
		h.run("wait 15");
		Assert.Equal("Standup", pose("boy"));
		Assert.True(SoundSE.Instance.bgm.isPlaying);
		Assert.Equal("EpilogueScene", EngineHost.currentScene);

		h.run("wait 2.5");
		Assert.Equal("RollScene", EngineHost.currentScene);
		Assert.True(SoundSE.Instance.bgm.isPlaying);
		RollController roll = h.find<RollController>();
		Assert.Equal("Planning", roll.text.text);
		// Hard mode uses the "_color" versions of the roll images.
		Assert.Equal(hard ? "Roll/Img/roll01_color" : "Roll/Img/roll01", roll.image.sprite.name);
		h.run("wait 3");
		Assert.Equal("Programming", roll.text.text);
		Assert.Equal(hard ? "Roll/Img/roll02_color" : "Roll/Img/roll02", roll.image.sprite.name);

		// 3 + 13.5 seconds after the second roll check the ending scene has loaded.
		h.run("wait 13.5");
		Assert.Equal("EndingScene", EngineHost.currentScene);
		h.run("wait 4");
		// After 4 seconds the moon has reached x = 14.
		Assert.Equal(14f, named("moon").transform.position.x, 3);
		h.run("wait 45");
		// The final poses differ by mode.
		Assert.Equal(hard ? "Happy2" : "Happy", pose("sunFace"));
		Assert.Equal(hard ? "BackHand" : "Back", pose("boy"));
		Assert.Equal(hard ? "BackHand" : "BackKasa", pose("girl"));
		Assert.Equal("EndingScene", EngineHost.currentScene);

		// The finish scene stays for more than 4.5 seconds and hands over to the share scene
		// within one more second.
		h.run("wait 8.5");
		Assert.Equal("FinishScene", EngineHost.currentScene);
		h.run("wait 4.5");
		Assert.Equal("FinishScene", EngineHost.currentScene);
		h.run("wait 1");
		Assert.Equal("ShareScene", EngineHost.currentScene);
		ShareController share = h.find<ShareController>();
		// The share screen shows exactly one of the normal and hard images.
		Assert.Equal(!hard, share.imageNormal.gameObject.activeSelf);
		Assert.Equal(hard, share.imageHard.gameObject.activeSelf);
	}

	[Fact]
	public void shareHidesTheButtonsCapturesSharesAndBringsThemBack()
	{
		using var h = new Harness();
		clearedChapter07(h, false, true);
		EngineHost.loadScene("ShareScene");
		// Six seconds let the buttons and the text fade in fully.
		h.run("wait 6");
		ShareController share = h.find<ShareController>();
		Assert.Equal(1f, share.btnShare.transform.localScale.x, 3);
		Assert.Equal(1f, share.imageText.color.a, 3);

		// Both buttons shrink to zero before the capture, so they stay out of the saved image.png,
		// and return once sharing is done.
		h.run("click btnShare", "wait 0.3");
		Assert.Equal(0f, share.btnShare.transform.localScale.x, 3);
		Assert.Equal(0f, share.btnBack.transform.localScale.x, 3);
		Assert.True(File.Exists(Path.Combine(h.data, "image.png")));
		string said = h.run("wait 2.5");
		// The host prints the shared text, link and image path.
		Assert.Contains("share text: #テラセネ", said);
		Assert.Contains("share url: http://blog.example/entry/terasene", said);
		Assert.Contains("share image: " + h.data + "/image.png", said);
		Assert.Equal(1f, share.btnShare.transform.localScale.x, 3);
		Assert.Equal(1f, share.btnBack.transform.localScale.x, 3);
	}

	[Theory]
	[InlineData(false, 0, "ChapterScene", null)]
	[InlineData(true, 1, "OpenScene", "ReviewScene")]
	[InlineData(true, 2, "OpenScene", "ChapterScene")]
	public void backGoesToTheOpeningOnlyAfterAFirstClearWhichGoesToTheReviewUntilReviewed(bool firstClear, int reviewCnt, string next, string afterOpen)
	{
		using var h = new Harness();
		PrefUtils.saveReviewClicked(reviewCnt);
		clearedChapter07(h, false, firstClear);
		EngineHost.loadScene("ShareScene");
		h.run("wait 6", "click btnBack", "wait 1.1");
		Assert.Equal(next, EngineHost.currentScene);
		// With no opening there is nothing more to check.
		if (afterOpen == null) return;

		Text msg = h.find<OpenController>().textMsg;
		// The opening message starts invisible, is fully shown and green after 2 seconds, and
		// turns red by 8 seconds.
		Assert.Equal(0f, msg.color.a, 3);
		h.run("wait 2");
		Assert.Equal(1f, msg.color.a, 3);
		Assert.Equal(1f, msg.color.g, 3);
		h.run("wait 6");
		Assert.Equal(0f, msg.color.g, 3);
		Assert.Equal(1f, msg.color.r, 3);
		// About 14 seconds into the opening the next scene has loaded.
		h.run("wait 6");
		Assert.Equal(afterOpen, EngineHost.currentScene);
	}

	[Fact]
	public void rasterScrollRebuildsTheBackgroundAs32ShiftedStripsInItsColour()
	{
		using var h = new Harness();
		clearedChapter07(h, false, true);
		EngineHost.loadScene("OpenScene");
		Image bg = h.find<RasterScroll>().GetComponent<Image>();
		// An arbitrary tint checks that every vertex takes the image colour.
		Color tint = new Color(0.5f, 0.25f, 1f, 0.75f);
		bg.color = tint;
		// The image is centred on its origin, so its left and bottom edges are minus half the
		// size.
		float left = -bg.size.x / 2, bottom = -bg.size.y / 2;
		float[] x0 = new float[2];
		for (int f = 0; f < 2; f++)
		{
			h.run("wait 0.1");
			// 192 vertices make 32 strips of 6 vertices, two triangles each.
			Assert.Equal(192, bg.mesh.Count);
			foreach (UIVertex v in bg.mesh)
			{
				// A strip is a 32nd of the height, so each vertex's y maps to a boundary row from
				// 0 to 32.
				int row = (int)Math.Round((v.position.y - bottom) / (bg.size.y / 32));
				// Each row moves sideways by sin(time × 8 + row × 0.24) × 124; row 0 at time 0 has
				// no shift.
				float shift = Mathf.Sin(Time.time * 8 + row * 0.24f) * 124;
				// Without the shift x would follow u across the width; uv y is row / 32, so each
				// strip keeps its own slice of the texture.
				Assert.Equal(left + bg.size.x * v.uv0.x + shift, v.position.x, 2);
				Assert.Equal(row / 32f, v.uv0.y, 4);
				Assert.Equal(tint, v.color);
			}
			x0[f] = bg.mesh[0].position.x;
		}
		// Two frames 0.1 seconds apart give different offsets, so the strips move over time.
		Assert.NotEqual(x0[0], x0[1]);
	}
}
