/*
 * Bestiary screen built from a JSON list of entries. Start loads the list and creates one row per
 * entry; rows of cleared chapters get their name and a click handler, and the others show ???.
 * Selecting a row stores its index and cross-fades the image and detail text, showing full details
 * for entries already bought and a silhouette with a buy button otherwise. The buy, silhouette and
 * story actions all act on the stored index, and the story view rebuilds its text from the chapter
 * JSON, filtered by normal or hard mode.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BookController : MonoBehaviour
{
    /// <summary>
    /// Parsed by loadBookList; makeList and every handler index into its bookList, so it must be
    /// loaded first.
    /// </summary>
    private Books books;

    public GameObject contents;
    public BookListItem preBookItem;

    public Text textName;
    public Text textDetail;
    public Text textMoney;
    public Text textStory;
    public Image image;
    public GameObject goDetail;
    public GameObject goOpen;
    public Button buttonOpen;
    public Button buttonChange;
    public Button buttonStory;
    public Button buttonCloseStory;
    public Button buttonChangeStory;
    public GameObject storyPanelBase;
    public GameObject storyPanel;
    public StatusPanel statusPanel;
    /// <summary>
    /// Index into books.bookList of the current selection, set only by selectBook; it stays 0 until
    /// a row is selected.
    /// </summary>
    private int selectIndex;

    // 影絵
    private bool shadow;
    private BookInfo currentBookInfp;
    /// <summary>
    /// Chooses which story variant loadStory includes; selectBook resets it to normal and
    /// changeStoryMode flips it.
    /// </summary>
    private bool storyModeHard;

    private ArrayList bookItemList = new ArrayList();

    // 字幕ロール
    private UnityEngine.UI.ScrollRect scrollRectStory;

    void Start()
    {
        image.preserveAspect = true;
        goDetail.gameObject.SetActive( false );
        goOpen.gameObject.SetActive( false );
        buttonChange.gameObject.SetActive( false );
        buttonStory.gameObject.SetActive( false );
        storyPanelBase.SetActive( false );

        loadBookList();
        makeList();

        // 画像を無色透明にする
        DOTween.ToAlpha( () => image.color, color => image.color = color, 0.0f, 0.01f );

        scrollRectStory = storyPanel.GetComponent<ScrollRect>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void makeList() {
        for( int i = 0; i < books.bookList.Length; i++ ) {
            BookListItem item = Instantiate(preBookItem, new Vector3(),Quaternion.identity);
            bookItemList.Add( item );

            BookInfo bookInfo = books.bookList[i];
            bool clear = GameManager.isClearChapter(bookInfo.chapterId);
            if( clear ) {
                item.textName.text = bookInfo.name;
                // Copying i gives each listener its own index, because all iterations share the
                // loop variable; capturing i directly would hand every row its final value, such
                // as 3 for a three-entry list, which is past the end of the array.
                int tmpIndex = i;
                item.btnSelect.onClick.AddListener(() => selectBook(tmpIndex, item));
            } else {
                item.textName.text = "???";
            }
            // Two-digit, zero-based numbering: index 5 shows as 05 and index 12 as 12.
            item.textNo.text = string.Format("{0:00}", i);
            item.transform.parent = contents.transform;
            // Reparenting through transform.parent keeps world scale, so the local scale is set
            // back to one afterwards.
            item.transform.localScale = Vector3.one;
        }
    }

    private void loadBookList() {
        // 説明文をjsonからロードする
        TextAsset t = Resources.Load(
            "Book/bookList",
            typeof(TextAsset)
        ) as TextAsset;

        this.books = JsonUtility.FromJson<Books>(t.text);
    }

    private void selectBook(int index, BookListItem bookListItem) {
        this.selectIndex = index;
        BookInfo bookInfo = this.books.bookList[index];
        textName.text = bookInfo.name;
        textMoney.text = "x" + bookInfo.openMoney;
        // Whether the entry was bought comes from saved prefs; the story button is shown for
        // bought entries but can be pressed only for boss entries.
        bool opened = PrefUtils.loadBookOpened( bookInfo.enemyId );
        if (opened) {
            buttonStory.gameObject.SetActive(true);
            buttonStory.interactable = bookInfo.boss;
            buttonChange.gameObject.SetActive(true);
        } else {
            buttonStory.gameObject.SetActive(false);
            buttonChange.gameObject.SetActive(false);
        }

        this.storyModeHard = false;
        // The button label names the mode it will switch to, so normal mode shows Hard.
        this.buttonChangeStory.GetComponentInChildren<Text>().text = "Hard";

        // フェードアウト -> テキスト書き換え -> フェードイン
        var seq = DOTween.Sequence();
        // Join runs the text fade alongside the image fade, so both fade out over 0.5 seconds, the
        // callback swaps content while they are invisible, and both fade back in over 0.5 seconds.
        seq.Append( DOTween.ToAlpha( () => image.color, color => image.color = color, 0.0f, 0.5f ));
        seq.Join( DOTween.ToAlpha( () => textDetail.color, color => textDetail.color = color, 0.0f, 0.5f ));
        seq.AppendCallback(() => 
        {
            if( opened ) {
                textDetail.text = bookInfo.detail;
                string imgPath = getEnemyImg( bookInfo );
                image.sprite = (Sprite)Resources.Load(imgPath, typeof(Sprite));
                goDetail.SetActive( true );
                goOpen.SetActive( false );
                shadow = false;
            } else {
                textDetail.text = string.Empty;
                string imgPath = getEnemyImgShadow( bookInfo );
                image.sprite = (Sprite)Resources.Load(imgPath, typeof(Sprite));
                goDetail.SetActive( false );
                goOpen.SetActive( true );
                // The buy button's component is on only when money covers the price; for example,
                // 100 against a price of 150 turns it off.
                buttonOpen.enabled = GameManager.getMoney() >= bookInfo.openMoney;
            }
        });
        seq.Append( DOTween.ToAlpha( () => image.color, color => image.color = color, 1.0f, 0.5f ));
        seq.Join( DOTween.ToAlpha( () => textDetail.color, color => textDetail.color = color, 1.0f, 0.5f ));
    }

    public void goBack() {
        FadeManager.Instance.LoadScene( "ChapterScene", 1.0f );
    }

    public string getEnemyImg( BookInfo bookInfo ) {
        return "EnemyImg/" + bookInfo.thumbnail;
    }

    public string getEnemyImgShadow( BookInfo bookInfo ) {
        return "EnemyImg/" + bookInfo.thumbnail + "_shadow";
    }

    /// <summary>
    /// The bought flag is written before selectBook runs again, so its loadBookOpened check now
    /// finds the entry open and shows the details instead of the silhouette; the money text is
    /// refreshed last.
    /// </summary>
    public void openBookInfo() {
        BookInfo bookInfo = this.books.bookList[this.selectIndex];
        PrefUtils.saveBookOpened(bookInfo.enemyId, true );
        GameManager.subMoney( bookInfo.openMoney );
        PrefUtils.save();
        selectBook( selectIndex, (BookListItem)this.bookItemList[this.selectIndex] );
        statusPanel.updateTextMoney();
    }

    public void change() {
        // フェードアウト -> 画像書き換え -> フェードイン
        BookInfo bookInfo = this.books.bookList[selectIndex];
        // Flipping first means the new value picks the path, so a shown silhouette switches to the
        // full image and back, with a 0.2 second fade on each side of the swap.
        shadow = !shadow;
        string path = string.Empty;
        if (shadow) {
            path = getEnemyImgShadow( bookInfo );
        } else {
            path = getEnemyImg( bookInfo );
        }
        Sequence seq = DOTween.Sequence();
        seq.Append( DOTween.ToAlpha( () => image.color, color => image.color = color, 0.0f, 0.2f ));
        seq.AppendCallback(() => {
            image.sprite = (Sprite)Resources.Load(path, typeof(Sprite));
        });
        seq.Append( DOTween.ToAlpha( () => image.color, color => image.color = color, 1.0f, 0.2f ));

    }

    public void closeStoryPanel() {
        this.storyPanelBase.SetActive( false );
    }

    public void loadStory() {
        BookInfo bookInfo = books.bookList[this.selectIndex];
        // The story comes from the chapter's JSON under Resources, found by the same chapterId
        // used for the clear check in makeList.
        string prePath = "Chapter/" + bookInfo.chapterId;
        TextAsset t = Resources.Load(
            prePath,
            typeof(TextAsset)
        ) as TextAsset;

        this.textStory.text = string.Empty; 
        // Switching to the hard text is allowed only once the hard version of the chapter has been
        // cleared.
        this.buttonChangeStory.interactable = GameManager.isClearHardChapter( bookInfo.chapterId ); 
        // Any exception while parsing or building the text is caught and ignored, so the panel is
        // not switched on by this call.
        try {
            ChapterInfo chapterInfo = JsonUtility.FromJson<ChapterInfo>(t.text);
            this.textStory.text += bookInfo.chapterId + "\n\n";
            for( int i = 0; i < chapterInfo.eventInfoList.Length; i++ ) {
                EventInfo eventInfo = chapterInfo.eventInfoList[i];
                if( eventInfo.type == EventInfo.Type.Story ) {
                    // Common events always appear; Normal ones appear only in normal mode, tinted
                    // blue, and Hard ones only in hard mode, tinted red, through rich-text color
                    // tags.
                    if( eventInfo.eventStory.mode == EventStory.Mode.Common ) {
                        this.textStory.text += eventInfo.eventStory.text + "\n\n";
                    } else if( eventInfo.eventStory.mode == EventStory.Mode.Normal && ( !this.storyModeHard ) ) {
                        this.textStory.text += "<color=#8888ff>" + eventInfo.eventStory.text + "</color>\n\n";
                    } else if( eventInfo.eventStory.mode == EventStory.Mode.Hard && (this.storyModeHard) ) {
                        this.textStory.text += "<color=#ff8888>" + eventInfo.eventStory.text + "</color>\n\n";
                    }
                }
            }
            this.textStory.text += "\n\n\n\n\n";
            this.storyPanelBase.SetActive( true );

            // スクロールの初期位置を真上に
            scrollRectStory.verticalNormalizedPosition = 1.0f;
        } catch( System.Exception ) {}
    }

    public void changeStoryMode() {
        // The mode is flipped before loadStory so the rebuilt text uses the new mode.
        this.storyModeHard = !this.storyModeHard;
        this.loadStory();
        if ( this.storyModeHard ) { 
            this.buttonChangeStory.GetComponentInChildren<Text>().text = "Normal";
        } else {
            this.buttonChangeStory.GetComponentInChildren<Text>().text = "Hard";
        }
    }
}
