/*
 * Lazily created singleton holding the sound-effect and vibration switches, each persisted through
 * Utility under its own key. The private constructor loads stored values, and when a key has never
 * been stored it defaults to true and saves that default at once; each setter also saves its new
 * value immediately.
 */
using UnityEngine;

public class OptionManager
{			
	private bool mSfx;
	private bool mVibrate;

	string sfxFileName;
	string vibrateFileName;

	static OptionManager __instance = null;

	private OptionManager()
	{
		sfxFileName = "option_sfx_on_off";
		vibrateFileName = "option_vibrate_on_off";

		if(!Utility.isValueStored(sfxFileName))
		{
			SFX = true;
		}
		else
		{
			mSfx = Utility.loadValue<bool> (sfxFileName);
		}

		if (!Utility.isValueStored (vibrateFileName)) {
			mVibrate = true;
			Utility.saveValue<bool> (vibrateFileName, mVibrate);
		} else {
			mVibrate = Utility.loadValue<bool> (vibrateFileName);
		}
	}

	public bool SFX
	{
		get	{ 
			return mSfx; 
		}

		set	{
			mSfx = value;

			Utility.saveValue<bool>(sfxFileName, mSfx);
		}
	}

	public bool Vibrate
	{
		get	{ 
			return mVibrate; 
		}

		set	{
			mVibrate = value;
		
			Utility.saveValue<bool>(vibrateFileName, mVibrate);
		}
	}

	public static OptionManager Instance
	{
		get {
			if (__instance == null)
			{				
				__instance = new OptionManager();

				if(__instance == null)
				{
					Debug.Log("OptionManager make FAIL.");
				}
			}
			return __instance;
		}
	}  	
}
