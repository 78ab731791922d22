/*
 * Drives the bestiary screen through the harness. Each test seeds PlayerPrefs (cleared chapters,
 * money, opened entries), starts the host and clicks from chapter select into the book. It then
 * checks the list, the paid opening of an entry, the switch between silhouette and portrait, and
 * the story panel with its mode switch. The book helper asserts BookScene before returning, so
 * every test starts on that screen, and saved reads the prefs file in the harness data folder to
 * prove a value reached disk.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 7: the book (bestiary).
/// </summary>
public class BookTests
{
	/// <summary>
	/// Starts with the chapters cleared, the money and the prefs set, and goes from chapter select
	/// to the book.
	/// </summary>
	static Harness book(int money, params string[] keys)
	{
		// A new harness resets the static game state, so the prefs set next are what the host
		// finds as saved values at start.
		Harness h = new Harness();
		PlayerPrefs.SetInt("KEY_MONEY", money);
		// Each listed key is stored as 1, which counts as cleared or opened; money is stored as a
		// plain int.
		foreach (string k in keys) PlayerPrefs.SetInt(k, 1);
		h.start();
		// The first wait lets chapter select appear before the click, and the second lets the book
		// scene load.
		h.run("wait 1.5", "click btnBook", "wait 1");
		Assert.Equal("BookScene", EngineHost.currentScene);
		return h;
	}

	static string saved(Harness h)
	{
		// Reads the file rather than PlayerPrefs, so a key shows up only once the game has saved
		// it.
		return File.ReadAllText(Path.Combine(h.data, "PlayerPrefs.json"));
	}

	[Fact]
	public void bookListsOpensAndShowsAnEntry()
	{
		// With 450 orbs and two chapters cleared, the Butler entry priced x300 can be opened,
		// leaving 150.
		using var h = book(450, "KEY_CHAPTER_CLEAR_Chapter01", "KEY_CHAPTER_CLEAR_Chapter02");
		BookController c = h.find<BookController>();
		BookListItem[] rows = c.contents.GetComponentsInChildren<BookListItem>();
		// The list always holds 20 rows; entries of uncleared chapters show ??? instead of a name.
		Assert.Equal(20, rows.Length);
		Assert.Equal(("00", "Bat"), (rows[0].textNo.text, rows[0].textName.text));
		Assert.Equal(("04", "Butler"), (rows[4].textNo.text, rows[4].textName.text));
		Assert.Equal(("05", "???"), (rows[5].textNo.text, rows[5].textName.text));
		// A row of an uncleared chapter is not selectable.
		h.run("click btnSelect 6", "wait 1.2");
		// The name stays empty, so the click selected nothing.
		Assert.Equal("", c.textName.text);

		// btnSelect 5 is row "04", the Butler; unopened, it shows its shadow sprite, its price and
		// the open button.
		h.run("click btnSelect 5", "wait 1.2");
		Assert.Equal("EnemyImg/enemy_butler_shadow", c.image.sprite.name);
		Assert.Equal("x300", c.textMoney.text);
		Assert.True(c.goOpen.activeInHierarchy);
		h.run("click buttonOpen", "wait 1.2");
		// 450 - 300 = 150, and the status panel pads the amount to six digits.
		Assert.Equal(150, GameManager.getMoney());
		Assert.Equal("x000150", c.statusPanel.textMoney.text);
		// Matches the saved JSON text, so the pair must be written with this exact spacing.
		Assert.Contains("\"KEY_BOOK_OPEN_Butler\": 1", saved(h));
		Assert.Equal("EnemyImg/enemy_butler", c.image.sprite.name);
		Assert.StartsWith("Keeper", c.textDetail.text);
		Assert.False(c.goOpen.activeInHierarchy);

		// buttonChange toggles between portrait and shadow; two clicks return to the portrait.
		h.run("click buttonChange", "wait 0.5");
		Assert.Equal("EnemyImg/enemy_butler_shadow", c.image.sprite.name);
		h.run("click buttonChange", "wait 0.5");
		Assert.Equal("EnemyImg/enemy_butler", c.image.sprite.name);

		h.run("click buttonStory");
		Assert.True(c.storyPanelBase.activeInHierarchy);
		// The story opens with the id of the entry's chapter and a blank line.
		Assert.StartsWith("Chapter02\n\n", c.textStory.text);
		h.run("click buttonCloseStory");
		Assert.False(c.storyPanelBase.activeInHierarchy);
		h.run("click goBack", "wait 1.2");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
	}

	[Theory]
	[InlineData(100, true)]
	[InlineData(99, false)]
	public void openNeedsEnoughOrbs(int money, bool opens)
	{
		// 100 and 99 sit either side of the Bat's price: with 100 the purchase leaves exactly 0.
		using var h = book(money, "KEY_CHAPTER_CLEAR_Chapter01");
		BookController c = h.find<BookController>();
		// Only a saved 1 counts as opened.
		PlayerPrefs.SetInt("KEY_BOOK_OPEN_Bat", 2);
		h.run("click btnSelect 1", "wait 1.2");
		string said = h.run("click buttonOpen", "wait 1.2");
		// The host prints a line containing "is off" when a disabled button is clicked, which is
		// how the 99-orb case shows up.
		Assert.Equal(opens, !said.Contains("is off"));
		Assert.Equal(opens ? 0 : money, GameManager.getMoney());
		Assert.Equal(opens, PrefUtils.loadBookOpened("Bat"));
		Assert.Equal(opens, c.goDetail.activeSelf);
		// A plain enemy's story button shows but cannot be pressed.
		Assert.Equal(opens, c.buttonStory.gameObject.activeSelf);
		// Either the button is hidden or it is shown but not interactable.
		Assert.False(c.buttonStory.gameObject.activeInHierarchy && c.buttonStory.interactable);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void storyShowsTheLinesOfTheMode(bool hardCleared)
	{
		// Akuma is already opened, so no orbs are needed; the hard clear decides whether the hard
		// story can be shown.
		using var h = hardCleared
			? book(0, "KEY_CHAPTER_CLEAR_Chapter01", "KEY_BOOK_OPEN_Akuma", "KEY_CHAPTER_HARD_CLEAR_Chapter01")
			: book(0, "KEY_CHAPTER_CLEAR_Chapter01", "KEY_BOOK_OPEN_Akuma");
		BookController c = h.find<BookController>();
		// The expected lines come from the chapter's own JSON, so this test follows edits to the
		// story text.
		ChapterInfo chapter = JsonUtility.FromJson<ChapterInfo>(Resources.Load<TextAsset>("Chapter/Chapter01").text);
		string common = null, normal = null, hard = null;
		// ??= keeps the first story line of each mode and ignores later ones.
		foreach (EventInfo e in chapter.eventInfoList)
		{
			if (e.type != EventInfo.Type.Story) continue;
			if (e.eventStory.mode == EventStory.Mode.Common) common ??= e.eventStory.text;
			if (e.eventStory.mode == EventStory.Mode.Normal) normal ??= e.eventStory.text;
			if (e.eventStory.mode == EventStory.Mode.Hard) hard ??= e.eventStory.text;
		}

		// btnSelect 2 is the second row, Akuma.
		h.run("click btnSelect 2", "wait 1.2", "click buttonStory");
		string text = c.textStory.text;
		// The common text comes first with a blank line after it, then the normal-mode text inside
		// a colour tag; hard text is absent.
		Assert.Contains(common + "\n\n", text);
		Assert.Contains("<color=#8888ff>" + normal + "</color>", text);
		Assert.DoesNotContain(hard, text);
		// The mode switch is enabled only when the hard clear was saved.
		Assert.Equal(hardCleared, c.buttonChangeStory.interactable);

		// When the switch is not interactable this click changes nothing, so the text equals the
		// first reading.
		h.run("click buttonChangeStory");
		if (hardCleared)
		{
			Assert.Contains(common + "\n\n", c.textStory.text);
			Assert.Contains("<color=#ff8888>" + hard + "</color>", c.textStory.text);
			Assert.DoesNotContain(normal, c.textStory.text);
			// The label names the mode that the next click switches to.
			Assert.Equal("Normal", c.buttonChangeStory.GetComponentInChildren<UnityEngine.UI.Text>().text);
			h.run("click buttonChangeStory");
		}
		Assert.Equal(text, c.textStory.text);
		Assert.Equal("Hard", c.buttonChangeStory.GetComponentInChildren<UnityEngine.UI.Text>().text);
	}
}
