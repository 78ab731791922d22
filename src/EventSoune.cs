/*
 * Serializable sound event that picks one sound by SoundId, where Stop is 0.
 */
using UnityEngine;

[System.Serializable]
public class EventSoune {
    public enum SoundId : int {
        Stop = 0,

        Chapter01 = 1000,

        // チャプター01
        Boss01 = 2000,

        // チャプター02
        Boss02 = 3000,

        // チャプター03
        BossLast = 4000,

        // 敵削除
        EnemyDelete = 201000,
    }

    [SerializeField]
    public SoundId enemyId;
}
