/*
 * Reveals a caption and then the two buttons on entry, and shows the normal or hard picture to
 * match GameManager.modeHard. share hides the buttons, captures the screen, waits, hands the image
 * to SocialConnector and restores the buttons. back returns to OpenScene after a first clear and
 * to ChapterScene otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using NCMB;

using SocialConnector;

public class ShareController : MonoBehaviour {
    public Image imageNormal;
    public Image imageHard;
    public Button btnShare;
    public Button btnBack;
    public Image imageText;

    // Use this for initialization
    void Start()
    {
        btnShare.transform.localScale = Vector3.zero;
        btnBack.transform.localScale = Vector3.zero;

        Sequence tween = DOTween.Sequence();
        // Timeline: caption hidden, a 2 s wait, a 1 s fade-in and a 1.5 s wait, then each button
        // pops over 0.3 s with 0.5 s between, finishing about 5.6 s in.
        tween.Append(DOTween.ToAlpha(() => imageText.color, color => imageText.color = color, 0, 0.01f));
        tween.AppendInterval(2);
        tween.Append(DOTween.ToAlpha(() => imageText.color, color => imageText.color = color, 1, 1));
        tween.AppendInterval(1.5f);
        tween.Append(btnShare.transform.DOScale(Vector3.one, 0.3f));
        tween.AppendInterval(0.5f);
        tween.Append(btnBack.transform.DOScale(Vector3.one, 0.3f));

        if (GameManager.modeHard)
        {
            imageNormal.gameObject.SetActive(false);
            imageHard.gameObject.SetActive(true);
        }
        else
        {
            imageNormal.gameObject.SetActive(true);
            imageHard.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() {

    }

    public void back() {
        if (GameManager.currentChapterFirstClear)
        {
            goOpen();
        }
        else
        {
            goChapter();
        }
    }

    private void goOpen() {
        FadeManager.Instance.LoadScene("OpenScene", 1);
    }

    private void goChapter() {
        FadeManager.Instance.LoadScene("ChapterScene", 1);
    }

    public void share()
    {
        Sequence tween = DOTween.Sequence();
        // The buttons shrink first so they are not in the screenshot.
        tween.Append(btnShare.transform.DOScale(Vector3.zero, 0.1f));
        tween.Append(btnBack.transform.DOScale(Vector3.zero, 0.1f));
        tween.AppendCallback(() => ScreenCapture.CaptureScreenshot("image.png"));
        // The two-second wait gives the capture time to be written before the share reads it from
        // persistentDataPath, where a relative file name is saved on mobile.
        tween.AppendInterval(2);
        tween.AppendCallback(() =>
        {
            string msg = "#テラセネ";
            string path = Application.persistentDataPath + "/image.png";
            SocialConnector.SocialConnector.Share(msg, "http://blog.example/entry/terasene", path);
        });
        tween.Append(btnShare.transform.DOScale(Vector3.one, 0.1f));
        tween.Append(btnBack.transform.DOScale(Vector3.one, 0.1f));
    }
}
