/*
 * Shows a character's stats for the next rank, or for the current rank when no next rank exists.
 * SetData stores the character data and calls Refresh. Refresh reads the rank from the player's
 * active character and switches between the enabled and disabled objects. It also turns on the up
 * icon for each stat that the next rank increases.
 */
using UnityEngine;

public class CharacterUpgradeDetailsElement : UIElement 
{
	public GameObject enabledObj;
	public GameObject disabledObj;

	public UILabel maxHP;
	public UILabel maxWeight;
	
	public UISprite hpUpIcon;
	public UISprite weightUpIcon;
	
	private CharacterData _cData;
	private int _characterRank;
	
	public override void Refresh ()
	{
		base.Refresh ();	
		if(_cData != null)
		{
			_characterRank = DataManager.PlayerData.ActiveCharacter.Rank;
			int nextRank = _characterRank + 1;
			// A missing next-rank key means the top rank: current stats are shown with no up
			// icons.
			if (!_cData.CharacterRanks.ContainsKey(nextRank))
			{
				disabledObj.SetActive(true);
				enabledObj.SetActive(false);
				
				this.maxHP.text = _cData.CharacterRanks[_characterRank].maxHealth.ToString();
				this.maxWeight.text = _cData.CharacterRanks[_characterRank].weightCapacity.ToString();
				this.hpUpIcon.gameObject.SetActive(false);
				this.weightUpIcon.gameObject.SetActive(false);
			}
			else
			{
				disabledObj.SetActive(false);
				enabledObj.SetActive(true);
				
				this.maxHP.text = _cData.CharacterRanks[nextRank].maxHealth.ToString();
				this.maxWeight.text = _cData.CharacterRanks[nextRank].weightCapacity.ToString();

				// Example: maxHealth 100 now and 120 at the next rank turns the icon on; equal
				// values keep it off.
				if (_cData.CharacterRanks[_characterRank].maxHealth < _cData.CharacterRanks[nextRank].maxHealth)
				{
					this.hpUpIcon.gameObject.SetActive(true);
				}
				else
				{
					this.hpUpIcon.gameObject.SetActive(false);
				}
				if (_cData.CharacterRanks[_characterRank].weightCapacity < _cData.CharacterRanks[nextRank].weightCapacity)
				{
					this.weightUpIcon.gameObject.SetActive(true);
				}
				else
				{
					this.weightUpIcon.gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void SetData (CharacterData cData)
	{
		_cData = cData;
		Refresh();
	}
}
