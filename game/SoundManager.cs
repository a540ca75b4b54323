/*
 * Plays looping background music on one AudioSource and short effects on a pool of ten, with music
 * and effects muted separately. Awake builds child objects for both, loads every clip from
 * Resources into name-keyed dictionaries and applies the saved mute settings; callers then play
 * sounds by key. Effect sources are added lazily: channels 0–8 take one-shot sounds and channel 9
 * is kept for a single looping effect. sfxVolume is applied to every existing source when mute
 * changes and to each new source when it is created.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager> {

	/// <summary>
	/// Indices 0 to CHANNEL_SIZE - 2 serve PlaySFX; the last index is the loop channel.
	/// </summary>
	public const int CHANNEL_SIZE = 10;

	//utility variables
	private GameObject bgmObject;
	private GameObject sfxObject;
	private Transform soundManagerTransform;

	//sound objects
	private AudioSource bgmAudio;
    /// <summary>
    /// Slots stay null until first needed.
    /// </summary>
    private AudioSource[] sfxAudio;

	//transformation matrices
	private Transform bgmTransform;
	private Transform sfxTransform;

	//audio clips
	private Dictionary<string,AudioClip> bgm;
	private Dictionary<string,AudioClip> sfx;

	//mute status
	private bool bgmMute;
	private bool sfxMute;

	//volume
	private float bgmVolume;
	/// <summary>
	/// The level effect sources use; 0 while effects are muted.
	/// </summary>
	private float sfxVolume;

	void Awake () {
		// Keeps the manager and its child sources alive across scene loads, so music carries on
		// between scenes.
		DontDestroyOnLoad (gameObject);
		name="Sound Manager";
		
		soundManagerTransform = GetComponent<Transform>();
		
		//Background Music creation
		bgmObject = new GameObject("BGM Manager");
		bgmTransform = bgmObject.GetComponent<Transform>();
		bgmTransform.parent = soundManagerTransform;
		bgmAudio = bgmObject.AddComponent<AudioSource> ();
		bgmAudio.playOnAwake = false;
		bgmAudio.loop = true;
		bgmAudio.volume = 1.0f;
		bgmVolume=1.0f;
		//Sound Effect creation
		sfxObject = new GameObject ("SFX Manager");
		sfxTransform = sfxObject.GetComponent<Transform>();
		sfxTransform.parent = soundManagerTransform;
        sfxVolume=1.0f;
        sfxAudio = new AudioSource[CHANNEL_SIZE];

		//Background Music load
		bgm = new Dictionary<string, AudioClip> (4);
		// Keys are the names callers pass to PlayBGM; Add throws on a duplicate key, and a missing
		// asset is stored as a null clip.
		bgm.Add ("MainMenu", LoadBGM ("Own Kingdom Cover"));
		bgm.Add ("LevelSelection", LoadBGM ("Own Kingdom Lvl Selection"));
		bgm.Add ("Forest", LoadBGM ("Own Kingdom Forest"));
		bgm.Add ("IceMountain", LoadBGM ("Own Kingdom Ice Mountain"));
		bgm.Add ("Boss", LoadBGM ("Own Kingdom Boss Battle"));
		bgm.Add("BelraLin",LoadSFX("LaguLogoBelraLin"));
		//Sound Effect load
		sfx = new Dictionary<string,AudioClip>(51);
		// The capacity is only an initial size; Add still grows the dictionary past it.
		sfx.Add("Win",LoadSFX("Own Kingdom Win Anthem"));
		sfx.Add("GameOver",LoadSFX("Own Kingdom Lose Anthem"));
		sfx.Add("ButtonBordered",LoadSFX("ButtonClick1"));
		sfx.Add("ButtonJelly",LoadSFX("ButtonClick2"));
		sfx.Add("GateSFX",LoadSFX("GateSFX"));
		sfx.Add("GateClosing",LoadSFX("GateClosingSFX"));
		sfx.Add("PrincessHeal",LoadSFX("cring cring princeses heal"));
		sfx.Add("EnemyArcherAttack",LoadSFX("suara archer goblin & pixie nembak"));
		sfx.Add("Bomb",LoadSFX("suara bom"));
		sfx.Add("BowgunAttack",LoadSFX("suara bowgun"));
		sfx.Add("OgreAttack",LoadSFX("suara gebug"));
		sfx.Add("GoblinAttack",LoadSFX("suara gebug 2"));
		sfx.Add("SwordsmanAttack",LoadSFX("suara gebug pedang"));
		sfx.Add("WarriorAttack",LoadSFX("suara gebug pedang besar dan kampak"));
		sfx.Add("Upgrade",LoadSFX("suara heal dan upgrade unit"));
		sfx.Add("ThrowWeapon",LoadSFX("suara hero knight lempar pedang"));
		sfx.Add("MeteoBomb",LoadSFX("suara jurus super archer hero"));
		sfx.Add("LaserBlast",LoadSFX("suara jurus super mage hero"));
		sfx.Add("Dynamite",LoadSFX("suara lempar dynamite"));
		sfx.Add("LevelUnlocked",LoadSFX("suara level unlocked"));
		sfx.Add("Meteor",LoadSFX("suara meteor"));
		sfx.Add("MinotaurGround",LoadSFX("bos turun"));
		sfx.Add("FireAttack",LoadSFX("suara nembak api"));
		sfx.Add("LaunchBomb",LoadSFX("hero nembak bom"));
		sfx.Add("BowAttack",LoadSFX("suara panah nembak (2)"));
		sfx.Add("FireDamage",LoadSFX("suara tembakan api kena musuh"));
		sfx.Add("WaterAttack",LoadSFX("suara tembakan water mage nembak"));
		sfx.Add("TowerDestroyed",LoadSFX("suara tower dan barrack ancur"));
		sfx.Add("WaterDamage",LoadSFX("suara water mage kena musuh"));
		sfx.Add("BarrackBuilt",LoadSFX("bikin barrack"));
		sfx.Add("HeroRevived",LoadSFX("hero muncul atau heal"));
		sfx.Add("Mjolnir",LoadSFX("petir menyambar"));
		sfx.Add("WindBlast",LoadSFX("windblast kencang"));
		sfx.Add("MinotaurSpecial",LoadSFX("suara minotaur mendarat"));
		sfx.Add("Laser",LoadSFX("laser"));
		sfx.Add("MinotaurEnter",LoadSFX("suara mino"));
		sfx.Add("SpecialFX",LoadSFX("pas cring cring jurus super"));
		sfx.Add("EnemyMageAttack",LoadSFX("enemy mage nembak"));
		sfx.Add("GoblinDie",LoadSFX("goblin mati"));
		sfx.Add("GoblinEnter",LoadSFX("goblin muncul"));
		sfx.Add("SwordQuake",LoadSFX("jurus super hero knight"));
		sfx.Add("LaserArrow",LoadSFX("jurus super mage hero"));
		sfx.Add("EnemyGrounded",LoadSFX("musuh mendarat"));
		sfx.Add("OgreEnter",LoadSFX("ogre muncul"));
		sfx.Add("PixieDie",LoadSFX("pixie mati"));
		sfx.Add("PixieEnter",LoadSFX("pixie muncul"));
		sfx.Add("RockHit",LoadSFX("suara efek goblin catapult"));
		sfx.Add("PrincessHit",LoadSFX("warning princess digebugin"));
		sfx.Add("WolfEnter",LoadSFX("wolf muncul"));
		sfx.Add("Failed",LoadSFX("failed"));
		sfx.Add("Popup",LoadSFX("popup"));


		bgmMute = false;
		sfxMute = false;

		// Applied after both sources exist, so the saved GameSettings take effect before any sound
		// plays.
		MuteBGM(!GameSettings.Bgm);
		MuteSFX(!GameSettings.Sfx);
	}

	public void MuteBGM(bool mute) {
		bgmMute = mute;
		if(bgmMute) {
			// Muting music only zeroes the volume; the clip keeps playing and its position
			// advances.
			bgmAudio.volume = 0;
		} else {
			bgmAudio.volume = bgmVolume;
		}
	}
	
	public void MuteSFX(bool mute) {
		sfxMute = mute;
		if(sfxMute) {
			// Unmuting always restores effects to full volume 1.
			sfxVolume = 0;
		} else {
			sfxVolume = 1;
		}
        for (int i = 0; i < sfxAudio.Length;i++ )
        {
            // Sources not created yet receive sfxVolume when GetSFXSource or GetSFXLoop adds them.
            if (sfxAudio[i]==null)
            {
                continue;
            }
            sfxAudio[i].volume = sfxVolume;
        }
	}

	public void SetBGMTime(float time){
		bgmAudio.time = time;
	}

	/// <summary>
	/// The level is stored even while muted and applied when MuteBGM(false) runs.
	/// </summary>
	public void SetBGMVolume(float vol) {
		bgmVolume = vol;
		if(!bgmMute) {
			bgmAudio.volume = vol;
		}
	}

	public bool isBGMMute() {
		return bgmMute;
	}

	public bool isSFXMute() {
		return sfxMute;
	}

	public void PlayBGM(string level, bool loop = true){
		AudioClip bgmClip=null;
		// Unknown keys are ignored without error.
		if(bgm.TryGetValue(level, out bgmClip)){
			PlayBGM(bgmClip, loop);
		}
	}

	public void PlayBGM(AudioClip clip, bool loop = true){
		bgmAudio.loop = loop;
		// Asking for the current clip never restarts it: if it is playing nothing happens, and
		// otherwise Play is called on it again; the loop flag is updated either way.
		if(clip!=bgmAudio.clip)
		{
			if (bgmAudio.isPlaying) {
				bgmAudio.Stop ();
			}
			bgmAudio.clip = clip;
			bgmAudio.Play ();
		}
        else if (!bgmAudio.isPlaying){
            bgmAudio.Play();
        }
	}

	public void PlaySFXLoop(string name){
		AudioClip sfxClip=null;
		if(sfx.TryGetValue(name, out sfxClip)){
            // Always uses the last channel, so a new looping effect replaces the previous one.
            AudioSource sfxSource = GetSFXLoop();
            sfxSource.clip = sfxClip;
            sfxSource.Play();
		}
	}
	public void PlaySFX(string name){
		AudioClip sfxClip=null;
		if(sfx.TryGetValue(name, out sfxClip)){
			PlaySFX(sfxClip);
		}
	}

	public void PlaySFX(AudioClip clip){
        AudioSource sfxSource = GetSFXSource();
        // When all nine one-shot channels are busy, the effect is dropped.
        if (sfxSource != null){
            sfxSource.clip = clip;
            sfxSource.Play();
        }
	}

    private AudioSource GetSFXSource()
    {
        // Stops before the last index to keep it free for loops; the first slot that is empty
        // (filled on the spot) or idle wins, so with slots 0–2 playing and slot 3 empty, a fourth
        // source is created at index 3.
        for (int i = 0; i < CHANNEL_SIZE-1; i++)
        {
            if (sfxAudio[i]==null){
                sfxAudio[i]=sfxObject.AddComponent<AudioSource>();
                sfxAudio[i].playOnAwake=false;
                sfxAudio[i].loop=false;
                sfxAudio[i].volume=sfxVolume;
                return sfxAudio[i];
            }
            else if (!sfxAudio[i].isPlaying){
                return sfxAudio[i];
            }
        }
        return null;
    }

    private AudioSource GetSFXLoop()
    {
        int loopChannel = CHANNEL_SIZE - 1;
        if (sfxAudio[loopChannel]==null)
        {
            sfxAudio[loopChannel]=sfxObject.AddComponent<AudioSource>();
            sfxAudio[loopChannel].playOnAwake=false;
            sfxAudio[loopChannel].loop=true;
            sfxAudio[loopChannel].volume=sfxVolume;
        }
        return sfxAudio[loopChannel];
    }
	public void PauseBGM(){
		if (bgmAudio.isPlaying) {
			bgmAudio.Pause ();
		}
	}
	public void StopBGM(){
		if (bgmAudio.isPlaying) {
			bgmAudio.Stop ();
		}
	}
	
	/// <summary>
	/// Also stops the loop channel.
	/// </summary>
	public void StopSFX()
    {
        for (int i = 0; i < sfxAudio.Length;i++ )
        {
            if (sfxAudio[i]!=null && sfxAudio[i].isPlaying)
            {
                sfxAudio[i].Stop();
            }
        }
	}

    public void StopSFXLoop()
    {
        int loopChannel = CHANNEL_SIZE - 1;
        if (sfxAudio[loopChannel] != null)
        {
            sfxAudio[loopChannel].Stop();
        }
    }
	
	/// <summary>
	/// Stops playback rather than changing the mute flags, so later Play calls sound at the old
	/// volume.
	/// </summary>
	public void Mute() {
		StopBGM ();
		StopSFX ();
	}

	public static AudioClip LoadBGM(string fileName) {
		// Resources.Load returns null when no clip exists at the path.
		return Resources.Load<AudioClip>("Sounds/BGM/" + fileName);
	}

	public static AudioClip LoadSFX(string fileName) {
		return Resources.Load<AudioClip>("Sounds/SFX/" + fileName);
	}
}
