/*
 * Serializable description of one enemy spawn in an event: which enemy appears, its position, its
 * spawn delay, its hit points and its boss, hard and move flags.
 */
using UnityEngine;

[System.Serializable]
public class EventEnemy {
    /// <summary>
    /// 敵ID
    /// 1以下は固定の意味を持つもの
    /// 1000以下はキャラ
    /// </summary>
    public enum EnemyId : int {
        None    = 0,
        Akuma   = 1,
        Bat     = 2,

        /*チャプター01のボス*/
        Butler  = 2000,
        Batfat  = 2001,
        Mouse   = 2002,

        /*チャプター02のボス*/
        Father   = 3000,

        /*チャプター03のボス*/
        WalfBoss  = 4000,
        Dog       = 4001,
        Walf      = 4002,
        Snake     = 4003,

        /*チャプター04のボス*/
        Automata       = 5000,
        Knight         = 5001,
        Gear           = 5002,

        /*チャプター05のボス*/
        Majo     = 6000,
        Hasami   = 6001,
        Zombie   = 6002,
        Soul     = 6003,
        SoulRed  = 6004,

        /*エピローグ*/
        Moon     = 7000,
        Star     = 7001,
        Meteo    = 7002,
    }

    [SerializeField]
    public EnemyId enemyId;
    [SerializeField]
    public int x;
    [SerializeField]
    public int y;

    // 敵出現までの遅延時間
    // 他の敵を削除した時にHPが下がるので、一匹目は遅れて出す
    [SerializeField]
    [Range(1, 100)]
    public float delayEnemy = 0;

    /// <summary>
    /// It has no SerializeField attribute, but because it is public it is serialized like the other
    /// fields.
    /// </summary>
    public int hp;

    // ボスフラグ
    [SerializeField]
    public bool boss = false;

    // ハードフラグ
    [SerializeField]
    public bool hard = false;

    // 出現後に移動するか
    [SerializeField]
    public bool move = true;
}
