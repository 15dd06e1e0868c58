using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial dialog: a speech box with a continue button, and a reminder line naming what the
/// player must do next ("Move Left to proceed"). The reminder stays up after the speech box is
/// continued, until the next dialog or HideDialog.
/// </summary>
public class DialogBoxControl : MonoBehaviour
{
	public GameObject dialogPanel;
	public Text dialogLabel;
	public GameObject continueButton;
	public Text uGUIreminderLabel;

	private Action _onContinue;

	public void ShowDialog(string text)
	{
		ShowDialog(text, string.Empty, null, true);
	}

	public void ShowDialog(string text, Action onContinue)
	{
		ShowDialog(text, string.Empty, onContinue, true);
	}

	public void ShowDialog(string text, bool showContinue)
	{
		ShowDialog(text, string.Empty, null, showContinue);
	}

	public void ShowDialog(string text, string reminder)
	{
		ShowDialog(text, reminder, null, true);
	}

	public void ShowDialog(string text, string reminder, bool showContinue)
	{
		ShowDialog(text, reminder, null, showContinue);
	}

	public void ShowDialog(string text, string reminder, Action onContinue)
	{
		ShowDialog(text, reminder, onContinue, true);
	}

	/// <summary>
	/// Without a continue button there is nothing to wait for, so onContinue runs at once.
	/// </summary>
	public void ShowDialog(string text, string reminder, Action onContinue, bool showContinue)
	{
		dialogLabel.text = text;
		dialogPanel.SetActive(true);
		continueButton.SetActive(showContinue);
		uGUIreminderLabel.text = reminder;
		uGUIreminderLabel.gameObject.SetActive(!string.IsNullOrEmpty(reminder));

		_onContinue = null;
		if (showContinue)
		{
			_onContinue = onContinue;
		}
		else if (onContinue != null)
		{
			onContinue();
		}
	}

	/// <summary>
	/// The continue button's press: closes the speech box, keeps the reminder and runs the
	/// callback, which may show the next dialog.
	/// </summary>
	public void Continue()
	{
		dialogPanel.SetActive(false);
		continueButton.SetActive(false);

		Action onContinue = _onContinue;
		_onContinue = null;
		if (onContinue != null)
		{
			onContinue();
		}
	}

	public void HideDialog()
	{
		dialogPanel.SetActive(false);
		continueButton.SetActive(false);
		uGUIreminderLabel.gameObject.SetActive(false);
		_onContinue = null;
	}
}
