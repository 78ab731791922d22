/*
 * Serializable event record: a type tag, a saveId, nextEventTime, and one field for each kind of
 * payload.
 */
using UnityEngine;

[System.Serializable]
public class EventInfo {
    /// <summary>
    /// The explicit numbers tie each kind to the integer stored in serialized data, so changing
    /// them would change how existing data reads.
    /// </summary>
    public enum Type : int {
        Story   = 0,
        Enemy   = 1,
        Trigger = 2,
        Boss    = 3,
    }

    [SerializeField]
    public Type type;
    [SerializeField]
    public string saveId;
    [SerializeField]
    public float nextEventTime;
    [SerializeField]
    public EventStory eventStory;
    [SerializeField]
    public EventEnemy eventEnemy;
    [SerializeField]
    public EventTrigger eventTrigger;
    [SerializeField]
    public EventBoss eventBoss;
}
