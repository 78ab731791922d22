/*
 * Keeps game progress and settings in Unity PlayerPrefs: money, counters, per-chapter clear ranks,
 * per-id light counts, opened book entries, used codes, language, user id, mail version and bonus
 * time. Per-item values are stored under a fixed prefix joined to the caller's id, and booleans
 * are stored as the ints 0 and 1. Setters only write into PlayerPrefs; save() is the one place
 * that flushes them to disk. Keys never written read back as 0, or as the stated default for
 * string values.
 */
using UnityEngine;

public class PrefUtils : MonoBehaviour {
	/// <summary>
	/// Booleans are kept as ints, and only the value 1 reads back as true.
	/// </summary>
	private const int BOOLINT_FALSE = 0;
	private const int BOOLINT_TRUE = 1;
	private const string KEY_MONEY = "KEY_MONEY";
	private const string KEY_SUN_LIGHT = "KEY_SUN_LIGHT";
	private const string KEY_CONTINUE_CNT = "KEY_CONTINUE_CNT";
	/// <summary>
	/// This prefix ends in an underscore so the light id follows it directly, as the chapter, book
	/// and code prefixes also do.
	/// </summary>
	private const string KEY_LIGHT_CNT = "KEY_LIGHT_CNT_";
	private const string KEY_CHAPTER_CLEAR_= "KEY_CHAPTER_CLEAR_";
	private const string KEY_CHAPTER_HARD_CLEAR_= "KEY_CHAPTER_HARD_CLEAR_";
	private const string KEY_LANG = "KEY_LANG";
	private const string KEY_BOOK_OPEN_= "KEY_BOOK_OPEN_";
	private const string KEY_CODE_= "KEY_CODE_";
	private const string KEY_USER_ID = "KEY_USER_ID";
	private const string KEY_PLAY_CNT = "KEY_PLAY_CNT";
	private const string KEY_ENDLESS_CNT = "KEY_ENDLESS_CNT";
	private const string KEY_START_CNT = "KEY_START_CNT";
	private const string KEY_MAIL_VERSION = "KEY_MAIL_VERSION";
	private const string KEY_LAST_BONAS_TIME = "KEY_LAST_BONAS_TIME";
	private const string KEY_REVIEW_CLICKED= "KEY_REVIEW_CLICKED";


	/// <summary>
	/// Any stored int other than 1, for example 2 or -1, reads as false, as does an unset key,
	/// which returns 0.
	/// </summary>
	private static bool getBoolInt(int boolint){
		return boolint == BOOLINT_TRUE;
	}

	private static int getIntBool(bool b){
		if (b) {
			return BOOLINT_TRUE;
		} else {
			return BOOLINT_FALSE;
		}
	}


	/// <summary>
	/// 所持金
	/// </summary>
	/// <returns>The money.</returns>
	public static int loadMoney(){
		// GetInt without a default returns 0 for an absent key, so a fresh install starts with no
		// money.
		int money = PlayerPrefs.GetInt(KEY_MONEY);
		return money;
	}
	public static void saveMoney(int money){
		PlayerPrefs.SetInt(KEY_MONEY, money);
	}
	public static void clearMoney(){
		PlayerPrefs.SetInt(KEY_MONEY, 0);
	}
	public static int loadContinueCnt(){
		int cnt = PlayerPrefs.GetInt(KEY_CONTINUE_CNT);
		return cnt;
	}
	public static void saveContinueCnt(int cnt){
		PlayerPrefs.SetInt(KEY_CONTINUE_CNT, cnt);
	}
	public static void clearContinueCnt(){
		PlayerPrefs.SetInt(KEY_CONTINUE_CNT, 0);
	}
	/// <summary>
	/// ステージクリアランク
	/// 0は未クリア
	/// </summary>
	/// <returns>The stage clear rank.</returns>
	public static int loadChapterClearRank(string chapterId){
		// A chapterId of "3" reads key "KEY_CHAPTER_CLEAR_3"; a chapter that was never saved reads
		// 0, meaning not cleared.
		string key = getChapterClearRankKey(chapterId);
		int rank = PlayerPrefs.GetInt(key);
		return rank;
	}
	public static void saveChapterClearRank(string chapterId, int rank){
		string key = getChapterClearRankKey(chapterId);
		PlayerPrefs.SetInt(key, rank);
	}
	private static string getChapterClearRankKey(string chapterId){
		return KEY_CHAPTER_CLEAR_ + chapterId;
	}
	public static int loadHardChapterClearRank(string chapterId){
		string key = getHardChapterClearRankKey(chapterId);
		int rank = PlayerPrefs.GetInt(key);
		return rank;
	}
	public static void saveHardChapterClearRank(string chapterId, int rank){
		string key = getHardChapterClearRankKey(chapterId);
		PlayerPrefs.SetInt(key, rank);
	}
	/// <summary>
	/// Hard ranks use their own prefix, so a chapter's normal and hard ranks never overwrite each
	/// other.
	/// </summary>
	private static string getHardChapterClearRankKey(string chapterId){
		return KEY_CHAPTER_HARD_CLEAR_ + chapterId;
	}

	public static int loadLightCnt(string lightId){
		string key = getLightKey(lightId);
		int cnt = PlayerPrefs.GetInt(key);
		return cnt;
	}
	public static void saveLightCnt(string lightId, int cnt){
		string key = getLightKey(lightId);
		PlayerPrefs.SetInt(key, cnt);
	}
	private static string getLightKey(string lightId){
		return KEY_LIGHT_CNT + lightId;
	}

	public static void saveLang(string lang){
		PlayerPrefs.SetString(KEY_LANG, lang);
	}
	public static string loadLang(){
		// Falls back to GameDefine.LANG_JP until a language has been saved.
		string lang = PlayerPrefs.GetString(KEY_LANG, GameDefine.LANG_JP);
		return lang;
	}

	public static bool loadBookOpened(string enemyId){
		string key = getBookKey(enemyId);
		int openedint = PlayerPrefs.GetInt(key);
		bool b = getBoolInt(openedint);
		return b;
	}
	public static void saveBookOpened(string enemyId, bool opened){
		string key = getBookKey(enemyId);
		int openedint = getIntBool (opened);
		PlayerPrefs.SetInt(key, openedint);
	}
	private static string getBookKey(string enemyId){
		return KEY_BOOK_OPEN_ + enemyId;
	}

	/// <summary>
	/// Each code gets its own key, so marking one code used leaves every other code unused.
	/// </summary>
	public static void saveCode(string code, bool used){
		string key = getCodeKey(code);
		int usedint = getIntBool (used);
		PlayerPrefs.SetInt(key, usedint);
	}
	public static bool loadCode(string code){
		string key = getCodeKey(code);
		int usedint = PlayerPrefs.GetInt(key);
		bool b = getBoolInt(usedint);
		return b;
	}
	private static string getCodeKey(string code){
		return KEY_CODE_ + code;
	}


	/// <summary>
	/// The setters above only stage values; this call writes them to storage.
	/// </summary>
	public static void save(){
		PlayerPrefs.Save();
	}

	public static void saveUserId(string playerId){
		PlayerPrefs.SetString(KEY_USER_ID, playerId);
	}
	public static string loadUserId(){
		// Returns an empty string when no id is stored; ServerUtils treats empty as having no
		// record yet.
		string userId = PlayerPrefs.GetString(KEY_USER_ID, string.Empty);
		return userId;
	}

	public static void savePlayCnt(int cnt){
		PlayerPrefs.SetInt(KEY_PLAY_CNT, cnt);
	}
	public static int loadPlayCnt(){
		int cnt = PlayerPrefs.GetInt(KEY_PLAY_CNT);
		return cnt;
	}
	public static void saveStartCnt(int cnt){
		PlayerPrefs.SetInt(KEY_START_CNT, cnt);
	}
	public static int loadStartCnt(){
		int cnt = PlayerPrefs.GetInt(KEY_START_CNT);
		return cnt;
	}
	public static void saveEndlessCnt(int cnt){
		PlayerPrefs.SetInt(KEY_ENDLESS_CNT, cnt);
	}
	public static int loadEndlessCnt(){
		int cnt = PlayerPrefs.GetInt(KEY_ENDLESS_CNT);
		return cnt;
	}

	public static void saveMailVersion(string ver){
		PlayerPrefs.SetString(KEY_MAIL_VERSION, ver);
	}
	public static string loadMailVersion(){
		// "0.0" is returned before any mail version has been saved.
		string ver = PlayerPrefs.GetString(KEY_MAIL_VERSION, "0.0");
		return ver;
	}


	/// <summary>
	/// The stored string uses Utils' yyyyMMddHHmmss local-time format, so it can be parsed back
	/// with Utils.strToDateTime.
	/// </summary>
	public static void saveLastBonasTime(){
		string time = Utils.todayTimeStr();
		PlayerPrefs.SetString(KEY_LAST_BONAS_TIME, time);
	}
	public static string loadLastBonasTime(){
		// The default is a fixed timestamp in the same format, so parsing it also succeeds on a
		// first run.
		string lastTime = PlayerPrefs.GetString(KEY_LAST_BONAS_TIME, "20180101000000");
		return lastTime;
	}

	public static void saveReviewClicked(int cnt){
		PlayerPrefs.SetInt(KEY_REVIEW_CLICKED, cnt);
	}
	public static int loadReviewClicked(){
		int cnt = PlayerPrefs.GetInt(KEY_REVIEW_CLICKED, 0);
		return cnt;
	}
}
