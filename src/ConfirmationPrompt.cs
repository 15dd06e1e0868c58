using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal yes/no (or single OK) prompt. Result stays null until the player answers; setting up a
/// new prompt or clearing it resets it. Answering sends the StringMessage given for that answer.
/// The sent messages or the callers hide the prompt; an answer that sends nothing hides it.
/// </summary>
public class ConfirmationPrompt : UIElement
{
	public Text promptLabel;
	public Text yesLabel;
	public Text noLabel;
	public GameObject yesButton;
	public GameObject noButton;

	private StringMessage _yesMessage;
	private StringMessage _noMessage;
	private bool? _result;

	public bool? Result
	{
		get { return _result; }
	}

	public void SetPrompt(string prompt, StringMessage yesMessage, StringMessage noMessage)
	{
		SetPrompt(prompt, yesMessage, noMessage, "YES", "NO");
	}

	/// <summary>
	/// The last argument (a prompt kind such as "Boost" or "Weapon") is taken and not used.
	/// </summary>
	public void SetPrompt(string prompt, StringMessage yesMessage, StringMessage noMessage, string yesText, string noText, string promptKind = null)
	{
		promptLabel.text = prompt;
		yesLabel.text = yesText;
		noLabel.text = noText;
		yesButton.SetActive(true);
		noButton.SetActive(true);

		_yesMessage = yesMessage;
		_noMessage = noMessage;
		_result = null;
	}

	public void SetPromptSimple(string prompt, StringMessage okMessage)
	{
		SetPromptSimple(prompt, okMessage, "OK");
	}

	/// <summary>
	/// A prompt with one button; pressing it answers yes.
	/// </summary>
	public void SetPromptSimple(string prompt, StringMessage okMessage, string okText)
	{
		promptLabel.text = prompt;
		yesLabel.text = okText;
		yesButton.SetActive(true);
		noButton.SetActive(false);

		_yesMessage = okMessage;
		_noMessage = null;
		_result = null;
	}

	public void ClearPrompt()
	{
		promptLabel.text = string.Empty;
		_yesMessage = null;
		_noMessage = null;
		_result = null;
	}

	// The answer is stored before the message goes out, so a handler that sets up a new prompt
	// keeps its fresh (null) Result.
	public void ReplyYes()
	{
		_result = true;
		if (_yesMessage != null)
		{
			_yesMessage.Call();
		}
		else
		{
			Hide();
		}
	}

	public void ReplyNo()
	{
		_result = false;
		if (_noMessage != null)
		{
			_noMessage.Call();
		}
		else
		{
			Hide();
		}
	}
}
