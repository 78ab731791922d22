/*
 * Creates AudioSource components on this object from clips in Resources: five one-shot effects in
 * Start, and looping chapter music on request. Each loadSound call adds a new component, so the
 * public fields end up pointing at these runtime sources rather than at any set in the inspector.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {
    public AudioSource bgmStage01;
    public AudioSource bgmBoss01;
    public AudioSource bgmBoss02;

    public AudioSource seDelete;
    public AudioSource seMoonSleep;
    public AudioSource seDamage;
    public AudioSource seThunder;
    public AudioSource seItem;

    // Use this for initialization
    void Start() {
        seDelete = loadSound(@"Sound/se_enemy_break", false);
        seMoonSleep = loadSound(@"Sound/se_moonsleep", false);
        seDamage = loadSound(@"Sound/se_damage", false);
        seThunder = loadSound(@"Sound/se_thunder", false);
        seItem = loadSound(@"Sound/se_item", false);
    }
    
    // Update is called once per frame
    void Update () {
		
	}

    public void loadChapterSound(ChapterInfo chapter)
    {
        bgmStage01 = loadSound(getSoundPath(chapter.bgmStage01), true);
        bgmBoss01 = loadSound(getSoundPath(chapter.bgmBoss01), true);

        // A chapter without a second boss track leaves bgmBoss02 as it was.
        if (!string.IsNullOrEmpty(chapter.bgmBoss02))
        {
            bgmBoss02 = loadSound(getSoundPath(chapter.bgmBoss02), true);
        }
    }

    public string getSoundPath(string file)
    {
        return @"Sound/" + file;
    }

    public AudioSource loadSound(string filename, bool loop)
    {
        // A missing file leaves the clip null, which gives a silent source.
        AudioClip clip =  Resources.Load<AudioClip>(filename);
        AudioSource source = this.gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        return source;
    }
}
