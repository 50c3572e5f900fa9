/*
 * Shows a support message with attached rewards and claims them from the server on OK. SetPopup
 * must run first, because the reply handler reads the stored item array. On a successful reply it
 * grants each item, opens the reward popup, sets coins from the reply and clears the notice text.
 * On an error it only hides the loading overlay and leaves this popup open.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCSReward : Popup
{
	public Text TextMessage;

	private PacketDataItemList[] rewardItemDatas;

	public void SetPopup(string message, PacketDataItemList[] rewardItemDatas)
	{
		TextMessage.text = message;
		this.rewardItemDatas = rewardItemDatas;
	}

	public override void OnEventOK()
	{
		// Loading stays visible until WaitNetworkClaim runs, whatever the result.
		MonoSingleton<UIManager>.Instance.ShowLoading();
		NetRequestCSRewarded.Request(WaitNetworkClaim);
	}

	private void WaitNetworkClaim(ResPacketCSRewarded res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		if (!res.IsError())
		{
			base.OnEventOK();
			for (int i = 0; i < rewardItemDatas.Length; i++)
			{
				MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)rewardItemDatas[i].item_idx, rewardItemDatas[i].item_count, AppEventManager.ItemEarnedBy.CS_Reward);
			}
			PopupRewardItems popupRewardItems = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
			popupRewardItems.SetData(rewardItemDatas);
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_NOTICE_CHECK.myinfo.coin);
			// Clearing the notice text marks the support message as handled in the local player
			// info.
			MonoSingleton<PlayerDataManager>.Instance.myInfo.notice.n_txt = null;
		}
	}
}
