/*
 * Builds the chapter-select screen: a scrollable list of chapter entries, a large chapter picture
 * with a play button, and an optional hard-mode picture and play button. Start hides tutorial-only
 * buttons, builds the list through init, and checks the server for new mail. init then decides
 * which chapter to highlight and where to scroll. selectChapter is the one path that changes the
 * selection: it stores the chapter in GameManager.currentChapterInfo and runs a DOTween sequence
 * that fades the images out, swaps the sprites and fades them back in. The scene buttons leave
 * through FadeManager, and goMainScene needs a selected chapter first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NCMB;
using DG.Tweening;

public class ChapterController : MonoBehaviour
{
    public Image imageChapter;
    public Button btnPlay;
    public Image imagePlay;
    public GameObject goModeHard;
    public Image imageChapterHard;
    public Button btnPlayHard;
    public Image imagePlayHard;
    public Button btnLang;
    public Button btnShop;
    public Button btnAbout;
    public Button btnBook;
    public Image imageNewMail;

    public GameObject scrollView;
    ScrollRect scrollRect;
    public GameObject contentsLight;

    /// <summary>
    /// Prefab cloned once for each listed chapter in init.
    /// </summary>
    public ChapterListItem preChapterListItem;

    /// <summary>
    /// The entry currently highlighted; it is null until the first selectChapter call, and
    /// goMainScene does nothing while it is null.
    /// </summary>
    ChapterListItem selectChapterListItem;
    /// <summary>
    /// Holds the ChapterListItem clones in list order, so an index here matches the same index in
    /// GameManager.chapterList.chapterInfoList.
    /// </summary>
    ArrayList chapterItemList = new ArrayList();

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        // Any exception is only logged, so a failure here skips the remaining steps, including the
        // mail check and the user record post.
        try
        {
            // During the tutorial the shop, about and book buttons stay hidden.
            if (GameManager.isTutorial())
            {
                btnShop.gameObject.SetActive(false);
                btnAbout.gameObject.SetActive(false);
                btnBook.gameObject.SetActive(false);
            }

            if (GameManager.isHardOpened())
            {
                goModeHard.SetActive(true);
            }
            else
            {
                goModeHard.SetActive(false);
            }

            AudioListener.volume = 1f;


            // The new-mail icon starts hidden and is driven to zero alpha, so checkNewMail can
            // later show it and fade it in from transparent.
            imageNewMail.gameObject.SetActive(false);

            DOTween.ToAlpha(() => imageNewMail.color, x => imageNewMail.color = x, 0f, 1f);

            init();

            if (!GameManager.isTutorial())
            {
                checkNewMail();
            }

            // The flag is cleared before posting, so the user record is sent once for each time
            // the flag is set, not on every visit to this scene.
            if (GameManager.userSendFlg)
            {
                GameManager.userSendFlg = false;
                ServerUtils.postUserRecord();
            }
        } catch (System.Exception e)
        {
            Debug.Log("chapter create error " + e.Message);
        }
    }

    // Awake
    private void Awake()
    {
        // A 0.01 second tween makes the chapter picture and play image transparent almost at once,
        // so the first selectChapter fades them in from nothing.
        DOTween.ToAlpha(() => imageChapter.color, x => imageChapter.color = x, 0f, 0.01f);

        DOTween.ToAlpha(() => imagePlay.color, x => imagePlay.color = x, 0f, 0.01f);
    }

    // Update
    private void Update()
    {
    }
    /// <summary>
    /// Maps a row to verticalNormalizedPosition, where 1 is the top. With 5 listed items and row 2,
    /// y = 1 - 2/5 = 0.6; a negative row scrolls to the bottom (0).
    /// </summary>
    private void scrollPosition(int selectRow)
    {
        float y = 0f;
        if (selectRow >= 0)
        {
            y = (float)(1f - (float)selectRow / (float)chapterItemList.Count);
        }
        scrollRect.verticalNormalizedPosition = y;
    }

    /// <summary>
    /// Creates one list entry per chapter in order and stops right after the first chapter not yet
    /// cleared, so chapters beyond it never appear. For example, with chapters one and two cleared
    /// and three not, three entries are made. It then chooses the selection and the scroll
    /// position.
    /// </summary>
    private void init()
    {
        int currentRow = -1;
        ChapterListItem currentChapterListItem = null;
        for (int i = 0; i < GameManager.chapterList.chapterInfoList.Length; i++)
        {
            ChapterInfo chapterInfo = GameManager.chapterList.chapterInfoList[i];

            // ボタン作成
            ChapterListItem chapterListItem = Instantiate(preChapterListItem, Vector3.zero, Quaternion.identity);
            chapterItemList.Add(chapterListItem);

            // Setting parent keeps the world transform, so the scale is reset to 1 to undo any
            // scaling picked up from the content container.
            chapterListItem.transform.parent = contentsLight.transform;
            chapterListItem.transform.localScale = Vector3.one;
            chapterListItem.textChapter.text = chapterInfo.chapterId;
            chapterListItem.textTitle.text = chapterInfo.title;
            // C# shares a for-loop variable across iterations, so the index is copied for each
            // listener to capture its own value.
            int tmpIndex = i;
            chapterListItem.btnSelect.onClick.AddListener(() =>
            {
                selectChapter(tmpIndex, chapterListItem, true, true);
            });

            // Reference comparison: this matches only when the stored current chapter is the same
            // object from chapterInfoList.
            if (GameManager.currentChapterInfo == chapterInfo)
            {
                currentRow = i;
                currentChapterListItem = chapterListItem;
            }

            if (!GameManager.isClearChapter(chapterInfo.chapterId))
            {
                break;
            }
        }

        scrollRect = scrollView.GetComponent<ScrollRect>();

        // The tutorial always starts on the first entry.
        if (GameManager.isTutorial())
        {
            ChapterListItem chapterListItem1 = (ChapterListItem)chapterItemList[0];
            selectChapter(0, chapterListItem1, false, true);

        }
        else if (currentChapterListItem != null)
        {
            // After a first clear the play button is not faded in here, because the next chapter
            // is selected after a delay.
            selectChapter(currentRow, currentChapterListItem, false, !GameManager.currentChapterFirstClear);
            
            // チャプタークリアフラグをリセット
            if (GameManager.currentChapterFirstClear)
            {
                GameManager.currentChapterFirstClear = false;

                // 最終章の場合、1章目へ戻る
                if (GameManager.currentChapterInfo.chapterId == "Chapter07")
                {
                    ChapterListItem selectChapterListItem1 = (ChapterListItem)chapterItemList[0];
                    clearChapter(0, selectChapterListItem1);
                    currentRow = 0;
                }
                else
                {
                    // 次のチャプターを選択
                    if (currentRow + 1 < GameManager.chapterList.chapterInfoList.Length)
                    {
                        ChapterListItem selectChapterListItem2 = (ChapterListItem)chapterItemList[currentRow + 1];
                        clearChapter(currentRow + 1, selectChapterListItem2);
                    }
                }
            }
            
            scrollPosition(currentRow);
        }
        else if (GameManager.isHardOpened())
        {
            ChapterListItem chapterListItem = (ChapterListItem)chapterItemList[0];
            selectChapter(0, chapterListItem, false, true);
            currentRow = 0;
        }
        else
        {
            // Nothing is selected: both pictures stay transparent, the play button is hidden, and
            // row 1 is scrolled to, e.g. 1 - 1/3 ≈ 0.67 with three entries.
            noSelectChapter();
            noSelectHardChapter();
            currentRow = 1;
        }
        scrollPosition(currentRow);
    }

    /// <summary>
    /// Instantly hides the normal picture, the play image and the play button; noSelectHardChapter
    /// hides only the two hard images.
    /// </summary>
    private void noSelectChapter()
    {
        DOTween.ToAlpha(() => imageChapter.color, x => imageChapter.color = x, 0f, 0.01f);

        DOTween.ToAlpha(() => imagePlay.color, x => imagePlay.color = x, 0f, 0.01f);

        btnPlay.gameObject.SetActive(false);
    }
    private void noSelectHardChapter()
    {
        DOTween.ToAlpha(() => imageChapterHard.color, x => imageChapterHard.color = x, 0f, 0.01f);

        DOTween.ToAlpha(() => imagePlayHard.color, x => imagePlayHard.color = x, 0f, 0.01f);
    }

    /// <summary>
    /// Waits 4 seconds, then selects the given entry with the fade-out and the play button, so the
    /// cleared chapter stays on screen before the selection moves on.
    /// </summary>
    private void clearChapter(int nextIndex, ChapterListItem nextChapterListItem)
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(4f);
        seq.AppendCallback(() =>
        {
            selectChapter(nextIndex, nextChapterListItem, true, true);
        });
    }

    /// <summary>
    /// Deselects the previous entry, highlights the new one and stores the chosen chapter in
    /// GameManager.currentChapterInfo before any animation. prev adds the fade-out steps first;
    /// showPlay fades the play images in at the end.
    /// </summary>
    public void selectChapter(int index, ChapterListItem chapterListItem, bool prev, bool showPlay)
    {
        if (selectChapterListItem != null)
        {
            selectChapterListItem.selectChapter(false);
            selectChapterListItem = chapterListItem;
        }
        chapterListItem.selectChapter(true);
        selectChapterListItem = chapterListItem;

        ChapterInfo chapterInfo = GameManager.chapterList.chapterInfoList[index];
        GameManager.currentChapterInfo = chapterInfo;

        btnPlay.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();

        bool hardFlg = true;
        if (hardFlg)
        {
            // The hard play button is hidden up front when the previous chapter's hard mode is not
            // cleared; the sprite-swap callback below shows it again when allowed.
            if (index > 0)
            {
                ChapterInfo prevChapterInfo = GameManager.chapterList.chapterInfoList[index - 1];
                if (!GameManager.isClearHardChapter(prevChapterInfo.chapterId))
                {
                    btnPlayHard.gameObject.SetActive(false);
                }
            }
        }

        // The play images fade out over 0.5 s, then both chapter pictures over 1 s; Join runs each
        // hard tween alongside its normal one.
        if (prev)
        {
            seq.Append(DOTween.ToAlpha(() => imagePlay.color, x => imagePlay.color = x, 0f, 0.5f));
            if (hardFlg)
            {
                seq.Join(DOTween.ToAlpha(() => imagePlayHard.color, x => imagePlayHard.color = x, 0f, 0.5f));
            }

            seq.Append(DOTween.ToAlpha(() => imageChapter.color, x => imageChapter.color = x, 0f, 1f));
            if (hardFlg)
            {
                seq.Join(DOTween.ToAlpha(() => imageChapterHard.color, x => imageChapterHard.color = x, 0f, 1f));
            }
        }

        // Runs while the pictures are transparent, so the sprite change is not seen. Cleared
        // chapters show the full thumbnail, others the white version.
        seq.AppendCallback(() => {
            // 画像を変更
            string chapterImgStr = getChapterImgWhite(chapterInfo);
            if (GameManager.isClearChapter(chapterInfo.chapterId))
            {
                chapterImgStr = getChapterImg(chapterInfo);
            }
            imageChapter.sprite = Resources.Load(chapterImgStr, typeof(Sprite)) as Sprite;
            // The hard panel is shown if this chapter's hard mode is cleared, if this is the first
            // chapter, or if the previous chapter's hard mode is cleared; otherwise it is hidden.
            if (GameManager.isHardOpened())
            {
                string chapterImgStrHard = getChapterImgWhiteHard(chapterInfo);
                if (GameManager.isClearHardChapter(chapterInfo.chapterId))
                {
                    chapterImgStrHard = getChapterImgHard(chapterInfo);
                    goModeHard.SetActive(true);
                }
                else
                {
                    if (index == 0)
                    {
                        goModeHard.SetActive(true);
                        btnPlayHard.gameObject.SetActive(true);
                    }
                    else
                    {
                        ChapterInfo prevChapterInfo = GameManager.chapterList.chapterInfoList[index - 1];
                        if (GameManager.isClearHardChapter(prevChapterInfo.chapterId))
                        {
                            goModeHard.SetActive(true);
                            btnPlayHard.gameObject.SetActive(true);
                        }
                        else
                        {
                            goModeHard.SetActive(false);
                        }
                    }
                    
                }
                imageChapterHard.sprite = Resources.Load(chapterImgStrHard, typeof(Sprite)) as Sprite;
            }
        });
        // Both pictures then fade to full alpha over 1 s.
        seq.Append(DOTween.ToAlpha(() => imageChapter.color, x => imageChapter.color = x, 1f, 1f));
        if (hardFlg)
        {
            seq.Join(DOTween.ToAlpha(() => imageChapterHard.color, x => imageChapterHard.color = x, 1f, 1f));
        }

        if (showPlay)
        {
            // The play images stop at 0.8 alpha rather than fully opaque.
            seq.Append(DOTween.ToAlpha(() => imagePlay.color, x => imagePlay.color = x, 0.8f, 0.5f));
            if (hardFlg)
            {
                seq.Join(DOTween.ToAlpha(() => imagePlayHard.color, x => imagePlayHard.color = x, 0.8f, 0.5f));
            }
        }

    }
    /// <summary>
    /// hard selects hard mode for the main scene.
    /// </summary>
    public void goMainScene(bool hard)
    {
        if (selectChapterListItem != null)
        {
            GameManager.modeHard = hard;
            GameManager.goMainScene();
        }
    }
    public void goShop()
    {
        FadeManager.Instance.LoadScene("ShopScene", 0.5f);
    }
    public void goAbout()
    {
        FadeManager.Instance.LoadScene("AboutScene", 0.5f);
    }
    public void goBook()
    {
        FadeManager.Instance.LoadScene("BookScene", 0.5f);
    }
    public void goMail()
    {
        FadeManager.Instance.LoadScene("MailScene", 0.5f);
    }

    /// <summary>
    /// Paths are relative to a Resources folder; e.g. a thumbnail "c01" gives "ChapterImg/c01",
    /// "ChapterImg/c01_white", "ChapterImg/Hard/c01_hard" and "ChapterImg/Hard/c01_hard_white".
    /// </summary>
    public string getChapterImg(ChapterInfo chapterInfo)
    {
        return "ChapterImg/" + chapterInfo.thumbnail;
    }
    public string getChapterImgWhite(ChapterInfo chapterInfo)
    {
        return "ChapterImg/" + chapterInfo.thumbnail + "_white";
    }
    public string getChapterImgHard(ChapterInfo chapterInfo)
    {
        return "ChapterImg/Hard/" + chapterInfo.thumbnail + "_hard";
    }
    public string getChapterImgWhiteHard(ChapterInfo chapterInfo)
    {
        return "ChapterImg/Hard/" + chapterInfo.thumbnail + "_hard_white";
    }

    /// <summary>
    /// Toggles between Japanese and English; any saved value other than Japanese switches to
    /// Japanese. Only the saved preference changes here.
    /// </summary>
    public void switchLang()
    {
        string nowLang = PrefUtils.loadLang();
        if (nowLang == GameDefine.LANG_JP)
        {
            PrefUtils.saveLang(GameDefine.LANG_EN);
        }
        else
        {
            PrefUtils.saveLang(GameDefine.LANG_JP);
        }
    }

    /// <summary>
    /// Skipped entirely when the server link is switched off in the debug settings.
    /// </summary>
    private void checkNewMail()
    {
        if (DebugDefine.DEBUG_SERVER_LINK_OFF)
        {
            return;
        }

        string nowVersion = PrefUtils.loadMailVersion();
        
        NCMBQuery<NCMBObject> query = ServerUtils.createMailQuery();
        // Finds mail records whose version is greater than the last saved one; the server does the
        // comparison on the stored values.
        query.WhereGreaterThan("version", nowVersion);

        // 検索を実行
        query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
        {
            if (e != null)
            {
                //検索失敗
                Debug.Log("check mail error" + e.Message);
            }
            else
            {
                //検索成功
                if (objList.Count > 0)
                {
                    imageNewMail.gameObject.SetActive(true);

                    DOTween.ToAlpha(() => imageNewMail.color, x => imageNewMail.color = x, 1f, 1f);
                }

            }
        });
    }
}
