/*
 * Plays a list of roll entries loaded from a JSON resource, showing each entry's text, name and
 * image, then loads EndingScene after the last one. Update drives the timing: each time ctEnding
 * times out, the next entry is shown and the wait is set to that entry's nextEventTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class RollController : MonoBehaviour {
    public Text text;
    public Text textName;
    public Image image;

    private int index = 0;
    private RollList rollList;

    /// <summary>
    /// Starts with a limit of 0, which is the wait before the first entry.
    /// </summary>
    private CountTimer ctEnding = new CountTimer(0);

	// Use this for initialization
	void Awake () {
        var listPath = @"Roll/rollList";
        var textAsset = Resources.Load(listPath, typeof(TextAsset)) as TextAsset;
        rollList = JsonUtility.FromJson<RollList>(textAsset.text);

        text.text = string.Empty;
        textName.text = string.Empty;
    }
	
	// Update is called once per frame
	void Update () {
        ctEnding.update(Time.deltaTime);

        if (ctEnding.isTimeout())
        {
            ctEnding.reset();

            // Past the end, the limit becomes 99999 so the timer effectively stops firing and the
            // ending load is requested once.
            if (index >= rollList.rollList.Length)
            {
                ctEnding.max = 99999;
                goEnding();
                return;
            }

            var rollInfo = rollList.rollList[index];
            showRoll(rollInfo);
            
            // Each entry's nextEventTime is the gap before the following entry: with times 3 and
            // 4, the second entry appears at 3 s and the ending at 7 s.
            ctEnding.max = rollInfo.nextEventTime;
            index++;
        }
	}

    private void showRoll(RollInfo rollInfo)
    {
        text.text = rollInfo.text;
        textName.text = rollInfo.name;

        var imgPath = string.Empty;
        if (GameManager.modeHard)
        {
            imgPath = getRollImgHard(rollInfo);
        }
        else
        {
            imgPath = getRollImgNormal(rollInfo);
        }
        image.sprite = (Sprite)Resources.Load(imgPath, typeof(Sprite));
    }

    private string getRollImgNormal(RollInfo rollInfo)
    {
        var imgPath = "Roll/Img/" + rollInfo.thumbnail;
        return imgPath;
    }

    private string getRollImgHard(RollInfo rollInfo)
    {
        // Hard mode loads the same thumbnail name with a _color suffix.
        var imgPath = "Roll/Img/" + rollInfo.thumbnail + "_color";
        return imgPath;
    }

    private void goEnding() {
        FadeManager.Instance.LoadScene("EndingScene", 1);
    }
}
