/*
 * Serializable shapes for the bestiary data: Books holds an array of BookInfo, each tying a
 * chapterId and enemyId to display text, a thumbnail, openMoney and a boss flag.
 */
using UnityEngine;

[System.Serializable]
public class Books {
    [SerializeField]
    public BookInfo[] bookList;
}

[System.Serializable]
public class BookInfo {
    [SerializeField]
    public string chapterId;
    [SerializeField]
    public string enemyId;
    [SerializeField]
    public string name;
    [SerializeField]
    public string detail;
    [SerializeField]
    public string thumbnail;
    [SerializeField]
    public int openMoney;
    [SerializeField]
    public bool boss;
}
