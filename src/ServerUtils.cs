/*
 * Sends play statistics and purchase records to the NCMB backend as "userrecord" and "shoprecord"
 * objects, and builds a query for the platform's topic class. Both posts return immediately when
 * DebugDefine.DEBUG_SERVER_LINK_OFF is set, and only log the result. postUserRecord reuses the
 * objectId stored by PrefUtils and saves the id returned after a successful save.
 */
using UnityEngine;
using NCMB;

public class ServerUtils : MonoBehaviour {
	private static NCMBCallback ho;

	public static void postUserRecord(){
		if (DebugDefine.DEBUG_SERVER_LINK_OFF) {
			return;
		}

		NCMBObject obj = new NCMBObject("userrecord");
		obj["os"] = Application.platform.ToString();
		obj["playCnt"] = PrefUtils.loadPlayCnt();
		obj["startCnt"] = PrefUtils.loadStartCnt();
		obj["endlessCnt"] = PrefUtils.loadEndlessCnt();
		obj["chapterNormal"] = GameManager.clearChapterIndexNormal();
		obj["chapterHard"] = GameManager.clearChapterIndexHard();
		obj["statusOrb"] = PrefUtils.loadMoney();
		obj["statusMoon"] = PrefUtils.loadContinueCnt();
		obj["appVersion"] = Utils.getAppVersion();

		string userId = PrefUtils.loadUserId();
		// Once an id is stored from an earlier successful save, it is assigned to this object and
		// ties the save to that record.
		if (!string.IsNullOrEmpty(userId)) {
			obj.ObjectId = userId;
		}

		obj.SaveAsync((NCMB.NCMBException e) => {
			if(e != null){
				UnityEngine.Debug.Log("send error" + e.Message);
			}else{
				UnityEngine.Debug.Log("send success");
				// The returned id is persisted and flushed immediately, so later calls find it
				// even after a restart.
				string objectId = obj.ObjectId;
				PrefUtils.saveUserId(objectId);
				PrefUtils.save();
			}
		});
	}

	public static void postShopRecord(string productId, string receipt, bool result){
		if (DebugDefine.DEBUG_SERVER_LINK_OFF) {
			return;
		}

		NCMBObject obj = new NCMBObject("shoprecord");
		obj["os"] = Application.platform.ToString();
		obj["productId"] = productId;
		obj["receipt"] = receipt;
		obj["appVersion"] = Utils.getAppVersion();
		obj["result"] = result;


		string userId = PrefUtils.loadUserId();
		if (!string.IsNullOrEmpty(userId)) {
			// Attaches the user id only when one exists, linking the purchase to the user record.
			obj["userId"] = userId;
		}

		obj.SaveAsync((NCMB.NCMBException e) => {
			if(e != null){
				UnityEngine.Debug.Log("send error" + e.Message);
			}else{
				UnityEngine.Debug.Log("send success");
			}
		});
	}

	public static NCMBQuery<NCMBObject> createMailQuery(){
		string className = string.Empty;
		// Platforms other than Android and iPhone fall back to the Android topic class.
		if (Application.platform == RuntimePlatform.Android) {
			className = "topicAndroid";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			className = "topicIos";
		} else {
			className = "topicAndroid";	// とりあえず
		}
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>(className);
		// Sorted by version descending, so the newest topic comes first.
		query.AddDescendingOrder("version");

		return query;
	}
}
