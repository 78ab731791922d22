/*
 * Shows the remaining continue count and lets the player spend one to reload the main scene, or
 * return to chapter select.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueController : MonoBehaviour
{
    public Text textContinueCnt;
    public Button btnYes;
    public Button btnNo;

    /// <summary>
    /// Blocks repeated taps, so only one continue is spent per visit.
    /// </summary>
    bool doubleTap = false;

    // Start is called before the first frame update
    void Start()
    {
        int continueCnt = PrefUtils.loadContinueCnt();

        textContinueCnt.text = "x" + continueCnt;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void goContinue()
    {
        if (doubleTap) return;
        doubleTap = true;

        GameManager.addContinueCnt(-1);

        GameManager.continueFlg = true;
        FadeManager.Instance.LoadScene("MainScene", 1f);
    }

    public void goBack()
    {
        FadeManager.Instance.LoadScene("ChapterScene", 1f);
    }
}
