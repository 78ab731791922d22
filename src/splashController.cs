/*
 * Loads saved game state, counts a play, then goes straight to ChapterScene.
 */
using UnityEngine;

public class SplashController : MonoBehaviour {
    // Use this for initialization
    void Start() {
        GameManager.load();
        GameManager.addPlayCnt();

        goChapter();
    }
    // Update is called once per frame
    void Update() {
    }

    void goBonas() {
        FadeManager.Instance.LoadScene("BonasScene", 1);
    }

    void goChapter() {
        FadeManager.Instance.LoadScene("ChapterScene", 1);
    }

    void goMain()
    {
        // Makes the first chapter in the list current before entering the main scene.
        var chapter = GameManager.chapterList.chapterInfoList[0];
        GameManager.currentChapterInfo = chapter;
        GameManager.goMainScene();
    }
}
