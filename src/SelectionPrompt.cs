using UnityEngine;

/// <summary>
/// Pick-one prompt: shows an option and confirms it. FinalSelection stays null until an option is
/// confirmed; SetPrompt resets it.
/// </summary>
public class SelectionPrompt : UIElement
{
	public UILabel titleLabel;
	public UILabel optionLabel;
	public UILabel buttonLabel;

	private string[] _options = new string[0];
	private int _index;
	private StringMessage _selectMessage;
	private string _finalSelection;

	public string FinalSelection
	{
		get { return _finalSelection; }
	}

	/// <summary>
	/// Starts on defaultOption, or on the first option when it is not among the options.
	/// </summary>
	public void SetPrompt(string title, StringMessage selectMessage, string defaultOption, string buttonText, string[] options)
	{
		titleLabel.text = title;
		buttonLabel.text = buttonText;
		_options = options;
		_index = System.Array.IndexOf(options, defaultOption);
		if (_index < 0)
		{
			_index = 0;
		}
		_selectMessage = selectMessage;
		_finalSelection = null;
		optionLabel.text = options.Length > 0 ? options[_index] : string.Empty;
	}

	public void Select()
	{
		if (_options.Length > 0)
		{
			_finalSelection = _options[_index];
			if (_selectMessage != null)
			{
				_selectMessage.Call();
			}
		}
	}
}
