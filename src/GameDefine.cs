/*
 * Holds static constants shared across the game: screen size, object tags, event type names, fixed
 * world positions, light ids, currency and continue limits, timing values, and store and ad
 * identifiers.
 */
using UnityEngine;

public class GameDefine
{
	/// <summary>
	/// These are the display width and height, 1136 by 640.
	/// </summary>
	public static float DISPLAY_WIDTH = 1136;
	public static float DISPLAY_HEIGHT = 640;

	public static string TAG_ENEMY = "Enemy";
	public static string TAG_NONE = "None";
	public static string TAG_GIRL = "Girl";

	public static string EVENT_TYPE_ENEMY = "Enemy";
	public static string EVENT_TYPE_STORY = "Story";
	public static string EVENT_TYPE_TRIGGER = "Trigger";

	/// <summary>
	/// Enemies use GIRL_POSITION as the target for their approach, and its y value as the row they
	/// move along.
	/// </summary>
	public static Vector3 GIRL_POSITION = new Vector3 ( -3.3f, 0 );
	public static Vector3 SUN_POSITION = new Vector3 ( 0 , 5 , 0 );

	/// <summary>
	/// These ids are the keys that GameManager.createLightInfo matches to build each light's stats.
	/// GameManager.load adds them to its list in this order.
	/// </summary>
	public static string LIGHT_NORMAL = "LightNormal";
	public static string LIGHT_CROSS = "LightCross";
	public static string LIGHT_3WAY = "Light3way";
	public static string LIGHT_SIGNAL = "LightSignal";
	public static string LIGHT_FLARE = "LightFlare";

	/// <summary>
	/// saveMoney clamps money to the range 0 to MONEY_MAX, and addContinueCnt clamps the continue
	/// count to the range 0 to CONTINUE_MAX.
	/// </summary>
	public static int MONEY_MAX = 999999;
	public static int CONTINUE_MAX = 999;
	/// <summary>
	/// GameManager.load sets the continue count to CONTINUE_FIRST_CNT while the tutorial is
	/// running, and resets it to CONTINUE_DEFAULT_CNT whenever the stored count is zero or below.
	/// </summary>
	public static int CONTINUE_FIRST_CNT = 3;
	public static int CONTINUE_DEFAULT_CNT = 0;
	public static int CONTINUE_BUY_CNT_A = 10;
	public static int CONTINUE_BUY_CNT_B = 30;

	public static int ORB_BUY_CNT = 1000;

	public static float GIRL_DANGER_MAX = 5;

	public static float EVENT_SPEED_NORMAL = 1;
	public static float EVENT_SPEED_QUICK = 25;

	public static string LANG_JP = "Japanese";
	public static string LANG_EN = "English";

	readonly public static string CODE_YOYAKU = "9034";

	readonly public static int REWARD_CONTINUE_MAX = 3;

	readonly public static string URL_APP_SUN = "https://play.google.com/store/apps/details?id=com.example.app1";
	readonly public static string URL_APP_TERA = "https://play.google.com/store/apps/details?id=com.example.app2";
	readonly public static string URL_APP_UMA = "https://play.google.com/store/apps/details?id=com.example.app3";
	readonly public static string URL_APP_KUMANTA = "https://play.google.com/store/apps/details?id=com.example.app4";
	readonly public static string URL_APP_KUMAVS = "https://play.google.com/store/apps/details?id=com.example.app5";

	readonly public static string gameId = "YOUR_UNITY_ADS_GAME_ID";

	/// <summary>
	/// GameManager.isRewardBonas returns true only when strictly more than this many hours have
	/// passed since the last recorded bonus time.
	/// </summary>
	readonly public static int REWARD_BONAS_HOURS = 1 ;
}
