/*
 * About screen: on start it fills three credit link rows and the app version text, and shows the
 * ending shortcut button only when the debug flag is on. Its two public methods are button
 * handlers that fade to another scene, and the epilogue one turns on hard mode before loading.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AboutController : MonoBehaviour
{
    public LinkItem linkItemSound;
    public LinkItem linkItemLace;
    public LinkItem linkItemTeam;
    public Text textAppVersion;
    public Button btnEnding;

    void Start()
    {
        btnEnding.gameObject.SetActive( DebugDefine.DEBUG_SHORTCUT_ENDING );
        linkItemSound.setup( "BGM/SE", "魔王魂様", "https://maoudamashii.jokersounds.com/");
        linkItemLace.setup( "レース素材", "ダ・レース様", "http://da-lace.com/" );
        linkItemTeam.setup( "製作", "Sample Studio", "http://studio.example/" );
        textAppVersion.text = "App Version " + Utils.getAppVersion();
    }

    // Update is called once per frame
    void Update()
    {          
    }

    public void goBack()
    {
        FadeManager.Instance.LoadScene( "ChapterScene", 1.0f );
    }

    public void goEpilogue() {
        GameManager.modeHard = true;
        FadeManager.Instance.LoadScene( "EpilogueScene", 0.5f );    
    }
}
