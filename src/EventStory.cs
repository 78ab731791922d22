using UnityEngine;

[System.Serializable]
public class EventStory {
    public enum Mode : int {
        // shown in both modes: MainController calls it OK, BookController Common
        OK     = 0,
        Common = 0,
        Normal = 1,
        Hard   = 2,
    }

    [SerializeField]
    public Mode mode;
    [SerializeField]
    public string text;
    [SerializeField]
    public string textEn;
}
