/*
 * Builds the light-selection list from GameManager.lightInfoList and lets the player pick and buy
 * a light. reload recreates one item per light and selects the current one. Clicks call
 * selectSunLight, which updates the detail text and enables the open button only when the light is
 * affordable. openLight charges money or spends a free use, sets the current light and closes
 * through MainController.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusController : MonoBehaviour {
    public MainController mainController;
    public Text textLightName;
    public Text textLightDetail;

    public LightItem preItemLight;
    public GameObject contentsLight;

    public Button buttonOpen;

    private LightInfo selectLightInfo;
    private LightItem selectLightItem;
    private LightInfo prevLightInfo;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update() {
    
    }

    public void reload()
    {
        buttonOpen.gameObject.SetActive(true);

        foreach (Transform item in contentsLight.transform)
        {
            // Destroy takes effect at the end of the frame, so the old items are gone before the
            // new ones render.
            Object.Destroy(item.gameObject);
        }

        for (int i = 0; i < GameManager.lightInfoList.Count; i++)
        {
            var itemData = (LightInfo)GameManager.lightInfoList[i];

            var item = (LightItem)Instantiate(preItemLight, Vector3.zero, Quaternion.identity);
            item.transform.parent = contentsLight.transform;
            item.transform.localScale = Vector3.one;

            var lightCnt = PrefUtils.loadLightCnt(itemData.id);
            if (lightCnt > 0)
            {
                // Free uses show a cost of zero plus the remaining count; otherwise the money cost
                // is shown.
                item.textMoney.text = "x0(剩余" + lightCnt + "次)";
            }
            else
            {
                item.textMoney.text = "x" + itemData.money;
            }

            var imageLight = item.btnRace.GetComponent<Image>();
            imageLight.sprite = (Sprite)Resources.Load(@"Lace/" + itemData.img, typeof(Sprite));

            if (GameManager.currentLightInfo.id == itemData.id)
            {
                selectLightInfo = itemData;
                selectLightItem = item;
                // selectLightItem is already this item, so the setupItem(false) call at the start
                // of selectSunLight acts on this same item before it is reselected.
                selectSunLight(i, selectLightItem);
                prevLightInfo = selectLightInfo;
            }

            // Copies i so each listener keeps its own index instead of the loop's final value.
            var tmpIndex = i;
            item.btnRace.onClick.AddListener(() => selectSunLight(tmpIndex, item));
        }
    }

    private void selectSunLight(int index, LightItem lightItem)
    {
        selectLightItem.setupItem(false);

        selectLightInfo = (LightInfo)GameManager.lightInfoList[index];
        selectLightItem = lightItem;
        selectLightItem.selectItem();

        textLightName.text = selectLightInfo.name;

        var strTime = "持续秒数:无限";
        // A time of 0 or less is shown as unlimited duration.
        if (selectLightInfo.time > 0)
        {
            strTime = "持续秒数:" + selectLightInfo.time;
        }
        textLightDetail.text = selectLightInfo.detail + "\n(旋转速度:" + selectLightInfo.speed + "   光强:" + selectLightInfo.attack + "   " + strTime + ")";

        var btnFlg = true;
        var money = GameManager.getMoney();
        var freeMoCnt = PrefUtils.loadLightCnt(selectLightInfo.id);
        // The button is disabled only when money is short and no free uses remain: money 50, cost
        // 100 and 0 free uses disables it, while 2 free uses enable it.
        if (money < selectLightInfo.money && freeMoCnt <= 0)
        {
            btnFlg = false;
        }

        if (btnFlg)
        {
            buttonOpen.interactable = true;
            changeButtonAndTextColor(Color.white);
        }
        else
        {
            buttonOpen.interactable = false;
            changeButtonAndTextColor(Color.gray);
        }
    }

    public void changeButtonAndTextColor(Color c)
    {
        // ColorBlock is a struct, so it is copied, edited and then assigned back.
        var colors = buttonOpen.colors;
        colors.normalColor = c;
        buttonOpen.colors = colors;
        buttonOpen.GetComponentInChildren<Text>().color = c;
    }

    public void close()
    {
        mainController.closeStatus(true);
    }

    public void cancel()
    {
        mainController.closeStatus(false);
    }

    public void openLight() {
        if (selectLightInfo != null)
        {
            // Money is charged only when no free uses remain; with 1 free use nothing is charged
            // and the count drops to 0, so the next purchase costs money.
            if (PrefUtils.loadLightCnt(selectLightInfo.id) <= 0) GameManager.subMoney(selectLightInfo.money);
            mainController.statusPanel.updateTextMoney();

            // 白星以外処理
            selectLightItem.selectItem();
            GameManager.currentLightInfo = selectLightInfo;

            buttonOpen.gameObject.SetActive(false);

            var freeMoCnt = PrefUtils.loadLightCnt(selectLightInfo.id);
            if (freeMoCnt > 0)
            {
                freeMoCnt--;
                PrefUtils.saveLightCnt(selectLightInfo.id, freeMoCnt);
                PrefUtils.save();
            }

            close();
        }
    }
}
