/*
 * Shows an update notice whose text and buttons the caller sets, and opens the game's store page
 * when the update button is clicked.
 */
using UnityEngine;

public class Popup_Update : MonoBehaviour
{
	public GameObject closeBtn = null;
	public tk2dTextMesh noti_text = null;
	public bool isForceUpdate = false;

	public GameObject updateBtn;
	public GameObject okBtn;

	void OnEnable()
	{
		// Each time it is enabled the popup is placed at its parent's origin with z set to -32.
		transform.localPosition = new Vector3(0, 0, -32);
	}

	private void OnClickUpdate()
	{
		if(StaticSet.IS_LOG_GAMESTART)
		{
			Debug.Log("Popup_Update / OnClickUpdate");
		}

		// The store page is chosen by runtime platform and build type; on Android with any other
		// build type nothing opens, and platforms other than Android and iPhone fall back to the
		// Android build's page.
		if(Application.platform == RuntimePlatform.Android)
		{
            if (BuildSet.CurrentPlatformType == BuildSet.PlatformType.android)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.buggle2m");
            }
            else if (BuildSet.CurrentPlatformType == BuildSet.PlatformType.amazon)
            {
                Application.OpenURL("amzn://apps/android?p=com.dorteria.buggle2m");
            }
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("https://itunes.apple.com/us/app/buggle2/id1052664288");
		}
		else
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.buggle2m");
		}
	}

	public void SetUpdateText(string _noti)
	{
		noti_text.text = _noti;
	}

	/// <summary>
	/// The toggle methods do nothing when their button is not assigned, so the popup works with
	/// some buttons left empty.
	/// </summary>
	public void TurnOnCloseBtn()
	{
		if(closeBtn != null)
		{
			closeBtn.SetActive(true);
		}
	}

	public void TurnOffCloseBtn()
	{
		if(closeBtn != null)
		{
			closeBtn.SetActive(false);
		}
	}

	public void TurnOnUpdateBtn()
	{
		if (updateBtn != null)
		{
			updateBtn.SetActive(true);
		}
	}

	public void TurnOffUpdateBtn()
	{
		if (updateBtn != null)
		{
			updateBtn.SetActive(false);
		}
	}

	public void TurnOnOKBtn()
	{
		if (okBtn != null)
		{
			okBtn.SetActive(true);
		}
	}

	public void TurnOffOKBtn()
	{
		if (okBtn != null)
		{
			okBtn.SetActive(false);
		}
	}
}
