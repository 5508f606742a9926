/*
 * Static helpers that store tutorial flags, item flags, the heart count, the sound switches and
 * the fail count in PlayerPrefs as ints. Boolean getters return true only for a stored 1. When
 * nothing is stored, the tutorial and item flags read false, the sound switches read true and the
 * counts read 0.
 */
using UnityEngine;


public class Preference_Manager : MonoBehaviour 
{
	#region Preference

	public static void SetTutorialView(int level, int isview)
	{
		// The key is just the level number, so level 3 uses key "3" and its item flag uses
		// "3item".
		PlayerPrefs.SetInt (level.ToString(), isview);
	}

	public static bool GetTutorialView(int level)
	{
		bool returnValue = false;

		// Only exactly 1 reads back as true. For example, SetTutorialView(3, 2) later gives false.
		if (PlayerPrefs.GetInt (level.ToString(),0) == 1) {
			returnValue = true;
		} else {
			returnValue = false;	
		}
		
		return returnValue;
	}

	public static void SetInsertItem(int level, int isused)
	{
		PlayerPrefs.SetInt (level.ToString()+"item", isused);
	}

	public static bool GetInsertItem(int level)
	{
		bool returnValue = false;
		
		if (PlayerPrefs.GetInt (level.ToString()+"item",0) == 1) {
			returnValue = true;
		} else {
			returnValue = false;	
		}
		
		return returnValue;
	}

	public static void SetHeartCount(int heartCount)
	{
		PlayerPrefs.SetInt ("HeartCount", heartCount);
	}
	
	
	
	public static int GetHeartCount()
	{
		int returnValue = 0;
		returnValue = PlayerPrefs.GetInt ("HeartCount",0);
	
		return returnValue; 
	}

	public static void SetEffectSound(int isEffect)
	{
		PlayerPrefs.SetInt ("isEffect", isEffect);
	}

	public static bool GetEffectSound()
	{
		bool returnValue = false;
		
		// The default of 1 means sound is on until a 0 has been saved.
		if (PlayerPrefs.GetInt ("isEffect",1) == 1) {
			returnValue = true;
		} else {
			returnValue = false;	
		}
		
		return returnValue;
	}

	public static void SetBGMSound(int isBGM)
	{
		PlayerPrefs.SetInt ("isBGM", isBGM);
	}

	public static bool GetBGMSound()
	{
		bool returnValue = false;
		
		if (PlayerPrefs.GetInt ("isBGM",1) == 1) {
			returnValue = true;
		} else {
			returnValue = false;	
		}
		
		return returnValue;
	}
	
	#endregion
	#region FailCount

	public static void SetFailCount(int failCount)
	{
		PlayerPrefs.SetInt ("failCount", failCount);

	}

	public static int GetFailCount()
	{
		int returnValue = 0;
		returnValue = PlayerPrefs.GetInt ("failCount",0);
		
		return returnValue; 
	}

	#endregion

	
}
