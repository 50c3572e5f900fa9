/*
 * Base class for lobby icons. It turns the notice badge and the animator's Notice bool on or off
 * together.
 */
using UnityEngine;

public class LobbyIcon : MonoBehaviour
{
	public GameObject ObjNotice;
	public Animator AnimatorIcon;

	public void SetOnNoticeAndAnimation()
	{
		ObjNotice.SetActive(true);
		AnimatorIcon.SetBool("Notice", true);
	}

	public void SetOffNoticeAndAnimation()
	{
		ObjNotice.SetActive(false);
		AnimatorIcon.SetBool("Notice", false);
	}
}
