/*
 * Stores five on/off settings in PlayerPrefs as the integers 1 or 0, and each one reads as on when
 * its key is absent. The Bgm and Sfx setters also mute or unmute the SoundManager singleton before
 * saving. The getters only read the stored value.
 */
using UnityEngine;

public sealed class GameSettings {

	const string KEY_BGM = "BGM";
	const string KEY_SFX = "SFX";
	const string KEY_CHARHP = "CharHP";
	const string KEY_ENEMYHP = "EnemyHP";
	const string KEY_TAPTOCONFIRM = "TapToConfirm";

	private static bool GetBool(string key, int defaultValue = 0) {
		// Any nonzero stored value reads as true, so a stored 2 also counts as on.
		return PlayerPrefs.GetInt(key, defaultValue) == 0 ? false : true;
	}

	private static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool Bgm { 
		get { return GetBool(KEY_BGM, 1); }
		set {
			Singleton<SoundManager>.Instance.MuteBGM(!value);
			SetBool(KEY_BGM, value);
		}
	}

	public static bool Sfx { 
		get { return GetBool(KEY_SFX, 1); }
		set {
			Singleton<SoundManager>.Instance.MuteSFX(!value);
			SetBool(KEY_SFX, value);
		}
	}

	public static bool EnemyHP { 
		get { return GetBool(KEY_ENEMYHP, 1); }
		set { SetBool(KEY_ENEMYHP, value); }
	}

	public static bool CharHP { 
		get { return GetBool(KEY_CHARHP, 1); }
		set { SetBool(KEY_CHARHP, value); }
	}

	public static bool TapToConfirm {
		get { return GetBool(KEY_TAPTOCONFIRM, 1); }
		set { SetBool(KEY_TAPTOCONFIRM, value); }
	}


}
