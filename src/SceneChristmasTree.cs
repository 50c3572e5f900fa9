/*
 * Drives the Christmas tree event screen. It places three reward milestones along a progress bar
 * from the season event's gift-box scores and fills each decoration slot with a sock sprite, a
 * decoration prefab or a decoration sprite. Start calls Refresh once. Update then calls
 * RefreshUpdate every frame, which recomputes currentBoxIndex from PlayerDataManager.DecoScore,
 * retriggers the Santa and deer idle animations when the index changes, and tints the milestones.
 * currentBoxIndex also chooses the touch animations and what the reward box button opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SceneChristmasTree : SceneClass
{   
    public Camera UICamera;
    public CanvasScaler UICanvasScalar;

    public Slider sliderDecoCount;
    public GameObject[] rewardMileStones;
    public Image rewardBoxImage;
    public Sprite[] rewardBoxSprite;
    public Sprite[] rewardBoxEffectSprite;

    public GameObject[] decoObjs;

    bool DisableBackKey = false;

    public Animator santaAnimator;
    public Animator deerAnimator;

    public GameObject[] arrows;
    public Text[] rewardMileStoneTexts;


    /// <summary>
    /// Number of gift boxes reached: 0 below the first threshold, then 1, 2 or 3; rewritten by
    /// RefreshUpdate every frame.
    /// </summary>
    public int currentBoxIndex = 0;

    /// <summary>
    /// Gift-box thresholds copied from event data in Refresh; openScore3 is treated as the full
    /// bar, so it is the divisor for the slider and milestone positions.
    /// </summary>
    int openScore1 = 1;
    int openScore2 = 1;
    int openScore3 = 1;

    /// <summary>
    /// Index from the previous RefreshUpdate, compared with the new one to detect a change of
    /// stage.
    /// </summary>
    public int beforeBoxIndex = 0;

    public override void Awake()
    {
        base.Awake();
    }

    public override void SetCoinCurrencyUI()
    {
        MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
    }

    public override void SetCouponCurrencyUI()
    {
        MonoSingleton<UIManager>.Instance.SetCouponCurrencyMenuLayer( false, UIManager.CouponPositionType.Position3 );
    }

    public override void SetCookieCurrencyUI()
    {
        MonoSingleton<UIManager>.Instance.HideCookieCurrentMenuLayer();
    }

    public override IEnumerator OnSceneShow()
    {
        SetCouponCurrencyUI();
        SetCoinCurrencyUI();
        SetCookieCurrencyUI();

        yield return null;
    }


    void OnEnable()
    {
        MonoSingleton<AdNetworkManager>.Instance.HideBanner();

        SoundManager.PlayConnection("XMasTree");
    }

    void OnDisable()
    {
    }

    public void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Expects at least three gift_box_info entries and at least decoObjs.Length entries in
        // user_deco_list.
        PacketDataEvent eventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

        openScore1 = eventData.event_info.gift_box_info[0].open_score;
        openScore2 = eventData.event_info.gift_box_info[1].open_score;
        openScore3 = eventData.event_info.gift_box_info[2].open_score;

        // Milestones sit at their threshold's share of openScore3; for openScore1 = 10 and
        // openScore3 = 40 the ratio 0.25 gives x = 0.25 * 400 - 200 = -100.
        rewardMileStones[0].transform.localPosition = new Vector3(GetMileStonePosX((float)openScore1 / openScore3), 0, 0);
        rewardMileStones[1].transform.localPosition = new Vector3(GetMileStonePosX((float)openScore2 / openScore3), 0, 0);
        rewardMileStones[2].transform.localPosition = new Vector3(GetMileStonePosX(1), 0, 0);

        rewardMileStoneTexts[0].text = openScore1.ToString();
        rewardMileStoneTexts[1].text = openScore2.ToString();
        rewardMileStoneTexts[2].text = openScore3.ToString();

        for(int i = 0; i < decoObjs.Length; i++)
        {
            // Removes the decoration or effect created by an earlier Refresh so repeated refreshes
            // do not stack objects.
            if (decoObjs[i].transform.childCount > 0)
            {
                NGUITools.DestroyChildren(decoObjs[i].transform);
            }

            // A did of 0 marks an empty slot, shown as a sock; (i + 1) % 2 alternates sprites,
            // slot 0 taking sprSocks[1] and slot 1 taking sprSocks[0].
            if (eventData.event_info.user_deco_list[i].did == 0)
            {
                decoObjs[i].GetComponent<Image>().enabled = true;
                decoObjs[i].GetComponent<Image>().sprite = MonoSingleton<UIManager>.Instance.sprSocks[(i + 1) % 2];
                decoObjs[i].GetComponent<Image>().SetNativeSize();
            }
            else
            {
                // A decoration with a prefab hides the slot's own Image; one without falls back to
                // a sprite from UIManager.
                GameObject pref = GetDecoPrefab(eventData.event_info.user_deco_list[i].did);

                if(pref != null)
                {
                    GameObject decoObj = GameObject.Instantiate(pref);
                    decoObj.transform.SetParent(decoObjs[i].transform);
                    decoObj.transform.localPosition = Vector3.zero;
                    decoObj.transform.localScale = Vector3.one;

                    decoObjs[i].GetComponent<Image>().enabled = false;
                }
                else
                {
                    decoObjs[i].GetComponent<Image>().enabled = true;
                    decoObjs[i].GetComponent<Image>().sprite = MonoSingleton<UIManager>.Instance.GetChristmasDecoSprite(eventData.event_info.user_deco_list[i].did);

                    decoObjs[i].GetComponent<Image>().SetNativeSize();
                }

                // A score_type of 1 adds the good effect on top of the decoration.
                if (eventData.event_info.user_deco_list[i].score_type == 1)
                {
                    GameObject goodEffect = GameObject.Instantiate(MonoSingleton<UIManager>.Instance.decoEffectGood);
                    goodEffect.transform.SetParent(decoObjs[i].transform);
                    goodEffect.transform.localPosition = Vector3.zero;
                    goodEffect.transform.localScale = Vector3.one;
                }
                else
                {

                }

            }

            // Every slot gets this scale, whichever branch filled it.
            decoObjs[i].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }

        // RefreshUpdate only retriggers the animators when the index changes, so RefreshAnimator
        // is called here to set the idle trigger on first show even if the index stays 0.
        RefreshUpdate();
        RefreshAnimator();
    }

    /// <summary>
    /// Indices 2 and 3 share the Idle3 trigger.
    /// </summary>
    public void RefreshAnimator()
    {
        if(currentBoxIndex == 0)
        {
            santaAnimator.SetTrigger("Idle1");
            deerAnimator.SetTrigger("Idle1");
        }
        else if (currentBoxIndex == 1)
        {
            santaAnimator.SetTrigger("Idle2");
            deerAnimator.SetTrigger("Idle2");
        }
        else if (currentBoxIndex >= 2)
        {
            santaAnimator.SetTrigger("Idle3");
            deerAnimator.SetTrigger("Idle3");
        }
    }

    /// <summary>
    /// Only did 3, 6, 8, 11, 16 and 17 have prefabs; any other id returns null and Refresh uses a
    /// sprite instead.
    /// </summary>
    GameObject GetDecoPrefab(int did)
    {
        GameObject prefab = null;

        switch (did)
        {
            case 3: prefab = MonoSingleton<UIManager>.Instance.deco3Prefabs; break;
            case 6: prefab = MonoSingleton<UIManager>.Instance.deco6Prefabs; break;
            case 8: prefab = MonoSingleton<UIManager>.Instance.deco8Prefabs; break;
            case 11: prefab = MonoSingleton<UIManager>.Instance.deco11Prefabs; break;
            case 16: prefab = MonoSingleton<UIManager>.Instance.deco16Prefabs; break;
            case 17: prefab = MonoSingleton<UIManager>.Instance.deco17Prefabs; break;
        }

        return prefab;
    }

    void RefreshUpdate()
    {
        // Fill is clamped to 1; with openScore3 = 40, a score of 30 gives 0.75 and a score of 50
        // gives 1.0.
        sliderDecoCount.value = Mathf.Min((float)MonoSingleton<PlayerDataManager>.Instance.DecoScore / openScore3, 1.0f);


        currentBoxIndex = 0;
            
        // Thresholds are tested from highest down so the largest one reached wins; with thresholds
        // 10, 20, 40 a score of 25 gives index 2.
        if(MonoSingleton<PlayerDataManager>.Instance.DecoScore  >= openScore3)
        {
            currentBoxIndex = 3;
        }
        else if (MonoSingleton<PlayerDataManager>.Instance.DecoScore >= openScore2)
        {
            currentBoxIndex = 2;
        }
        else if (MonoSingleton<PlayerDataManager>.Instance.DecoScore >= openScore1)
        {
            currentBoxIndex = 1;
        }

        // Because this runs every frame, the idle trigger is only set when the stage actually
        // changes.
        if(beforeBoxIndex != currentBoxIndex)
        {
            RefreshAnimator();
        }

        beforeBoxIndex = currentBoxIndex;

        SetRewardBoxImage(currentBoxIndex);
    }

    #region Animation
    /// <summary>
    /// Fires Touch together with the idle trigger for the current stage, index 2 and above using
    /// stage 3.
    /// </summary>
    public void OnPressSanta()
    {
        santaAnimator.SetTrigger("Touch");

        if (currentBoxIndex == 0)
        {
            santaAnimator.SetTrigger("IdleAfterTouch1");
        }
        else if (currentBoxIndex == 1)
        {
            santaAnimator.SetTrigger("IdleAfterTouch2");
        }
        else if (currentBoxIndex >= 2)
        {
            santaAnimator.SetTrigger("IdleAfterTouch3");
        }
    }

    /// <summary>
    /// Same pattern as OnPressSanta, applied to the deer.
    /// </summary>
    public void OnPressDeer()
    {
        deerAnimator.SetTrigger("Touch");

        if (currentBoxIndex == 0)
        {
            deerAnimator.SetTrigger("IdleAfterTouch1");
        }
        else if (currentBoxIndex == 1)
        {
            deerAnimator.SetTrigger("IdleAfterTouch2");
        }
        else if (currentBoxIndex >= 2)
        {
            deerAnimator.SetTrigger("IdleAfterTouch3");
        }
    }

    #endregion

    
    /// <summary>
    /// Besides the per-frame refresh, keys 1 to 4 set Santa's triggers directly, bypassing the
    /// stage logic.
    /// </summary>
    void Update()
    {
        RefreshUpdate();

        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            santaAnimator.SetTrigger("Idle1");
        }
        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            santaAnimator.SetTrigger("Idle2");
        }
        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            santaAnimator.SetTrigger("Idle3");
        }

        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            santaAnimator.SetTrigger("Touch");
        }
    }

    /// <summary>
    /// Only the milestone whose number equals index is white and the rest are gray, so index 0
    /// grays all three; the text colour is set inside the image loop, so a milestone without Image
    /// children keeps its previous text colour.
    /// </summary>
    private void SetRewardBoxImage(int index)
    {

        for(int i = 0; i < 3; i++)
        {
            Image[] imgs = rewardMileStones[i].transform.GetComponentsInChildren<Image>();

            for(int j = 0; j < imgs.Length; j++)
            {
                if(i + 1 == index)
                {
                    imgs[j].color = Color.white;
                    rewardMileStoneTexts[i].color = Color.white;
                }
                else
                {
                    imgs[j].color = Color.gray;
                    rewardMileStoneTexts[i].color = Color.gray;
                }
            }
        }

        if(index == 0)
        {
            rewardBoxImage.gameObject.SetActive(false);
        }
        else
        {
            rewardBoxImage.gameObject.SetActive(true);

            // Index 1 to 3 maps to rewardBoxSprite[0] to [2].
            rewardBoxImage.sprite = rewardBoxSprite[index-1];
            rewardBoxImage.SetNativeSize();

        }
    }

    /// <summary>
    /// Maps a 0 to 1 ratio onto local x from -200 to 200; 0.5 gives 0.
    /// </summary>
    private float GetMileStonePosX(float value)
    {
        return value * 400.0f - 200.0f;
    }

    /// <summary>
    /// With no box reached the button does nothing; otherwise the popup receives the index 1 to 3.
    /// </summary>
    public void OnPressButtonRewardBox()
    {
        if (currentBoxIndex == 0)
        {
            return;
        }

        PopupChristmasRewardBox popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupChristmasRewardBox) as PopupChristmasRewardBox;

        if (popup)
        {
            popup.SetPopup(currentBoxIndex);
        }
    }

    public void OnPressButtonBack()
    {
        if (DisableBackKey) return;

        SoundSFX.Play(SFXIndex.ButtonClick);

        MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();

        MonoSingleton<UIManager>.Instance.HideCoinCurrentMenuLayer();


        // Returns to the lobby through a colour transition given transparent black.
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby, SceneChangeEffect.Color, new Color(0, 0, 0, 0));
    }
}
