/*
 * Keeps open popups in a list used as a stack, with the last entry on top. Open loads the prefab
 * named after the PopupType and records that popup's options. Every close goes through Remove,
 * which undoes those options, and then runs one callback. Close and CloseAllPopup run onCancel,
 * while ClosePopup, called by the popup itself, runs onOK or onClose. Update maps the Escape key
 * to the top popup's close action, and Top prunes destroyed popups each time it is read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Opens popups from Resources/Popup/<type> under popupLayer and keeps them on a stack.
public class PopupManager : MonoSingleton<PopupManager>
{
	/// <summary>
	/// A per-popup record. Its flags are kept so that Remove can undo exactly what Open did.
	/// </summary>
	private class Entry
	{
		public PopupType type;
		public Popup popup;
		public bool backClose;
		public System.Action onClose;
		public System.Action onOK;
		public System.Action onCancel;
		public bool showCoinLayer;
		public bool showCouponLayer;
		public bool hideBelow;
		public bool keepOnCloseAll;
		public bool darkenBack;
	}

	public Transform popupLayer;

	public Image imageBackBlocking;

	/// <summary>
	/// The backdrop darkens when a darkenBack popup opens. It lightens when any darkenBack popup
	/// closes, whatever colour it had before.
	/// </summary>
	public Color colorBackDarken = new Color(0f, 0f, 0f, 0.85f);

	public Color colorBackLighten = new Color(0f, 0f, 0f, 0.5f);

	/// <summary>
	/// Index 0 is the bottom of the stack.
	/// </summary>
	private List<Entry> stack = new List<Entry>();

	/// <summary>
	/// While this is false, Escape closes nothing.
	/// </summary>
	private bool enableBackClose = true;

	public PopupType CurrentPopupType
	{
		get
		{
			Entry top = Top();
			// Returns PopupNone when nothing is open.
			return (top != null) ? top.type : PopupType.PopupNone;
		}
	}

	// backClose: the back key may close it. onClose/onOK run when its close/OK button closes it;
	// onCancel runs when the manager closes it (Close, CloseAllPopup). showCoinLayer/showCouponLayer:
	// that currency layer shows over it. hideBelow: the popup beneath is hidden meanwhile.
	// keepOnCloseAll: CloseAllPopup leaves it open. darkenBack: the backdrop darkens while it is open.
	public Popup Open(PopupType type, bool backClose = true, System.Action onClose = null, System.Action onOK = null, System.Action onCancel = null, bool showCoinLayer = false, bool showCouponLayer = false, bool hideBelow = false, bool keepOnCloseAll = false, bool darkenBack = false)
	{
		// The path uses the enum member name, so prefab names must match PopupType members.
		GameObject prefab = Resources.Load("Popup/" + type) as GameObject;
		if (prefab == null)
		{
			// A missing prefab returns null and changes nothing, and callers that use as-casts
			// also get null.
			Debug.Log("Popup missing: " + type);
			return null;
		}
		// Read before the push, so it is the popup that was on top.
		Entry below = Top();
		GameObject obj = Instantiate(prefab);
		obj.transform.SetParent(popupLayer, false);
		obj.SetActive(true);
		Entry entry = new Entry
		{
			type = type, popup = obj.GetComponent<Popup>(), backClose = backClose, onClose = onClose, onOK = onOK, onCancel = onCancel,
			showCoinLayer = showCoinLayer, showCouponLayer = showCouponLayer, hideBelow = hideBelow, keepOnCloseAll = keepOnCloseAll, darkenBack = darkenBack
		};
		stack.Add(entry);
		Debug.Log("Popup opened: " + type);
		if (hideBelow && below != null)
		{
			// Only the popup directly beneath is hidden. Popups lower down keep their state.
			below.popup.gameObject.SetActive(false);
		}
		if (showCoinLayer)
		{
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
		}
		if (showCouponLayer)
		{
			MonoSingleton<UIManager>.Instance.SetCouponCurrencyMenuLayer(true, UIManager.CouponPositionType.Position1);
		}
		if (darkenBack)
		{
			SetImageBackBlockingDarken();
		}
		return entry.popup;
	}

	public PopupCombination OpenCommonPopup(PopupType type, string title, string text, System.Action onClose, System.Action onOK, System.Action onCancel, bool backClose)
	{
		// The as-cast gives null when the prefab's Popup is not a PopupCombination. The title and
		// text are then not set, though the popup is still open on the stack.
		PopupCombination popup = Open(type, backClose, onClose, onOK, onCancel) as PopupCombination;
		if (popup)
		{
			popup.strTitle = title;
			popup.strDesc = text;
		}
		return popup;
	}

	public Popup OpenPopupShopCoin()
	{
		return Open(PopupType.PopupCoinShop2);
	}

	public void Close()
	{
		Entry top = Top();
		if (top != null)
		{
			// The entry is removed before its callback runs, so a callback that opens another
			// popup places it over the correct top.
			Remove(top);
			Run(top.onCancel);
		}
	}

	public void CloseAllPopup(bool runCancelCallback = true)
	{
		// Iterates over a copy because Remove changes the list. Order runs bottom to top, so
		// callbacks run for the oldest popups first.
		foreach (Entry entry in stack.ToArray())
		{
			// Kept entries stay in place, in their original order.
			if (!entry.keepOnCloseAll)
			{
				Remove(entry);
				if (runCancelCallback)
				{
					Run(entry.onCancel);
				}
			}
		}
	}

	public void DisableBackCloseEvent()
	{
		enableBackClose = false;
	}

	public void EnableBackCloseEvent()
	{
		enableBackClose = true;
	}

	public void SetImageBackBlockingDarken()
	{
		if (imageBackBlocking)
		{
			imageBackBlocking.color = colorBackDarken;
		}
	}

	public void SetImageBackBlockingLighten()
	{
		if (imageBackBlocking)
		{
			imageBackBlocking.color = colorBackLighten;
		}
	}

	// Called by Popup.OnEventClose/OnEventOK.
	internal void ClosePopup(Popup popup, bool isOK)
	{
		// Found by instance, so a popup anywhere in the stack can close itself, not only the top
		// one.
		Entry entry = stack.Find(e => e.popup == popup);
		if (entry != null)
		{
			Remove(entry);
			Run(isOK ? entry.onOK : entry.onClose);
		}
	}

	private void Update()
	{
		Entry top = Top();
		// One Escape press closes at most the top popup, and only when that popup allows closing
		// with the back key.
		if (enableBackClose && top != null && top.backClose && Input.GetKeyDown(KeyCode.Escape))
		{
			top.popup.OnEventClose();
		}
	}

	// The top open popup; popups destroyed elsewhere (e.g. with their scene) drop off the stack.
	private Entry Top()
	{
		// Pruned entries skip Remove, so no callback runs for them and none of their layer or
		// backdrop changes are undone.
		stack.RemoveAll(e => e.popup == null);
		return (stack.Count > 0) ? stack[stack.Count - 1] : null;
	}

	private void Remove(Entry entry)
	{
		// The entry is popped first, so the Top calls below see what now lies beneath it.
		stack.Remove(entry);
		Debug.Log("Popup closed: " + entry.type);
		SceneClass scene = MonoSingleton<SceneControlManager>.Instance.CurrentScene;
		// Shows whatever is now on top again. When this entry was the top, that is the popup it
		// had hidden.
		if (entry.hideBelow && Top() != null)
		{
			Top().popup.gameObject.SetActive(true);
		}
		// The currency UI is reset through the current scene and skipped when there is no scene.
		if (entry.showCoinLayer && scene)
		{
			scene.SetCoinCurrencyUI();
		}
		if (entry.showCouponLayer && scene)
		{
			scene.SetCouponCurrencyUI();
		}
		if (entry.darkenBack)
		{
			SetImageBackBlockingLighten();
		}
		if (entry.popup)
		{
			// Unity destroys the object at the end of the frame, not right away.
			Destroy(entry.popup.gameObject);
		}
	}

	private static void Run(System.Action callback)
	{
		if (callback != null)
		{
			callback();
		}
	}
}
