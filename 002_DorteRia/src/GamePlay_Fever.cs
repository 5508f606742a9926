/*
 * Drives combo feedback in a gameplay scene: SetCombo_FeverEffect maps specific combo counts to
 * one banner animation plus audio cues, and at combos 5 and 9 enters two fever stages whose start
 * effect is swapped for a looping effect one second later by the SetFeverDelayEff coroutine. Every
 * banner change first calls Init_Fever_Anim so the previous banner is hidden. SetPotColor reads
 * pot flags from the referenced GamePlay_GameClearManager, and the current combo through its combo
 * manager, to choose normal or purple pot overlays. Init_Fever_Effect tears down whichever fever
 * loop is active together with all pot overlays.
 */
using UnityEngine;
using System.Collections;

public class GamePlay_Fever : MonoBehaviour {

	/// <summary>
	/// Supplies the Pot_*_normal flags and, through gamePlay_DestroyBubble, the current combo read
	/// by SetPotColor.
	/// </summary>
	public GamePlay_GameClearManager gamePlay_GameClearManager;

	/// <summary>
	/// Each banner belongs to one combo value; Init_Fever_Anim hides all ten before a new one is
	/// activated.
	/// </summary>
	public GameObject Great_Anim;
	public GameObject Amazing_Anim;
	public GameObject BuggleFever_Anim;
	public GameObject Perfect_Anim;
	public GameObject Fantastic_Anim;
	public GameObject SuperBuggleFever_Anim;
	public GameObject Awesome_Anim;
	public GameObject Terrific_Anim;
	public GameObject Genius_Anim;
	public GameObject Buggletastic_Anim;

	/// <summary>
	/// Start effects are shown on entering a fever stage and replaced by the matching looping
	/// effect after one second.
	/// </summary>
	public GameObject BuggleFever_StartEff;
	public GameObject BuggleFever_Eff;	
	public GameObject SuperBuggleFever_StartEff;
	public GameObject SuperBuggleFever_Eff;
	
	/// <summary>
	/// Normal and purple overlay per pot; whenever SetPotColor updates a pot, exactly one of its
	/// pair ends up active.
	/// </summary>
	public GameObject BuggleFever_Pot_1_Normal;
	public GameObject BuggleFever_Pot_2_Normal;
	public GameObject BuggleFever_Pot_4_Normal;
	public GameObject BuggleFever_Pot_5_Normal;
	public GameObject BuggleFever_Pot_1_Purple;
	public GameObject BuggleFever_Pot_2_Purple;
	public GameObject BuggleFever_Pot_4_Purple;
	public GameObject BuggleFever_Pot_5_Purple;

	
	void Start () {
	
	}
	void Update () {
	
	}


	/// <summary>
	/// Mode 1 swaps the fever start effect for its loop and mode 2 does the same for the super
	/// fever; any other mode waits and then changes nothing.
	/// </summary>
	public IEnumerator SetFeverDelayEff(int mode)
	{

		yield return new WaitForSeconds(1.0f);


		if(mode == 1)
		{
			BuggleFever_StartEff.SetActive(false);
			BuggleFever_Eff.SetActive(true);

		}
		else if(mode == 2)
		{
			SuperBuggleFever_StartEff.SetActive(false);
			SuperBuggleFever_Eff.SetActive(true);
		}
	}

	
	/// <summary>
	/// Only the listed combo values react; values such as 8, 11, 13, 15 or above 16 leave banners,
	/// effects and audio unchanged.
	/// </summary>
	public void SetCombo_FeverEffect(int combo)
	{
		if(combo == 3)
		{
			AudioPlay_Manager.InGame_Combo_3();
			
			Init_Fever_Anim();
			
			Great_Anim.SetActive(true);
		}
		else if(combo == 4)
		{
			AudioPlay_Manager.InGame_Combo_5();
			
			Init_Fever_Anim();
			Amazing_Anim.SetActive(true);
		}
		else if(combo == 5)
		{
			// The normal background music is stopped before the first fever music and its effect
			// track start.
			AudioPlay_Manager.InGame_BGM_Stop();
			AudioPlay_Manager.InGame_Combo_6();
			AudioPlay_Manager.InGame_Fever1_BGM_Play();
			AudioPlay_Manager.InGame_Fever1_Eff_BGM_Play();
			
			Init_Fever_Anim();
			BuggleFever_Anim.SetActive(true);		
			
			BuggleFever_StartEff.SetActive(true);
			StartCoroutine(SetFeverDelayEff(1));
			
			// Pots 1 and 5 update now; pots 2 and 4 wait until the combo manager reports at least
			// 7, which the call at combo 7 can satisfy.
			SetPotColor();

		
		}
		else if(combo == 6)
		{
			AudioPlay_Manager.InGame_Combo_7();
			
			Init_Fever_Anim();
			Perfect_Anim.SetActive(true);
		}
		else if(combo == 7)
		{
			AudioPlay_Manager.InGame_Combo_9();
			
			Init_Fever_Anim();
			Fantastic_Anim.SetActive(true);		
			
			SetPotColor();
		}	
		else if(combo == 9)
		{
			// Both the normal and the first-fever tracks are stopped so only the second-fever
			// audio plays.
			AudioPlay_Manager.InGame_BGM_Stop();
			AudioPlay_Manager.InGame_Fever1_BGM_Stop();
			AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
			AudioPlay_Manager.InGame_Fever2_BGM_Play();
			AudioPlay_Manager.InGame_Fever2_Eff_BGM_Play();
			AudioPlay_Manager.InGame_Combo_10();
			
			Init_Fever_Anim();
			// The first fever loop is hidden here because SetFeverDelayEff(2) touches only the
			// super fever objects.
			BuggleFever_Eff.SetActive(false);
			SuperBuggleFever_Anim.SetActive(true);		
			
			SuperBuggleFever_StartEff.SetActive(true);
			StartCoroutine(SetFeverDelayEff(2));
			
		
		}
		else if(combo == 10)
		{
			AudioPlay_Manager.InGame_Combo_12();
			
			Init_Fever_Anim();
			Awesome_Anim.SetActive(true);
		}
		else if(combo == 12)
		{
			AudioPlay_Manager.InGame_Combo_15();
			
			Init_Fever_Anim();
			Terrific_Anim.SetActive(true);
		}
		else if(combo == 14)
		{
			AudioPlay_Manager.InGame_Combo_18();
			
			Init_Fever_Anim();
			Genius_Anim.SetActive(true);
		}
		else if(combo == 16)
		{
			AudioPlay_Manager.InGame_Combo_20();
			
			Init_Fever_Anim();
			Buggletastic_Anim.SetActive(true);
		}	
	}
	
	public void SetPotColor()
	{
		Debug.Log("@@@ SetPotColor / gamePlay_GameClearManager.Pot_1_normal / " + gamePlay_GameClearManager.Pot_1_normal);
		if(gamePlay_GameClearManager.Pot_1_normal)
		{
			BuggleFever_Pot_1_Normal.SetActive(true);
			BuggleFever_Pot_1_Purple.SetActive(false);
		}
		else
		{
			BuggleFever_Pot_1_Normal.SetActive(false);
			BuggleFever_Pot_1_Purple.SetActive(true);
		}
		
		// Below 7, pots 2 and 4 keep whatever overlay state they already had.
		if(gamePlay_GameClearManager.gamePlay_DestroyBubble.gamePlay_ComboManager.current_Combo >= 7)
		{
			if(gamePlay_GameClearManager.Pot_2_normal)
			{
				BuggleFever_Pot_2_Normal.SetActive(true);
				BuggleFever_Pot_2_Purple.SetActive(false);
			}
			else
			{
				BuggleFever_Pot_2_Normal.SetActive(false);
				BuggleFever_Pot_2_Purple.SetActive(true);
			}
		
			if(gamePlay_GameClearManager.Pot_4_normal)
			{
				BuggleFever_Pot_4_Normal.SetActive(true);
				BuggleFever_Pot_4_Purple.SetActive(false);
			}
			else
			{
				BuggleFever_Pot_4_Normal.SetActive(false);
				BuggleFever_Pot_4_Purple.SetActive(true);
			}
		}
		
		if(gamePlay_GameClearManager.Pot_5_normal)
		{
			BuggleFever_Pot_5_Normal.SetActive(true);
			BuggleFever_Pot_5_Purple.SetActive(false);
		}
		else
		{
			BuggleFever_Pot_5_Normal.SetActive(false);
			BuggleFever_Pot_5_Purple.SetActive(true);
		}
	}


	/// <summary>
	/// Each banner is deactivated only if currently active, leaving all ten hidden afterwards.
	/// </summary>
	public void Init_Fever_Anim()
	{
		if(Great_Anim.activeSelf)
		{
			Great_Anim.SetActive(false);
		}
		
		if(Amazing_Anim.activeSelf)
		{
			Amazing_Anim.SetActive(false);
		}
		
		if(BuggleFever_Anim.activeSelf)
		{
			BuggleFever_Anim.SetActive(false);
		}
		
		if(Perfect_Anim.activeSelf)
		{
			Perfect_Anim.SetActive(false);
		}
		
		if(Fantastic_Anim.activeSelf)
		{
			Fantastic_Anim.SetActive(false);
		}	
		
		if(SuperBuggleFever_Anim.activeSelf)
		{
			SuperBuggleFever_Anim.SetActive(false);
		}
		
		if(Awesome_Anim.activeSelf)
		{
			Awesome_Anim.SetActive(false);
		}
		
		if(Terrific_Anim.activeSelf)
		{
			Terrific_Anim.SetActive(false);
		}
		
		if(Genius_Anim.activeSelf)
		{
			Genius_Anim.SetActive(false);
		}
		
		if(Buggletastic_Anim.activeSelf)
		{
			Buggletastic_Anim.SetActive(false);
		}		
	}
	
	/// <summary>
	/// Pot overlays are hidden only when one of the two fever loops is active; if neither is, the
	/// overlays stay as they are.
	/// </summary>
	public void Init_Fever_Effect()
	{
		if(BuggleFever_Eff.activeSelf)
		{
			BuggleFever_Eff.SetActive(false);
		
			BuggleFever_Pot_1_Normal.SetActive(false);
			BuggleFever_Pot_2_Normal.SetActive(false);
			BuggleFever_Pot_4_Normal.SetActive(false);
			BuggleFever_Pot_5_Normal.SetActive(false);
			BuggleFever_Pot_1_Purple.SetActive(false);
			BuggleFever_Pot_2_Purple.SetActive(false);
			BuggleFever_Pot_4_Purple.SetActive(false);
			BuggleFever_Pot_5_Purple.SetActive(false);
		}
		if(SuperBuggleFever_Eff.activeSelf)
		{
			SuperBuggleFever_Eff.SetActive(false);

			BuggleFever_Pot_1_Normal.SetActive(false);
			BuggleFever_Pot_2_Normal.SetActive(false);
			BuggleFever_Pot_4_Normal.SetActive(false);
			BuggleFever_Pot_5_Normal.SetActive(false);
			BuggleFever_Pot_1_Purple.SetActive(false);
			BuggleFever_Pot_2_Purple.SetActive(false);
			BuggleFever_Pot_4_Purple.SetActive(false);
			BuggleFever_Pot_5_Purple.SetActive(false);
		}

	}	
	
}
