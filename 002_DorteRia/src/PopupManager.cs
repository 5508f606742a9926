/*
 * Manages the scene's modal popup windows. Force_Start must run first: it spawns each popup from
 * the object pool, parents it under "Popups", hides it, and finds the backdrop and the 3D UI
 * camera that the show and hide paths use. TurnOn stores one close callback keyed by type,
 * activates the popup and backdrop through SetActiveLogic, and plays a scale bounce. TurnOff
 * reverses this, then runs that callback or, when there is none, opens the next queued event
 * popup. InitEventPopups and AddToEventPopups fill that queue, and TurnOnEventPopup drains it one
 * entry at a time.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using DorteRia.LocalData;
using DorteRia.Data;
using Buggle2.GameStart;
using DorteRia;
using Obvero.Util;
using DorteRia.PluggableAD;
using DailyBonus;
using StarterPack;
using CrossPromotion;
using PathologicalGames;
using Facebook.Unity;
using System.Linq;

/// <summary>
/// Keeps one GameObject field per popup plus three pieces of shared state. currentPopupType is the
/// last type opened, beforePopupType is the type that was current at the last close, and
/// afterCloseWindowEvent is the single pending close callback. The event-queue methods reach this
/// component through Core.popupManager, and After_GetFriendList reaches it through the object named
/// "PopupManager". Both point at the scene's registered instance rather than at whichever instance
/// the call began on.
/// </summary>
public class PopupManager : MonoBehaviour {

	/// <summary>
	/// The trailing numbers are the implicit enum values, so inserting a member mid-list shifts
	/// every later value. Lobby and BuggleFriends_Test come after None and take 51 and 52. None
	/// makes TurnOn return null without opening anything. SetActiveLogic handles All by toggling
	/// every popup at once. Types with no case of their own, such as Lobby, fall to the defaults in
	/// SetActiveLogic and ShowPopup.
	/// </summary>
	public enum PopupType
	{
		LifeStore,            	// 0
		Invite,               	// 1
		Invite_Scrollable,    	// 2
		HoneyStore,           	// 3
		LevelStart,           	// 4
		AskForLives,		  	// 5
		AskForLives_Scrollable,	// 6
		Unlock,         		// 7
		Congratulations,		// 8
		MessageCenter,          // 9
		MessageCenter_Scrollable, // 10
		Completed,            	// 11
		Failed,               	// 12
		Rankbox_Scrollable,     // 13
		Rankbox_Scrollable_Vertical, // 14
		CommingSoon,            // 15
		ConnectLost,            // 16
		Quit,                 	// 17
		Update,               	// 18
		AskForTokens_Scrollable, // 19
		RateMe,					// 20
		DailyBonus,				// 21
		BuggleFriends,			// 22
		FailedLowPoint,			// 23
		StarterPack,			// 24
		CrossPromotion,			// 25

		StuckHoneyDipper,		// 26
		StuckLongGuideLine,		// 27
		StuckRainbow,			// 28
		StuckSwatter,			// 29
		StuckFireball,			// 30
		NewItemFireball,		// 31

		LifeAds,				// 32

		AD_BonusItem,			// 33
		AD_BonusItemResult,		// 34
		AD_PrettyPlease,		// 35
		AD_SurpriseFreeGift,	// 36
		AD_SurpriseFreeGiftResult,	// 37
		AD_WaitDontLeave,		// 38
		AD_WaitDontLeaveResult,	// 39
		AD_DontWorryLinePopup,	// 40
		AD_DontWorryLineResultPopup,	// 41
		AD_DontWorryRainbowPopup,	// 42
		AD_DontWorryRainbowResultPopup,	// 43
		AD_WelcomeBack,			// 44
		AD_RetrySpinPopup,	// 45
		NoticeWindow,	// 46

		DefaultEvent,	// 47

        TokenExchangePopup, // 48

        All,			// 49

		None,			// 50

		Lobby,
		BuggleFriends_Test
	}

	// Landscape : 0.65, Portrait : 1
	public readonly float landscapePopupRatio = 0.65f;
	public readonly float portraitPopupRatio = 1.0f;

	/// <summary>
	/// TurnOn sets this to the last type it opened, even when several popups are active together,
	/// as with level start plus rankbox. Both TurnOff overloads copy it into beforePopupType and
	/// then reset it to None. Closing therefore always clears it, whichever popup was actually
	/// hidden.
	/// </summary>
	public PopupType currentPopupType = PopupType.None;
	public PopupType beforePopupType = PopupType.None;
	
	public GameObject lifeStorePopup;
	public GameObject invitePopup;
	public GameObject invitePopup_Scrollable;
	public GameObject honeyStorePopup;
	public GameObject levelStartPopup;
	public GameObject askForLivesPopup;
	public GameObject askForLivesPopup_Scrollable;
	public GameObject unlockPopup;
	public GameObject congratulationsPopup;
	public GameObject messageCenterPopup;
	public GameObject messageCenterPopup_Scrollable;
	public GameObject completedPopup;
	public GameObject failedPopup;
	public GameObject rankboxPopup_Scrollable;
	public GameObject rankboxPopup_Scrollable_Vertical;
	public GameObject commingsoonAndrewPopup;
	public GameObject connectlostPopup;
	public GameObject quitPopup;
	public GameObject updatePopup;
	public GameObject askForTokensPopup_Scrollable;
	public GameObject rateMePopup;
	public GameObject dailyBonusPopup;
	public GameObject buggleFriendsPopup;
	public GameObject failedLowPointPopup;
	public GameObject starterPackPopup;
	public GameObject crossPromotionPopup;

	public GameObject stuckHoneyDipperPopup;
	public GameObject stuckLongGuideLinePopup;
	public GameObject stuckRainbowPopup;
	public GameObject stuckSwatterPopup;
	public GameObject stuckFireballPopup;
	public GameObject newItemFireballPopup;

	public GameObject lifeAdsPopup;
	public GameObject noticePopup;

	public GameObject bonusItemPopup;
	public GameObject bonusItemResultPopup;
	public GameObject prettyPleasePopup;
	public GameObject surpriseFreeGiftPopup;
	public GameObject surpriseFreeGiftResultPopup;
	public GameObject waitDontLeavePopup;
	public GameObject waitDontLeaveResultPopup;
	public GameObject dontWorryLinePopup;
	public GameObject dontWorryLineResultPopup;
	public GameObject dontWorryRainbowPopup;
	public GameObject dontWorryRainbowResultPopup;
	public GameObject welcomeBackPopup;
	public GameObject retrySpinPopup;

	public GameObject defaultEventPopup;
    public GameObject tokenExchangePopup;

	/// <summary>
	/// The dimming backdrop behind popups. SetActiveLogic shows it with every type except
	/// CommingSoon, and both close paths hide it. Force_Start finds it as child "Img_Popup_Blind"
	/// of the "Popups" object, and nothing checks it for null, so Force_Start must run before any
	/// show or hide.
	/// </summary>
	public GameObject imgPopupBlind;

	// Transform
	public Transform popups_Transform;
	
	/// <summary>
	/// Force_Start looks this up only outside the Title scene. TurnOn disables it while a popup is
	/// open, stopping tk2d UI input through the 3D camera, and each close path re-enables it. Every
	/// access repeats the same Title-scene check.
	/// </summary>
	public tk2dUICamera uiCameraInCamera3D;
	
	/// <summary>
	/// Multiplies every scale target in ShowPopup's bounce. For example, with 0.65 the final step
	/// lands on a localScale of (0.65, 0.65, 1), and the first step peaks at 1.3 × 0.65 = 0.845. It
	/// is not assigned in this class, so it keeps its serialized or default value.
	/// </summary>
	public float popupRatio;
	
	/// <summary>
	/// Force_Start finds this by object name when the inspector leaves it empty. SetOrientation
	/// calls it before each popup animation and before the coming-soon fade.
	/// </summary>
	public OrientationManager orientationManager;
	
	// 이벤트 팝업들
	private List<PopupType> listEventPopup = null;

	// Flow-Process
	public bool showingEventPopup = false;

	void SetEventDeco( GameObject goParent )
	{
	}

	/// <summary>
	/// Run once before any other call. The null popups_Transform acts as a first-setup guard: only
	/// then is the main group spawned from the "PoolManager" pool. A later call spawns only those
	/// trailing popups whose fields are still null. It then re-runs InitPopup on every non-null
	/// popup, which hides them all, and resets both type fields to None.
	/// </summary>
	public void Force_Start()
	{
		// GameObject.Find returns null when no object has that name, so GetComponent here would
		// throw if the scene lacks "OrientationManager".
		if(orientationManager == null)
		{
			orientationManager = GameObject.Find("OrientationManager").GetComponent<OrientationManager>();
		}
		
		if( popups_Transform == null )
		{
			// Each field is spawned only when empty, so a popup assigned in the inspector is kept.
			// InitPopup below only reparents and hides it.
			if(lifeStorePopup == null)
			{
				lifeStorePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Life_Store").gameObject;
			}
			SetEventDeco(lifeStorePopup);
			
			if(invitePopup == null)
			{
				invitePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Invite").gameObject;
			}
			SetEventDeco(invitePopup);
			
			if(invitePopup_Scrollable == null)
			{
				invitePopup_Scrollable = PoolManager.Pools["PoolManager"].Spawn("Popup_Invite_Scrollable").gameObject;
			}
			SetEventDeco(invitePopup_Scrollable);
			
			if(honeyStorePopup == null)
			{
				honeyStorePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Honey_Store").gameObject;
			}
			SetEventDeco(honeyStorePopup);
			
			if(levelStartPopup == null)
			{
				levelStartPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Levelstart").gameObject;
			}
			SetEventDeco(levelStartPopup);
			
			if(askForLivesPopup == null)
			{
				askForLivesPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Askforlives").gameObject;
			}
			SetEventDeco(askForLivesPopup);
			
			if(askForLivesPopup_Scrollable == null)
			{
				askForLivesPopup_Scrollable = PoolManager.Pools["PoolManager"].Spawn("Popup_Askforlives_Scrollable").gameObject;
			}
			SetEventDeco(askForLivesPopup_Scrollable);
			
			if(unlockPopup == null)
			{
				unlockPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Unlock").gameObject;
			}
			SetEventDeco(unlockPopup);
			
			if(messageCenterPopup == null)
			{
				messageCenterPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Messagecenter").gameObject;
			}
			SetEventDeco(messageCenterPopup);
			
			if(messageCenterPopup_Scrollable == null)
			{
				messageCenterPopup_Scrollable = PoolManager.Pools["PoolManager"].Spawn("Popup_Messagecenter_Scrollable").gameObject;
			}
			SetEventDeco(messageCenterPopup_Scrollable);
			
			if(congratulationsPopup == null)
			{
				congratulationsPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Congratulations").gameObject;
			}
			SetEventDeco(congratulationsPopup);
			
			if(completedPopup == null)
			{
				completedPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Completed").gameObject;
			}
			SetEventDeco(completedPopup);
			
			if(failedPopup == null)
			{
				failedPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Failed").gameObject;
			}
			SetEventDeco(failedPopup);
			
			if(connectlostPopup == null)
			{
				connectlostPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Connectlost").gameObject;
			}
			SetEventDeco(connectlostPopup);
			
			if(quitPopup == null)
			{
				quitPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_quit").gameObject;
			}
			SetEventDeco(quitPopup);
			
			if(updatePopup == null)
			{
				updatePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Update").gameObject;
			}
			SetEventDeco(updatePopup);
			
			if(askForTokensPopup_Scrollable == null)
			{
				askForTokensPopup_Scrollable = PoolManager.Pools["PoolManager"].Spawn("Popup_Askfortokens_Scrollable").gameObject;
			}
			SetEventDeco(askForTokensPopup_Scrollable);
			
			if(rateMePopup == null)
			{
				rateMePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Rate_Me").gameObject;
			}
			SetEventDeco(rateMePopup);
			
			if ( buggleFriendsPopup == null )
			{
				buggleFriendsPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Buggle_Friends").gameObject;
			}
			SetEventDeco(buggleFriendsPopup);

			if ( starterPackPopup == null )
			{
				starterPackPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_StarterPack").gameObject;
			}
			SetEventDeco(starterPackPopup);
			
			if ( stuckHoneyDipperPopup == null )
			{
				stuckHoneyDipperPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Stuck_HoneyDipper").gameObject;
			}
			SetEventDeco(stuckHoneyDipperPopup);

			if ( stuckLongGuideLinePopup == null )
			{
				stuckLongGuideLinePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Stuck_LongGuideLine").gameObject;
			}
			SetEventDeco(stuckLongGuideLinePopup);
			if ( stuckRainbowPopup == null )
			{
				stuckRainbowPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Stuck_Rainbow").gameObject;
			}
			SetEventDeco(stuckRainbowPopup);
			if ( stuckSwatterPopup == null )
			{
				stuckSwatterPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Stuck_Swatter").gameObject;
			}
			SetEventDeco(stuckSwatterPopup);
			if ( stuckFireballPopup == null )
			{
				stuckFireballPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Stuck_Fireball").gameObject;
			}
			SetEventDeco(stuckFireballPopup);
			if ( newItemFireballPopup == null )
			{
				newItemFireballPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_NewItem_Fireball").gameObject;
			}
			SetEventDeco(newItemFireballPopup);
			
			if ( lifeAdsPopup == null )
			{
				lifeAdsPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_Life_Result").gameObject;
			}
			SetEventDeco(lifeAdsPopup);
			
			if ( noticePopup == null )
			{
				noticePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Notice").gameObject;
			}
			SetEventDeco(noticePopup);
			
			if ( bonusItemPopup == null ) { bonusItemPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_BonusItem").gameObject; }
			SetEventDeco( bonusItemPopup );
			if ( bonusItemResultPopup == null ) { bonusItemResultPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_BonusItem_Result").gameObject; }
			SetEventDeco( bonusItemResultPopup );
			if ( prettyPleasePopup == null ) { prettyPleasePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_PrettyPlease").gameObject; }
			SetEventDeco( prettyPleasePopup );
			if ( surpriseFreeGiftPopup == null ) { surpriseFreeGiftPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_SurpriseFreeGift").gameObject; }
			SetEventDeco( surpriseFreeGiftPopup );
			if ( surpriseFreeGiftResultPopup == null ) { surpriseFreeGiftResultPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_SurpriseFreeGift_Result").gameObject; }
			SetEventDeco( surpriseFreeGiftResultPopup );
			if ( waitDontLeavePopup == null ) { waitDontLeavePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_WaitDontLeave").gameObject; }
			SetEventDeco( waitDontLeavePopup );
			if ( waitDontLeaveResultPopup == null ) { waitDontLeaveResultPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_WaitDontLeave_Result").gameObject; }
			SetEventDeco( waitDontLeaveResultPopup );
			if ( dontWorryLinePopup == null ) { dontWorryLinePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_Dontworry_Line").gameObject; }
			SetEventDeco( dontWorryLinePopup );
			if ( dontWorryLineResultPopup == null ) { dontWorryLineResultPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_Dontworry_Line_Result").gameObject; }
			SetEventDeco( dontWorryLineResultPopup );
			if ( dontWorryRainbowPopup == null ) { dontWorryRainbowPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_Dontworry_Rainbow").gameObject; }
			SetEventDeco( dontWorryRainbowPopup );
			if ( dontWorryRainbowResultPopup == null ) { dontWorryRainbowResultPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_Dontworry_Rainbow_Result").gameObject; }
			SetEventDeco( dontWorryRainbowResultPopup );
			if ( welcomeBackPopup == null ) { welcomeBackPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_WelcomeBack").gameObject; }
			SetEventDeco( welcomeBackPopup );
			if ( retrySpinPopup == null ) { retrySpinPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_AD_RetrySpin").gameObject; }
			
			// The default event popup comes from a separate pool, "PoolManagerForEvent", and only
			// when that pool has a prefab keyed "Popup_Event_Sale". Otherwise the field stays
			// null, SetActiveLogic skips it, and ShowPopup returns null for DefaultEvent.
			if ( defaultEventPopup == null && PoolManager.Pools["PoolManagerForEvent"].prefabs.ContainsKey("Popup_Event_Sale") == true )  { defaultEventPopup = PoolManager.Pools["PoolManagerForEvent"].Spawn("Popup_Event_Sale").gameObject; SetEventDeco( defaultEventPopup ); }
		}
		
        // These spawns sit outside the first-setup guard. They run on every Force_Start call for
        // any of these fields still null, even when popups_Transform was already set.
        if (tokenExchangePopup == null)  { tokenExchangePopup = PoolManager.Pools["PoolManager"].Spawn("Popup_TokenExchangeStore").gameObject; }
		if ( dailyBonusPopup == null )  { dailyBonusPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_Daily_Bonus").gameObject; }
		if ( crossPromotionPopup == null )  { crossPromotionPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_CrossPromotion").gameObject; }

		if(rankboxPopup_Scrollable == null)  { rankboxPopup_Scrollable = PoolManager.Pools["PoolManager"].Spawn("Popup_Rankbox_Scrollable").gameObject; }
		if(rankboxPopup_Scrollable_Vertical == null)  { rankboxPopup_Scrollable_Vertical = PoolManager.Pools["PoolManager"].Spawn("Popup_Rankbox_Scrollable_Vertical").gameObject; }
		if(commingsoonAndrewPopup == null)
		{
			commingsoonAndrewPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_ComingSoon_Andrew").gameObject;
		}

		if(failedLowPointPopup == null)
		{
			failedLowPointPopup = PoolManager.Pools["PoolManager"].Spawn("Popup_fail_LowPoint").gameObject;
		}

		// Find			
		popups_Transform = GameObject.Find("Popups").transform;
		
		// Start
		if ( lifeStorePopup != null )       InitPopup( lifeStorePopup );
		// InitPopup parents each popup to popups_Transform, so the "Popups" lookup above must come
		// first. The null checks let skipped popups, such as a defaultEventPopup whose prefab is
		// absent, pass through untouched.
		if ( invitePopup != null )       InitPopup( invitePopup );
		if ( invitePopup_Scrollable != null )       InitPopup( invitePopup_Scrollable );
		if ( honeyStorePopup != null )       InitPopup( honeyStorePopup );
		if ( levelStartPopup != null )       InitPopup( levelStartPopup );
		if ( askForLivesPopup != null )       InitPopup( askForLivesPopup );
		if ( askForLivesPopup_Scrollable != null )       InitPopup( askForLivesPopup_Scrollable );
		if ( unlockPopup != null )       InitPopup( unlockPopup );
		if ( messageCenterPopup != null )       InitPopup( messageCenterPopup );
		if ( congratulationsPopup != null )       InitPopup( congratulationsPopup );
		if ( messageCenterPopup_Scrollable != null )       InitPopup( messageCenterPopup_Scrollable );
		if ( completedPopup != null )       InitPopup( completedPopup );
		if ( failedPopup != null )       InitPopup( failedPopup );
		if ( rankboxPopup_Scrollable != null )       InitPopup( rankboxPopup_Scrollable );
		if ( rankboxPopup_Scrollable_Vertical != null )       InitPopup( rankboxPopup_Scrollable_Vertical );
		if ( commingsoonAndrewPopup != null )       InitPopup( commingsoonAndrewPopup );
		if ( connectlostPopup != null )       InitPopup( connectlostPopup );
		if ( quitPopup != null )       InitPopup( quitPopup );
		if ( updatePopup != null )       InitPopup( updatePopup );
		if ( askForTokensPopup_Scrollable != null )       InitPopup( askForTokensPopup_Scrollable );
		if ( rateMePopup != null )       InitPopup( rateMePopup );
		if ( dailyBonusPopup != null )       InitPopup( dailyBonusPopup );
		if ( buggleFriendsPopup != null )       InitPopup( buggleFriendsPopup );
		if ( failedLowPointPopup != null )       InitPopup( failedLowPointPopup );
		if ( starterPackPopup != null )       InitPopup( starterPackPopup );
		if ( crossPromotionPopup != null )       InitPopup( crossPromotionPopup );
		if ( stuckHoneyDipperPopup != null )       InitPopup( stuckHoneyDipperPopup );
		if ( stuckLongGuideLinePopup != null )       InitPopup( stuckLongGuideLinePopup );
		if ( stuckRainbowPopup != null )       InitPopup( stuckRainbowPopup );
		if ( stuckSwatterPopup != null )       InitPopup( stuckSwatterPopup );
		if ( stuckFireballPopup != null )       InitPopup( stuckFireballPopup );
		if ( newItemFireballPopup != null )       InitPopup( newItemFireballPopup );
		if ( lifeAdsPopup != null ) { InitPopup( lifeAdsPopup ); }
		if ( noticePopup != null ) { InitPopup( noticePopup ); }
		if ( bonusItemPopup != null ) { InitPopup( bonusItemPopup ); }
		if ( bonusItemResultPopup != null ) { InitPopup( bonusItemResultPopup ); }
		if ( prettyPleasePopup != null ) { InitPopup( prettyPleasePopup ); }
		if ( surpriseFreeGiftPopup != null ) { InitPopup( surpriseFreeGiftPopup ); }
		if ( surpriseFreeGiftResultPopup != null ) { InitPopup( surpriseFreeGiftResultPopup ); }
		if ( waitDontLeavePopup != null ) { InitPopup( waitDontLeavePopup ); }
		if ( waitDontLeaveResultPopup != null ) { InitPopup( waitDontLeaveResultPopup ); }
		if ( dontWorryLinePopup != null ) { InitPopup( dontWorryLinePopup ); }
		if ( dontWorryLineResultPopup != null ) { InitPopup( dontWorryLineResultPopup ); }
		if ( dontWorryRainbowPopup != null ) { InitPopup( dontWorryRainbowPopup ); }
		if ( dontWorryRainbowResultPopup != null ) { InitPopup( dontWorryRainbowResultPopup ); }
		if ( welcomeBackPopup != null ) { InitPopup( welcomeBackPopup ); }
		if ( retrySpinPopup != null ) { InitPopup( retrySpinPopup ); }
		if ( defaultEventPopup != null )  { InitPopup( defaultEventPopup ); }
        if ( tokenExchangePopup != null ) { InitPopup( tokenExchangePopup ); }

		// Found under the same "Popups" root. SetActiveLogic and TurnOff(GameObject) use it
		// without a null check.
		imgPopupBlind = GameObject.Find("Popups").transform.FindChild("Img_Popup_Blind").gameObject;
		
		// Camera
		if(Core.sceneManager.currentSceneType != SceneManager.SceneType.Title)
		{
			// Only non-Title scenes have this camera. TurnOn, both TurnOff overloads and
			// HidePopupForCommingSoon_Complete all guard their use of it with the same scene
			// check.
			uiCameraInCamera3D = GameObject.Find("3DCamera").GetComponent<tk2dUICamera>();
		}
		
		// With both types reset, a TurnOff before any TurnOn records None as the type before.
		currentPopupType = PopupType.None;
		beforePopupType = PopupType.None;
	}
	
	/// <summary>
	/// Places a popup under the shared root at local origin and deactivates it. The popup stays
	/// hidden until SetActiveLogic turns it on. SetActive(false) comes after the rankbox anchor
	/// setup, so the anchor components are configured while the object is still active.
	/// </summary>
	private void InitPopup( GameObject popup )
	{
		popup.transform.parent = popups_Transform;
		popup.transform.localPosition = Vector3.zero;
		
		if( popup == rankboxPopup_Scrollable )
		{
			// Only the horizontal rankbox is anchored, to the "MainCamera2d" camera with a pixel
			// offset of (0, 90). ShowPopup also skips its scale bounce.
			popup.GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
			popup.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2( 0, 90f );
		}
		
		popup.SetActive(false);
	}
	
	// 리스트체크
	public void InitEventPopups()
	{
		// Replaces the queue with a new empty list, dropping any pending entries. It must precede
		// AddToEventPopups and TurnOnEventPopup, which both use the list without a null check.
		listEventPopup = new List<PopupType>();
	}
	
	public void AddToEventPopups( PopupType type )
	{
		// Appends to the end with no duplicate check. A type added twice is dequeued, and shown if
		// its conditions allow, twice.
		listEventPopup.Add( type );
	}
	
	public bool ExistEventPopup()
	{
		// Treats a queue that was never initialised the same as an empty one, so callers may check
		// before InitEventPopups runs.
		if(listEventPopup!=null && listEventPopup.Count>0)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// First-in, first-out: it removes and returns index 0. For example, a queue of [DailyBonus,
	/// Update] returns DailyBonus and leaves [Update]. An empty queue returns None.
	/// </summary>
	private PopupType GetEventFromList()
	{
		if( listEventPopup.Count <= 0 )
		{
			return PopupType.None;
		}
		
		PopupType type = listEventPopup[0];
		listEventPopup.RemoveAt( 0 );
		
		return type;
	}
	
	/// <summary>
	/// Shows the next queued event popup. Each case opens its popup with TurnOn and a null
	/// callback, so closing it later through TurnOff finds no callback and calls this method again.
	/// That drains the queue one popup at a time. Network-dependent cases recurse straight to the
	/// next entry when offline. Only an empty queue on entry reaches TurnOnPetTutorial.
	/// </summary>
	public void TurnOnEventPopup()
	{
		PopupType type = GetEventFromList();
		if(type != PopupType.None)
		{
			// Set as soon as an entry is dequeued, even when the case below skips it because the
			// device is offline.
			showingEventPopup = true;
			
			switch(type)
			{
			case PopupType.NewItemFireball:
				{
					Core.popupManager.TurnOn(PopupType.NewItemFireball, null);
				}
				break;
			// TurnOn runs before SetSlot, so the popup is already active when its slots are
			// filled.
			case PopupType.DailyBonus:
				{
					Core.popupManager.TurnOn(PopupType.DailyBonus, null);
					Core.popupManager.dailyBonusPopup.GetComponent<Popup_DailyBonus>().SetSlot();
				}
				break;
			case PopupType.Update:
				{
					// The notice text is fetched and reformatted before display. The popup is
					// configured as informational: only the OK button shows, the update and close
					// buttons are hidden, and isForceUpdate is false.
					string noticeText = GameUtilsForWorldMap.GetNoticeText();
					noticeText = GameUtilsForWorldMap.LineUpDescription( noticeText );
					Core.popupManager.TurnOn(PopupType.Update, null);
					Core.popupManager.updatePopup.GetComponent<Popup_Update>().SetUpdateText(noticeText);
					Core.popupManager.updatePopup.GetComponent<Popup_Update>().TurnOffUpdateBtn();
					Core.popupManager.updatePopup.GetComponent<Popup_Update>().TurnOnOKBtn();
					Core.popupManager.updatePopup.GetComponent<Popup_Update>().TurnOffCloseBtn();
					
					Core.popupManager.updatePopup.GetComponent<Popup_Update>().isForceUpdate = false;
				}
				break;
			case PopupType.AskForLives_Scrollable:
				{
					// Online means the reachability manager reports NetVerified. Any other status
					// counts as offline.
					if ( GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified )
					{
						TurnOn(type,null);
						// The Facebook SDK login state selects between a friend list and the
						// player's own image.
						if(FB.IsLoggedIn)
						{
							askForLivesPopup_Scrollable.GetComponent<Popup_AskForLives_Scrollable>().SetFriendList();
						}
						else
						{
							askForLivesPopup_Scrollable.GetComponent<Popup_AskForLives_Scrollable>().SetSingleUserImage();
						}
					}
					else
					{
						// Offline: skip to the next queued event. The return ends this call after
						// the recursive one, so nothing else runs here. When offline with an empty
						// queue, this entry is dropped and nothing opens.
						if( Core.popupManager.ExistEventPopup() )
						{
							Core.popupManager.TurnOnEventPopup ();
							return;
						}
					}
				}
				break;
			case PopupType.Invite_Scrollable:
				{
					if( GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified )
					{
						TurnOn(type,null);
						if(FB.IsLoggedIn)
						{
							// Logged in without the user_friends permission: the popup is opened
							// first, then After_GetPermission is registered as FacebookManager's
							// LF_CB delegate before the login request. Filling the friend list
							// then continues through After_GetPermission and After_GetFriendList.
							// With the permission already granted, the list is filled immediately.
							if(GameObject.Find("FacebookManager").GetComponent<FacebookManager>().Permission_User_Friends == false)
							{
								GameObject.Find("FacebookManager").GetComponent<FacebookManager>().LF_CB = new FacebookManager.LF_CB_DEL(After_GetPermission);
								GameObject.Find("FacebookManager").GetComponent<FacebookManager>().CallFBLogin_UserFriends();
							}
							else
							{
								invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetFriendList();
							}
						}
						else
						{
							if( StaticSet.IS_LOG_GAMESTART) 
							{
								Debug.Log("AddEventPopups / point 6 / ");
							}
							invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetSingleUserImage();
						}
					}
					else
					{
						if( Core.popupManager.ExistEventPopup() )
						{
							Core.popupManager.TurnOnEventPopup();
							return;
						}
					}
				}
				break;
			case PopupType.StarterPack:
				{
					if( GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified )
					{
						// StarterPack initialises through Force_Start after TurnOn has activated
						// it.
						Core.popupManager.TurnOn(PopupType.StarterPack, null);
						Core.popupManager.starterPackPopup.GetComponent<Popup_StarterPack>().Force_Start();
					}
					else
					{
						if( Core.popupManager.ExistEventPopup() )
						{
							Core.popupManager.TurnOnEventPopup();
							return;
						}
					}
				}
				break;
			case PopupType.DefaultEvent: {
                if(GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {
						// Shows the sale event popup. Its Force_Start runs after activation, as
						// with the other event popups.
						Core.popupManager.TurnOn(PopupType.DefaultEvent, null);
						Core.popupManager.defaultEventPopup.GetComponent<Popup_DefaultEvent>().Force_Start();
						return;
					} else {
						if(Core.popupManager.ExistEventPopup() == true) {
							Core.popupManager.TurnOnEventPopup();
							return;
						}
					}
				}
				break;
            case PopupType.TokenExchangePopup: {
                    if ( GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified ) {
                        // ShowPopup returns the first MonoBehaviour on the popup object. This cast
                        // expects that component to be Popup_TokenExchangeStore.
                        Popup_TokenExchangeStore tokenPopup = Core.popupManager.TurnOn(PopupType.TokenExchangePopup, null) as Popup_TokenExchangeStore;
                        tokenPopup.InitInfo();
                        return;
                    } else {
                        if ( Core.popupManager.ExistEventPopup() == true ) {
                            Core.popupManager.TurnOnEventPopup();
                            return;
                        }
                    }
                }
                break;
            case PopupType.NoticeWindow: {
					// When online and the player has not opted out of notices for today, this case
					// returns whether or not anything was shown. If NoticeItemList is null,
					// nothing opens and the queue does not advance. When offline or opted out, it
					// moves on to the next entry.
					if( GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified
					   && !NoticeManager.instance.IsDontShowNoticeTodayChecked() ) {
						if (NoticeManager.instance.NoticeItemList != null) {
							Core.popupManager.TurnOn(PopupType.NoticeWindow, null);
							Core.popupManager.noticePopup.GetComponent<Popup_Notice>().Force_Start();
						}
						return;
					} else {
						if( Core.popupManager.ExistEventPopup() == true ) {
							Core.popupManager.TurnOnEventPopup();
							return;
						}
					}
					break;
				}
			case PopupType.AD_WelcomeBack: {
					// Requires both an online status and the c_data.isWelcomeBack flag. If either
					// is missing, it advances to the next queued event.
					if( GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified
					   && c_data.isWelcomeBack == true ) {
						Core.popupManager.TurnOn(PopupType.AD_WelcomeBack, null);
						return;
					} else {
						if( Core.popupManager.ExistEventPopup() == true ) {
							Core.popupManager.TurnOnEventPopup();
							return;
						}
					}
					break;
				}
				
			// Any other queued type, LifeStore for example, is dequeued without showing anything,
			// and this call does not advance to a further entry.
			default:
				{}
				break;
			}
		}
		else
		{
			// The queue was already empty on entry, so the world-map pet tutorial is tried
			// instead.
			if(StaticSet.IS_LOG_PET) Debug.Log("event popup is empty");
			Core.popupManager.TurnOnPetTutorial ();
		}
	}

	/// <summary>
	/// Starts the first pet tutorial when three gates pass: IsTutorialCondition(1), a saved gid of
	/// at least 15, and the isPetTutorialDisconnected flag being false. The level-1 pet level read
	/// here feeds only the log line.
	/// </summary>
	public void TurnOnPetTutorial()
	{
		bool isTutorialCondition = GameUtilsForWorldMap.IsTutorialCondition (1);
		if (isTutorialCondition == false) {
			return;
		}

		string level1PetCurLvl = "";
		LOCAL_PET data = LocalDataManager.Load_LOCAL_PET();
		if (data.LOCAL_PET_Dic.ContainsKey("1")) {
			level1PetCurLvl = data.LOCAL_PET_Dic["1"].p_lv;
		}

		DorteRia.LocalData.USER_INFO uinfo = DorteRia.LocalData.LocalDataManager.Load_USER_INFO();
		if (StaticSet.IS_LOG_GAMESTART)Debug.Log ("TurnOnPetTutorial / uinfo.gid / " + uinfo.gid + " / isFree / " + isTutorialCondition + " / lv / " + level1PetCurLvl);
		
		// For example, gid 14 shows nothing even when the tutorial condition holds, while gid 15
		// with the flag false opens the tutorial.
		if (uinfo.gid >= 15 && isTutorialCondition == true && GameStartDatas.isPetTutorialDisconnected == false) {
			Core.tutorialManagerForWorldMap.TurnOn_TutorialPet_1();
		}
	}

	// GetPermission
	public void After_GetPermission()
	{
		// The friend-list callback is registered before the friends API call, so the list result
		// is routed to After_GetFriendList.
		GameObject.Find("FacebookManager").GetComponent<FacebookManager>().get_friendList = new FacebookManager.GetFriendList (After_GetFriendList);
		GameObject.Find("FacebookManager").GetComponent<FacebookManager>().CallAPI_friends_List();
	}
	
	// GetFriendList
	public void After_GetFriendList()
	{
		// Fills the scrollable invite popup once FacebookManager reports the friend list. It goes
		// through the object named "PopupManager", not through this instance.
		GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetFriendList();
	}

	/// <summary>
	/// Opens a popup by type. It stores the close callback, resets the buying flag, hides the
	/// option buttons and disables the 3D UI camera outside Title. It then records the type,
	/// activates the popup and backdrop, and plays the bounce. It returns the popup's first
	/// MonoBehaviour, or null for None or for a missing popup.
	/// </summary>
	public MonoBehaviour TurnOn(PopupType type, System.Action afterCloseWindow = null)
	{
		if( type == PopupType.None )
		{
			return null;
		}

		// Only one callback slot exists, and each TurnOn replaces it, even with null. For example,
		// TurnOnGameStartPopup opens LevelStart and then Rankbox_Scrollable, so the stored key
		// ends as Rankbox_Scrollable with no action.
		afterCloseWindowEvent = new KeyValuePair<PopupType, System.Action>(type, afterCloseWindow);

		GamePlayDatas.isBuying = false; // 구매 창이 뜨기전에는 무조건 일시정지 하지 않도록 초기화

		if( Core.sceneManager.currentSceneType != SceneManager.SceneType.Title )
		{
			// Option child buttons are collapsed and the 3D camera's tk2d UI input stops for as
			// long as the popup is open.
			GameObject.Find("Btn_Option").GetComponent<Btn_Option>().HideOptionChildBtns();
			
			uiCameraInCamera3D.enabled = false;
		}
		
		// Recorded before SetActiveLogic and ShowPopup, so code reacting to activation already
		// sees the new type.
		currentPopupType = type;
		
		SetActiveLogic( true, type );

		return ShowPopup(type);
	}
	
	/// <summary>
	/// Hides one given object directly rather than by type, so SetActiveLogic's per-type side
	/// effects do not run. These include the top-bar depth and the Failed popup's isClicking reset.
	/// The backdrop is always hidden. Callback matching uses the type that was current, not the
	/// object passed in.
	/// </summary>
	public void TurnOff( GameObject obj )
	{
		// 안보이게만 바꾸면 스크롤 오브젝트는 그대로 살아있어서 터치에 영향을 받아
		// 하이라이트가 되므로 따로 배제
		// AskForLives_Scrollable 이런식으로 안보이게만 바꾸면 현재 스크롤 대상이었던건 유지 되어서
		// 캐릭터 선택할때 하이라이트가 일어난다.. 따로 스크롤뷰 참조하지 않고 따로 꺼줌
		if( currentPopupType == PopupType.Rankbox_Scrollable )
		{
			// Runs whatever object is passed. For example, TurnOff(levelStartPopup) while
			// currentPopupType is Rankbox_Scrollable also hides the rankbox.
			rankboxPopup_Scrollable.SetActive(false);
		}
		if( currentPopupType == PopupType.Rankbox_Scrollable_Vertical )
		{
			rankboxPopup_Scrollable_Vertical.SetActive(false);
		}
		beforePopupType = currentPopupType;
		currentPopupType = PopupType.None;
		
		obj.SetActive(false);
		imgPopupBlind.SetActive(false);
		
		if( Core.sceneManager.currentSceneType != SceneManager.SceneType.Title )
		{
			uiCameraInCamera3D.enabled = true;
		}

		// The stored callback fires only when its key equals the type that was current at close,
		// which is the last type TurnOn opened.
		if (afterCloseWindowEvent.Key == beforePopupType)
		{
			if (afterCloseWindowEvent.Value != null)
			{
				System.Action afterClose = afterCloseWindowEvent.Value;
				// The slot is cleared before invoking. A callback that calls TurnOn therefore
				// keeps its own new registration, and this action cannot run twice. The cleared
				// slot holds AD_BonusItem with a null action.
				afterCloseWindowEvent = new KeyValuePair<PopupType, System.Action>(PopupType.AD_BonusItem, null);
				afterClose.Invoke();
			}
			else
			{
				// No callback: open the next queued event popup. This is the step that chains
				// event popups one after another.
				if(Core.popupManager.ExistEventPopup()) {
					Core.popupManager.TurnOnEventPopup();
				}
			}
		}
	}

	/// <summary>
	/// SetActiveLogic's All case hides every popup and the backdrop. The callback and event-queue
	/// check still run, matched against the type that was current before.
	/// </summary>
	public void TurnOffAll()
	{
		TurnOff(PopupType.All);
	}
	
	/// <summary>
	/// Closes by type. beforePopupType comes from currentPopupType, not from the argument. For
	/// example, TurnOff(LevelStart) after TurnOnGameStartPopup records Rankbox_Scrollable, which
	/// matches the key stored by the last TurnOn, so the event queue is consulted.
	/// </summary>
	public void TurnOff(PopupType type)
	{
		beforePopupType = currentPopupType;
		currentPopupType = PopupType.None;
		
		if( type == PopupType.CommingSoon )
		{
			// CommingSoon fades out instead of switching off. Deactivation and re-enabling the 3D
			// camera wait for the fade's completion handler. If the popup is null, neither
			// happens.
			HidePopupForCommingSoon();
		}
		else
		{
			SetActiveLogic(false, type);
			
			if( Core.sceneManager.currentSceneType != SceneManager.SceneType.Title )
			{
				uiCameraInCamera3D.enabled = true;
			}
		}

		if (afterCloseWindowEvent.Key == beforePopupType)
		{
			if (afterCloseWindowEvent.Value != null)
			{
				// Runs the stored action and then clears the slot to AD_BonusItem with a null
				// action.
				afterCloseWindowEvent.Value.Invoke();
				afterCloseWindowEvent = new KeyValuePair<PopupType, System.Action>(PopupType.AD_BonusItem, null);
			}
			else
			{
				if(Core.popupManager.ExistEventPopup()) {
					Core.popupManager.TurnOnEventPopup();
				}
			}
		}
	}
	
	/// <summary>
	/// Turns one popup, or with All every popup, on or off and applies per-type side effects. Null
	/// popup fields are skipped. Types with no case, such as None or Lobby, change only the
	/// backdrop.
	/// </summary>
	private void SetActiveLogic( bool needOn, PopupType type )
	{
		switch(type)
		{
		case PopupType.LifeStore:
		{
			if ( lifeStorePopup != null )
			{
				lifeStorePopup.SetActive(needOn);
				
				if ( needOn )
				{
					// On open, the ad condition for zero hearts picks the ad layout and logs an
					// ad-window-opened app event. Otherwise the basic layout is used.
					if ( ADConditionManager.Instance.CheckCondition(EnumADType.AD_HeartZero) )
					{
						FacebookAppEventManager.AppEvent_AD( EnumADType.AD_HeartZero, EnumADState.OPEN_AD_WINDOW );
						lifeStorePopup.GetComponent<Popup_Life_Store>().SetAds();
					}
					else
					{
						lifeStorePopup.GetComponent<Popup_Life_Store>().SetBasic();
					}
					
					// While the store is open, the current scene's top bar sits at local z -120.
					if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
					{
						Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
					}
					else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
					{
						Vector3 pos = Core.sceneManager.gamePlay.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.gamePlay.topBar.transform.localPosition = pos;
					}
				}
				else
				{
					// On close, the world-map top bar returns to z 0, while the gameplay top bar
					// is set to -120 again.
					if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
					{
						Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
						pos.z = 0f;
						Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
					}
					else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
					{
						Vector3 pos = Core.sceneManager.gamePlay.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.gamePlay.topBar.transform.localPosition = pos;
					}
				}
			}
			break;
		}
		case PopupType.Invite:
		{
			if( invitePopup != null )
				invitePopup.SetActive(needOn);
			break;
		}
		case PopupType.Invite_Scrollable:
		{
			if( invitePopup_Scrollable != null )
				invitePopup_Scrollable.SetActive(needOn);
			break;
		}
		case PopupType.HoneyStore:
		{
			if( honeyStorePopup != null )
			{
				honeyStorePopup.SetActive(needOn);
				if(needOn == true)
				{
					// The honey store re-initialises through Force_Start on every open. The
					// top-bar depth then follows the same rule as the life store.
					honeyStorePopup.GetComponent<Popup_Honey_Store>().Force_Start();
					if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
					{
						Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
					}
					else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
					{
						Vector3 pos = Core.sceneManager.gamePlay.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.gamePlay.topBar.transform.localPosition = pos;
					}
				}
				else
				{
					if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
					{
						Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
						pos.z = 0f;
						Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
					}
					else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
					{
						Vector3 pos = Core.sceneManager.gamePlay.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.gamePlay.topBar.transform.localPosition = pos;
					}
				}
			}
			break;
		}
		case PopupType.LevelStart:
		{
			if( levelStartPopup != null )
				levelStartPopup.SetActive(needOn);
			break;
		}
		case PopupType.AskForLives:
		{
			if( askForLivesPopup != null )
				askForLivesPopup.SetActive(needOn);
			break;
		}
		case PopupType.AskForLives_Scrollable:
		{
				if( askForLivesPopup_Scrollable != null )
				{
					askForLivesPopup_Scrollable.SetActive(needOn);
				}
				// The world-map top bar is set to z 0 whether this popup opens or closes.
				if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
				{
					Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
					pos.z = 0f;
					Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
				}
				break;
		}
		case PopupType.Unlock:
		{
			if( unlockPopup != null )
				unlockPopup.SetActive(needOn);
			break;
		}
		case PopupType.Congratulations:
		{
			if( congratulationsPopup != null )
			{
				congratulationsPopup.SetActive(needOn);
				// Buttons are configured only on open, after activation.
				if(needOn) congratulationsPopup.GetComponent<Popup_Congratulations>().SetButtons();
			}
			break;
		}
		case PopupType.MessageCenter:
		{
			if( messageCenterPopup != null )
				messageCenterPopup.SetActive(needOn);
			break;
		}
		case PopupType.MessageCenter_Scrollable:
		{
			if( messageCenterPopup_Scrollable != null )
				messageCenterPopup_Scrollable.SetActive(needOn);
			break;
		}
		case PopupType.Completed:
		{
			if( completedPopup != null )
				completedPopup.SetActive(needOn);
			break;
		}
		case PopupType.Failed:
		{
			if( failedPopup != null )
			{
				failedPopup.SetActive(needOn);
				// The click guard is cleared on both open and close.
				failedPopup.GetComponent<PopupFailed>().isClicking = false;
			}
			break;
		}
		case PopupType.Rankbox_Scrollable:
		{
			if( rankboxPopup_Scrollable != null )
				rankboxPopup_Scrollable.SetActive(needOn);
			break;
		}
		case PopupType.Rankbox_Scrollable_Vertical:
		{
			if( rankboxPopup_Scrollable_Vertical != null )
				rankboxPopup_Scrollable_Vertical.SetActive(needOn);
			break;
		}
		case PopupType.CommingSoon:
		{
			if( commingsoonAndrewPopup != null )
				commingsoonAndrewPopup.SetActive(needOn);
			break;
		}
		case PopupType.ConnectLost:
		{
			if( connectlostPopup != null )
				connectlostPopup.SetActive(needOn);
			break;
		}
		case PopupType.Quit:
		{
			if( quitPopup != null )
				quitPopup.SetActive(needOn);
			break;
		}
		case PopupType.Update:
		{
			if( updatePopup != null )
				updatePopup.SetActive(needOn);
			break;
		}
		case PopupType.AskForTokens_Scrollable:
		{
			if( askForTokensPopup_Scrollable != null )
				askForTokensPopup_Scrollable.SetActive(needOn);
			break;
		}
		case PopupType.RateMe:
		{
			if( rateMePopup != null )
				rateMePopup.SetActive(needOn);
			break;
		}
		case PopupType.DailyBonus:
		{
			if( dailyBonusPopup != null )
				dailyBonusPopup.SetActive(needOn);
			break;
		}
		case PopupType.BuggleFriends:
		{
			if( buggleFriendsPopup != null )
				buggleFriendsPopup.SetActive(needOn);
			break;
		}
		case PopupType.FailedLowPoint:
		{
			if( failedLowPointPopup != null )
				failedLowPointPopup.SetActive(needOn);
			break;
		}
		case PopupType.StarterPack:
		{
			if( starterPackPopup != null )
				starterPackPopup.SetActive(needOn);
			break;
		}
		case PopupType.CrossPromotion:
		{
			if( crossPromotionPopup != null )
				crossPromotionPopup.SetActive(needOn);
			break;
		}

		case PopupType.StuckHoneyDipper:
		{
			if( stuckHoneyDipperPopup != null )
				stuckHoneyDipperPopup.SetActive(needOn);
			break;
		}
		case PopupType.StuckLongGuideLine:
		{
			if( stuckLongGuideLinePopup != null )
				stuckLongGuideLinePopup.SetActive(needOn);
			break;
		}
		case PopupType.StuckRainbow:
		{
			if( stuckRainbowPopup != null )
				stuckRainbowPopup.SetActive(needOn);
			break;
		}
		case PopupType.StuckSwatter:
		{
			if( stuckSwatterPopup != null )
				stuckSwatterPopup.SetActive(needOn);
			break;
		}
		case PopupType.StuckFireball:
		{
			if( stuckFireballPopup != null )
				stuckFireballPopup.SetActive(needOn);
			break;
		}
		case PopupType.NewItemFireball:
		{
			if( newItemFireballPopup != null )
				newItemFireballPopup.SetActive(needOn);
			break;
		}
		case PopupType.LifeAds:
		{
			if( lifeAdsPopup != null )
				lifeAdsPopup.SetActive(needOn);
			break;
		}
		case PopupType.NoticeWindow:
		{
			if( noticePopup != null )
				noticePopup.SetActive(needOn);
			break;
		}
		case PopupType.AD_BonusItem:
		{
			if( bonusItemPopup != null ) { bonusItemPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_BonusItemResult:
		{
			if( bonusItemResultPopup != null ) { bonusItemResultPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_PrettyPlease:
		{
			if( prettyPleasePopup != null ) { prettyPleasePopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_SurpriseFreeGift:
		{
			if( surpriseFreeGiftPopup != null ) { surpriseFreeGiftPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_SurpriseFreeGiftResult:
		{
			if( surpriseFreeGiftResultPopup != null ) { surpriseFreeGiftResultPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_WaitDontLeave:
		{
			if( waitDontLeavePopup != null ) { waitDontLeavePopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_WaitDontLeaveResult:
		{
			if( waitDontLeaveResultPopup != null ) { waitDontLeaveResultPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_DontWorryLinePopup:
		{
			if( dontWorryLinePopup != null ) { dontWorryLinePopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_DontWorryLineResultPopup:
		{
			if( dontWorryLineResultPopup != null ) { dontWorryLineResultPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_DontWorryRainbowPopup:
		{
			if( dontWorryRainbowPopup != null ) { dontWorryRainbowPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_DontWorryRainbowResultPopup:
		{
			if( dontWorryRainbowResultPopup != null ) { dontWorryRainbowResultPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_WelcomeBack:
		{
			if( welcomeBackPopup != null ) { welcomeBackPopup.SetActive(needOn); }
			break;
		}
		case PopupType.AD_RetrySpinPopup:
		{
			if( retrySpinPopup != null ) { retrySpinPopup.SetActive(needOn); }
			break;
		}
		case PopupType.DefaultEvent:
		{
			if( defaultEventPopup != null )  { defaultEventPopup.SetActive(needOn); }
			break;
		}
        case PopupType.TokenExchangePopup: {
                if ( tokenExchangePopup != null ) {
                    tokenExchangePopup.SetActive(needOn); 
                    }
                break;
            }
		// Applies the individual cases to every popup. When turning on, the life store calls
		// SetLifePrice instead of choosing between the ad and basic layouts. Congratulations and
		// Failed get no extra setup here.
		case PopupType.All:
		{
			if( lifeStorePopup != null )
			{
				lifeStorePopup.SetActive(needOn);
				
				if ( needOn )
				{
					lifeStorePopup.GetComponent<Popup_Life_Store>().SetLifePrice();
					
					if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
					{
						Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
					}
					else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
					{
						Vector3 pos = Core.sceneManager.gamePlay.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.gamePlay.topBar.transform.localPosition = pos;
					}
				}
				else
				{
					if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
					{
						Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
						pos.z = 0f;
						Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
					}
					else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
					{
						Vector3 pos = Core.sceneManager.gamePlay.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.gamePlay.topBar.transform.localPosition = pos;
					}
				}
			}
			
			if( invitePopup != null )
				invitePopup.SetActive(needOn);
			
			if( invitePopup_Scrollable != null )
				invitePopup_Scrollable.SetActive(needOn);
			
			if( honeyStorePopup != null )
			{
				honeyStorePopup.SetActive(needOn);
				if(needOn == true)
				{
					honeyStorePopup.GetComponent<Popup_Honey_Store>().Force_Start();
					if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
					{
						Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
					}
					else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
					{
						Vector3 pos = Core.sceneManager.gamePlay.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.gamePlay.topBar.transform.localPosition = pos;
					}
				}
				else
				{
					if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
					{
						Vector3 pos = Core.sceneManager.worldMap.topBar.transform.localPosition;
						pos.z = 0f;
						Core.sceneManager.worldMap.topBar.transform.localPosition = pos;
					}
					else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
					{
						Vector3 pos = Core.sceneManager.gamePlay.topBar.transform.localPosition;
						pos.z = -120f;
						Core.sceneManager.gamePlay.topBar.transform.localPosition = pos;
					}
				}
			}
			
			if( levelStartPopup != null )
				levelStartPopup.SetActive(needOn);
			
			if( askForLivesPopup != null )
				askForLivesPopup.SetActive(needOn);
			
			if( askForLivesPopup_Scrollable != null )
				askForLivesPopup_Scrollable.SetActive(needOn);
			
			if( unlockPopup != null )
				unlockPopup.SetActive(needOn);
			
			if( congratulationsPopup != null )
				congratulationsPopup.SetActive(needOn);
			
			if( messageCenterPopup != null )
				messageCenterPopup.SetActive(needOn);
			
			if( messageCenterPopup_Scrollable != null )
				messageCenterPopup_Scrollable.SetActive(needOn);
			
			if( completedPopup != null )
				completedPopup.SetActive(needOn);
			
			if( failedPopup != null )
				failedPopup.SetActive(needOn);
			
			if( rankboxPopup_Scrollable != null )
				rankboxPopup_Scrollable.SetActive(needOn);
			
			if( rankboxPopup_Scrollable_Vertical != null )
				rankboxPopup_Scrollable_Vertical.SetActive(needOn);
			
			if( commingsoonAndrewPopup != null )
				commingsoonAndrewPopup.SetActive(needOn);
			
			if( connectlostPopup != null )
				connectlostPopup.SetActive(needOn);
			
			if( quitPopup != null )
				quitPopup.SetActive(needOn);
			
			if( updatePopup != null )
				updatePopup.SetActive(needOn);
			
			if( askForTokensPopup_Scrollable != null )
				askForTokensPopup_Scrollable.SetActive(needOn);
			
			if( rateMePopup != null )
				rateMePopup.SetActive(needOn);
			
			if( dailyBonusPopup != null )
				dailyBonusPopup.SetActive(needOn);
			
			if( buggleFriendsPopup != null )
				buggleFriendsPopup.SetActive(needOn);
			
			if( failedLowPointPopup != null )
				failedLowPointPopup.SetActive(needOn);
			
			if( starterPackPopup != null )
				starterPackPopup.SetActive(needOn);

			if( crossPromotionPopup != null )
				crossPromotionPopup.SetActive(needOn);

			if( stuckHoneyDipperPopup != null )
				stuckHoneyDipperPopup.SetActive(needOn);
			if( stuckLongGuideLinePopup != null )
				stuckLongGuideLinePopup.SetActive(needOn);
			if( stuckRainbowPopup != null )
				stuckRainbowPopup.SetActive(needOn);
			if( stuckSwatterPopup != null )
				stuckSwatterPopup.SetActive(needOn);
			if( stuckFireballPopup != null )
				stuckFireballPopup.SetActive(needOn);
			if( newItemFireballPopup != null )
				newItemFireballPopup.SetActive(needOn);

			if( lifeAdsPopup != null ) { lifeAdsPopup.SetActive(needOn); }
			if( noticePopup != null ) { noticePopup.SetActive(needOn); }
			
			if( bonusItemPopup != null ) { bonusItemPopup.SetActive(needOn); }
			if( bonusItemResultPopup != null ) { bonusItemResultPopup.SetActive(needOn); }
			if( prettyPleasePopup != null ) { prettyPleasePopup.SetActive(needOn); }
			if( surpriseFreeGiftPopup != null ) { surpriseFreeGiftPopup.SetActive(needOn); }
			if( surpriseFreeGiftResultPopup != null ) { surpriseFreeGiftResultPopup.SetActive(needOn); }
			if( waitDontLeavePopup != null ) { waitDontLeavePopup.SetActive(needOn); }
			if( waitDontLeaveResultPopup != null ) { waitDontLeaveResultPopup.SetActive(needOn); }
			if( dontWorryLinePopup != null ) { dontWorryLinePopup.SetActive(needOn); }
			if( dontWorryLineResultPopup != null ) { dontWorryLineResultPopup.SetActive(needOn); }
			if( dontWorryRainbowPopup != null ) { dontWorryRainbowPopup.SetActive(needOn); }
			if( dontWorryRainbowResultPopup != null ) { dontWorryRainbowResultPopup.SetActive(needOn); }
			if( welcomeBackPopup != null ) { welcomeBackPopup.SetActive(needOn); }
			if( retrySpinPopup != null ) { retrySpinPopup.SetActive(needOn); }
			if( defaultEventPopup != null ) { defaultEventPopup.SetActive(needOn); }
            if( tokenExchangePopup != null ) { tokenExchangePopup.SetActive(needOn); }
			break;
		}
			
		default:
		{
			break;
		}
		}
		
		// The backdrop follows needOn for every type except CommingSoon, where it is forced off.
		// The coming-soon popup therefore always shows without a dimmed background.
		if( type != PopupType.CommingSoon)
		{
			imgPopupBlind.SetActive(needOn);
		}
		else
		{
			imgPopupBlind.SetActive(false);
		}
	}

	/// <summary>
	/// Fades the coming-soon sprite's colour to transparent white over half a second with HOTween.
	/// Hiding is deferred to the completion callback, and orientation is re-applied first.
	/// </summary>
	private void HidePopupForCommingSoon()
	{
		if( commingsoonAndrewPopup != null )
		{
			if(StaticSet.IS_LOG_GAMESTART)
				Debug.Log("HidePopupForCommingSoon");

			SetOrientation();
			HOTween.To(
				commingsoonAndrewPopup.GetComponent<tk2dSprite>(),
				.5f,
				new TweenParms().Prop("color", new Color(1, 1, 1, 0)).
				OnComplete( HidePopupForCommingSoon_Complete )
				);
		}
	}


	/// <summary>
	/// Completion of the fade: deactivates the popup through SetActiveLogic, which also keeps the
	/// backdrop off, and re-enables the 3D camera outside Title.
	/// </summary>
	private void HidePopupForCommingSoon_Complete()
	{
		SetActiveLogic(false, PopupType.CommingSoon);

		if( Core.sceneManager.currentSceneType != SceneManager.SceneType.Title )
		{
			uiCameraInCamera3D.enabled = true;
		}
	}

	/// <summary>
	/// The single pending close callback, paired with the popup type it belongs to. Until the first
	/// TurnOn it holds the enum default LifeStore with a null action.
	/// </summary>
	KeyValuePair<PopupType, Action> afterCloseWindowEvent;

	/// <summary>
	/// Maps the type to its popup field and plays the open animation. Types with no case, including
	/// All, Lobby and BuggleFriends_Test, animate and return messageCenterPopup instead.
	/// </summary>
	private MonoBehaviour ShowPopup(PopupType type)
	{
		if(StaticSet.IS_LOG_GAMESTART)
		{
			Debug.Log("ShowPopup");
		}

		GameObject popup;
		switch( type )
		{
		case PopupType.LifeStore:
			popup = lifeStorePopup;
			break;
		case PopupType.Invite:
			popup = invitePopup;
			break;
		case PopupType.Invite_Scrollable:
			popup = invitePopup_Scrollable;
			break;
		case PopupType.HoneyStore:
			popup = honeyStorePopup;
			break;
		case PopupType.LevelStart:
			popup = levelStartPopup;
			break;
		case PopupType.AskForLives:
			popup = askForLivesPopup;
			break;
		case PopupType.AskForLives_Scrollable:
			popup = askForLivesPopup_Scrollable;
			break;
		case PopupType.Unlock:
			popup = unlockPopup;
			break;
		case PopupType.Congratulations:
			popup = congratulationsPopup;
			break;
		case PopupType.MessageCenter:
			popup = messageCenterPopup;
			break;
		case PopupType.MessageCenter_Scrollable:
			popup = messageCenterPopup_Scrollable;
			break;
		case PopupType.Completed:
			popup = completedPopup;
			break;
		case PopupType.Failed:
			popup = failedPopup;
			break;
		case PopupType.Rankbox_Scrollable:
			popup = rankboxPopup_Scrollable;
			break;
		case PopupType.Rankbox_Scrollable_Vertical:
			popup = rankboxPopup_Scrollable_Vertical;
			break;
		case PopupType.CommingSoon:
			popup = commingsoonAndrewPopup;
			// The close fade leaves the sprite at alpha 0, so full opacity is restored before each
			// show.
			popup.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			break;
		case PopupType.ConnectLost:
			popup = connectlostPopup;
			break;
		case PopupType.Quit:
			popup = quitPopup;
			break;
		case PopupType.Update:
			popup = updatePopup;
			break;
		case PopupType.AskForTokens_Scrollable:
			popup = askForTokensPopup_Scrollable;
			break;
		case PopupType.RateMe:
			popup = rateMePopup;
			break;
		case PopupType.DailyBonus:
			popup = dailyBonusPopup;
			break;
		case PopupType.BuggleFriends:
			popup = buggleFriendsPopup;
			break;
		case PopupType.FailedLowPoint:
			popup = failedLowPointPopup;
			break;
		case PopupType.StarterPack:
			popup = starterPackPopup;
			break;
		case PopupType.CrossPromotion:
			popup = crossPromotionPopup;
			break;
		case PopupType.StuckHoneyDipper:
			popup = stuckHoneyDipperPopup;
			break;
		case PopupType.StuckLongGuideLine:
			popup = stuckLongGuideLinePopup;
			break;
		case PopupType.StuckRainbow:
			popup = stuckRainbowPopup;
			break;
		case PopupType.StuckSwatter:
			popup = stuckSwatterPopup;
			break;
		case PopupType.StuckFireball:
			popup = stuckFireballPopup;
			break;
		case PopupType.NewItemFireball:
			popup = newItemFireballPopup;
			break;
		case PopupType.LifeAds:
			popup = lifeAdsPopup;
			break;
		case PopupType.NoticeWindow:
			popup = noticePopup;
			break;
		case PopupType.AD_BonusItem:
			popup = bonusItemPopup;
			break;
		case PopupType.AD_BonusItemResult:
			popup = bonusItemResultPopup;
			break;
		case PopupType.AD_PrettyPlease:
			popup = prettyPleasePopup;
			break;
		case PopupType.AD_SurpriseFreeGift:
			popup = surpriseFreeGiftPopup;
			break;
		case PopupType.AD_SurpriseFreeGiftResult:
			popup = surpriseFreeGiftResultPopup;
			break;
		case PopupType.AD_WaitDontLeave:
			popup = waitDontLeavePopup;
			break;
		case PopupType.AD_WaitDontLeaveResult:
			popup = waitDontLeaveResultPopup;
			break;
		case PopupType.AD_DontWorryLinePopup:
			popup = dontWorryLinePopup;
			break;
		case PopupType.AD_DontWorryLineResultPopup:
			popup = dontWorryLineResultPopup;
			break;
		case PopupType.AD_DontWorryRainbowPopup:
			popup = dontWorryRainbowPopup;
			break;
		case PopupType.AD_DontWorryRainbowResultPopup:
			popup = dontWorryRainbowResultPopup;
			break;
		case PopupType.AD_WelcomeBack:
			popup = welcomeBackPopup;
			break;
		case PopupType.AD_RetrySpinPopup:
			popup = retrySpinPopup;
			break;
		case PopupType.DefaultEvent:
			popup = defaultEventPopup;
			break;
        case PopupType.TokenExchangePopup:
                popup = tokenExchangePopup;
                break;
		default:
			popup = messageCenterPopup;
			break;
		}
		
		if( popup != null )
		{
			// Orientation is applied before the scale animation starts.
			SetOrientation();

			// A one-pass bounce of four tweens. With popupRatio 1 the scale goes to 1.3×1.3 in
			// 0.05s, 1.2×1.0 in 0.1s, 1.0×1.1 in 0.15s and settles at 1.0×1.0 in 0.2s, 0.5s in
			// total, starting from whatever localScale the popup had.
			Sequence showPopupSequence = new Sequence (new SequenceParms().Loops(1));
			// The anchored rankbox gets an empty sequence, so it keeps its current scale.
			if (popup != rankboxPopup_Scrollable) {
				showPopupSequence.Append (HOTween.To (popup.transform, 0.05f, new TweenParms ().Prop ("localScale", new Vector3 (1.3f * popupRatio, 1.3f * popupRatio, 1f)).Ease (EaseType.EaseInOutQuad)));
				showPopupSequence.Append (HOTween.To (popup.transform, 0.1f, new TweenParms ().Prop ("localScale", new Vector3 (1.2f * popupRatio, 1f * popupRatio, 1f)).Ease (EaseType.EaseInOutQuad)));
				showPopupSequence.Append (HOTween.To (popup.transform, 0.15f, new TweenParms ().Prop ("localScale", new Vector3 (1f * popupRatio, 1.1f * popupRatio, 1f)).Ease (EaseType.EaseInOutQuad)));
				showPopupSequence.Append (HOTween.To (popup.transform, 0.2f, new TweenParms ().Prop ("localScale", new Vector3 (1f * popupRatio, 1f * popupRatio, 1f)).Ease (EaseType.EaseInOutQuad)));				
			}
			showPopupSequence.Play ();			
		}
		// Returns the first MonoBehaviour-derived component on the popup, which callers cast to
		// the concrete popup script.
		return popup != null ? popup.GetComponent<MonoBehaviour>() : null;
	}
	
	private void SetOrientation()
	{
		// Delegates to the orientation manager, so popup layout follows the current screen
		// orientation.
		orientationManager.SetOrientationForPopups();
	}



	
	// GameStart ////

	public void TurnOnGameStartPopup( int level )
	{
		// Shows the level-start popup with its rankbox, stars, token range and goal. It does this
		// only in the world-map state and returns silently in any other state.
		if(GameStartDatas.currentSceneState != SceneState.STATE_WORLD_MAP)
		{
			return;
		}
		
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		
		GameObject.Find("Btn_Option").GetComponent<Btn_Option>().HideOptionChildBtns();
		
		// The ranking-loading flag is raised before the rankbox opens.
		StaticSet.IS_RANKING_LOADING = true;

		// Closes everything first so only level start and rankbox remain. If the previously
		// current type matches the stored key, this close may run that callback or open the next
		// event popup before LevelStart opens.
		Core.popupManager.TurnOffAll();
		Core.popupManager.TurnOn(PopupType.LevelStart, null);
		// Opened last, so currentPopupType and the stored callback key both end as
		// Rankbox_Scrollable.
		Core.popupManager.TurnOn(PopupType.Rankbox_Scrollable, null);
		
		tk2dTextMesh text =  Core.popupManager.levelStartPopup.transform.FindChild("Popup_Title").GetComponent<tk2dTextMesh>();
		// For example, level 12 gives "Level 12".
		text.text = "Level "+level;

		// The star renderers are public, so an inspector value is kept. Otherwise they are found
		// once by child path and cached for later calls.
		if ( star_1_MeshRenderer == null )
		{
			star_1_MeshRenderer = 
				Core.popupManager.levelStartPopup.transform
				
					.FindChild("Popup_Star_1")
					.FindChild("Img_Star")
					.GetComponent<MeshRenderer>();
		}
		
		if ( star_2_MeshRenderer == null )
		{
			star_2_MeshRenderer = 
				Core.popupManager.levelStartPopup.transform
				
					.FindChild("Popup_Star_2")
					.FindChild("Img_Star")
					.GetComponent<MeshRenderer>();
		}
		
		if ( star_3_MeshRenderer == null )
		{
			star_3_MeshRenderer = 
				Core.popupManager.levelStartPopup.transform
				
					.FindChild("Popup_Star_3")
					.FindChild("Img_Star")
					.GetComponent<MeshRenderer>();
		}
		
		// All three stars are hidden first, so a previous level's rating does not carry over.
		star_1_MeshRenderer.enabled = false;
		star_2_MeshRenderer.enabled = false;
		star_3_MeshRenderer.enabled = false;
		
		int star_point = 0;
		USER_GAME udata = LocalDataManager.Load_USER_GAME();
		if(udata != null)
		{
			if(udata.USER_GAME_Dic.ContainsKey(level.ToString())==true)
			{
				// The star count comes from the saved entry keyed by the level as text. A level
				// with no entry keeps 0. int.Parse throws if the stored text is not a number.
				star_point = int.Parse (udata.USER_GAME_Dic[level.ToString()].star_point);
			}
		}
		
		// For example, 2 lights the first two stars. Values outside 0 to 3 leave all three hidden.
		switch(star_point)
		{
		case 0:
			break;
		case 1:
			star_1_MeshRenderer.enabled = true;
			break;
		case 2:
			star_1_MeshRenderer.enabled = true;
			star_2_MeshRenderer.enabled = true;
			break;
		case 3:
			star_1_MeshRenderer.enabled = true;
			star_2_MeshRenderer.enabled = true;
			star_3_MeshRenderer.enabled = true;
			break;
		}
		
		GameObject goals1 = Core.popupManager.levelStartPopup.transform.FindChild ("Goal_Img_01").gameObject;
		GameObject goals2 = Core.popupManager.levelStartPopup.transform.FindChild ("Goal_Img_02").gameObject;
		GameObject goals3 = Core.popupManager.levelStartPopup.transform.FindChild ("Goal_Img_03").gameObject;
		GameObject goals4 = Core.popupManager.levelStartPopup.transform.FindChild ("Goal_Img_04").gameObject;
		GameObject goals5 = Core.popupManager.levelStartPopup.transform.FindChild ("Goal_Img_05").gameObject;
		
		// All five goal images are hidden. At most one is shown again below, and none when the
		// level is missing from the spec.
		goals1.gameObject.SetActive(false);
		goals2.gameObject.SetActive(false);
		goals3.gameObject.SetActive(false);
		goals4.gameObject.SetActive(false);
		goals5.gameObject.SetActive(false);

		if ( textToken == null )
		{
			// Cached after the first lookup, like the star renderers.
			textToken = Core.popupManager.levelStartPopup.transform.FindChild("Token").FindChild("Text_Token").GetComponent<tk2dTextMesh>();
		}
		
		// 스타 획득 조건
		SPEC_GAME_MAP_M sgame1 = LocalDataManager.Load_SPEC_GAME_MAP_M();
		string tokenStarReward1 = string.Empty;
		string tokenStarReward3 = string.Empty;
		if(sgame1.SPEC_GAME_MAP_M_Dic.ContainsKey(level))
		{
			tokenStarReward1 = sgame1.SPEC_GAME_MAP_M_Dic[level].star_reward_1;
			tokenStarReward3 = sgame1.SPEC_GAME_MAP_M_Dic[level].star_reward_3;
		}
		
		// For example, rewards "10" and "30" give "10 ~ 30". A level missing from the spec shows "
		// ~ ".
		string token = tokenStarReward1 + " ~ " + tokenStarReward3;
		textToken.text = token;

		SPEC_GAME_MAP_M sgame = LocalDataManager.Load_SPEC_GAME_MAP_M();
		
		// The spec is loaded again, this time null-checked, before the goal is chosen.
		if(sgame != null && sgame.SPEC_GAME_MAP_M_Dic.ContainsKey(level))
		{
			if(StaticSet.IS_LOG_GAMESTART)
			{
				Debug.Log("sgame.SPEC_GAME_MAP_M_Dic[level ].controller : " + sgame.SPEC_GAME_MAP_M_Dic[level].controller);
			}

			// 성공조건  : point, collect(beehive), drop bubble, drop bonycomb, hit honeychip 에 따라
			string m_pot_count = sgame.SPEC_GAME_MAP_M_Dic[level].pot_count;
			// pot_count is comma-separated, and only the second field is used. For example, "3,25"
			// gives potCounts[1] = "25".
			string[] potCounts = m_pot_count.Split (',');
			string successConditionStr = string.Empty;
			string successCondition = sgame.SPEC_GAME_MAP_M_Dic[level].controller;
			// The controller string picks the goal image and text: "1" bees, "2" beehives, "3"
			// pot, "4" honeycombs, "5" honeychips. Any other value falls back to the honeycomb
			// goal.
			switch(successCondition)
			{
			case "1":
			{
				goals1.gameObject.SetActive(true);
				// For example, pot_count "3,25" gives "Knockdown 25 Bees". A value with no comma,
				// such as "3", gives "Knockdown 10 Bees".
				if (potCounts.Length > 1 && potCounts [1] != null)
					successConditionStr = "Knockdown " + potCounts [1] + " Bees";
				else
					successConditionStr = "Knockdown 10 Bees";
				goals1.transform.FindChild("Goal_").FindChild("Img_Inbox").FindChild("Text_").GetComponent<tk2dTextMesh>().text = successConditionStr;
				break;
			}
			case "2":
			{
				// For example, "3,25" gives "Collect 25 Beehives". Without a second field the text
				// omits the count.
				if (potCounts.Length > 1 && potCounts [1] != null)
					successConditionStr = "Collect " + potCounts [1] + " Beehives";
				else
					successConditionStr = "Collect Beehives";
				goals2.gameObject.SetActive(true);
				goals2.transform.FindChild("Goal_").FindChild("Img_Inbox").FindChild("Text_").GetComponent<tk2dTextMesh>().text = successConditionStr;
				break;
			}
			case "3":
			{
				successConditionStr = "Drop Bubbles into the pot";
				goals3.gameObject.SetActive(true);
				goals3.transform.FindChild("Goal_").FindChild("Img_Inbox").FindChild("Text_").GetComponent<tk2dTextMesh>().text = successConditionStr;
				break;
			}
			case "4":
			{
				successConditionStr = "Drop the honeycombs";
				goals4.gameObject.SetActive(true);
				goals4.transform.FindChild("Goal_").FindChild("Img_Inbox").FindChild("Text_").GetComponent<tk2dTextMesh>().text = successConditionStr;
				break;
			}
			case "5":
			{
				successConditionStr = "Hit the honeychips";
				goals5.gameObject.SetActive(true);
				goals5.transform.FindChild("Goal_").FindChild("Img_Inbox").FindChild("Text_").GetComponent<tk2dTextMesh>().text = successConditionStr;
				break;
			}
			default:
			{
				// For example, a controller of "0" shows the same honeycomb goal as "4".
				successConditionStr = "Drop the honeycombs";
				goals4.gameObject.SetActive(true);
				goals4.transform.FindChild("Goal_").FindChild("Img_Inbox").FindChild("Text_").GetComponent<tk2dTextMesh>().text = successConditionStr;
				break;
			}
			}
		}
		
		// Records the chosen level so the later play start knows which level to load.
		GameStartDatas.readyToPlayLevel = level;
		
		// Orientation is applied again after all texts and images are set.
		Core.orientationManager.SetOrientationForPopups();
	}
	
	
	
	/// <summary>
	/// Cached star renderers for the level-start popup, filled lazily by TurnOnGameStartPopup when
	/// not set in the inspector.
	/// </summary>
	public MeshRenderer star_1_MeshRenderer;
	public MeshRenderer star_2_MeshRenderer;
	public MeshRenderer star_3_MeshRenderer;
	/// <summary>
	/// Token-range text on the level-start popup, found lazily on first use.
	/// </summary>
	public tk2dTextMesh textToken;


	public bool isCommingsoonActive = false;

	/// <summary>
	/// Overrides beforePopupType directly. Both TurnOff overloads replace it with currentPopupType
	/// on entry, so the forced value is seen only by readers before the next close.
	/// </summary>
	public void SetBeforePopupTypeByForce( PopupType type )
	{
		beforePopupType = type;
	}
}
