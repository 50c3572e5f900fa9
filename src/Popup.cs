using UnityEngine;

// Base of every popup: opened and closed through PopupManager.
public class Popup : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnEventClose()
	{
		MonoSingleton<PopupManager>.Instance.ClosePopup(this, false);
	}

	public virtual void OnEventOK()
	{
		MonoSingleton<PopupManager>.Instance.ClosePopup(this, true);
	}
}
