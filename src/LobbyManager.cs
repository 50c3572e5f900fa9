/*
 * Drives the lobby's episode map. Each enable loads the map for the player's last played or
 * current episode, scrolls to the matching level ball, then runs an ordered chain of automatic
 * popups, tutorials and icon updates. Update re-checks icon visibility every frame, but only after
 * setup has set isInit. Maps come from Resources for the early episodes and the extra stage and
 * from asset bundles otherwise. Each load rebuilds the level-ball list, the friend frames and the
 * player marker that the other methods index into. Static flags set elsewhere act as one-shot
 * requests that this code reads and then clears.
 */
using DG.Tweening;
using FacebookPopup;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyManager : MonoSingleton<LobbyManager>
{
    /// <summary>
    /// Added to a level ball's local position to place the player's profile frame 43 units above
    /// the ball. It is used both for the immediate placement in SetPlayerProfilePosition and for
    /// the tween target when the profile moves after a stage clear.
    /// </summary>
    private readonly Vector3 ProfileImageLocalOffset = new Vector3(0, 43, 0);

    public static readonly string RATING_RETRY_COUNT = "RATING_RETRY_COUNT";
    /// <summary>
    /// Read by CheckRatingPopupConditionAfterStageClear as a stored timestamp, with a default of 0.
    /// It is subtracted from the current timestamp to get the gap that is compared against the
    /// server's minimum.
    /// </summary>
    public static readonly string LAST_RATING_TICK = "LAST_RATING_TICK";

    public static readonly int BASE_EPISODE_RES_DATA    = 3;    // 리소스에 있는 에피소드는 3개까지이고  나머지는 번들로 서버에 있음.
    /// <summary>
    /// Number of level slots per episode. Global level numbers map to an episode and a zero-based
    /// ball index through it. For example, level 50 gives episode (50-1)/45+1 = 2 and ball index
    /// (50-1)%45 = 4, and level 46 gives episode 2 and index 0.
    /// </summary>
    public static readonly int LEVEL_COUNT_BY_EPISODE   = 45;
    /// <summary>
    /// Episode number used as a marker for the extra-stage map. It is always loaded from Resources,
    /// gets a narrower scroll width of 1520 and a map shifted by 760, and ReadLevelBallJsonFile
    /// does not filter its balls for locked levels.
    /// </summary>
    public static readonly int EXTRA_STAGE_EPISODE      = 10010;
    /// <summary>
    /// Upper bound of the bundle numbering in LoadEpisodeMap. Every episode above
    /// BASE_EPISODE_RES_DATA is folded onto bundles ep_4 to ep_31 by episode % 28 + 4.
    /// </summary>
    public static readonly int MAX_EPISODE_BUNDLE       = 31;

    /// <summary>
    /// The two "coming soon" clouds toggled by LoadComingSoonCloud. Both index 0 and index 1 are
    /// read, so both entries must be assigned in the inspector.
    /// </summary>
    public GameObject[] ComingSoonCloud = new GameObject[2];

    public static bool          isVideoHelpOpened;

	public static GameObject	PrefabLevelBall;

	public static bool			onAskLoginPopup;
    public static bool			onAskLoginResultPopup;
    public static bool			onAskStarterPackPopup;
    /// <summary>
    /// Request for the stage-clear animation, set by other code before the lobby enables.
    /// RefreshLobbyPlayerState reads it during the map load to park the profile one ball back.
    /// OnEnableCoroutine then starts processStageClearEffect and clears the flag.
    /// </summary>
    public static bool			WaitStageClearLobbyEffect;
    public GameObject           ButtonComingSoon;
    public static bool          CanIOpenPopupInvite;
    public static bool          CanRewardHardLevel;

    private bool                canShowUpdateBanner         = false;
    private bool                isDailyRewardPopupAutoOpen  = true;
    /// <summary>
    /// True until a run of OnEnableCoroutine reaches its end. It gates the first-load popup chain,
    /// the UX-test icon ordering and the automatic game-start popup. A run that exits early through
    /// yield break leaves it true, so the first-load popups are attempted again on the next enable.
    /// </summary>
    private bool                isFirstLoad                 = true;
    private ScreenOrientation   currentScreenOrientation;
    /// <summary>
    /// Set by LoadEpisodeMap when the player cancels the download UI, and reset at the start of
    /// every load. While it is set, the bundle is not loaded and the load falls back to the default
    /// episode map.
    /// </summary>
    private bool                IsCancelEpisodeDownloadBundle = false;

    /// <summary>
    /// The episode whose map is currently instantiated. LoadEpisodeMap sets it to the requested
    /// number even when it fell back to the default map. SetPlayerProfilePosition compares it with
    /// the player's current episode to decide whether the profile marker shows.
    /// </summary>
    [HideInInspector]
    public int                  CurrentEpisodeMapNo         = 1;
    public bool                 IsDoingStoryTelling         = false;
	/// <summary>
	/// Keeps Update idle until OnEnableCoroutine has loaded and positioned the map, so icon logic
	/// never runs against a half-built lobby. It is cleared again at the start of each enable.
	/// </summary>
	private bool isInit;
	public bool                 IsLoadingEpisode;
    /// <summary>
    /// True while processStageClearEffect moves the profile toward the next ball. OnEnable and
    /// OnDisable reset it, so an interrupted animation cannot leave it set for the next visit.
    /// </summary>
    public bool					IsNextStageMovingEvent;
	private bool				isOpenAllLevel;
    public Camera               LobbyCamera;
    public UILobbyRightSubMenu  lobbyRightSubMenu;
    public RectTransform        mapScrollContent;
    [HideInInspector]
    public GameObject           ObjEpisodeMap;

    [Space(10)]
    public UIOptionButton       ObjOptionButton;
    public bool                 onAskLifePopup;
    public Transform            PositionMap;
    public Transform            PositionProfileParent;
    public GameObject           PrefabCurrentBossHardLevelEffect;
    public GameObject           PrefabCurrentBossLevelEffect;
    public GameObject           PrefabCurrentHardLevelEffect;
    public GameObject           PrefabCurrentLevelEffect;
    public GameObject			PrefabClearLevelEffect;
    public GameObject			PrefabEffectGetStar;
	public GameObject			PrefabEffectGetStarCandy;

	public GameObject			PrefabLevelBallButtonNormal;
    public GameObject			PrefabLevelBallButtonBonus;
    private GameObject          ObjPlayerProfile;

    [Space(10)]
    [Header("Levelball Effect")]
    public GameObject           PrefabLevelBallEffectBoss;
    public GameObject           PrefabProfileFrameUser;
    public GameObject           PrefabProfileFrameFriend;
    public GameObject           PrefabUIDownloadEpisode;
    public Sprite[]             SpriteLevelBallModeType;
    /// <summary>
    /// Single highlight object for the current level ball. SetPlayerProfilePosition creates it on
    /// first need and afterwards only re-parents, moves, shows or hides it. processStageClearEffect
    /// hides it during the clear animation.
    /// </summary>
    private GameObject          ObjCurrentLevelEffect;
    /// <summary>
    /// Friend profile frames created for the loaded map. LoadEpisodeMap destroys all of them before
    /// it builds a new map, so no frame outlives the balls it was placed next to.
    /// </summary>
    private readonly List<GameObject> listFriendProfileFrames   = new List<GameObject>();
    
    /// <summary>
    /// Normal (non-bonus) level balls of the loaded map, in child order. A ball's list index equals
    /// its position in the episode, (gid-1)%45, only while no ball was skipped as locked. That is
    /// why most lookups check the index against Count first.
    /// </summary>
    private readonly List<UILevelBallButton> listLevelBallButton= new List<UILevelBallButton>();

	/// <summary>
	/// Name of the one episode bundle currently loaded, or empty when the map came from Resources.
	/// LoadEpisodeMap unloads it before switching to Resources, to the default map or to a
	/// different bundle.
	/// </summary>
	private string				loadedEpisodeBundleNames = string.Empty;

    public Text                 TextMessageAlarmCount;       

    /// <summary>
    /// One-shot request. When it is set before the lobby enables, OnEnableCoroutine clears it and
    /// opens the daily-bonus-level see-you-again popup.
    /// </summary>
    [NonSerialized]
    public bool                 ShowDailyBonusLevelSeeYouAgainPopup = false;

    /// <summary>
    /// Set elsewhere to ask for a spec table refresh. OnEnableCoroutine performs the refresh only
    /// when the lobby is the current scene, no stage-clear effect is pending and no popup is open.
    /// Otherwise the flag stays set for a later enable, and push popups are processed instead.
    /// </summary>
    [HideInInspector]
    public static bool WaitingLocalSpecTable;

    /// <summary>
    /// Lobby icons, indexed by casting a LobbyIconType to int; every icon access in this class
    /// relies on that ordering. SetIconLocation and GetLobbyIconLocation look up the server icon
    /// table with key index + 1.
    /// </summary>
    public GameObject[] listLobbyIcons = new GameObject[16];

    public Transform SideIconLocation;
    public Transform BottomIconLocation;

    /// <summary>
    /// One-shot request that is consumed only inside the first-load popup chain, where it opens the
    /// quest list and clears itself. If it is set after the first load, it waits until isFirstLoad
    /// is true again.
    /// </summary>
    public bool ShowQuestPopup = false;

    public bool CanISendLobbyUXAppEvent;

    /// <summary>
    /// Priority-ordered candidate icons for the lobby icon UX test. AddUXTestIconsOnPriority fills
    /// it on first load, RemoveUXTestIcon shortens it, and LobbyIconUXTest animates the first
    /// candidate that is currently active.
    /// </summary>
    private List<LobbyIcon> listUXTestTargetIcons = new List<LobbyIcon>();

    public GameObject AmazonChallengeIcon;

    /// <summary>
    /// Fallback pool for LobbyIconUXTest when no candidate in listUXTestTargetIcons is active. A
    /// random entry whose icon is active gets the notice animation.
    /// </summary>
    public LobbyIconType[] RandomListWhenNoTarget = new LobbyIconType[]
    {
        LobbyIconType.CohortSale,
        LobbyIconType.OnecoinChallenge,
        LobbyIconType.Quest,
        LobbyIconType.League,
        LobbyIconType.SweetGarden,
        LobbyIconType.StepSpin,
        LobbyIconType.DailyBonusLevel,
    };

    //-------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();
    }

    //--------------------------------------------------------------------------
    private void Start()
    {
        // Start runs once for the component's lifetime. It sets the step spin icon image, stores
        // the first installed app version only if none is stored yet (the rating check compares
        // against it), subscribes to orientation changes and seeds the orientation from the screen
        // aspect. For example, 1920x1080 gives Landscape.
        SetStepSpinImage();

        if (PlayerPrefs.HasKey("FirstInstalledVersion") == false)
        {
            PlayerPrefs.SetString("FirstInstalledVersion", GlobalSetting.ConfigData.AppVersion);
        }

        MonoSingleton<UIManager>.Instance.eventOrientation += OrientationChange;
        currentScreenOrientation = Screen.width > Screen.height ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;
        OrientationChange( currentScreenOrientation );
    }

    /// <summary>
    /// Only stores the orientation. MapScrolling reads it to choose between the portrait clamp
    /// (1241) and the landscape clamp (925).
    /// </summary>
    private void OrientationChange( ScreenOrientation orientation )
    {
        currentScreenOrientation = orientation;
    }

    /// <summary>
    /// Static one-shot request read on lobby entry. When it is set and the no-life popup does not
    /// take precedence, OnEnableCoroutine clears it and may open the video help popup or the video
    /// package popup.
    /// </summary>
    public static bool afterFailed = false;
    
    //-------------------------------------------------------------------------
    private void OnDisable()
    {
        // Destroys the episode map immediately and drops the reference, so the next enable's
        // LoadEpisodeMap always builds a fresh map. The story-telling and stage-moving flags are
        // reset so they do not carry over into the next visit.
        if(ObjEpisodeMap != null)
        {
            DestroyImmediate(ObjEpisodeMap);
        }
        ObjEpisodeMap = null;

        IsNextStageMovingEvent = IsDoingStoryTelling = false;
    }
    
    //--------------------------------------------------------------------------
    private void OnEnable()
    {
        // Stops any earlier setup or effect coroutine before starting a fresh setup, so two
        // OnEnableCoroutine runs never overlap after a quick disable and re-enable. The flags are
        // also reset here, because OnDisable may not have run first.
        IsNextStageMovingEvent = IsDoingStoryTelling = false;
        StopAllCoroutines();
        StartCoroutine( OnEnableCoroutine() ); 
    }
    
	//--------------------------------------------------------------------------	
	private void OnDestroy ()
    {
        // Removes the orientation handler added in Start from the UI manager's event.
        MonoSingleton<UIManager>.Instance.eventOrientation -= OrientationChange;
    }

    //--------------------------------------------------------------------------
    private void CheckViralCondition()
    {
        // Changes the viral message flag only when the player is logged in to Facebook; when
        // logged out, the flag keeps its previous value. When logged in, the message shows only if
        // viralCount is below the server maximum and the remaining wait time is 0 or less.
        if(MonoSingleton<FacebookManager>.Instance.IsLogin == true)
        {
            if(MonoSingleton<PlayerDataManager>.Instance.viralCount < MonoSingleton<ServerDataTable>.Instance.maxViralCount)
            {
                int remainTime = MonoSingleton<PlayerDataManager>.Instance.GetViralConditionRemainTimeSec();
            
                if(remainTime > 0)
                {
                    UILobbyPanelMessage.showMessageViral = false;
                }
                else
                {
                    UILobbyPanelMessage.showMessageViral = true;
                }
            }
            else
            {
                UILobbyPanelMessage.showMessageViral = false;
            }
        }
    }  

	//-------------------------------------------------------------------------	
	private void RefreshRanValForGuestBonus()
	{
		// Range(0, 100) returns 0 to 99, so guestBonusChance works as a percentage. With a chance
		// of 30, rolls 0..29 set the flag to 1 (30 of 100 outcomes). A chance of 0 never sets it,
		// and a chance of 100 or more always does.
		int randomValue = UnityEngine.Random.Range (0, 100);

		if (randomValue >= 0 && randomValue < MonoSingleton<ServerDataTable>.Instance.guestBonusChance) {
			ViewRankingList.ranValForGuestBonus = 1;
		} else {
			ViewRankingList.ranValForGuestBonus = 0;
		}
	}

    //--------------------------------------------------------------------------
    private IEnumerator OnEnableCoroutine()
	{
        // Setup has three phases: reset per-visit state and lobby icons, load and scroll the
        // episode map, then open automatic popups and tutorials. isInit goes false first, so
        // Update leaves the icons alone until the map exists.
        MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();
        
		RefreshRanValForGuestBonus ();

		isInit = false;

        CheckViralCondition();      

        CanISendLobbyUXAppEvent = true;

        PopupStepSpinReward.isAfterSpinAd = false;

        // Icons are laid out before any ShowLobbyIcon call in this run, so the server table's
        // parent and order apply from the first visible frame.
        SetIconLocation();
        
        RefreshCrossPromotionIcon();

        // The daily bonus icon shows once the current level reaches the server's start level and
        // the daily bonus level has not been played on the current day. The first-load chain later
        // uses the same test to auto-open its start popup.
        if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.DailyBonusLevelStartLevel &&
            AppEventCommonParameters.IsDifferentDay(MonoSingleton<PlayerDataManager>.Instance.GetLastPlayedDailyBonusLevelDate()))
        {
            ShowLobbyIcon(LobbyIconType.DailyBonusLevel, true);
        }
        else
        {
            ShowLobbyIcon(LobbyIconType.DailyBonusLevel, false);
        }

        ShowLobbyIcon(LobbyIconType.SweetGarden, SceneGretelsTree.IsEnableContents());

        // A lastPlayedLevel of -1 means no level was played before this entry. Otherwise, the map
        // opens near the level the player was on.
        if (MonoSingleton<PlayerDataManager>.Instance.lastPlayedLevel != -1 )
        {
			bool needRatingCheck = false;
			bool needFacebookLoginCheck = false;

			int lastPlayedEpisodeNum;
			int lastPlayLevelBallIndex;
            // Extra-stage play opens the extra map at extraStageLevel. Otherwise the map follows
            // the last played level, unless the current level is the first of an episode. For
            // example, with current level 46 (46%45 == 1), episode (46-1)/45+1 = 2 at ball index 0
            // is shown. Both normal paths are capped at ServerDataTable.LockedEpisodeNum.
            if (MonoSingleton<PlayerDataManager>.Instance.playingExtraStage == true)
            {
                lastPlayedEpisodeNum    = EXTRA_STAGE_EPISODE;
                lastPlayLevelBallIndex  = MonoSingleton<PlayerDataManager>.Instance.extraStageLevel;
            }
            else if( (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo % LEVEL_COUNT_BY_EPISODE) != 1 )
            {
                lastPlayedEpisodeNum = Mathf.Min( (MonoSingleton<PlayerDataManager>.Instance.lastPlayedLevel-1) / LEVEL_COUNT_BY_EPISODE + 1, ServerDataTable.LockedEpisodeNum);
                lastPlayLevelBallIndex = (MonoSingleton<PlayerDataManager>.Instance.lastPlayedLevel-1) % LEVEL_COUNT_BY_EPISODE;
            }
            else
            {
                lastPlayedEpisodeNum = Mathf.Min((MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo - 1) / LEVEL_COUNT_BY_EPISODE + 1, ServerDataTable.LockedEpisodeNum);
                lastPlayLevelBallIndex = (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo - 1) % LEVEL_COUNT_BY_EPISODE;

				needRatingCheck = true;
				needFacebookLoginCheck = true;
            }

            // Waits for the whole map load, including a possible bundle download, so
            // listLevelBallButton is rebuilt before it is indexed below.
            yield return StartCoroutine( LoadEpisodeMap(lastPlayedEpisodeNum) );

            // Forces a canvas update so the ball positions read next reflect the new map's layout.
            Canvas.ForceUpdateCanvases();
            // The content width matches the map: 1520 for the extra stage and 2990 for regular
            // episodes. It must be set before the scroll position below so the scroll rect uses
            // the right bounds.
            if (lastPlayedEpisodeNum == EXTRA_STAGE_EPISODE)
            {
                mapScrollContent.sizeDelta = new Vector2(1520, mapScrollContent.sizeDelta.y);
            }
            else
            {
                mapScrollContent.sizeDelta = new Vector2(2990, mapScrollContent.sizeDelta.y);
            }
            // Scrolls so the chosen ball sits at the content origin. A ball at local x 800 gives
            // an anchored x of -800.
            Vector2 contentPosition = mapScrollContent.anchoredPosition;
            contentPosition.x =  listLevelBallButton[lastPlayLevelBallIndex].transform.localPosition.x * -1f;
            mapScrollContent.anchoredPosition = contentPosition;

			if(needFacebookLoginCheck)
			{
                // The login prompt is considered only on the new-episode path. It needs the player
                // logged out of Facebook, a pending onAskLoginPopup request and no existing
                // Facebook account. The request flag is cleared so the prompt appears once.
                if ( MonoSingleton<FacebookManager>.Instance.IsLogin == false && onAskLoginPopup && AppEventManager.m_TempBox.isExistFacebookAcount == 0)
                {
                    onAskLoginPopup = false;
                    PopupFacebookLogin popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInductFacebookLogin) as PopupFacebookLogin;
                    popup.SetPopup(false, AppEventManager.FacebookLoginFromWhere.Auto_Popup__x__Cleared_Level_);
                } 
			}
        }
        else
        {
            // Without a last played level, the map opens on the current episode at the current
            // ball. It is placed one ball back when the current level is locked, matching where
            // SetPlayerProfilePosition puts the profile.
            int currentLevelBallIndex = (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo - 1) % LEVEL_COUNT_BY_EPISODE;
            if (ServerDataTable.IsLockedLevel(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo) )            
                currentLevelBallIndex-=1;

            yield return StartCoroutine( LoadEpisodeMap( MonoSingleton<PlayerDataManager>.Instance.CurrentEpisode ) );
            Canvas.ForceUpdateCanvases();

            Vector2 contentPosition = mapScrollContent.anchoredPosition;
            contentPosition.x = listLevelBallButton[currentLevelBallIndex].transform.localPosition.x * -1f;
            mapScrollContent.anchoredPosition = contentPosition;
        }
        
        // From here on, Update refreshes the lobby icons every frame.
        isInit = true;

        if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == (int)SeasonEventType.TREE)
        {
            ShowLobbyIcon(LobbyIconType.ChristmasEvent, true);
        }
        else
        {
            ShowLobbyIcon(LobbyIconType.ChristmasEvent, false);
        }
        
        // Redirects to the Gretel's tree scene when the tree tutorial is done, the player is on
        // the base tree at depth 4 and no fruit rewards were opened. yield break skips the rest of
        // setup, including the isFirstLoad reset, so the first-load popups remain pending.
        if (SceneGretelsTree.DidTutorial() && MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode == SceneGretelsTree.BaseTreeCode && MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == 4)
        {
            if (MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Count == 0)
            {
                MonoSingleton<AppEventManager>.Instance.SendAppEventMISCExceptionGretelsTreeTutorial();
                MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.GretelsTree, SceneChangeEffect.LoadingTip);
                yield break;
            }
        }

        // Automatic popups run only when lobby popups are not skipped and the entry did not come
        // from a shortcut item. The blocks below open their popups in this order.
        if ( !MonoSingleton<PlayerDataManager>.Instance.SkippedLobbyPopup && UIManager.ShortCutStartIndex == 0)
        {
            if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == (int)SeasonEventType.TREE)
            {
                PacketDataEvent curEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
                // During a tree season event whose user tutorial is still "n", the Christmas
                // tutorial blocker starts and setup ends here. No later popups, badges or
                // tutorials run on this visit.
                if (curEvent != null && curEvent.event_info.user_tutorial_yn == "n")
                {
                    MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.ChristmasEvent);
                    yield break;
                }
                else if (MonoSingleton<SceneControlManager>.Instance.OldSceneType == SceneType.ChristmasTree)
                {
                    PopupSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
                    if (popup)
                    {
                        popup.SetPopup(1);
                    }
                }
            }

            if (MonoSingleton<FacebookManager>.Instance.IsLogin == true && onAskLoginResultPopup)
            {
                onAskLoginResultPopup = false;
                PopupFacebookLogin popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInductFacebookLogin) as PopupFacebookLogin;
                popup.SetPopup(true, AppEventManager.FacebookLoginFromWhere.ETC);

            }

			{                
                // The no-life popup comes before the after-fail ad popups. It needs zero lives, no
                // unlimited life and a pending onAskLifePopup request. It opens the free-life
                // video popup when that check is not yet done and the life ad is enabled, and the
                // regular life popup otherwise.
                if (MonoSingleton<PlayerDataManager>.Instance.LifeCount == 0 && onAskLifePopup && MonoSingleton<PlayerDataManager>.Instance.IsUnlimitLife() == false)
				{
                    onAskLifePopup = false;

                    AppEventManager.m_TempBox.askLifeAccessedBy = AppEventManager.LifeAccessedBy.No_more_life_Automatic_Popup;
                    AppEventManager.m_TempBox.adAccessedBy      = AppEventManager.AdAccessedBy.No_more_life_Automatic_Popup;
                    // ContainsKey is checked before the indexer, so a missing ad option skips the
                    // video popup instead of throwing.
                    if ( MonoSingleton<PlayerDataManager>.Instance.CheckedCanGetFreeLife == false && MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.ContainsKey( AdRewardType.Life ) && MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.Life].IsEnableAd())
					{
                        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupVideoLife);
                    }
                    else
                    {
                        MonoSingleton<UIManager>.Instance.OpenLifePopup();
                    }
				}
                else if (afterFailed)
                {
                    afterFailed = false;

                    // After a failed level, the help video popup needs the help ad enabled, an
                    // account at least adRewardNeedDayHelp old, an adsCount of 0 and no earlier
                    // help popup since the app started (isVideoHelpOpened is static). Otherwise,
                    // the package video popup is tried under the package ad's own switch and day
                    // count.
                    if ( MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.ContainsKey( AdRewardType.Help ) && MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.Help].IsEnableAd() && AppEventCommonParameters.GetDurationAfterAccountCreated() >= MonoSingleton<ServerDataTable>.Instance.adRewardNeedDayHelp && MonoSingleton<PlayerDataManager>.Instance.adsCount == 0 && isVideoHelpOpened == false)
                    {
                        isVideoHelpOpened = true;
                        AppEventManager.m_TempBox.adAccessedBy = AppEventManager.AdAccessedBy.AD_Help_Popup;
                        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupVideoHelp);
                    }
                    else if ( MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.ContainsKey( AdRewardType.Package ) && MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.Package].IsEnableAd() && AppEventCommonParameters.GetDurationAfterAccountCreated() >= MonoSingleton<ServerDataTable>.Instance.adRewardNeedDayPackage && MonoSingleton<PlayerDataManager>.Instance.adsCount == 0)
                    {
                        AppEventManager.m_TempBox.adAccessedBy = AppEventManager.AdAccessedBy.AD_Package_Popup;
                        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupVideoPackage);
                    }
                }
                
                MonoSingleton<PlayerDataManager>.Instance.CheckAndOpenLeagueResultPopup();
            }

            // The COPPA age popup opens only when online, when the player has not taken the age
            // test and when the server enables it. In every other case, the ad network is
            // force-started here instead.
            if ( MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified && MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.coppa_status == (int)eCOPPA_STATUS.Not_Taken_Test &&  MonoSingleton<ServerDataTable>.Instance.EnableAgeInfoPopup == 1 )
            {
                MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCoppa);
            }
            else
            {
                MonoSingleton<AdNetworkManager>.Instance.ForceStart();
            }

            // First-load chain. Each check below is independent, so several popups may be opened
            // in this order on the first lobby visit.
            if (isFirstLoad)
			{
                if (IsLobbyIconUXTest())
                {
                    // Fixes the UX-test candidate order once per first load; LobbyIconUXTest at
                    // the end of setup uses it.
                    AddUXTestIconsOnPriority();
                }

                if (MonoSingleton<FacebookManager>.Instance.IsLogin && MonoSingleton<FacebookManager>.Instance.Permission_User_Friends == false)
				{
					PopupFriendPermission popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupFriendPermission) as PopupFriendPermission;
					popup.SetPopup ("Popup_Invite_Title", "Popup_FriendsPermission_Description", AppEventManager.GetPermissionAccessedBy.InvitePopup);
				}

                // Opens an update recommendation when IsPlayableEpisode rejects the player's
                // current episode.
                if (!MonoSingleton<ServerDataTable>.Instance.IsPlayableEpisode(MonoSingleton<PlayerDataManager>.Instance.CurrentEpisode))
				{
					MonoSingleton<ServerDataTable>.Instance.RecommendUpdatePopupForPlayEpisode ();
				}

                if (MonoSingleton<UIManager>.Instance.IsEnableSubscription() && MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified && MonoSingleton<PlayerDataManager>.Instance.SubscriptionIndex == 0)
                {
                    PopupSubscription popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSubscription, darkenBack: true) as PopupSubscription;
                    popup.SetPopup();
                }

                // The cohort sale is offered automatically only to players whose pay_cnt is
                // exactly 1, and only when the contents manager allows it.
                if (MonoSingleton<PlayerDataManager>.Instance.myInfo.pay_cnt == 1 && MonoSingleton<ContentsEventManager>.Instance.CanCohortSale())
				{
                    AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.AutomaticPopup;
                    MonoSingleton<ContentsEventManager>.Instance.OnCohortSaleInLobby();
                }

                if (MonoSingleton<ContentsEventManager>.Instance.IsStartedOneCoinChallengeEvent() == true)
                {
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupOneCoinChallengeEntrance);
                }

                if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.DailyBonusLevelStartLevel &&
                    AppEventCommonParameters.IsDifferentDay(MonoSingleton<PlayerDataManager>.Instance.GetLastPlayedDailyBonusLevelDate()))
                {
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupDailyBonusLevelStart);
                }

				// The starter pack opens only when it is enabled, the player is online and at
				// least one full day has passed since lastLoginDateTime.
				if (MonoSingleton<UIManager>.Instance.IsEnableStarterPack())
				{
					if ((DateTime.Now - MonoSingleton<PlayerDataManager>.Instance.lastLoginDateTime).TotalDays >= 1 && MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
					{
						MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupStarterPack);
					}
				}

                // Arms the one-shot update banner, which OpenStepSpinPopupAuto may use further
                // down in this run.
                canShowUpdateBanner = true;

                if (ShowQuestPopup == true)
                {
                    ShowQuestPopup = false;
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupQuestList);
                }

                if (MonoSingleton<ContentsEventManager>.Instance.IsEnableCoinSale() == true)
                {
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCoinSale);
                }

                if(MonoSingleton<AmazonMissionManager>.Instance.IsChallenging() && !MonoSingleton<AmazonMissionManager>.Instance.IsReceivedAllOfReward())
                {
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupAmazonChallenge);
                }

                if (MonoSingleton<ServerDataTable>.Instance.IsEnableSeasonEvent() && MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 1)
                {
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupEventSpin);
                }

                // During the tree event, once its user tutorial is "y", the Christmas introduction
                // opens together with the season pack popup set up with 2.
                if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == (int)SeasonEventType.TREE)
                {
                    PacketDataEvent curEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
                    if (curEvent.event_info.user_tutorial_yn == "y")
                    {
                        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupChristmasIntroduce);
                        PopupSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
                        if (popup)
                        {
                            popup.SetPopup(2);
                        }
                    }
                }

                if (SceneGretelsTree.IsEnableContents() && MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() != 4)
                {
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsIntroduce);
                }

                // The friend introduction opens when online and either the friend agreement is 0
                // or season event index 4 is running. It is skipped while a tutorial blocker
                // plays.
                if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified &&
                    (MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.is_agree_friend == 0 || MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 4))
                {
                    if (!MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.IsTutorialPlaying)
                    {
                        PopupLovelyFriendIntroduce popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLovelyFriendIntroduce) as PopupLovelyFriendIntroduce;
                        if (popup)
                        {
                            popup.Setdata();
                        }
                    }
                }
			}

			if(CanIOpenPopupInvite && MonoSingleton<FacebookManager>.Instance.IsLogin)
			{
                CanIOpenPopupInvite = false;
			}

            // Runs on every visit. The update banner armed above is only used when the player is
            // offline (see OpenStepSpinPopupAuto).
            OpenStepSpinPopupAuto(true);

			// One-coin challenge follow-ups run outside the popup gate. Each pending flag is
			// cleared before its popup opens, so each popup appears once per request.
			if (MonoSingleton<ContentsEventManager>.Instance.IsOpeningPopupEventEnd == true && !MonoSingleton<ContentsEventManager>.Instance.DoesClearOneCoinChallenge())
			{
				MonoSingleton<ContentsEventManager>.Instance.IsOpeningPopupEventEnd = false;
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupOneCoinChallengeExit);
			}

			if (MonoSingleton<ContentsEventManager>.Instance.AlarmFinishGettingToken == true)
			{
				MonoSingleton<ContentsEventManager>.Instance.AlarmFinishGettingToken = false;
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupOneCoinChallengeEntrance);
			}
            
            if (MonoSingleton<ContentsEventManager>.Instance.IsOpeningPopupRewardFinal == true)
            {
                MonoSingleton<ContentsEventManager>.Instance.IsOpeningPopupRewardFinal = false;
                PopupOneCoinChallengeReward popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupOneCoinChallengeReward) as PopupOneCoinChallengeReward;
                popup.SetData(true);
            }

            if (MonoSingleton<PlayerDataManager>.Instance.CheckFortuneCondition())
            {
                MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupFortuneCookie, false, darkenBack: true);
            }

            // The automatic game-start popup opens on first load only when no popup is open at
            // this point. Any popup opened above therefore suppresses it, and the player needs a
            // life or unlimited life.
            if(this.isFirstLoad == true && MonoSingleton<PopupManager>.Instance.CurrentPopupType == PopupType.PopupNone)
            {
                if(MonoSingleton<PlayerDataManager>.Instance.LifeCount > 0 || MonoSingleton<PlayerDataManager>.Instance.IsUnlimitLife())
                { 
                    PopupGameStart popup = MonoSingleton<PopupManager>.Instance.Open( PopupType.PopupGameStart ) as PopupGameStart; 
                    AppEventManager.m_TempBox.adAccessedBy = AppEventManager.AdAccessedBy.Levelball_from_Lobby;
                    PopupGameStart.accessedBy = AppEventManager.AdAccessedBy.Levelball_from_Lobby;
                    if (popup)
                    {
                        popup.SetPopupLevelStart(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo, MapData.GetGoalTarget(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo), MonoSingleton<PlayerDataManager>.Instance.GetLevelStarPoint(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo), PopupGameStart.PoupGameStartType.GameStart, MapData.IsHardLevel(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo));
                    }
                }
            }

            // The GDPR notice opens at most once per install, because the PlayerPrefs flag is
            // written before the popup opens. A HideGDPRNotice server option other than 0 skips
            // the popup without writing the flag, so the notice can still appear on a later visit.
            int noticeGDPROn = PlayerPrefs.GetInt("GDPRNotice", 0);
            if (noticeGDPROn == 0)
            {
                int GDPRHide = 0;
                MonoSingleton<ServerDataTable>.Instance.SetOptionValue("HideGDPRNotice", ref GDPRHide);
                if (GDPRHide == 0)
                {
                    PlayerPrefs.SetInt("GDPRNotice", 1);
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupNoticeGDPR);
                }
            }

            // Season event index 3 opens the pack popup (set up with 1) only when its first sale
            // entry exists with an sp_idx above 0.
            if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 3)
            {
                PacketDataEvent curEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
                if (curEvent.event_info.sale_info_1 != null && curEvent.event_info.sale_info_1.sp_idx > 0)
                {
                    PopupSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
                    if (popup)
                    {
                        popup.SetPopup(1);
                    }
                }
            }

            // Season event index 4 opens the pack popup only when returning from a game or the
            // Gretel's tree scene.
            if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 4)
            {
                if (MonoSingleton<SceneControlManager>.Instance.OldSceneType == SceneType.Game || MonoSingleton<SceneControlManager>.Instance.OldSceneType == SceneType.GretelsTree)
                {
                    PopupSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
                    if (popup)
                    {
                        popup.SetPopup(1);
                    }
                }
            }
		}
		
        // The message badge is hidden when the player is logged out or has no messages. Counts of
        // 99 or more all display "99".
        if( MonoSingleton<FacebookManager>.Instance.IsLogin == false || MonoSingleton<PlayerDataManager>.Instance.MessageCount == 0 )
        {
            TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
        }
        else if (MonoSingleton<PlayerDataManager>.Instance.MessageCount >= 99)
        {
            TextMessageAlarmCount.transform.parent.gameObject.SetActive(true);
            TextMessageAlarmCount.text = "99";
        }            
        else
        {
            TextMessageAlarmCount.transform.parent.gameObject.SetActive(true);
            TextMessageAlarmCount.text = MonoSingleton<PlayerDataManager>.Instance.MessageCount.ToString();
        }
        
        // The clear animation runs as its own coroutine, so setup continues while it plays, and
        // the request is cleared at once.
        if (WaitStageClearLobbyEffect )
        {
            StartCoroutine(processStageClearEffect());
            WaitStageClearLobbyEffect = false;
        }

        // Offline progress sync runs only when online, with both signed keys present, a sync file
        // waiting and no sync already in progress. The loading overlay is shown and
        // RefreshServerPlayerInfoData is passed as the completion callback.
        if ( MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified && !string.IsNullOrEmpty( MonoSingleton<PlayerDataManager>.Instance.UserSignedKey ) && !string.IsNullOrEmpty(MonoSingleton<PlayerDataManager>.Instance.UserSignedKeyEncrypt) 
			&& LocalDataManager.IsExistOfflineSyncFile && LocalDataManager.IsProcessOffileSync == false )
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
            MonoSingleton<GameDataLoadManager>.Instance.ProcessNetworkSyncLocalGameData( MonoSingleton<PlayerDataManager>.Instance.RefreshServerPlayerInfoData );
        }

        // A pending help-clear result from a friend opens its popup. The message names the friend
        // only when the player is logged in to Facebook. The flag request's callback hides the
        // loading overlay, and the field is nulled so the popup is not repeated.
        if( MonoSingleton<PlayerDataManager>.Instance.recvFriendHelpLevel != null && MonoSingleton<PlayerDataManager>.Instance.recvFriendHelpLevel.gid != 0 )
        {
            PopupRecvGetHelp popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRecvGetHelp) as PopupRecvGetHelp;
            if( popup && MonoSingleton<PlayerDataManager>.Instance.recvFriendHelpLevel.f_uid != null)
            {
                popup.TextMessage.font = MonoSingleton<UIManager>.Instance.GetLocalizeFont();
                if( MonoSingleton<FacebookManager>.Instance.IsLogin )                
                    popup.TextMessage.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam( "Popup_GetHelpClearFB_Description", name: MonoSingleton<PlayerDataManager>.Instance.GetFacebookName( MonoSingleton<PlayerDataManager>.Instance.recvFriendHelpLevel.f_uid ) );
                else
                    popup.TextMessage.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue( "Popup_GetHelpClearGuest_Description");
            }
            NetRequestHelpLevelFlag.Request( OnCompleteNetworkHelpLevelFlag );
            MonoSingleton<UIManager>.Instance.ShowLoading();
            MonoSingleton<PlayerDataManager>.Instance.recvFriendHelpLevel = null;
        }

        if (UIManager.ShortCutStartIndex == 0)
        {
            // Closes the right sub-menu unless a shortcut started this entry; LoadEpisodeMap opens
            // sub-menu toggles for shortcut 2 and 3.
            lobbyRightSubMenu.OnPressClose();
        }

        // 그레텔 트리 튜토리얼 시작
        if (!WaitStageClearLobbyEffect && SceneGretelsTree.IsEnableContents() && !SceneGretelsTree.DidTutorial())
        {
            // Each tutorial closes all popups before starting its blocker. The Gretel's tree
            // tutorial starts when DidTutorial is false, and SetTutorial is called right away,
            // before the blocker starts.
            MonoSingleton<PopupManager>.Instance.CloseAllPopup();
            ShowLobbyIcon(LobbyIconType.SweetGarden, true);
            SceneGretelsTree.SetTutorial();
            MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.GretelsTreeFirst);
        }

        // Common seasonal events occupy the index range WORLDTOUR..LGTU and apply from level 2 on.
        // After a game, the event pack popup opens. If the seasonal tutorial is still "n", all
        // popups close and the seasonal tutorial blocker starts.
        if (!WaitStageClearLobbyEffect && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo > 1 && MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() >= (int)SeasonEventType.WORLDTOUR && MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() <= (int)SeasonEventType.LGTU)
        {
            if (MonoSingleton<SceneControlManager>.Instance.OldSceneType == SceneType.Game)
            {
                PopupCommonSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventPack) as PopupCommonSeasonEventPack;
                if (popup)
                {
                    popup.SetData(2);
                }
            }

            PacketDataEvent curEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
            if (curEvent.event_info.seasonal_user_tutorial_yn == "n")
            {
                MonoSingleton<PopupManager>.Instance.CloseAllPopup();
                MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.CommonSeasonalEvent);
            }
        }

        // 첫 레벨볼 튜토리얼 시작
        if (!WaitStageClearLobbyEffect && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo == 1)
        {
            // Level 1 closes every popup opened above to start the first-play tutorial.
            MonoSingleton<PopupManager>.Instance.CloseAllPopup();
            MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.GameFirstStart);
        }

        // The water-by-time popup opens only when no tutorial blocker is active, so it never
        // covers a tutorial started above.
        if (!WaitStageClearLobbyEffect && SceneGretelsTree.IsEnableContents() && MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.None &&
            MonoSingleton<PlayerDataManager>.Instance.IsShowAutoGetWaterEffect)
        {
            ShowAutoGetWaterEffect(isFirstLoad);
        }

        if (this.ShowDailyBonusLevelSeeYouAgainPopup == true)
        {
            this.ShowDailyBonusLevelSeeYouAgainPopup = false;

            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupDailyBonusLevelSeeYouAgain);
        }

        // A support notice with text overrides everything else: all popups close, and the reward
        // popup shows the notice text and its item list.
        if (!String.IsNullOrEmpty(MonoSingleton<PlayerDataManager>.Instance.myInfo.notice.n_txt))
        {
            MonoSingleton<PopupManager>.Instance.CloseAllPopup();
            PopupCSReward popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCSReward, false, darkenBack: true) as PopupCSReward;
            popup.SetPopup(MonoSingleton<PlayerDataManager>.Instance.myInfo.notice.n_txt, 
                MonoSingleton<PlayerDataManager>.Instance.myInfo.notice.item_list);
        }

        // The shortcut index is reset only here, after LoadEpisodeMap and the popup gate have both
        // read it.
        isFirstLoad = false;
        UIManager.ShortCutStartIndex = 0;
        yield return null;
        
        // Refreshing the spec table and processing push popups are mutually exclusive on a visit.
        // The refresh runs only in a quiet lobby, and push requests are processed otherwise.
        if (WaitingLocalSpecTable && MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby &&
            !WaitStageClearLobbyEffect && MonoSingleton<PopupManager>.Instance.CurrentPopupType == PopupType.PopupNone )
        {
            WaitingLocalSpecTable = false;
            MonoSingleton<GameDataLoadManager>.Instance.RefreshSpecTable();
        }
        else
        {
            // 각종 UI 요청처리됨.
            Singleton<PushCustomDataManager>.Instance.ProcessPopupByPush();
        }

        // A pending challenge popup request is consumed only while the challenge runs and not all
        // rewards are received.
        if (MonoSingleton<AmazonMissionManager>.Instance.IsChallenging())
        {
            if(MonoSingleton<AmazonMissionManager>.Instance.onChallengePopupInLobby && !MonoSingleton<AmazonMissionManager>.Instance.IsReceivedAllOfReward())
            {
                MonoSingleton<AmazonMissionManager>.Instance.onChallengePopupInLobby = false;
                MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupAmazonChallenge);
            }
        }

        // Season event spin icon: index 4 shows the Valentine style. Common events map their index
        // to a type by 1 + (index - 5), so index 5 gives type value 1 and index 6 gives 2. Any
        // other event hides the icon.
        int eventIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();
        if(MonoSingleton<ServerDataTable>.Instance.IsEnableSeasonEvent() &&eventIndex == 4)
        {
            ShowLobbyIcon(LobbyIconType.CommonSeasonEventSpin, true);
            listLobbyIcons[(int)LobbyIconType.CommonSeasonEventSpin].GetComponent<LobbyIconSeasonEventSpin>().Refresh(LobbyIconSeasonEventSpinType.Valentine);
        }
        else if((int)SeasonEventType.WORLDTOUR <= eventIndex && eventIndex <= (int)SeasonEventType.LGTU)
        {
            LobbyIconSeasonEventSpinType targetSpinType = (LobbyIconSeasonEventSpinType)(1 + (eventIndex - 5));
            ShowLobbyIcon(LobbyIconType.CommonSeasonEventSpin, true);
            listLobbyIcons[(int)LobbyIconType.CommonSeasonEventSpin].GetComponent<LobbyIconSeasonEventSpin>().Refresh(targetSpinType);
        }
        else
        {
            ShowLobbyIcon(LobbyIconType.CommonSeasonEventSpin, false);
        }

        // The quest icon shows only when quest user data has at least one entry.
        ShowLobbyIcon(LobbyIconType.Quest, MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count > 0);

        // Runs last, so the UX test sees the icon visibility set during this setup.
        LobbyIconUXTest();
    }

	public UILevelBallButton GetLevelBall(int index)
	{
        // Returns null for an out-of-range index instead of throwing, so callers must handle null.
        if (index >= 0 && index < listLevelBallButton.Count)
        {
            return listLevelBallButton[index];
        }
        else
            return null;
    }

    //-------------------------------------------------------------------------	    
    public void RefreshCrossPromotionIcon()
    {
        // While the mission manager reports a running challenge, the challenge icon replaces the
        // cross promotion icon and takes its sibling slot. Otherwise, the cross promotion icon
        // needs the server switch plus a successful cross promotion with a small icon, and the
        // icon refreshes its own content.
        if (MonoSingleton<AmazonMissionManager>.Instance.IsChallenging())
        {
            ShowLobbyIcon(LobbyIconType.CrossPromotion, false);
            AmazonChallengeIcon.SetActive(true);
            AmazonChallengeIcon.transform.SetSiblingIndex(listLobbyIcons[(int)LobbyIconType.CrossPromotion].transform.GetSiblingIndex());
        }
        else
        {
            AmazonChallengeIcon.SetActive(false);
            if (MonoSingleton<ServerDataTable>.Instance.EnableDorteriaCrossPromotion && CM_main.instance.isCrossPromotionSuceess && CM_main.instance.CM_SmallIcon)
            {
                ShowLobbyIcon(LobbyIconType.CrossPromotion, true);
                listLobbyIcons[(int)LobbyIconType.CrossPromotion].GetComponent<LobbyIconCrossPromotion>().RefreshCrossPromotionIcon();
            }
            else
            {
                ShowLobbyIcon(LobbyIconType.CrossPromotion, false);
            }
        }
    }

    //-------------------------------------------------------------------------		
    public void ShowAutoGetWaterEffect(bool delay = false)
    {
        // Clears the pending flag before opening the popup, so the next enable does not open it
        // again. The delay argument is not read here.
        MonoSingleton<PlayerDataManager>.Instance.IsShowAutoGetWaterEffect = false;
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGetWaterByTime);
    }

    //-------------------------------------------------------------------------		
	private void OnCompleteNetworkHelpLevelFlag( ResPacketBase res)
    {
        // Completion callback for the help-level flag request. It only hides the loading overlay
        // shown when the request was sent.
        MonoSingleton<UIManager>.Instance.HideLoading();
    }

    //-------------------------------------------------------------------------	    
    private void UpdateCheck()
    {        
        // Shows the update banner only when a version checker exists and reports the running
        // version as old. The store version is passed to the banner for display.
        if (MonoSingleton<UIManager>.Instance.VersionChecker )
        {
            if ( MonoSingleton<UIManager>.Instance.VersionChecker.CurrentVersionState == MarketVersionChecker.VersionState.OldVersion )
            {
                BannerUpdateNotification update = MonoSingleton<BannerManager>.Instance.Open(BannerType.BannerUpdate) as BannerUpdateNotification;
                update.SetData( MonoSingleton<UIManager>.Instance.VersionChecker.GetStoreVersion() );
            }
        }
    }

    //-------------------------------------------------------------------------		
    public void AfterStepSpinClose()
    {
        // Forwards to the step spin icon's own close handling.
        listLobbyIcons[(int)LobbyIconType.StepSpin].GetComponent<LobbyIconStepSpin>().AfterStepSpinClose();
    }

	//-------------------------------------------------------------------------	    
    private void Update()
    {
		// Per-frame icon refresh after setup. ShowLobbyIcon only toggles an icon on a change, so
		// repeating these checks every frame does not call SetActive repeatedly.
		if (isInit == false)
			return;

        // Android back key with no popup open (one the back key closed this frame still sits under the layer).
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) && MonoSingleton<ServerDataTable>.Instance.EnableAndroidAppQuitCrossPromotionPopup && MonoSingleton<PopupManager>.Instance.popupLayer.childCount == 0)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupAppQuitCrossPromotion);
        }

        // Check event CohortSale, Buff item --------------------------------------------------------
        ShowLobbyIcon(LobbyIconType.CohortSale, MonoSingleton<ContentsEventManager>.Instance.isOnCohortSale);
        ShowLobbyIcon(LobbyIconType.BuffItem, MonoSingleton<PlayerDataManager>.Instance.IsActiveGameBuff());

        // Check season event sale package ----------------------------------------------------------
        int currentSeasonEventIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();
        // Season sale pack icon: the tree event shows the Christmas style, and index 3 shows New
        // Year only with a sale entry whose sp_idx is above 0. Index 4 shows Valentine, and the
        // common range maps by 3 + (index - 5), so index 5 gives type value 3. Anything else hides
        // it.
        if (currentSeasonEventIndex == (int)SeasonEventType.TREE)
        {
            ShowLobbyIcon(LobbyIconType.SeasonEventSalePackage ,true);
            listLobbyIcons[(int)LobbyIconType.SeasonEventSalePackage].GetComponent<LobbyIconSeasonEventPack>().Refresh(LobbyIconSeasonEventPackType.Christmas);
        }
        else if (currentSeasonEventIndex == 3)
        {
            PacketDataEvent curEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
            if (curEvent.event_info.sale_info_1 != null && curEvent.event_info.sale_info_1.sp_idx > 0)
            {
                ShowLobbyIcon(LobbyIconType.SeasonEventSalePackage, true);
                listLobbyIcons[(int)LobbyIconType.SeasonEventSalePackage].GetComponent<LobbyIconSeasonEventPack>().Refresh(LobbyIconSeasonEventPackType.NewYear);
            }
            else
            {
                ShowLobbyIcon(LobbyIconType.SeasonEventSalePackage, false);
            }
        }        
        else if(currentSeasonEventIndex == 4)
        {
            ShowLobbyIcon(LobbyIconType.SeasonEventSalePackage, true);
            listLobbyIcons[(int)LobbyIconType.SeasonEventSalePackage].GetComponent<LobbyIconSeasonEventPack>().Refresh(LobbyIconSeasonEventPackType.Valentine);
        }
        else if((int)SeasonEventType.WORLDTOUR <= currentSeasonEventIndex && currentSeasonEventIndex <= (int)SeasonEventType.LGTU)
        {
            LobbyIconSeasonEventPackType targetPackType = (LobbyIconSeasonEventPackType)(3 + (currentSeasonEventIndex - 5));
            ShowLobbyIcon(LobbyIconType.SeasonEventSalePackage, true);
            listLobbyIcons[(int)LobbyIconType.SeasonEventSalePackage].GetComponent<LobbyIconSeasonEventPack>().Refresh(targetPackType);
        }
        else
        {
            ShowLobbyIcon(LobbyIconType.SeasonEventSalePackage, false);
        }

        // Check step spin --------------------------------------------------------------------------
        if( MonoSingleton<ServerDataTable>.Instance.enableStepSpin == 1 && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo > MonoSingleton<ServerDataTable>.Instance.stepSpinStartLevel && !MonoSingleton<PlayerDataManager>.Instance.isStepSpinEnded )
        {
            ShowLobbyIcon(LobbyIconType.StepSpin, true);
        }
        else
        {
            ShowLobbyIcon(LobbyIconType.StepSpin, false);
        }

        // Event index 1 shows the event spin icon and hides the step spin icon. This check runs
        // after the step spin check so that its hide wins.
        if (MonoSingleton<ServerDataTable>.Instance.IsEnableSeasonEvent() && MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 1)
        {
            ShowLobbyIcon(LobbyIconType.EventSpin, true);
            ShowLobbyIcon(LobbyIconType.StepSpin, false);
        }
        else
        {
            ShowLobbyIcon(LobbyIconType.EventSpin, false);
        }        

        if ( !MonoSingleton<PlayerDataManager>.Instance.IsPayUser() )
        {
            ShowLobbyIcon( LobbyIconType.RemoveAd, true );
        }
        else
        {
            ShowLobbyIcon( LobbyIconType.RemoveAd, false );
        }
        ShowLobbyIcon( LobbyIconType.RemoveAd, false );


        // The subscription icon shows only when online, when subscriptions are enabled and when
        // the player's SubscriptionIndex is 0.
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            ShowLobbyIcon(LobbyIconType.Subscription, MonoSingleton<UIManager>.Instance.IsEnableSubscription() && MonoSingleton<PlayerDataManager>.Instance.SubscriptionIndex == 0);
        }
        else
        {
            ShowLobbyIcon(LobbyIconType.Subscription, false);
        }

        ShowLobbyIcon(LobbyIconType.League, MonoSingleton<PlayerDataManager>.Instance.IsEnableLeague());

        // The one-coin challenge icon stays visible while the event runs and until the challenge
        // is cleared.
        if(MonoSingleton<ContentsEventManager>.Instance.IsStartedOneCoinChallengeEvent() &&
            !MonoSingleton<ContentsEventManager>.Instance.DoesClearOneCoinChallenge())
        {
            ShowLobbyIcon(LobbyIconType.OnecoinChallenge, true);
        }
        else
        {
            ShowLobbyIcon(LobbyIconType.OnecoinChallenge, false);
        }
    }

    //-------------------------------------------------------------------------
    public void ShowLobbyIcon(LobbyIconType type, bool showValue = true)
    {
        // Calls SetActive only when the state actually changes. The type must map to a valid index
        // of listLobbyIcons.
        if (listLobbyIcons[(int)type].activeSelf != showValue)
        {
            listLobbyIcons[(int)type].SetActive(showValue);
        }
    }

    //-------------------------------------------------------------------------
    public void SetStepSpinImage()
    {
        // Forwards to the step spin icon; Start calls it once.
        listLobbyIcons[(int)LobbyIconType.StepSpin].GetComponent<LobbyIconStepSpin>().SetStepSpinImage();
    }
    
    //-------------------------------------------------------------------------
    private IEnumerator processStageClearEffect()
    {
		// Waits two frames after OnEnableCoroutine starts it before doing anything.
		yield return null ;
		yield return null ;

		// If the level after MapData.main.gid is locked, only the coming-soon popup opens and no
		// star or move animation plays. IsNextStageMovingEvent is never set on this path.
		if ( ServerDataTable.IsLockedLevel( MapData.main.gid + 1 ) )
		{
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupComingSoon);
            yield break; 
		}

        this.IsNextStageMovingEvent = true;

		int newLevelBallIndex = -1;
		// Index of the new current level's ball; for example, level 47 gives 1. An index of 0
		// means the new level opens an episode, so this map holds no earlier ball to animate from.
		newLevelBallIndex = (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo -1) % LEVEL_COUNT_BY_EPISODE ;

        GameObject objEffect = null;

        // Parks the profile on the cleared ball and empties that ball's stars, so the loop below
        // can fill them one by one.
        if (newLevelBallIndex > 0)
        {
            SetPlayerProfilePosition(newLevelBallIndex - 1);
            listLevelBallButton[newLevelBallIndex - 1].UpdateStar(0);
        }

        // First ball of an episode: there is no move animation. The game-start popup opens at once
        // when a life remains and no tutorial is playing.
        if (newLevelBallIndex == 0)        
        {
            if (MonoSingleton<PlayerDataManager>.Instance.LifeCount > 0 || MonoSingleton<PlayerDataManager>.Instance.IsUnlimitLife() )
            {
                if( false == MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.IsTutorialPlaying )
                {
                    PopupGameStart popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGameStart) as PopupGameStart;
                    AppEventManager.m_TempBox.adAccessedBy = AppEventManager.AdAccessedBy.Levelball_from_Lobby;
                    PopupGameStart.accessedBy = AppEventManager.AdAccessedBy.Levelball_from_Lobby;
					if (popup)
					{
						popup.SetPopupLevelStart(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo, MapData.GetGoalTarget(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo), MonoSingleton<PlayerDataManager>.Instance.GetLevelStarPoint(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo), PopupGameStart.PoupGameStartType.GameStart, MapData.IsHardLevel(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo));
					}
				}
			}
		}
		
        // Hides the current-level highlight during the animation; SetPlayerProfilePosition shows
        // it again at the end.
        if( ObjCurrentLevelEffect )
        {
            ObjCurrentLevelEffect.SetActive(false);
        }

        yield return new WaitForSeconds(0.4f);

        // shattering effect
        objEffect                   = Instantiate(PrefabClearLevelEffect);
        if (objEffect)
        {
            // The shatter effect is parented to the new ball's parent at the ball's position, and
            // is destroyed after 3 seconds.
            objEffect.transform.SetParent(listLevelBallButton[newLevelBallIndex].transform.parent.transform, false);
            objEffect.transform.localPosition = listLevelBallButton[newLevelBallIndex].transform.localPosition;

            Destroy(objEffect, 3.0f);
        }

        if (newLevelBallIndex > 0)
        {
            SceneLobby lobbyScene = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneLobby;

            // Stars come from the cleared level (current level minus 1). Each star turns
            // transparent, gets a burst effect just in front (z -2) and a sound from Star_Rain_1
            // upward, then turns opaque after 0.4 s. Three stars take 1.2 s.
            int starPoint = MonoSingleton<PlayerDataManager>.Instance.GetLevelStarPoint(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo - 1);
            Color colorAlpha0 = new Color(1, 1, 1, 0);
            Color colorAlpha1 = new Color(1, 1, 1, 1);

            for (int i = 0; i < starPoint; ++i)
            {
                listLevelBallButton[newLevelBallIndex - 1].UpdateStar(i + 1);
                listLevelBallButton[newLevelBallIndex - 1].ImageStarObjects[i].color = colorAlpha0;

				GameObject objGetStarEffect		= Instantiate(PrefabEffectGetStar);
                Utils.SetLayers(objGetStarEffect, listLevelBallButton[newLevelBallIndex - 1].gameObject.layer);
                if ( objGetStarEffect )
				{
                    objGetStarEffect.transform.SetParent(listLevelBallButton[newLevelBallIndex - 1].ImageStarObjects[i].gameObject.transform, false);
                    objGetStarEffect.transform.localPosition                                = new Vector3(0, 0, -2);
					Destroy(objGetStarEffect, 1.0f);
				}

				SoundSFX.Play(SFXIndex.Star_Rain_1 + i);
                yield return new WaitForSeconds(0.4f);
  
                listLevelBallButton[newLevelBallIndex - 1].ImageStarObjects[i].color     = colorAlpha1;

                // With Gretel's tree enabled in the lobby scene, each star also sends a candy to
                // the sweet garden icon. Its world position goes through the map camera's viewport
                // into the lobby camera's world space. It is then parented to the icon and tweened
                // to the icon's center after 0.6 s, and destroyed at 1.2 s.
                if ( lobbyScene && SceneGretelsTree.IsEnableContents() && objGetStarEffect)
                {
                    GameObject objGetStarCandy = Instantiate(PrefabEffectGetStarCandy);
                    objGetStarCandy.transform.position = objGetStarEffect.transform.position;
                    Vector2 pos = lobbyScene.LobbyMapCamera.WorldToViewportPoint(objGetStarCandy.transform.position);
                    objGetStarCandy.transform.SetParent(listLobbyIcons[(int)LobbyIconType.SweetGarden].transform, false);
                    objGetStarCandy.transform.position = lobbyScene.LobbyCamera.ViewportToWorldPoint(pos);
                    objGetStarCandy.transform.DOScale(3f, 0.5f);
                    objGetStarCandy.transform.DOLocalMove(Vector3.zero, 0.6f).SetDelay(0.6f);
                    objGetStarCandy.transform.DOScale(1.64f, 0.6f).SetDelay(0.6f);
                    Destroy(objGetStarCandy, 1.2f);
                    SoundSFX.Play(SFXIndex.DailyBonusGet, false, 1.1f);
                    StartCoroutine(listLobbyIcons[(int)LobbyIconType.SweetGarden].GetComponent<LobbyIconSweetGarden>().DelaySetGretelsTreeMenuHitEffect(1.0f));
                }
            }

            // The wait is longer when candies fly (1.8 s instead of 0.6 s), so their tweens finish
            // before the profile starts moving.
            if (SceneGretelsTree.IsEnableContents())
                yield return new WaitForSeconds(1.8f);
            else
                yield return new WaitForSeconds(0.6f);
        }

        if( newLevelBallIndex > 0 )
        {
            // Stops the bobbing tween so DOLocalMove alone drives the position. The profile then
            // moves for 1 s while MapScrolling scrolls toward the new ball in parallel.
            UpdateUserProfileTween(true);
            Vector3 targetPosition    = listLevelBallButton[newLevelBallIndex].transform.localPosition + ProfileImageLocalOffset;
            
            if ( ObjPlayerProfile )
            {
				float duration = 1f;
                ObjPlayerProfile.transform.DOLocalMove(targetPosition, duration);
                SoundSFX.Play(SFXIndex.NewLevelOpen);
                StartCoroutine(MapScrolling(duration, listLevelBallButton[newLevelBallIndex].transform.localPosition.x * -1f));

                yield return new WaitForSeconds(duration);
				// EndProcessStageClearEffect runs only on this path, which needs a profile object
				// and an index above 0.
				this.IsNextStageMovingEvent = false;
                EndProcessStageClearEffect(newLevelBallIndex);
			}
        }

        // Places the profile on the new ball, which also restarts the bob tween and re-shows the
        // highlight.
        this.IsNextStageMovingEvent = false;
        SetPlayerProfilePosition(newLevelBallIndex);

		// The buy-coin tutorial starts on any level past TutorialBuyCoinLevel except level 2. It
		// also needs a get_coin of 0, a game server login, an online connection and an initialized
		// store.
		if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo != 2 && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= (MonoSingleton<ServerDataTable>.Instance.TutorialBuyCoinLevel + 1) &&
            MonoSingleton<PlayerDataManager>.Instance.myInfo.get_coin == 0 && SceneTitle.IsGameServerLogined && MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified && MonoSingleton<IAPManager>.Instance.IsStoreInitialized )
		{
            MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.BuyCoin);
			MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel (AppEventManager.FunnelInitialLaunch.coinPurchase, AppEventManager.InitialLaunchFunnelParameter.Null, 0);
        }
    }

    //-------------------------------------------------------------------------
    public void EndProcessStageClearEffect(int newLevelBallIndex)
    {
        // Opens the new ball's start flow by pressing it, unless a tutorial is playing.
        if (newLevelBallIndex < listLevelBallButton.Count)
        {
            if (!MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.IsTutorialPlaying)
            {
                listLevelBallButton[newLevelBallIndex].OnPressButton();
            }
        }

        // Uses the same login-prompt rule as OnEnableCoroutine, clearing the request once it is
        // shown.
        if (MonoSingleton<FacebookManager>.Instance.IsLogin == false && onAskLoginPopup && AppEventManager.m_TempBox.isExistFacebookAcount == 0)
        {
            onAskLoginPopup = false;
            PopupFacebookLogin popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInductFacebookLogin) as PopupFacebookLogin;
            popup.SetPopup(false, AppEventManager.FacebookLoginFromWhere.Auto_Popup__x__Cleared_Level_);
        }

        // Reaching level 2 with lobby popups skipped ends the skip, so the next lobby entry runs
        // the automatic popups again.
        if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo == 2 && MonoSingleton<PlayerDataManager>.Instance.SkippedLobbyPopup)
        {
            MonoSingleton<PlayerDataManager>.Instance.SkippedLobbyPopup = false;

            if (MonoSingleton<FacebookManager>.Instance.IsLogin == true && onAskLoginResultPopup)
            {
                onAskLoginResultPopup = false;
                PopupFacebookLogin popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInductFacebookLogin) as PopupFacebookLogin;
                popup.SetPopup(true, AppEventManager.FacebookLoginFromWhere.ETC);
            }

            isDailyRewardPopupAutoOpen = false;
        }

        // Called without a callback, which also sets ratingCallback to null.
        CheckRatingPopupConditionAfterStageClear();

        // 그레텔 트리 튜토리얼 시작
        if (SceneGretelsTree.IsEnableContents() && !SceneGretelsTree.DidTutorial())
        {
            ShowLobbyIcon(LobbyIconType.SweetGarden, true);
            SceneGretelsTree.SetTutorial();
            MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.GretelsTreeFirst);
        }
    }

    //-------------------------------------------------------------------------	
    public void OpenStepSpinPopupAuto(bool needUpdateBanner = false)
    {
        // The automatic step spin needs a level above the start level, the feature enabled, the
        // spin not ended, no remaining wait time and a close count below the limit. Any failed
        // check returns before the flag below is set.
        if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo <= MonoSingleton<ServerDataTable>.Instance.stepSpinStartLevel)
        {
            return;
        }
        else if (MonoSingleton<ServerDataTable>.Instance.enableStepSpin == 0)
        {
            return;
        }
        else if (MonoSingleton<PlayerDataManager>.Instance.isStepSpinEnded)
        {
            return;
        }

        int remainTime = (int)MonoSingleton<PlayerDataManager>.Instance.GetStepSpinRemainTimeSec();
        if( remainTime > 0 )
        {
            return;
        }
        else if (MonoSingleton<PlayerDataManager>.Instance.stepSpinCloseCount >= MonoSingleton<ServerDataTable>.Instance.spinCloseLimitCount)
        {
            return;
        }
        

        // Marks the spin popup as automatic before the network check, so the flag is set even when
        // no popup opens.
        AppEventManager.m_TempBox.AutoStepSpinPopup = true;
        
        // When online and on a new day, event 4 and the common events save today's date before
        // opening their spin popups, and otherwise the regular step spin reward popup opens. When
        // offline and needUpdateBanner is true, the update banner may open instead. When online on
        // the same day, nothing opens.
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            if (AppEventCommonParameters.IsDifferentDay(MonoSingleton<PlayerDataManager>.Instance.GetStepSpinDate()))
            {
                int currentSeasonEventIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();
                if(currentSeasonEventIndex == 4)
                {
                    MonoSingleton<PlayerDataManager>.Instance.SaveStepSpinDateToToday();
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupValentineEventSpin);

                }
                else if((int)SeasonEventType.WORLDTOUR <= currentSeasonEventIndex && currentSeasonEventIndex <= (int)SeasonEventType.LGTU)
                {
                    MonoSingleton<PlayerDataManager>.Instance.SaveStepSpinDateToToday();

                    PopupCommonSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventPack) as PopupCommonSeasonEventPack;
                    if (popup)
                    {
                        popup.SetData(1);
                    }

                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventSpin);   
                }
                else
                {
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupEventStepSpinReward);
                }
            }
        }
        else if (needUpdateBanner)
        {
            OpenUpdateBannerAfterDailySpin();
        }
    }

    //-------------------------------------------------------------------------	
    public void OpenUpdateBannerAfterDailySpin()
    {
        // One-shot: consumes the flag armed during the first load, so the banner check runs at
        // most once per arming.
        if (canShowUpdateBanner)
        {
            canShowUpdateBanner = false;
            UpdateCheck();
        }     
    }

	//-------------------------------------------------------------------------	    
	public void OnNavigationEpisodeButton( int episodeNo, int normalizedPos = 0)
    {
        // Ignores requests for the episode already shown. The change runs as a coroutine because
        // loading may wait for a download.
        if (CurrentEpisodeMapNo == episodeNo)
            return;
        StartCoroutine(ChangeEpisodeMap(episodeNo, normalizedPos));
    }

	//-------------------------------------------------------------------------	    
    private IEnumerator ChangeEpisodeMap(int episodeNo, int normalizedPos = 0)
    {
        // Shows the loading overlay and waits five frames before the map load starts.
        MonoSingleton<UIManager>.Instance.ShowLoading();
        yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		
        yield return StartCoroutine( LoadEpisodeMap(episodeNo) );
        
        // Puts the content at x 1227 and sets the width for the episode type. After the overlay
        // hides, the scroll rect is placed by normalizedPos.
        Vector2 newPosition = mapScrollContent.anchoredPosition;
        newPosition.x = 1227;
        mapScrollContent.anchoredPosition = newPosition;

        if (episodeNo == EXTRA_STAGE_EPISODE)
        {
            mapScrollContent.sizeDelta = new Vector2(1520, mapScrollContent.sizeDelta.y);
        }
        else
        {
            mapScrollContent.sizeDelta = new Vector2(2990, mapScrollContent.sizeDelta.y);
        }

        yield return null;
        MonoSingleton<UIManager>.Instance.HideLoading();

        lobbyRightSubMenu.OnPressClose();

        PositionMap.parent.GetComponent<LimitScrollRect>().SetScrollRectPos(normalizedPos);
    }

	//-------------------------------------------------------------------------	
    private void SetPlayerProfilePosition(int levelBallIndex)
    {
        // Negative indexes are ignored; one past the balls is ignored below, after the locked-level step.
        if (levelBallIndex < 0)
            return;

        // Only the player's own episode shows the profile; browsing another episode hides it.
        if (CurrentEpisodeMapNo == MonoSingleton<PlayerDataManager>.Instance.CurrentEpisode)
        {
            // When the current level is locked, the profile sits one ball back, on the last
            // playable ball.
            if (ServerDataTable.IsLockedLevel(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo))
                levelBallIndex -= 1;

            // An index past the last ball is ignored, which covers maps where locked balls were
            // never created.
            if (levelBallIndex < listLevelBallButton.Count)
            {
                // The profile is created lazily. Its own sorting canvas is added one frame later
                // by waitProfileRefreshSortingOrder.
                if (ObjPlayerProfile == null)
                {
                    ObjPlayerProfile = Instantiate(PrefabProfileFrameUser);
                    StartCoroutine(waitProfileRefreshSortingOrder());
                }
                else
                {
                    ObjPlayerProfile.SetActive(true);
                }
                ObjPlayerProfile.transform.SetParent(PositionProfileParent, false);
                ObjPlayerProfile.transform.localPosition = listLevelBallButton[levelBallIndex].transform.localPosition + ProfileImageLocalOffset;
                ObjPlayerProfile.GetComponent<UILobbyProfileFrame>().SetData(MonoSingleton<PlayerDataManager>.Instance.FbID, MonoSingleton<FacebookManager>.Instance.GetPictureURL( MonoSingleton<PlayerDataManager>.Instance.FbID, 57, 57 ) );

                if (MapData.GetGoalTarget(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo) == GoalTarget.RescueVS )
                {
                    // The highlight is created once. Its boss or hard variant is chosen from the
                    // level that is current at creation time, and later calls only reuse and move
                    // it.
                    if(ObjCurrentLevelEffect == null)
                    {
                        ObjCurrentLevelEffect = Instantiate( MapData.IsHardLevel(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo ) ? PrefabCurrentBossHardLevelEffect :  PrefabCurrentBossLevelEffect);
                    }
                }
                else
                {
                    if(ObjCurrentLevelEffect == null)
                    {
                        ObjCurrentLevelEffect = Instantiate( MapData.IsHardLevel(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo ) ? PrefabCurrentHardLevelEffect : PrefabCurrentLevelEffect );
                    }
                }
                ObjCurrentLevelEffect.SetActive(true);
                ObjCurrentLevelEffect.transform.SetParent(listLevelBallButton[levelBallIndex].transform.parent.transform, false);
                ObjCurrentLevelEffect.transform.localPosition   = listLevelBallButton[levelBallIndex].transform.localPosition;
                // Restarts the bob tween from the new position.
                UpdateUserProfileTween();
            }
        }
        else
        {
            if (ObjPlayerProfile)
                ObjPlayerProfile.SetActive(false);
        }
    }

    //-------------------------------------------------------------------------
    private IEnumerator waitProfileRefreshSortingOrder()
    {
        // At end of frame, adds a Canvas once with overrideSorting and sortingOrder 6. The profile
        // then sorts by its own order instead of its parent's.
        yield return new WaitForEndOfFrame();
        if(ObjPlayerProfile && ObjPlayerProfile.GetComponent<Canvas>() == null)
        {
            Canvas profileCanvas = ObjPlayerProfile.AddComponent<Canvas>();
            Canvas.ForceUpdateCanvases();
            profileCanvas.overrideSorting = true;
            profileCanvas.sortingOrder = 6;
        }
        
    }
    
    //-------------------------------------------------------------------------	
    public void RefreshLobbyPlayerState()
    {
        // Recomputes every ball's stars from gid = (episode-1)*45 + i + 1; for episode 2, i = 0
        // gives 46.
        int gid = 0;
        for(int i = 0; i < listLevelBallButton.Count; ++i)    
        {          
            gid = (CurrentEpisodeMapNo-1) * LEVEL_COUNT_BY_EPISODE + i + 1;

            int starPoint = MonoSingleton<PlayerDataManager>.Instance.GetLevelStarPoint(gid);
            // The ball for the current level shows no stars, even if some were earned, unless the
            // level after it is locked. In that case its earned stars show.
            if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo == gid && starPoint > 0 && !ServerDataTable.IsLockedLevel(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo + 1))
            {
                starPoint = 0;
            }

            listLevelBallButton[i].UpdateStar(starPoint);
        }

        bool isProcessClearEffect = false;
        if ( WaitStageClearLobbyEffect )
        {
            int newLevelBallIndex = -1;
            newLevelBallIndex = (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo-1)%LEVEL_COUNT_BY_EPISODE;
            // On a locked new level processStageClearEffect plays no move, so the profile starts where it rests.
            if ( newLevelBallIndex > 0 && !ServerDataTable.IsLockedLevel(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo) )
            {
                isProcessClearEffect = true;
            }
        }
        
        // During a pending clear effect, the profile starts on the previous ball so
        // processStageClearEffect can move it forward. Otherwise it is placed on the current ball.
        if ( isProcessClearEffect )
        {
            SetPlayerProfilePosition( (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo - 1) % LEVEL_COUNT_BY_EPISODE - 1);
        }
        else
        {
            SetPlayerProfilePosition((MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo - 1) % LEVEL_COUNT_BY_EPISODE);
        }
    }

    //-------------------------------------------------------------------------	    
    public IEnumerator LoadEpisodeMap(int episodeNo)
    {
        // Clears the cancel flag so a cancel from an earlier load does not block this one.
        IsCancelEpisodeDownloadBundle = false;
        GameObject objResEpisodeMap = null;
        string strLevelBallData = null;

        IsLoadingEpisode = true;
        if (episodeNo <= BASE_EPISODE_RES_DATA || episodeNo == EXTRA_STAGE_EPISODE)
        {
            // 리소스 처리
            objResEpisodeMap = Resources.Load("PrefabEpisodeMap/Episode_" + episodeNo) as GameObject;
            // The map now comes from Resources, so any loaded episode bundle is released.
            BundleManager.instance.UnloadAssetBundle(loadedEpisodeBundleNames);
			loadedEpisodeBundleNames = string.Empty;

            strLevelBallData = Utils.GetResourcesStringFile("LevelBallPoint/LevelBall_" + episodeNo);
        }
        else
        {
            // Bundles repeat by episode % 28 + 4. For example, episode 4 loads ep_8, 27 loads
            // ep_31, 28 loads ep_4 and 29 loads ep_5.
            int bundleEpisodeNo = episodeNo % (MAX_EPISODE_BUNDLE - BASE_EPISODE_RES_DATA) + 1 + BASE_EPISODE_RES_DATA;
            string bundleName = "ep_" + bundleEpisodeNo;

            // The previous bundle is unloaded only when it is a different one; requesting the same
            // bundle keeps it loaded.
            if (string.IsNullOrEmpty(loadedEpisodeBundleNames) == false && loadedEpisodeBundleNames != bundleName)
            {
                BundleManager.instance.UnloadAssetBundle(loadedEpisodeBundleNames);
            }

            // Waits for the cache system, then loads the manifest once if the bundle manager is
            // not ready.
            while (!Caching.ready)
                yield return null;

            if (!BundleManager.instance.isReady)
            {
                yield return StartCoroutine(BundleManager.instance.LoadManifest());
            }

            // The download UI is skipped only when the bundle and every dependency are cached with
            // the manifest's hash. A missing manifest also skips the UI.
            if (BundleManager.instance.isReady)
            {
                bool isAllCachingBundle = true;
                if (BundleManager.instance.Manifest != null)
                {
                    if (Caching.IsVersionCached(BundleManager.instance.GetBundleUrl() + bundleName, BundleManager.instance.Manifest.GetAssetBundleHash(bundleName)) == false)
                    {
                        isAllCachingBundle = false;
                    }
                    else
                    {
                        string[] depends = BundleManager.instance.Manifest.GetAllDependencies(bundleName);
                        foreach (string depend in depends)
                        {
                            if (Caching.IsVersionCached(BundleManager.instance.GetBundleUrl() + depend, BundleManager.instance.Manifest.GetAssetBundleHash(depend)) == false)
                            {
                                isAllCachingBundle = false;
                            }
                        }
                    }
                }

                if (isAllCachingBundle == false)
                {
                    // Hides the loading overlay while the download UI runs, and polls its isDone
                    // flag each frame. A cancel sets IsCancelEpisodeDownloadBundle so the bundle
                    // is not loaded.
                    GameObject objUI = GameObject.Instantiate(PrefabUIDownloadEpisode);
                    UIDownloadEpisode uiScript = objUI.GetComponent<UIDownloadEpisode>();
                    MonoSingleton<UIManager>.Instance.HideLoading();
                    uiScript.SetData(episodeNo, bundleName);
                    while (!uiScript.isDone)
                        yield return null;

                    if (uiScript.isCancel)
                        IsCancelEpisodeDownloadBundle = true;
                }

                if (IsCancelEpisodeDownloadBundle == false)
                {
                    yield return StartCoroutine(BundleManager.instance.LoadBundle(bundleName));
                    if (BundleManager.instance.IsBundleLoaded(bundleName) == true)
                    {
                        // Map and level-ball assets are named after the bundle number, not the
                        // episode. Missing level-ball text falls back to episode 2's resource
                        // file.
                        objResEpisodeMap        = BundleManager.instance.GetAssetFromBundle(bundleName, "Episode_" + bundleEpisodeNo) as GameObject;
                        loadedEpisodeBundleNames = bundleName;

						TextAsset loadedText = BundleManager.instance.GetAssetFromBundle(bundleName, "LevelBall_" + bundleEpisodeNo) as TextAsset;

                        if (loadedText != null)
                        {
                            strLevelBallData = loadedText.text;
                        }
                        else
                        {
                            strLevelBallData = Utils.GetResourcesStringFile("LevelBallPoint/LevelBall_2");
                        }
                    }
                }
            }
        }

        // Default로드
        if (objResEpisodeMap == null)
        {
            int defaultEpisodeNo = 2;     // 기본 로드	
            // Fallback whenever no map was obtained, for example after a cancel, with no manifest
            // or after a failed load. Episode 2 is loaded from Resources, while
            // CurrentEpisodeMapNo below still records the requested episode.
            objResEpisodeMap = Resources.Load("PrefabEpisodeMap/Episode_" + defaultEpisodeNo) as GameObject;
            BundleManager.instance.UnloadAssetBundle(loadedEpisodeBundleNames);
			loadedEpisodeBundleNames = string.Empty;
            strLevelBallData = Utils.GetResourcesStringFile("LevelBallPoint/LevelBall_" + defaultEpisodeNo);
        }

        // 기존 프로필 프레임 삭제, 새 에피소드 불러와야하기 때문.
        foreach (GameObject profileFrame in listFriendProfileFrames)
        {
            Destroy(profileFrame);
        }
        listFriendProfileFrames.Clear();

        // The old map is destroyed immediately and the ball list is cleared before the new map is
        // built, so no stale ball remains in the list.
        if (ObjEpisodeMap != null)
        {
            DestroyImmediate(ObjEpisodeMap);
        }

		listLevelBallButton.Clear ();

        // Episode MAP 생성하고 이벤트 버튼 출력
        this.ObjEpisodeMap = Instantiate(objResEpisodeMap);
        this.ObjEpisodeMap.transform.SetParent(PositionMap, false);

        // The extra-stage map is shifted to x 760, and regular maps sit at 0; both use y -26.
        if (episodeNo == EXTRA_STAGE_EPISODE)
        {
            ObjEpisodeMap.transform.localPosition   = new Vector3(760, -26, 0);
        }
        else
        {
            ObjEpisodeMap.transform.localPosition   = new Vector3(0, -26, 0);
        }

        CurrentEpisodeMapNo = episodeNo;

		UIEpisodeMap epMap = ObjEpisodeMap.GetComponent<UIEpisodeMap>();
		this.ObjEpisodeMap.name = objResEpisodeMap.name;
		// Spawns the normal balls from the level-ball data before the loop below collects them, so
		// the generated balls are included.
		ReadLevelBallJsonFile (epMap, strLevelBallData, episodeNo, true);

       	int index = 1;
        int gid = 0;
        // Includes inactive children. Bonus balls are hidden and not counted, so gid follows
        // normal balls only. A ball is locked when its gid is above the current level or the level
        // is locked on the server side.
        foreach (UILevelBallButton levelBallBtn in ObjEpisodeMap.GetComponentsInChildren<UILevelBallButton>(true))
        {
            gid = (episodeNo - 1) * LEVEL_COUNT_BY_EPISODE + index;            

            if (levelBallBtn.m_LevelBallType == UILevelBallButton.LevelBallType.Bonus)
            {               
                levelBallBtn.gameObject.SetActive(false);
            }
            else
            {
                listLevelBallButton.Add(levelBallBtn);

                bool locked;
                if ( gid <= MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo && false == ServerDataTable.IsLockedLevel(gid) )
                    locked = false;
                else
                    locked = true;

                
                if (levelBallBtn.m_LevelBallType == UILevelBallButton.LevelBallType.Normal)
                {
                    levelBallBtn.SetLevelBallNormal(gid, episodeNo, locked, MapData.GetGoalTarget(gid) == GoalTarget.RescueVS, MapData.IsHardLevel(gid)) ;

                    // Boss levels get a ball effect, except the current level, whose highlight
                    // SetPlayerProfilePosition picks from the boss prefabs.
                    if (MapData.GetGoalTarget(gid ) == GoalTarget.RescueVS && gid != MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo)
                    {
                        // 보스 레벨볼 Effect
                        GameObject objLevelBallEffectBoss = Instantiate(PrefabLevelBallEffectBoss);
                        objLevelBallEffectBoss.transform.SetParent(levelBallBtn.transform, false);
                        objLevelBallEffectBoss.transform.localPosition = new Vector2(-1.4f, -14.6f);
                    }
                }

                ++index;
            }                
        }

		// Called after CurrentEpisodeMapNo is set, because LoadComingSoonCloud compares it with
		// the locked episode.
		LoadComingSoonCloud();	// 곧 만나요 클라우드.
        Vector3 offset = new Vector3(59f, -56f, 0);		// friendProfile offset

        // Friends whose level lies on this episode get a frame; episode 2 covers gid 46..90. A
        // ball takes a frame only while its FriendCount is below 1. The two-per-row offset terms
        // are therefore 0 for every frame placed here.
        foreach (PacketDataAppFriend friendInfo in MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.Values)
        {
            if (friendInfo.gid > (episodeNo - 1) * LEVEL_COUNT_BY_EPISODE && friendInfo.gid <= episodeNo * LEVEL_COUNT_BY_EPISODE && !ServerDataTable.IsLockedLevel(friendInfo.gid))
            {
                int levelIndex = (friendInfo.gid - 1) % LEVEL_COUNT_BY_EPISODE;
                if (levelIndex < listLevelBallButton.Count && listLevelBallButton[levelIndex].FriendCount < 1)
                {
                    GameObject objFriendProfileFrame = Instantiate(PrefabProfileFrameFriend);
                    objFriendProfileFrame.transform.SetParent(PositionProfileParent, false);
                    objFriendProfileFrame.transform.localPosition = listLevelBallButton[levelIndex].transform.localPosition + offset;
                    objFriendProfileFrame.transform.localPosition += new Vector3(41 * (listLevelBallButton[levelIndex].FriendCount % 2), -41 * (listLevelBallButton[levelIndex].FriendCount / 2), 0);
                    objFriendProfileFrame.GetComponent<UILobbyProfileFrame>().SetData(friendInfo.uid, MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(friendInfo.uid), listLevelBallButton[levelIndex].FriendCount);
                    listLevelBallButton[levelIndex].FriendCount++;
                    listFriendProfileFrames.Add(objFriendProfileFrame);
                }
            }
        }

        // Lovely friends already in dicFriendsInfo are skipped, so no one gets two frames.
        foreach (PacketDataFriend friendInfo in MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.Values)
        {
            if (MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(friendInfo.uid) == true)
                continue;

            if (friendInfo.gid > (episodeNo - 1) * LEVEL_COUNT_BY_EPISODE && friendInfo.gid <= episodeNo * LEVEL_COUNT_BY_EPISODE && !ServerDataTable.IsLockedLevel(friendInfo.gid))
            {
                int levelIndex = (friendInfo.gid - 1) % LEVEL_COUNT_BY_EPISODE;
                if (levelIndex < listLevelBallButton.Count && listLevelBallButton[levelIndex].FriendCount < 1)
                {
                    GameObject objFriendProfileFrame = Instantiate(PrefabProfileFrameFriend);
                    objFriendProfileFrame.transform.SetParent(PositionProfileParent, false);
                    objFriendProfileFrame.transform.localPosition = listLevelBallButton[levelIndex].transform.localPosition + offset;
                    objFriendProfileFrame.transform.localPosition += new Vector3(41 * (listLevelBallButton[levelIndex].FriendCount % 2), -41 * (listLevelBallButton[levelIndex].FriendCount / 2), 0);
                    objFriendProfileFrame.GetComponent<UILobbyProfileFrame>().SetData_LovelyFriend(friendInfo, listLevelBallButton[levelIndex].FriendCount);                    
                    listLevelBallButton[levelIndex].FriendCount++;
                    listFriendProfileFrames.Add(objFriendProfileFrame);
                }
            }
        }


        // Clears the loading flag before refreshing stars and the profile position for the new
        // map.
        IsLoadingEpisode = false;
		RefreshLobbyPlayerState();

        // Shortcut handling: 2 and 3 open sub-menu toggles 0 and 2, and 1 presses the current
        // level ball. Any shortcut of 1 or more is reported as an app event.
        if (!MonoSingleton<PlayerDataManager>.Instance.SkippedLobbyPopup)
        {
            if (UIManager.ShortCutStartIndex == 2)
            {
                lobbyRightSubMenu.ToggleSubMenu[0].isOn = true;
            }
            else if (UIManager.ShortCutStartIndex == 3)
            {
                lobbyRightSubMenu.ToggleSubMenu[2].isOn = true;
            }
            else if (UIManager.ShortCutStartIndex == 1)
            {
                PressCurrentLevelball();
            }

            if (UIManager.ShortCutStartIndex >= 1)
            {
                MonoSingleton<AppEventManager>.Instance.SendAppEventMISCUseIOSShortcutItemMenu(UIManager.ShortCutStartIndex);
            }
        }
    }

    //-------------------------------------------------------------------------	    
    public void AddLovelyFriendProfile(PacketDataFriend friendInfo)
    {
        // Adds one lovely friend's frame to the episode on screen, using the same rules as
        // LoadEpisodeMap. It is skipped when the friend is in dicFriendsInfo, the level is outside
        // this episode or locked, or the ball already has a friend.
        if (MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(friendInfo.uid) == true)
            return;

        Vector3 offset = new Vector3(59f, -56f, 0); // friendProfile offset

        if (friendInfo.gid > (CurrentEpisodeMapNo - 1) * LEVEL_COUNT_BY_EPISODE && friendInfo.gid <= CurrentEpisodeMapNo * LEVEL_COUNT_BY_EPISODE && !ServerDataTable.IsLockedLevel(friendInfo.gid))
        {
            int levelIndex = (friendInfo.gid - 1) % LEVEL_COUNT_BY_EPISODE;
            if (levelIndex < listLevelBallButton.Count && listLevelBallButton[levelIndex].FriendCount < 1)
            {
                GameObject objFriendProfileFrame = Instantiate(PrefabProfileFrameFriend);
                objFriendProfileFrame.transform.SetParent(PositionProfileParent, false);
                objFriendProfileFrame.transform.localPosition = listLevelBallButton[levelIndex].transform.localPosition + offset;
                objFriendProfileFrame.transform.localPosition += new Vector3(41 * (listLevelBallButton[levelIndex].FriendCount % 2), -41 * (listLevelBallButton[levelIndex].FriendCount / 2), 0);
                objFriendProfileFrame.GetComponent<UILobbyProfileFrame>().SetData_LovelyFriend(friendInfo, listLevelBallButton[levelIndex].FriendCount);
                listLevelBallButton[levelIndex].FriendCount++;
                listFriendProfileFrames.Add(objFriendProfileFrame);
            }
        }
    }

	//-------------------------------------------------------------------------		
	public void PressCurrentLevelball()
	{
		// Presses the current level's ball only when that index exists on the loaded map.
		int currentLevelBallIndex = (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo-1)%LEVEL_COUNT_BY_EPISODE ;

		if (currentLevelBallIndex >= 0 && listLevelBallButton != null && listLevelBallButton.Count > currentLevelBallIndex)
		{
			listLevelBallButton[currentLevelBallIndex].OnPressButton();
		}
	}

    //-------------------------------------------------------------------------		
    public void MapScrollToLevelBallPosition(float tweenTime, int levelBallIndex)
    {
        // levelBallIndex must be a valid index of the loaded map's balls. The map scrolls so that
        // ball ends at the content origin, within MapScrolling's clamp.
        StartCoroutine(MapScrolling(tweenTime, listLevelBallButton[levelBallIndex].transform.localPosition.x * -1f));
    }

    //-------------------------------------------------------------------------		
    public void StartLobbyMapStoryTellingWitch()
    {
        // Needs at least 15 balls (indexes 1 and 14 are read). IsDoingStoryTelling stays true
        // until the map scroll ends at about 3.1 s (1.5 s delay plus 1.6 s), and then the story
        // message popup opens. The witch is destroyed when its 3 s move ends after a 0.5 s delay.
        GameObject objWitch = Instantiate( Resources.Load("LobbyMapWitchAnimation") ) as GameObject;
        if(objWitch)
        {
            IsDoingStoryTelling = true;
            objWitch.transform.SetParent(listLevelBallButton[14].transform.parent, false);
            objWitch.transform.position = listLevelBallButton[1].transform.position; 
            objWitch.transform.DOLocalMoveX(1645, 3).SetEase( Ease.InQuart ).SetDelay(0.5f).OnComplete( ()=>
            {
                Destroy(objWitch);
            });

            mapScrollContent.transform.DOLocalMoveX(600, 1.6f).SetDelay(1.5f).OnComplete( ()=>
            {
                MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupStoryTellingMessage);
                IsDoingStoryTelling = false;
            });
        }
    }

	//-------------------------------------------------------------------------		
    private void UpdateUserProfileTween(bool stopTween = false)
    {
        // Needs an existing profile with a TweenPosition. When enabled, the tween bobs between the
        // current position and 10 units above it.
        TweenPosition tweenPos = ObjPlayerProfile.GetComponent<TweenPosition>();
        
        if (stopTween)
        {
            tweenPos.enabled = false;
        }
        else
        {   
            tweenPos.enabled = true;
            tweenPos.from = ObjPlayerProfile.transform.localPosition;
            tweenPos.to = ObjPlayerProfile.transform.localPosition + new Vector3(0, 10, 0);
        }
    }

    //-------------------------------------------------------------------------		
    private void LoadComingSoonCloud()
    {
        // On the locked episode, LockedStageNum 1 shows both clouds with the button on the first
        // one, and 2 shows only the second cloud with the button on it. Stage 3 hides all of them,
        // and other values leave them as they were. Other episodes hide everything.
        if (ServerDataTable.LockedEpisodeNum == CurrentEpisodeMapNo)
        {
            switch(ServerDataTable.LockedStageNum)
            {
                case 1:
                    ComingSoonCloud[0].SetActive(true);
                    ComingSoonCloud[1].SetActive(true);
                    ButtonComingSoon.SetActive(true);
                    ButtonComingSoon.transform.localPosition = ComingSoonCloud[0].transform.localPosition;
                break;
                case 2:
                    ComingSoonCloud[0].SetActive(false);
                    ComingSoonCloud[1].SetActive(true);
                    ButtonComingSoon.SetActive(true);
                    ButtonComingSoon.transform.localPosition = ComingSoonCloud[1].transform.localPosition;
                break;
                case 3:
                    ComingSoonCloud[0].SetActive(false);
                    ComingSoonCloud[1].SetActive(false);
                    ButtonComingSoon.SetActive(false);
                break;
                default:
                break;
            }
        }
        else
        {            
            ComingSoonCloud[0].SetActive(false);
            ComingSoonCloud[1].SetActive(false);
            ButtonComingSoon.SetActive(false);
        }
    }

	//-------------------------------------------------------------------------	
	public void OnPressButtonComingSoon()
    {
        // Plays the default click sound, then opens the coming-soon popup.
        SoundSFX.Play();
        MonoSingleton<PopupManager>.Instance.Open( PopupType.PopupComingSoon );
    }   

    //-------------------------------------------------------------------------	   
    public static void ReadLevelBallJsonFile(UIEpisodeMap epMap, string strLevelBall, int episodeNo = 0, bool checkPlayable = false)
    {
        // The normal array holds flat x,y pairs. At i = 4, the third ball goes to (normal[4],
        // normal[5]). Locked levels are skipped with MapData.LEVEL_NORMAL_COUNT_PER_EPISODE and
        // never created, so later balls shift down in the list. Each ball starts as an unlocked
        // level i/2+1 of episode 1 until LoadEpisodeMap sets it. A null parse result creates
        // nothing.
        LevelBallJSON levelBallInfo = JsonUtility.FromJson<LevelBallJSON>(strLevelBall);
        if (levelBallInfo != null)
        {
            for (int i = 0; i < levelBallInfo.normal.Length; i+=2)
            {
                if (checkPlayable && episodeNo != EXTRA_STAGE_EPISODE && ServerDataTable.IsLockedLevel((episodeNo - 1) * MapData.LEVEL_NORMAL_COUNT_PER_EPISODE + (i / 2) + 1))
                    continue;

                GameObject objLevelBallNormal = Instantiate(MonoSingleton<LobbyManager>.Instance.PrefabLevelBallButtonNormal);
                objLevelBallNormal.GetComponent<UILevelBallButton>().SetLevelBallNormal(i/2+1, 1, false, false, false);
                objLevelBallNormal.transform.SetParent(epMap.ObjLevelBallGroupNormal.transform, false);
                objLevelBallNormal.transform.localPosition = new Vector3(levelBallInfo.normal[i], levelBallInfo.normal[i + 1], 0);
            }
            
        }
    }

    //-------------------------------------------------------------------------	  
    private IEnumerator MapScrolling(float tweenTime, float targetPositionX)
    {
        // The end point is clamped by direction and orientation. In landscape, a start of -500 and
        // a target of -1500 give max(-1500, -925) = -925. In portrait, a target of 1500 when
        // scrolling right gives 1241.
        float startPositionX = mapScrollContent.anchoredPosition.x;
        float currentPositionX = startPositionX;
        float endPositionX; 

        if (startPositionX < targetPositionX)
        {            
            if (currentScreenOrientation == ScreenOrientation.Portrait)
                endPositionX = Mathf.Min(targetPositionX, 1241);
            else
                endPositionX = Mathf.Min(targetPositionX, 925);
        }
        else
        {
            if (currentScreenOrientation == ScreenOrientation.Portrait)
                endPositionX = Mathf.Max(targetPositionX, -1241);
            else
                endPositionX = Mathf.Max(targetPositionX, -925);
        }
               
        Vector2 contentPosition = mapScrollContent.anchoredPosition;

        // The tween writes into the captured local, and the loop copies it into the content every
        // frame. The do-while applies at least one frame even for a zero-length tween.
        Tweener tween = DOTween.To(x => currentPositionX = x, startPositionX, endPositionX, tweenTime);

        do
        {
            contentPosition.x = currentPositionX;
            mapScrollContent.anchoredPosition = contentPosition;
            yield return null;
        }
        while (tween.IsPlaying());
    }

    public delegate void RatingCallback();

    public event RatingCallback ratingCallback;

    /// <summary>
    /// Stores the argument as the only callback, replacing any subscribers, and calls it at once
    /// before any check. The rating popup then needs the server's minimum time gap since the stored
    /// timestamp, an online connection and newRatingOn set. A stored 0 makes the gap the full
    /// current timestamp.
    /// </summary>
    public void CheckRatingPopupConditionAfterStageClear( RatingCallback _ratingCallback = null )
    {
        ratingCallback = _ratingCallback;
        if (ratingCallback != null)
        {
            ratingCallback();
        }

        if (PlayerPrefs.HasKey("FirstInstalledVersion") == false)
        {
            PlayerPrefs.SetString("FirstInstalledVersion", GlobalSetting.ConfigData.AppVersion);
        }

        string firstInstalledVersion = PlayerPrefs.GetString("FirstInstalledVersion");

        int currentTimestamp = Utils.ConvertToTimestamp(DateTime.UtcNow);
        int lastRatingTimestamp = PlayerPrefs.GetInt(LAST_RATING_TICK, 0);
        int timeGap = currentTimestamp - lastRatingTimestamp;
        if (timeGap < MonoSingleton<ServerDataTable>.Instance.minRatingTimeGap)
        {
			return;
        }
        
        // Check the net connect state
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus != InternetReachabilityVerifier.Status.NetVerified)
        {
            return;
        }

        if(MonoSingleton<ServerDataTable>.Instance.newRatingOn == 0)
        {
            return;
        }

        // Both branches need no IS_RATING_OK mark for the running version and a level above
        // ratingStartLevel. NEW_POPUP is used when the first installed version equals the running
        // one, and UPDATE_POPUP after an app update.
        if (firstInstalledVersion == GlobalSetting.ConfigData.AppVersion)
        {
            if (PlayerPrefs.GetInt("IS_RATING_OK" + GlobalSetting.ConfigData.AppVersion, 0) == 0 && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo > MonoSingleton<ServerDataTable>.Instance.ratingStartLevel)
            {
                PopupRating.type = RatingType.NEW_POPUP;
                MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRating);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("IS_RATING_OK" + GlobalSetting.ConfigData.AppVersion, 0) == 0 && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo > MonoSingleton<ServerDataTable>.Instance.ratingStartLevel)
            {
                PopupRating.type = RatingType.UPDATE_POPUP;
                MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRating);
            }
        }
    }
    
    /// <summary>
    /// The first pass re-parents each icon listed in the server table: location 0 goes to the side
    /// and any other value to the bottom. The second pass applies the priorities as sibling indexes
    /// only after every icon has its final parent, so later moves do not shift earlier ones.
    /// </summary>
    public void SetIconLocation() 
    { 
        for (int i = 0; i < listLobbyIcons.Length; i++)
        {
            if (MonoSingleton<ServerDataTable>.Instance.m_dicTableIconLocation.ContainsKey(i + 1))
            {
                if (MonoSingleton<ServerDataTable>.Instance.m_dicTableIconLocation[i + 1].location == 0)
                {
                    listLobbyIcons[i].transform.SetParent(SideIconLocation);
                }
                else
                {
                    listLobbyIcons[i].transform.SetParent(BottomIconLocation);
                }
            }
        }

        for (int i = 0; i < listLobbyIcons.Length; i++)
        {
            if (MonoSingleton<ServerDataTable>.Instance.m_dicTableIconLocation.ContainsKey(i + 1))
            {
                listLobbyIcons[i].transform.SetSiblingIndex(MonoSingleton<ServerDataTable>.Instance.m_dicTableIconLocation[i + 1].priority);
            }
        }
    }

    public bool IsLobbyIconUXTest()
    {
        // Returns the server's UX-test switch.
        if (MonoSingleton<ServerDataTable>.Instance.EnableLobbyIconUXTest)
            return true;
        else
            return false;
    }

    public void LobbyIconUXTest()
    {
        // Clears every icon's notice first, then animates the first active candidate in priority
        // order.
        if (!IsLobbyIconUXTest())
            return;

        foreach (GameObject g in listLobbyIcons)
        {
            g.GetComponent<LobbyIcon>().SetOffNoticeAndAnimation();
        }

        bool didShowAnimation = false;
        for (int i = 0; i < listUXTestTargetIcons.Count; i++)
        {
            if (!listUXTestTargetIcons[i].gameObject.activeSelf)
                continue;

            listUXTestTargetIcons[i].SetOnNoticeAndAnimation();
            didShowAnimation = true;
            break;
        }

        if (!didShowAnimation)
        {
            // With no active candidate, it draws random pool entries until one is active. After 50
            // failed checks cnt ends at -1 and no icon is animated; otherwise the found icon gets
            // the notice.
            int index = UnityEngine.Random.Range(0, RandomListWhenNoTarget.Length);
            int cnt = 50;
            while (cnt-- > 0 && !listLobbyIcons[(int)RandomListWhenNoTarget[index]].gameObject.activeSelf)
            {
                index = UnityEngine.Random.Range(0, RandomListWhenNoTarget.Length);
            }

            if (cnt >= 0)
            {
                listLobbyIcons[(int)RandomListWhenNoTarget[index]].GetComponent<LobbyIcon>().SetOnNoticeAndAnimation();
            }
        }
    }

    private void AddUXTestIconsOnPriority()
    {
        // Fixed order: CohortSale, OnecoinChallenge, League, DailyBonusLevel, SweetGarden,
        // StepSpin. Quest is inserted second on UTC weekends and fifth (before SweetGarden) on
        // weekdays.
        listUXTestTargetIcons.Clear();

        listUXTestTargetIcons.Add(listLobbyIcons[(int)LobbyIconType.CohortSale].GetComponent<LobbyIcon>());
        listUXTestTargetIcons.Add(listLobbyIcons[(int)LobbyIconType.OnecoinChallenge].GetComponent<LobbyIcon>());
        listUXTestTargetIcons.Add(listLobbyIcons[(int)LobbyIconType.League].GetComponent<LobbyIcon>());
        listUXTestTargetIcons.Add(listLobbyIcons[(int)LobbyIconType.DailyBonusLevel].GetComponent<LobbyIcon>());
        listUXTestTargetIcons.Add(listLobbyIcons[(int)LobbyIconType.SweetGarden].GetComponent<LobbyIcon>());
        listUXTestTargetIcons.Add(listLobbyIcons[(int)LobbyIconType.StepSpin].GetComponent<LobbyIcon>());

        if (DateTime.UtcNow.DayOfWeek == DayOfWeek.Saturday || DateTime.UtcNow.DayOfWeek == DayOfWeek.Sunday)
        {
            listUXTestTargetIcons.Insert(1, listLobbyIcons[(int)LobbyIconType.Quest].GetComponent<LobbyIcon>());
        }
        else
        {
            listUXTestTargetIcons.Insert(4, listLobbyIcons[(int)LobbyIconType.Quest].GetComponent<LobbyIcon>());
        }
    }

    public void RemoveUXTestIcon(LobbyIconType iconType)
    {
        // Removes the icon's notice and drops it from the candidates, so LobbyIconUXTest moves on
        // to the next one; icons not in the list are left untouched.
        LobbyIcon icon = listLobbyIcons[(int)iconType].GetComponent<LobbyIcon>();
        if (listUXTestTargetIcons.Contains(icon))
        {
            icon.SetOffNoticeAndAnimation();
            listUXTestTargetIcons.Remove(icon);
        }
    }

    public int GetLobbyIconLocation(LobbyIconType type)
    {
        // Returns the server table's location for the icon. Without a table entry, it returns the
        // icon's sibling index + 1.
        if (MonoSingleton<ServerDataTable>.Instance.m_dicTableIconLocation.ContainsKey((int)type+1))
        {
            return MonoSingleton<ServerDataTable>.Instance.m_dicTableIconLocation[(int)type + 1].location;
        }
        return listLobbyIcons[(int)type].transform.GetSiblingIndex() + 1;
    }

    public int GetIconLocationOrder(LobbyIconType type)
    {
        // Returns the icon's 1-based position among active siblings before it. For example,
        // sibling index 3 with one inactive icon before it gives 3 - 1 + 1 = 3.
        Transform iconTransformParent = listLobbyIcons[(int)type].transform.parent;
        int siblingIndex = listLobbyIcons[(int)type].transform.GetSiblingIndex();
        int notActiveObejctCnt = 0;
        for (int i = 0; i < siblingIndex; i++)
        {
            if (!iconTransformParent.GetChild(i).gameObject.activeSelf)
                notActiveObejctCnt += 1;
        }

        return siblingIndex - notActiveObejctCnt + 1;
    }
}
