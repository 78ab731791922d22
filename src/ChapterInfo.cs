/*
 * Serializable chapter record: id, title, thumbnail, stage ground, three music names and the array
 * of EventInfo that makes up the chapter.
 */
using UnityEngine;

[System.Serializable]
public class ChapterInfo {
    [SerializeField]
    public string chapterId;
    [SerializeField]
    public string title;
    [SerializeField]
    public string thumbnail;
    [SerializeField]
    public string stageGround;
    [SerializeField]
    public string bgmStage01;
    [SerializeField]
    public string bgmBoss01;
    [SerializeField]
    public string bgmBoss02;
    [SerializeField]
    public EventInfo[] eventInfoList;
}
