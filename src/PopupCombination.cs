using UnityEngine;
using UnityEngine.UI;

// A common popup with a title, a description and an optional close button; set them before Start.
public class PopupCombination : Popup
{
	public Text textTitle;

	public Text textDesc;

	public GameObject closeButton;

	public string strTitle;

	public string strDesc;

	public bool showCloseButton = true;

	public override void Start()
	{
		base.Start();
		if (textTitle && strTitle != null)
		{
			textTitle.text = strTitle;
		}
		if (textDesc && strDesc != null)
		{
			textDesc.text = strDesc;
		}
		if (closeButton)
		{
			closeButton.SetActive(showCloseButton);
		}
	}
}
