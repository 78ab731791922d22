using UnityEngine;

[System.Serializable]
public class EventTrigger {
    [SerializeField]
    public string triggerId;
    // not None: wait until the enemy layer is empty before firing
    [SerializeField]
    public EventEnemy.EnemyId deleteEnemyId;
}
