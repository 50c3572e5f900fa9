/*
 * Fills a fixed row of reward slots. Each SetData variant first shows only as many slots as it
 * will fill and hides the multiplier text. It then writes each filled slot's icon and count text
 * through SetSlot.
 */
using UnityEngine;
using UnityEngine.UI;

// Shows received items: one slot (icon and count) per item, unused slots hidden.
public class PopupRewardItems : Popup
{
	public GameObject[] objSlots = new GameObject[4];

	public Image[] imageItems = new Image[4];

	public Text[] textCounts = new Text[4];

	public Text textMultiple;

	public void SetData(ServerItemIndex item, int count)
	{
		ShowSlots(1);
		SetSlot(0, item, PlayerDataManager.GetRewardCountValue(item, count));
	}

	public void SetData(PacketDataItemList[] items)
	{
		// ShowSlots activates as many slots as there are items, but the loop also stops at
		// objSlots.Length, so any items past the last slot are not shown.
		ShowSlots(items.Length);
		for (int i = 0; i < items.Length && i < objSlots.Length; i++)
		{
			SetSlot(i, (ServerItemIndex)items[i].item_idx, PlayerDataManager.GetRewardCountValue((ServerItemIndex)items[i].item_idx, items[i].item_count));
		}
	}

	// Coupons of a season event; multiple is the spin's multiplier (shown when above 1).
	public void SetDataForCoupon(int amount, ServerSeasonEventType type, int multiple)
	{
		ShowSlots(1);
		SetSlot(0, ServerItemIndex.Coupon, amount.ToString());
		// ShowSlots hid this text, and it returns only for a multiplier above 1; for example, 2
		// shows "x2".
		textMultiple.gameObject.SetActive(multiple > 1);
		textMultiple.text = "x" + multiple;
	}

	private void ShowSlots(int count)
	{
		for (int i = 0; i < objSlots.Length; i++)
		{
			objSlots[i].SetActive(i < count);
		}
		textMultiple.gameObject.SetActive(false);
	}

	private void SetSlot(int index, ServerItemIndex item, string count)
	{
		imageItems[index].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(item);
		textCounts[index].text = count;
	}
}
