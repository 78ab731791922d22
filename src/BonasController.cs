/*
 * Bonus screen that offers a rewarded video ad. Start initializes ads and shows an overlay panel,
 * and each frame a countdown timer runs; if it times out, the bonus time is saved and the chapter
 * scene is loaded. Once an ad is ready, the overlay shrinks away and the timer limit is raised.
 * showReward plays the ad, and its result callback grants one continue only for a fully watched
 * video.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using DG.Tweening;

public class BonasController : MonoBehaviour {
    private string gameId;
    private bool displayReward;
    private AudioSource seItem;
    private bool playFlg;
    private string placementId = "rewardedVideo";
    private CountTimer ctReward = new CountTimer(3);

    public GameObject panelOver;
    public StatusPanel statusPanel;
    public Text textMsg;
    public Button btnOk;
    public Button btnCancel;

    void Start() {
        gameId = GameDefine.gameId;
        if (Advertisement.isSupported) {
            Advertisement.Initialize(gameId, false);
        }
        panelOver.gameObject.SetActive(true);
        this.seItem = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The timeout check comes before the displayReward early return, so the timer keeps running
    /// and can still send the player back after the ad offer has appeared.
    /// </summary>
    void Update() {
        this.ctReward.update( Time.deltaTime );
        if (this.ctReward.isTimeout()) {
            ctReward.reset();
            this.displayReward = true;
            this.goChapter();
            return;
        } if (this.displayReward) {
            return;
        }

        if (Advertisement.IsReady() ) {
            // Raising max from the initial 3 to 999999 gives the player far longer before the
            // timeout above fires.
            this.ctReward.max = 999999;
            this.displayReward = true;
            var seq = DOTween.Sequence();
            seq.Append(this.panelOver.transform.DOScale(Vector3.zero, 1f));
        }
    }

    public void goChapter() {
        PrefUtils.saveLastBonasTime();
        FadeManager.Instance.LoadScene( "ChapterScene", 1.0f );
    }

    public void showReward() {
        ShowOptions options = new ShowOptions {
            resultCallback = HandleShowResult
        };
        Advertisement.Show( this.placementId, options );
        this.btnOk.gameObject.SetActive(false);
        this.playFlg = true;
    }

    private void HandleShowResult(ShowResult result) {
        // Only Finished grants the continue and plays the item sound; Skipped and Failed just
        // change the message.
        if (result == ShowResult.Finished) {
            Debug.Log( "Video completed - Offer a reward to the player" );
            GameManager.addContinueCnt( 1 );
            this.statusPanel.updateTextLifeAnime( true );
            this.seItem.Play();
            this.textMsg.text = "获得了 １个 月之泪了嗷！\n（人类的 网购 真是什么都买得到呢嗷・・・）";
        } else if (result == ShowResult.Skipped) {
            Debug.LogWarning( "Video was skipped - Do NOT reward the player" );
            this.textMsg.text = "不、不好意思，大小姐\n要全部看完才行嗷・・・";
        } else if (result == ShowResult.Failed) {
            Debug.LogError( "Video failed to show" );
            this.textMsg.text = "非、非常抱歉，大小姐！电视\n出现了意料之外的问题・・・下次有机会再来吧";
        }
    }    
}
