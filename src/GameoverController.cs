/*
 * Offers a rewarded video on the game-over screen, and watching it to the end lets the player
 * continue. Start initializes Unity Ads only while continueRewardCnt is below REWARD_CONTINUE_MAX
 * and ads are supported. That same check sets updateFlg, so otherwise Update does nothing. Update
 * polls Advertisement.IsReady each frame and reveals the reward panel once, guarded by
 * displayReward. HandleShowResult continues the game only on a Finished result. Skipped and Failed
 * results just change the message.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using DG.Tweening;

public class GameoverController : MonoBehaviour {
	public GameObject goReward;

	public Text textRewardMsg;

	string placementId = "rewardedVideo";

	private bool displayReward;

	string gameId;

	bool updateFlg;

	// Use this for initialization
	void Start () {
		gameId = GameDefine.gameId;

		if (GameManager.continueRewardCnt < GameDefine.REWARD_CONTINUE_MAX 
			&& Advertisement.isSupported) {
			updateFlg = true;
			Advertisement.Initialize (gameId, false);
		}
		goReward.SetActive (false);
		// Hides the panel 400 units below its scene position. The relative +400 slide in Update
		// brings it back exactly there.
		goReward.transform.position -= new Vector3 (0f, 400f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		if (!updateFlg) {
			return;
		}
		if (Advertisement.IsReady () && !displayReward) {
			displayReward = true;
			goReward.SetActive (true);
			Sequence s = DOTween.Sequence ();
			s.Append (goReward.transform
				.DOMove (new Vector3 (0f, 400f, 0f), 1f)
				.SetRelative ()
			);
		}

	}

	public void back(){
		FadeManager.Instance.LoadScene ("ChapterScene", 1.0f);
	}

	// Implement a function for showing a Placement Ad.
	void ShowAd() {
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResult;

		Advertisement.Show (placementId, options);
	}

	//リワード広告
	public void showReward(){
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResult;

		Advertisement.Show ("rewardedVideo", options);
	}

	void HandleShowResult(ShowResult result) {
		// Only a completed video calls goContinue. The other results leave the player on this
		// screen.
		if (result == ShowResult.Finished) {
			Debug.Log ("Video completed - Offer a reward to the player");
			textRewardMsg.text = "祝您平安，大小姐！！";
			// リワードの処理
			goContinue();
		} else if (result == ShowResult.Skipped) {
			Debug.LogWarning ("Video was skipped - Do NOT reward the player");
			textRewardMsg.text = "不、不好意思，大小姐\n要全部看完才行・・・\n好痛！！";
		} else if (result == ShowResult.Failed) {
			Debug.LogError ("Video failed to show");
			textRewardMsg.text = "非、非常抱歉，大小姐\n出现了意料之外的问题・・・";
		}
	}

	public void goContinue(){
		// The count rises with each continue, so after REWARD_CONTINUE_MAX continues Start no
		// longer initializes ads for the offer.
		GameManager.continueRewardCnt++;
		GameManager.continueFlg = true;
		FadeManager.Instance.LoadScene ("MainScene", 1.0f);
	}
}
