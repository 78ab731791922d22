using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReviewController : MonoBehaviour {
    public Button btnReview;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void goChapter()
    {
        FadeManager.Instance.LoadScene("ChapterScene", 1);
    }

    public void goReview()
    {
        // Counted on tap, before the browser opens.
        GameManager.addReviewCnt();
        Utils.openBrowser(GameDefine.URL_APP_SUN);
    }
}
