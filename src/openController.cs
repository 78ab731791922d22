/*
 * Fades a message in on entry, later tints it red, then leaves the scene. Chapter07 with a stored
 * click count of at most 1 takes the alternate branch, and every other case goes to ChapterScene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OpenController : MonoBehaviour {
    public Text textMsg = null;

    // Use this for initialization
    void Start() {
        // Runs outside the sequence, so the text is hidden almost at once while the sequence's
        // first one-second wait plays.
        DOTween.ToAlpha(() => textMsg.color, color => textMsg.color = color, 0, 0.01f);
        Sequence tween = DOTween.Sequence();
        tween.AppendInterval(1);
        tween.Append(DOTween.ToAlpha(() => textMsg.color, color => textMsg.color = color, 1, 0.5f));
        tween.AppendInterval(5f);
        // Timeline: 1 s hidden, a 0.5 s fade-in, a 5 s hold, a 1 s tint to red and a 5 s hold, so
        // the callback fires about 12.5 s after Start.
        tween.Append(DOTween.To(() => textMsg.color, color => textMsg.color = color, Color.red, 1));
        tween.AppendInterval(5);
        tween.AppendCallback(() => {
            var isReview = false;
            var cnt = PrefUtils.loadReviewClicked();
            if (GameManager.currentChapterInfo.chapterId == "Chapter07" && cnt <= 1)
            {
                isReview = true;
            }

            if (isReview)
            {
                goReview();
            }
            else
            {
                goChapter();
            }          
        });
    }

    // Update is called once per frame
    void Update() {

    }

    void goChapter() {
        FadeManager.Instance.LoadScene("ChapterScene", 1);
    }

    void goReview()
    {
        FadeManager.Instance.LoadScene("ReviewScene", 1);
    }
}
