/*
 * Runs the shop screen: builds one buy tile per product in the IAP catalog, handles purchase
 * results, and animates the bear and its speech text. Start places the tiles 220 units apart and
 * binds each tile's IAPButton to its product id. A successful purchase grants the matching reward,
 * saves, and reports the receipt to the server; a failure shows the reason and is reported too.
 * Tapping the bear cycles its lines, and a third tap on the present button opens PresentScene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopController : MonoBehaviour {
    public StatusPanel statusPanel;
    public Image kuma;
    public Text textKumaMsg;

    public ShopItem shopItemPrefab;
    public GameObject itemList;

    // プレゼントモードのカウント
    private int presentClickCnt = 0;

    private AudioSource seItem;

    private int msgKumaIndex = 0;
    private string[] msgKumaList = new string[]
    {
        "好痛！", "非、非常抱歉，大小姐", "但是，在下毕竟 也是要过日子的嗷", "好痛！", "主人给我的薪水 本来就不多・・・",
        "好想吃 滴血的三文鱼・・・", "昨天吃的是 烤鲑鱼的皮嗷", "前天吃的是 三文鱼切片嗷", "还请忍痛割爱，大小姐！", "好痛！", "噫ーーーーーーー！！！！",
        "好痛！", "且慢、且慢", "请等一下，大小姐！", "擅自 把月之泪 从宅邸中拿出来，这事要是暴露了", "在下 就会陷入一个非常悲惨的境地嗷！",
        "即便如此！ 我还拿出了这么多！ 价格还这么优惠！", "这都是为了大小姐！ 此心天地可鉴！！", "我这颗 诚心诚意的 熊心！！",
        "身为一个恶魔 这样的行为 反而应该受到赞扬才对嗷！", "好痛！", "被打得太厉害 脑袋都没有感觉了嗷", "再被打一次的话 感觉我会失去记忆", "忘掉刚才说的话嗷", "即便如此 您还是要打吗" };

    // Use this for initialization
    void Start() {
        var p = 0;

        // ローカルキャタログからアイテム情報をロードする
        ProductCatalog pc = ProductCatalog.LoadDefaultCatalog();
        foreach (ProductCatalogItem item in pc.allProducts)
        {
            var itemId = item.id;

            var strPrice = string.Empty;
            // The price text always uses the Google store value with a yen sign, whatever platform
            // is running.
            strPrice = "¥" + item.googlePrice.value;

            // 商品名と説明の表示を国際対応してもいいが、日本でしかリリースしないので日本語ならいいだろう。
            var itemName = (item.defaultDescription.Title).ToString();
            // The description field holds an image name, which setupShopItem loads from Item/; it
            // is not shown as text.
            var itemPath = (item.defaultDescription.Description).ToString();

            setupShopItem(itemId, itemName, itemPath, strPrice, p);
            // Tiles sit at x = 0, 220, 440 and so on along itemList.
            p += 220;
        }

        seItem = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update() {
    }

    private void setupShopItem(string productId, string title, string imgPath, string price, int x)
    {
        var shopItem = (ShopItem)Instantiate(shopItemPrefab, Vector3.zero, Quaternion.identity);
        shopItem.transform.parent = itemList.transform;
        shopItem.transform.localPosition = Vector3.zero + new Vector3(x, 0, 0);
        shopItem.transform.localScale = Vector3.one;

        shopItem.textName.text = title;
        shopItem.image.sprite = (Sprite)Resources.Load("Item/" + imgPath, typeof(Sprite));

        var btn = shopItem.btnBuy.gameObject.GetComponent<IAPButton>();
        // Setting productId is what makes this tile's button buy its own product.
        btn.productId = productId;

        var texts = shopItem.btnBuy.gameObject.GetComponentsInChildren<Text>();
        // The first Text under the buy button receives the price, in the order
        // GetComponentsInChildren returns.
        texts[0].text = price;
    }

    // 熊を押したら
    public void pressKuma()
    {
        // The index is read before it is incremented and wrapped afterwards, so with 25 lines the
        // presses show entries 0 to 24 and then start again at 0.
        var msg = msgKumaList[msgKumaIndex];
        msgKumaIndex++;
        textMsgUpdate(msg);

        Sequence tween = DOTween.Sequence();
        // Squashes to half height, overshoots to 1.2 and settles at 1, taking 0.25 s for each
        // step.
        tween.Append(kuma.transform.DOScale(new Vector3(1f, 0.5f, 0), 0.25f));
        tween.Append(kuma.transform.DOScale(new Vector3(1f, 1.2f, 0), 0.25f));
        tween.Append(kuma.transform.DOScale(new Vector3(1f, 1, 0), 0.25f));

        if (msgKumaList.Length <= msgKumaIndex)
        {
            msgKumaIndex = 0;
        }
    }

    public void back() {
        FadeManager.Instance.LoadScene("ChapterScene", 1);
    }

    public void onPurchaseSucceed(Product product) {
        if (product != null) {
            switch (product.definition.id)
            {
                case "orb_plus_a":
                    Sequence tween = DOTween.Sequence();
                    // A relative jump with a zero offset hops once and lands where it started.
                    tween.Append(kuma.transform.DOJump(Vector3.zero, 1, 1, 1f).SetRelative());

                    GameManager.addMoney(GameDefine.ORB_BUY_CNT);
                    statusPanel.updateTextMoneyAnime(true);

                    textMsgUpdate("多谢惠顾嗷！！\n今晚可以吃三文鱼切片了嗷！");
                    PrefUtils.save();
                    break;
                case "continue_plus_a":
                    Sequence tween2 = DOTween.Sequence();
                    tween2.Append(kuma.transform.DOJump(Vector3.zero, 1, 1, 1f).SetRelative());

                    GameManager.addContinueCnt(GameDefine.CONTINUE_BUY_CNT_A);
                    statusPanel.updateTextLifeAnime(true);

                    textMsgUpdate("多谢惠顾嗷！！\n今晚可以吃鲑鱼饭团了嗷！");
                    PrefUtils.save();
                    break;
                case "continue_plus_b":
                    Sequence tween3 = DOTween.Sequence();
                    tween3.Append(kuma.transform.DOJump(Vector3.zero, 1, 1, 1f).SetRelative());

                    GameManager.addContinueCnt(GameDefine.CONTINUE_BUY_CNT_B);
                    statusPanel.updateTextLifeAnime(true);

                    textMsgUpdate("多谢惠顾嗷！！\n今晚可以吃滴血的新鲜三文鱼了嗷！");
                    PrefUtils.save();
                    break;
                default:
                    Debug.Log(string.Format("Unrecognized productId \"{0}\"", product.definition.id));
                    break;
            }
            // Runs for every non-null product, including unrecognized ids, so each success is
            // reported and plays the sound.
            ServerUtils.postShopRecord(product.definition.id, product.receipt, true);
            seItem.Play();
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // 流程到这，基本购买失败
        var strFailMsgCommon = string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason);

        Debug.Log(strFailMsgCommon);
        textMsgUpdate("非常抱歉，购买失败了嗷\n(" + failureReason.ToString() + ")");
        // Sends the log text in the receipt slot, with false marking a failure.
        ServerUtils.postShopRecord(product.definition.id, strFailMsgCommon, false);
    }

    private void textMsgUpdate(string msg) {
        textKumaMsg.text = msg;

        Sequence tween = DOTween.Sequence();
        tween.Append(textKumaMsg.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.2f));
        tween.Append(textKumaMsg.transform.DOScale(new Vector3(1f, 1f, 1), 0.2f));
    }

    // プレゼント画面へ
    public void goPresent() {
        presentClickCnt++;
        // Only the third tap opens the scene; the count lives on this instance, so it restarts
        // whenever the scene loads again.
        if (presentClickCnt == 3)
        {
            FadeManager.Instance.LoadScene("PresentScene", 0.5f);
        }
    }
}
