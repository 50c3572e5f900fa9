/*
 * Runs a fortune cookie popup: pressing claim plays the cookie animation, shows a random fortune,
 * reports it, and then reveals the player's quest list. OnEnable resets the popup to its untouched
 * state and darkens the backdrop. OnDisable stops any running sequence and lightens the backdrop
 * again. processShowCookie starts OpeningQuest, which generates quests and closes the popup if
 * there are none. Otherwise it builds one row per quest from a template, animates the rows in one
 * by one, and then shows the all-clear reward and the challenge button. The accept and cancel
 * handlers report the player's choice and close the popup.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupFortuneCookie : Popup
{
	public Animator cookieEffectAnim;

	public GameObject touch;

	public Text fortuneContent;

	public Button claim;

	[Header("Quest")]
	public GameObject ObjQuestListGroup;

	public GameObject ObjBaseQuestList;

	public GameObject ObjButtonChallenge;

	public GameObject ObjButtonClose;

	public Image ImageQuestAllClearRewardIcon;

	public Text TextQuestAllClearRewardCount;

	public RectTransform RectQuestListBack;

	/// <summary>
	/// fortuneMessage and fortuneIndex hold the last fortune drawn by SetFortuneContent; they are
	/// sent with the completion event.
	/// </summary>
	public string fortuneMessage;

	public int fortuneIndex;

	public override void OnEnable()
	{
		base.OnEnable();
		MonoSingleton<PopupManager>.Instance.SetImageBackBlockingDarken();
		// This turns back on the Button component that processShowCookie disabled, so a reopened
		// popup can be claimed again.
		claim.enabled = true;
		touch.SetActive(true);
		fortuneContent.gameObject.SetActive(false);
		ObjQuestListGroup.SetActive(false);
	}

	public void OnDisable()
	{
		// Stopping coroutines cancels a cookie or quest sequence that is still running when the
		// popup is hidden.
		StopAllCoroutines();
		MonoSingleton<PopupManager>.Instance.SetImageBackBlockingLighten();
	}

	private void SetFortuneContent()
	{
		// The integer Random.Range excludes its upper bound, so the index is 1 to 50. For example,
		// 7 gives the key "Popup_FortuneCookie_Content_7".
		fortuneIndex = Random.Range(1, 51);
		string langKey = "Popup_FortuneCookie_Content_" + fortuneIndex;
		fortuneMessage = MonoSingleton<ServerDataTable>.Instance.GetLangValue(langKey);
		MonoSingleton<ServerDataTable>.Instance.SetLangValue(fortuneContent, langKey);
	}

	public void OnPressClaim()
	{
		StartCoroutine(processShowCookie());
	}

	private IEnumerator OpeningQuest()
	{
		// Quest generation is deferred by one frame.
		yield return null;
		MonoSingleton<QuestManager>.Instance.GenerateQuests();
		if (MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count == 0)
		{
			OnEventClose();
		}
		else
		{
			ObjButtonChallenge.SetActive(false);
			ObjQuestListGroup.SetActive(true);
			RectQuestListBack.gameObject.SetActive(false);
			ObjBaseQuestList.SetActive(false);
			// One frame passes after the group is activated before the template's position is
			// read.
			yield return null;
			float baseItemPosX = ObjBaseQuestList.transform.localPosition.x;
			List<GameObject> listObjs = new List<GameObject>();
			listObjs.Add(ObjBaseQuestList);
			// Row 0 reuses the template itself, so only Count minus 1 clones are created; three
			// quests produce two clones.
			for (int i = 1; i < MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count; i++)
			{
				listObjs.Add(Object.Instantiate(ObjBaseQuestList));
			}
			for (int i = 0; i < MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count; i++)
			{
				GameObject obj = listObjs[i];
				if (i != 0)
				{
					// The template already sits under that parent. Clones are attached there with
					// local values kept rather than world position.
					obj.transform.SetParent(ObjBaseQuestList.transform.parent, false);
				}
				// Each row sits 95 units below the previous one; row 2 lands at the template's y
				// minus 190.
				obj.transform.localPosition = new Vector2(baseItemPosX, ObjBaseQuestList.transform.localPosition.y - 95 * i);
				obj.GetComponent<ItemsQuestList>().SetItem(i, MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].index);
				obj.SetActive(false);
				// The wait grows with the index (0.1, 0.34, 0.58 s for rows 0 to 2), so later rows
				// appear at increasing intervals.
				yield return new WaitForSeconds(i * 0.24f + 0.1f);
				obj.SetActive(true);
				// With From, each row slides in from anchored x -220 to its placed position, with
				// an overshoot.
				obj.GetComponent<RectTransform>().DOAnchorPosX(-220f, 0.44f).SetEase(Ease.OutBack)
					.From();
				SoundSFX.Play(SFXIndex.BlockSwap);
			}
			yield return new WaitForSeconds(0.4f);
			RectQuestListBack.gameObject.SetActive(true);
			RectQuestListBack.DOScaleY(0.7f, 0.6f).From();
			SoundSFX.Play(SFXIndex.DailyBonusGet);
			ImageQuestAllClearRewardIcon.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)MonoSingleton<ServerDataTable>.Instance.QuestAllCelarRewardItemIndex);
			TextQuestAllClearRewardCount.text = "x" + MonoSingleton<ServerDataTable>.Instance.QuestAllClearRewardCount;
			yield return new WaitForSeconds(0.5f);
			ObjButtonChallenge.SetActive(true);
			ObjButtonChallenge.transform.DOScale(0.8f, 0.4f).SetEase(Ease.OutBack).From();
			MonoSingleton<LobbyManager>.Instance.ShowLobbyIcon(LobbyIconType.Quest);
		}
	}

	private IEnumerator processShowCookie()
	{
		SoundSFX.Play(SFXIndex.FortuneCookie);
		cookieEffectAnim.SetBool("Show", true);
		touch.SetActive(false);
		// Disabling the Button component stops repeated presses from starting a second sequence.
		claim.enabled = false;
		yield return new WaitForSeconds(4f);
		fortuneContent.gameObject.SetActive(true);
		SetFortuneContent();
		MonoSingleton<AppEventManager>.Instance.SendAppEventFortuneCookieCompleted(fortuneMessage, fortuneIndex);
		yield return new WaitForSeconds(0.6f);
		StartCoroutine(OpeningQuest());
	}

	public void OnPressButtonCancel()
	{
		MonoSingleton<AppEventManager>.Instance.SendAppEventQuestApccept(AppEventManager.QuestAcceptButtonType.CANCEL);
		OnEventClose();
	}

	public void OnPressButtonAccept()
	{
		MonoSingleton<AppEventManager>.Instance.SendAppEventQuestApccept(AppEventManager.QuestAcceptButtonType.ACCEPT);
		OnEventClose();
	}
}
