/*
 * Serializable wrapper holding the array of chapter records.
 */
using UnityEngine;

[System.Serializable]
public class ChapterList {
    [SerializeField]
    public ChapterInfo[] chapterInfoList;
}
