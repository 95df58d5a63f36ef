/*
 * Extends the alert panel with a text field. Init stores the localization keys and optional submit
 * and cancel callbacks, and UpdateLanguage localizes the description, label and yes button from
 * those keys. The yes and no handlers run the base behaviour first, then the matching callback,
 * passing the panel so the caller can read GetTextInput.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TextInputPanelScript : AlertPanelScript
{
	public tk2dTextMesh textLabel;

	public tk2dUITextInput textInput;

	public GameObject textInputLine;

	private string inputDescription = string.Empty;

	private string inputLabel = string.Empty;

	private Action<TextInputPanelScript> submitAction;

	private Action<TextInputPanelScript> cancelAction;

	public void Init(string description, string label, Action<TextInputPanelScript> submitAction = null, Action<TextInputPanelScript> cancelAction = null)
	{
		inputDescription = description;
		inputLabel = label;
		this.submitAction = submitAction;
		this.cancelAction = cancelAction;
	}

	/// <summary>
	/// This reads the keys stored by Init, so it shows whatever Init last set before this call.
	/// </summary>
	protected override void UpdateLanguage(Language language)
	{
		base.UpdateLanguage(language);
		LocalizationModel.instance.SetFont(description);
		description.text = LocalizationModel.instance.GetLocalizedString(inputDescription);
		LocalizationModel.instance.SetFont(textLabel);
		textLabel.text = LocalizationModel.instance.GetLocalizedString(inputLabel);
		LocalizationModel.instance.SetFont(yesButtonText);
		yesButtonText.text = LocalizationModel.instance.GetLocalizedString("Submit");
	}

	public string GetTextInput()
	{
		return textInput.Text;
	}

	public void SetTextInput(string text)
	{
		textInput.Text = text;
	}

	/// <summary>
	/// Disabling the input component stops editing, and the underline object is hidden along with
	/// it.
	/// </summary>
	public void SetEditable(bool canEdit)
	{
		textInput.enabled = canEdit;
		textInputLine.SetActive(canEdit);
	}

	public void SetCancelable(bool canCancel)
	{
		ShowSmallCloseButton(canCancel);
	}

	protected override void YesButtonHandler()
	{
		base.YesButtonHandler();
		if (submitAction != null)
		{
			submitAction(this);
		}
	}

	protected override void NoButtonHandler()
	{
		base.NoButtonHandler();
		if (cancelAction != null)
		{
			cancelAction(this);
		}
	}
}
