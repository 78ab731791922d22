/*
 * Redeems a typed code for rewards. A code already marked used in local prefs is rejected, and the
 * built-in GameDefine code is redeemed at once. Codes starting with 0000 are matched against an
 * unused NCMB "present" record, which is marked used on the server before any reward is given. The
 * server path runs through two chained async callbacks, and every outcome is reported through
 * textMsg.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using NCMB;

public class PresentController : MonoBehaviour {
    public InputField inputField;
    public Text textMsg;
    public Image imagePresent;
    public StatusPanel statusPanel;

    // Use this for initialization
    void Start() {
        // The present image starts scaled to zero and only appears when the built-in code
        // succeeds.
        imagePresent.transform.localScale = new Vector3(0, 0, 0);
        textMsg.text = "请输入代码嗷";
    }

    // Update is called once per frame
    void Update() {

    }

    public void inputOk() {
        var inputWord = inputField.text;
        // True when this exact string was already saved as used on this device.
        var cnt = PrefUtils.loadCode(inputWord);
        if (cnt)
        {
            textMsg.text = "这个代码已经使用过了嗷";
            return;
        }

        if (GameDefine.CODE_YOYAKU == inputWord)
        {
            textMsg.text = "非常感谢嗷！！";
            // Marks the code used before granting rewards, so a second entry hits the check above;
            // the server path never writes this flag and relies on the server's used field
            // instead.
            PrefUtils.saveCode(inputWord, true);

            Sequence tween = DOTween.Sequence();
            tween.Append(imagePresent.transform.DOScale(new Vector3(1, 1, 0), 1));

            // Grants 10 free uses of the cross light, which the status screen spends before it
            // charges money.
            PrefUtils.saveLightCnt(GameDefine.LIGHT_CROSS, 10);

            PrefUtils.save();
        }
        else if ( inputWord.StartsWith("0000") )
        {
            checkServerCode(inputWord);
        }
        else
        {
            textMsg.text = "这个代码无法使用嗷";
        }
    }

    public void goBack() {
        FadeManager.Instance.LoadScene("ChapterScene", 1);
    }

    private void checkServerCode(string code) {
        var query = new NCMBQuery<NCMBObject>("present");
        query.WhereEqualTo("passcode", code);
        // Only unused records match, so a code that was already redeemed yields an empty list and
        // message c0002.
        query.WhereEqualTo("used", 0);
        query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
        {
            if (e != null)
            {
                textMsg.text = "非常抱歉，这个代码无法使用嗷(c0001)";
            }
            else
            {
                if (objList.Count > 0)
                {
                    // When several records share the passcode, only the first match is redeemed.
                    var obj = objList[0];

                    updatePresentCode(obj.ObjectId);
                }
                else
                {
                    textMsg.text = "非常抱歉，这个代码无法使用嗷(c0002)";
                }
            }
        });
    }

    private void updatePresentCode(string objectId)
    {
        var obj = new NCMBObject("present");

        obj["os"] = Application.platform.ToString();
        obj["userId"] = "userxxx";
        obj["used"] = 1;

        // Setting ObjectId points the save at the record the query found, changing its os, userId
        // and used fields.
        obj.ObjectId = objectId;

        obj.SaveAsync((NCMBException e) =>
        {
            if (e != null)
            {
                //保存に失敗した場合の処理
                Debug.Log("send error");
                textMsg.text = "非常抱歉，通信失败了嗷(c0003)";
            }
            else
            {
                //保存に成功した場合の処理
                Debug.Log("send success");
                textMsg.text = "核对完成了嗷！";

                // Rewards are granted only after the server accepts used = 1: 1000 money and 30
                // continues, which are then saved and animated.
                GameManager.addMoney(1000);
                GameManager.addContinueCnt(30);

                PrefUtils.save();

                statusPanel.updateTextLifeAnime(true);
                statusPanel.updateTextMoneyAnime(true);
            }
        });
    }
}
