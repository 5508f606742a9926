/*
 * Shows token, honey and heart values on world-map text meshes, loading them again from
 * LocalDataManager on each call. Reset redraws all four readouts. Whenever heart_unlimited_time is
 * positive, the heart methods show the unlimited icon in place of the numeric count. SetTimeText
 * formats the countdown and sets the mesh spacing to suit the chosen format.
 */
using DorteRia.LocalData;
using UnityEngine;

public class TextPrinterForWorldMap : MonoBehaviour
{
	public tk2dTextMesh heartProcessTime_TextMesh;
	public tk2dTextMesh heartCount_TextMesh;
	public tk2dTextMesh honeyCount_TextMesh;
	public tk2dTextMesh tokenCount_TextMesh;
	public GameObject goHeartUnlimited_Icon;

	public void Reset()
	{
		if (StaticSet.IS_LOG_WORLDMAP == true)
			Debug.Log("Reset");

		PrintTextTokenCount();
		PrintTextHoneyCount();
		PrintTextHeartCount();
		PrintTextHeartProcessTime();
	}

	public void PrintTextTokenCount()
	{
		USER_INFO userInfo = LocalDataManager.Load_USER_INFO();
		// The "#,##0" format groups thousands, so 12345 prints as 12,345 under a culture that uses
		// commas.
		tokenCount_TextMesh.text = string.Format("{0}", userInfo.ticket.ToString("#,##0"));
	}

	public void PrintTextHoneyCount()
	{
		USER_INFO userInfo = LocalDataManager.Load_USER_INFO();
		// fb_credit is stored as a string, so int.Parse throws if it is not a valid integer.
		honeyCount_TextMesh.text = string.Format("{0}", int.Parse(userInfo.fb_credit).ToString("#,##0"));
	}

	public void PrintTextHeartCount()
	{
		LOCAL_INFO localInfo = LocalDataManager.Load_LOCAL_INFO();
		// A positive unlimited time hides the count mesh, so the count text is left unchanged
		// here.
		if (localInfo.heart_unlimited_time > 0)
		{
			goHeartUnlimited_Icon.SetActive(true);
			heartCount_TextMesh.gameObject.SetActive(false);
		}
		else
		{
			goHeartUnlimited_Icon.SetActive(false);
			heartCount_TextMesh.gameObject.SetActive(true);
			heartCount_TextMesh.text = localInfo.heart.ToString();
		}
	}

	public void PrintTextHeartProcessTime()
	{
		LOCAL_INFO localInfo = LocalDataManager.Load_LOCAL_INFO();
		// When hearts are not counting and there is no unlimited time, the timer shows FULL in
		// place of a countdown.
		if (GameStartDatas.is_heart_counting == true)
		{
			if (localInfo.heart_unlimited_time > 0)
			{
				goHeartUnlimited_Icon.SetActive(true);
				heartCount_TextMesh.gameObject.SetActive(false);
				SetTimeText(localInfo.heart_unlimited_time);
			}
			else
			{
				SetTimeText(localInfo.heart_process_time);
			}
		}
		else
		{
			if (localInfo.heart_unlimited_time > 0)
			{
				goHeartUnlimited_Icon.SetActive(true);
				heartCount_TextMesh.gameObject.SetActive(false);
				SetTimeText(localInfo.heart_unlimited_time);
			}
			else
			{
				heartProcessTime_TextMesh.text = "FULL";
			}
		}
	}

	private void SetTimeText(int nTime)
	{
		// For example, 3725 gives 1, 2 and 5 and prints 01:02:05, while 125 gives 0, 2 and 5 and
		// prints 02 : 05.
		int nMinutes = nTime / 3600;
		int nSeconds = (nTime % 3600) / 60;
		int nLeft_Sec = nTime % 60;

		string text;
		// The three-field text gets tighter spacing, -0.14 against -0.12.
		if (nMinutes > 0)
		{
			text = string.Format("{0:00}:{1:00}:{2:00}", nMinutes, nSeconds, nLeft_Sec);

			heartProcessTime_TextMesh.Spacing = -0.14f;
		}
		else
		{
			text = string.Format("{0:00} : {1:00}", nSeconds, nLeft_Sec);

			heartProcessTime_TextMesh.Spacing = -0.12f;
		}

		heartProcessTime_TextMesh.text = text;
	}
}
