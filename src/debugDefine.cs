/// <summary>
/// Four read-only debug flags, all set to false, for other code to check.
/// </summary>
public class DebugDefine
{
    public static readonly bool DEBUG_SHORTCUT_ENDING = false;
    public static readonly bool DEBUG_SHORTCUT_BOSS = false;
    public static readonly bool DEBUG_ENEMY_WEAK = false;
    public static readonly bool DEBUG_SERVER_LINK_OFF = false;
}
