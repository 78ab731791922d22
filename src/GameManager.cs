/*
 * Acts as static game state and a facade over PrefUtils storage. load() must run first: it adjusts
 * the continue count, builds lightInfoList with NORMAL selected, and reads the chapter list. The
 * remaining methods read or update persisted progress: chapter clear ranks (normal and hard),
 * money, continues, play counters and bonus timing. Fields such as currentChapterInfo, modeHard
 * and the run flags are shared with gameplay code, and goMainScene resets the per-run ones.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameManager
{
	public static ChapterInfo currentChapterInfo;
	public static bool currentChapterClear = false;
	public static bool currentChapterFirstClear = false;
	public static string currentSaveId = null;

	public static bool modeHard = false;

	public static LightInfo currentLightInfo;

	public static ChapterList chapterList;
	public static ArrayList lightInfoList;

	public static string umbrellaId;

	public static int continueRewardCnt = 0;

	public static bool continueFlg = false;
	public static bool battleFlg = false;

	public static void load()
	{		
		// A stored count of zero or below is first reset to the default. During the tutorial, the
		// first-time count then overwrites it.
		if (PrefUtils.loadContinueCnt () <= 0) {
			defaultContinueCnt ();
		}
		if (isTutorial ()) {
			firstContinueCnt ();
		}

		lightInfoList = new ArrayList ();
		lightInfoList.Add (createLightInfo (GameDefine.LIGHT_NORMAL));
		lightInfoList.Add (createLightInfo (GameDefine.LIGHT_CROSS));
		lightInfoList.Add (createLightInfo (GameDefine.LIGHT_3WAY));
		lightInfoList.Add (createLightInfo (GameDefine.LIGHT_SIGNAL));
		lightInfoList.Add (createLightInfo (GameDefine.LIGHT_FLARE));

		// Index 0 is LIGHT_NORMAL, so that light is selected by default.
		currentLightInfo = (LightInfo)lightInfoList [0];

		loadChapterList ();
	}

	/// <summary>
	/// Stats come from a fixed table keyed by id. An id not in the table returns a LightInfo with
	/// only its id set.
	/// </summary>
	public static LightInfo createLightInfo(string id)
	{
		LightInfo h = new LightInfo();
		h.id = id;

		if ( id == GameDefine.LIGHT_NORMAL ) {
			h.name = "Single";
			h.detail = "向着正下方放出一条细细的光芒。\n对于新手来说很容易上手。";
			h.money = 0;
			h.img = "lace_normal";
			h.attack = 2;
			h.speed = 2;
			h.time = 0;	// 無限
		} else if ( id == GameDefine.LIGHT_CROSS ) {
			h.name = "Cross Garden";
			h.detail = "向着四个方向放出细细的光芒。适合应对\n来自两侧的夹击，但威力比Single弱。";
			h.money = 100;
			h.img = "lace_cross";
			h.attack = 1;
			h.speed = 1;
			h.time = 60;
		} else if ( id == GameDefine.LIGHT_3WAY ) {
			h.name = "3way";
			h.detail = "向着三个方向射出光球。威力高，旋转速度快，\n但要打中敌人，似乎有一定难度。";
			h.money = 150;
			h.img = "lace_3way";
			h.attack = 5;
			h.speed = 4;
			h.time = 60;
		} else if ( id == GameDefine.LIGHT_SIGNAL ) {
			h.name = "Accordion";
			h.detail = "先收缩光芒，然后放出。能够\n烧尽大范围内的敌人，但要注意不要烧到重要的人。";
			h.money = 250;
			h.img = "lace_signal";
			h.attack = 4;
			h.speed = 3;
			h.time = 45;
		} else if ( id == GameDefine.LIGHT_FLARE ) {
			h.name = "Flare Skirt";
			h.detail = "向全方位放出光球，炮击敌人。\n掌握使用时机是关键。";
			h.money = 300;
			h.img = "lace_flare";
			h.attack = 5;
			h.speed = 2;
			h.time = 10;
		} 

		return h;
	}

	/// <summary>
	/// This clears the used flag on every light in lightInfoList, so load() must have built the
	/// list first.
	/// </summary>
	public static void initLightInfoUsed()
	{
		foreach( LightInfo li in lightInfoList )
		{
			li.used = false;
		}
	}





	public static void loadChapterList()
	{
		// The JSON text asset must exist under Resources at Chapter/chapterList. Otherwise
		// myTextAsset is null and reading .text throws.
		TextAsset myTextAsset = (TextAsset) Resources.Load("Chapter/chapterList", typeof(TextAsset));
		chapterList = JsonUtility.FromJson<ChapterList> (myTextAsset.text); 
	}

	public static bool isClearChapter(string chapterId)
	{
		int r = PrefUtils.loadChapterClearRank (chapterId);
		// A stored rank of 0 means not cleared, and any other rank counts as cleared.
		bool flg = (r == 0) ? false : true;

		return flg;
	}

	private static void clearChapter(string chapterId, int rank)
	{
		PrefUtils.saveChapterClearRank (chapterId, rank);
	}

	/// <summary>
	/// currentChapterInfo must already be set. This records the rank and marks the current run as
	/// cleared.
	/// </summary>
	public static void currentChapterClearSave( int rank )
	{
		clearChapter (currentChapterInfo.chapterId, rank);

		currentChapterClear = true;
	}








	public static bool isClearHardChapter(string chapterId)
	{
		int r = PrefUtils.loadHardChapterClearRank (chapterId);
		bool flg = (r == 0) ? false : true;

		return flg;
	}

	private static void clearHardChapter(string chapterId, int rank)
	{
		PrefUtils.saveHardChapterClearRank (chapterId, rank);
	}

	public static void currentHardChapterClearSave( int rank )
	{
		clearHardChapter (currentChapterInfo.chapterId, rank);

		// Hard clears set the same currentChapterClear flag as normal clears.
		currentChapterClear = true;
	}




	/// <summary>
	/// The game stays in tutorial mode until Chapter01 has a nonzero clear rank.
	/// </summary>
	public static bool isTutorial()
	{
		bool flg = !isClearChapter ("Chapter01");
		return flg;
	}

	public static bool isHardOpened()
	{
		// Hard mode opens once Chapter07 is cleared on normal difficulty.
		bool flg = isClearChapter ("Chapter07");
		return flg;
	}






	/// <summary>
	/// The running total is clamped only when saved. For example, with 50 stored, subMoney(100)
	/// gives -50, which is saved as 0.
	/// </summary>
	public static void addMoney( int add )
	{
		int v = PrefUtils.loadMoney ();
		v += add;

		saveMoney (v);
	}

	public static void subMoney( int sub )
	{
		int v = PrefUtils.loadMoney ();
		v -= sub;

		saveMoney (v);
	}

	private static void saveMoney( int money )
	{
		money = Utils.clamp (money, 0, GameDefine.MONEY_MAX);
		PrefUtils.saveMoney (money);
	}

	public static int getMoney()
	{
		return PrefUtils.loadMoney ();
	}




	/// <summary>
	/// For example, 995 stored plus 10 gives 1005, which is clamped and saved as 999.
	/// </summary>
	public static void addContinueCnt( int add )
	{
		int v = PrefUtils.loadContinueCnt ();
		int n = v + add;
		n = Utils.clamp (n, 0, GameDefine.CONTINUE_MAX);
		PrefUtils.saveContinueCnt (n);
	}

	public static void defaultContinueCnt()
	{
		PrefUtils.saveContinueCnt (GameDefine.CONTINUE_DEFAULT_CNT);
	}

	public static void firstContinueCnt()
	{
		PrefUtils.saveContinueCnt (GameDefine.CONTINUE_FIRST_CNT);
	}

	public static bool isBattleCalc()
	{
		if ( battleFlg == false ) return false;
		return true;
	}





	public static void addPlayCnt()
	{
		int v = PrefUtils.loadPlayCnt () + 1 ;
		PrefUtils.savePlayCnt ( v );
	}

	public static void addStartCnt()
	{
		int v = PrefUtils.loadStartCnt () + 1 ;
		PrefUtils.saveStartCnt ( v );
	}

	public static void addEndlessCnt()
	{
		int v = PrefUtils.loadEndlessCnt () + 1 ;
		PrefUtils.saveEndlessCnt ( v );
	}









	public static bool userSendFlg = true;

	public static void goMainScene()
	{
		// Per-run state is reset before the scene loads. The debug shortcut then sets
		// currentSaveId to "boss".
		continueRewardCnt = 0;
		continueFlg = false;
		currentChapterClear = false;
		currentChapterFirstClear = false;
		currentSaveId = null;

		if (DebugDefine.DEBUG_SHORTCUT_BOSS) {
			currentSaveId = "boss";
		}

		// continue0回でスタートと打った場合への対処
		if (PrefUtils.loadContinueCnt () <= 0) {
			defaultContinueCnt();
		}

		FadeManager.Instance.LoadScene("MainScene", 1f);
	}

	/// <summary>
	/// This counts the leading run of cleared chapters in list order. If chapters 0 and 1 are
	/// cleared but chapter 2 is not, it returns 2. If all are cleared, it returns the list length.
	/// </summary>
	public static int clearChapterIndexNormal()
	{
		int i = 0;
		for ( i=0; i<GameManager.chapterList.chapterInfoList.Length; i++ )
		{
			ChapterInfo v = GameManager.chapterList.chapterInfoList[i];
			if ( GameManager.isClearChapter( v.chapterId ) == false )
			{
				break;
			}
		}

		return i;
	}

	/// <summary>
	/// This does the same count as clearChapterIndexNormal, but uses the hard-mode clear ranks.
	/// </summary>
	public static int clearChapterIndexHard()
	{
		int i = 0;
		for ( i=0; i<GameManager.chapterList.chapterInfoList.Length; i++ )
		{
			ChapterInfo v = GameManager.chapterList.chapterInfoList[i];
			if ( GameManager.isClearHardChapter( v.chapterId ) == false )
			{
				break;
			}
		}

		return i;
	}


	public static bool isRewardBonas()
	{
		// The stored string is parsed with Utils.strToDateTime. For example, 1.5 hours since then
		// gives true, and exactly 1 hour gives false.
		string t = PrefUtils.loadLastBonasTime ();
		DateTime dt = Utils.strToDateTime (t);

		TimeSpan ts = DateTime.Now - dt;

		bool b = ts.TotalHours > GameDefine.REWARD_BONAS_HOURS;
		return b;
	}

	public static void addReviewCnt()
	{
		// This reads the stored review click count, adds one, and writes it back.
		int reviewClicked = PrefUtils.loadReviewClicked ();
		reviewClicked++;

		PrefUtils.saveReviewClicked (reviewClicked);
	}

}
