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
		if ((bool)textTitle && strTitle != null)
		{
			textTitle.text = strTitle;
		}
		if ((bool)textDesc && strDesc != null)
		{
			textDesc.text = strDesc;
		}
		if ((bool)closeButton)
		{
			closeButton.SetActive(showCloseButton);
		}
	}
}
