/*
 * Fetches notification records with an NCMB query and builds one MailItem row per record under
 * contents. The fetch is skipped entirely when DebugDefine.DEBUG_SERVER_LINK_OFF is set. When the
 * query fails, the status text shows an error message. On success, rows are built and the status
 * text is hidden. The remaining public methods change scenes or open fixed app links in the
 * browser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NCMB;

public class MailController : MonoBehaviour {
	public GameObject contents;

	public MailItem preMailItem;

	public Text textMailMsg;

	// Use this for initialization
	void Start () {
		getMailList ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//通知リストの作成
	private void getMailList() {
		if (DebugDefine.DEBUG_SERVER_LINK_OFF) {
			return;
		}

		NCMBQuery<NCMBObject> query = ServerUtils.createMailQuery ();

		query.FindAsync ((List<NCMBObject> objList, NCMBException e) => {
			if (e != null) {
				Debug.Log("mail error " + e.Message);
				textMailMsg.text = "获取通知失败嗷";
			} else {
				createMailList(objList);
				this.textMailMsg.gameObject.SetActive(false);
			}
		});
	}

	void createMailList(List<NCMBObject> objList){
		for (int i = 0; i < objList.Count; i++) {
			// Each record has its own try block, so a record whose fields throw, for example on a
			// bad cast, is logged and skipped while later records still build. An item
			// instantiated before the throw stays in the list.
			try{
				NCMBObject obj = objList [i];
				MailItem item = Instantiate (this.preMailItem, Vector3.zero, Quaternion.identity);
				item.textMail.text = (string)obj["msg"];
				string url = (string)obj["url"];
				string version = (string)obj["version"];
				// Setting the parent and then forcing the scale to one keeps the rows from
				// inheriting a scale taken from the contents transform.
				item.transform.parent = this.contents.transform;
				item.transform.localScale = Vector3.one;

				if (string.IsNullOrEmpty(url)) {
					item.btnUrl.gameObject.SetActive (false);
				} else {
					// Capturing the local url gives each button its own address.
					item.btnUrl.onClick.AddListener(() => openBrowser(url));
				}

				//最初の通知バージョンにする
				if (i == 0) {
					// Only the version of the first record is saved, so if record 0 throws before
					// this line, no version is stored.
					PrefUtils.saveMailVersion (version);
				}
			}catch(System.Exception e){
				Debug.Log (
					"mail error " + e.Message);
			}
		}
	}

	void openBrowser(string url){
		Utils.openBrowser (url);
	}

	public void goBack() {
		FadeManager.Instance.LoadScene("ChapterScene", 1.0f);
	}

	public void goAbout() {
		FadeManager.Instance.LoadScene("AboutScene", 0.5f);
	}

	public void goApp(string tag){
		// Any tag not listed here does nothing.
		if (tag == "tera") {
			openBrowser(GameDefine.URL_APP_TERA);
		} else if (tag == "uma") {
			openBrowser(GameDefine.URL_APP_UMA);
		} else if (tag == "kumanta") {
			openBrowser(GameDefine.URL_APP_KUMANTA);
		} else if (tag == "kumavs") {
			openBrowser(GameDefine.URL_APP_KUMAVS);
		}

	}

	public void goReview(){
		GameManager.addReviewCnt ();
		openBrowser (GameDefine.URL_APP_SUN);
	}
}
