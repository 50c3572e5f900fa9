using UnityEngine;

namespace FacebookPopup
{
	public class ViewRankingList : MonoBehaviour
	{
		// 1 when this lobby entry offers the guest bonus.
		public static int ranValForGuestBonus;
	}
}
