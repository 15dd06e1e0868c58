/*
 * Runs the character selection turntable: the characters sit in equal sectors of a rotating
 * platform, and the platform's yaw decides which character is current. Swipes are handled only
 * between _Show and _Hide. Each swipe rotates the platform one sector with iTween and rescales the
 * models. When a rotation ends, OnAnimationComplete snaps the yaw, refreshes the rank, price and
 * button display, and makes that character active in the player data. PurchaseCharacter runs a
 * coroutine that unlocks or ranks up the character under the platform after a gold check and,
 * where needed, a confirmation prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelectionElement : UIElement 
{
	public MenuCharacterContainer[] characters = new MenuCharacterContainer[0];
	
	public CharacterUpgradeDetailsElement upgradeDetails;
	public GameObject platform;
	public Camera platformCamera;
	
	public float rotationTime = 0.5f;
	public iTween.EaseType rotationEaseType = iTween.EaseType.easeInOutSine;
	
	public bool scale = false;
	public float maxScale = 1.0f;
	public float minScale = 0.75f;
	
	public RankBarSprites characterRank;
	public UILabel characterDescription;
	public GameObject purchaseButton;
	public GameObject upgradeButton;
	public UILabel purchasePrice;
	public UILabel upgradePrice;
	public UILabel characterName;
	public CenterWidget[] centerWidgets;
	
	/// <summary>
	/// True while a platform rotation runs; OnSwipe ignores swipes until OnAnimationComplete clears
	/// it.
	/// </summary>
	private bool _animating;
	
	/// <summary>
	/// Degrees per character sector. _Initialize replaces it with 360 divided by the character
	/// count; for example, 4 characters give 90.
	/// </summary>
	private float _increment = 180;
	/// <summary>
	/// Cached sector index, refreshed as a side effect of GetActiveCharacter and
	/// GetActiveCharacterIndex; it is -1 until one of them runs.
	/// </summary>
	private int _activeIndex = -1;

	protected override void _Initialize()
	{
		base._Initialize ();

		_increment = 360f / characters.Length;
	}

	protected override void _Show(string parameters)
	{
		// The near-zero duration turns the platform to the saved active character almost at once.
		RotateToCharacter(DataManager.PlayerData.ActiveCharacter.Name, 0.001f);
		// Subscribed here and removed in _Hide. The two must stay paired, or swipes are handled
		// twice after a second show.
		InputManager.SceneInstance.activeControlScheme.onSwipe += OnSwipe;
		
		int activeCharacter = -1;
		for (int i = 0; i < this.characters.Length; i++)
		{
			if (this.characters[i].matHandler != null)
			{
			}

			if(this.characters[i].enabler == DataManager.PlayerData.ActiveCharacter.Name)
			{
				activeCharacter = i;
			}
		}
		
		// Scales the models at once, with zero tween time, around the index whose enabler matches
		// the active name.
		ScaleCharacters(activeCharacter, true);
		
		MenuInputController inputController = (MenuInputController)InputManager.SceneInstance.activeControlScheme;
		if (inputController != null)
		{
			// While this element is shown, dragging is off and swiping is on; _Hide sets them the
			// other way.
			inputController.SetCanDrag(false);
			inputController.SetCanSwipe(true);
		}
		
		base._Show(parameters);
	}
	
	protected override void _Hide (string parameters)
	{
		InputManager.SceneInstance.activeControlScheme.onSwipe -= OnSwipe;
		
		MenuInputController inputController = (MenuInputController)InputManager.SceneInstance.activeControlScheme;
		if (inputController != null)
		{
			inputController.SetCanDrag(true);
			inputController.SetCanSwipe(false);
		}
		
		base._Hide (parameters);
	}
	
	/// <summary>
	/// Reads the character under the platform, not the stored active one, so the display follows
	/// the turntable.
	/// </summary>
	public override void Refresh ()
	{
		base.Refresh ();
		CharacterData cData = CharacterDatabase.Asset.GetCharacterData(this.GetActiveCharacter());
		if (cData !=null)
		{
			Character character = DataManager.PlayerData.GetCharacter(cData.name);
			// The bar maximum is fixed at 5, and rank 5 hides the upgrade button below.
			characterRank.SetRankMax(5);
			characterRank.SetRank(character.Rank);
			this.characterName.text = cData.name;
			characterDescription.text = cData.description;
		
			if (character.Unlocked)
			{
				if (character.Rank < 5)
				{
					this.characterRank.gameObject.SetActive(true);
					this.upgradeButton.SetActive(true);
					this.purchaseButton.SetActive(false);
					// The upgrade price is the gold cost of the next rank entry. Example: rank 2
					// shows the cost of entry 3.
					this.upgradePrice.text = cData.CharacterRanks[character.Rank+1].goldCost.ToString();
				}
				else
				{
					this.characterRank.gameObject.SetActive(true);
					this.upgradeButton.SetActive(false);
					this.purchaseButton.SetActive(false);
				}
			}
			else
			{
				this.characterRank.gameObject.SetActive(false);
				this.upgradeButton.SetActive(false);
				this.purchaseButton.SetActive(true);
				// A locked character shows the cost of rank entry 0 as its purchase price.
				this.purchasePrice.text = cData.CharacterRanks[0].goldCost.ToString();
			}
		}

		foreach (CenterWidget centre in this.centerWidgets)
		{
			centre.Center();
		}

		// upgradeDetails receives cData even when it is null; its Refresh then changes nothing.
		upgradeDetails.SetData(cData);
	}
	
	/// <summary>
	/// Rotates by the signed index difference between the target and the current sector, not by the
	/// shortest way around the platform.
	/// </summary>
	public void RotateToCharacter(string characterName, float time = 0.001f)
	{
		List<MenuCharacterContainer> list = new List<MenuCharacterContainer>(this.characters);
		int index = list.FindIndex(x => x.enabler == characterName);
		// Called for its side effect: it refreshes _activeIndex from the current yaw before the
		// difference is taken.
		string activeCharacter = this.GetActiveCharacter();
		
		if (index != -1 && this._activeIndex != -1)
		{	
			int difference = index - this._activeIndex;
			Hashtable listArgs = new Hashtable();
			listArgs.Add("time", time);
			listArgs.Add("easetype", this.rotationEaseType);
			// The amount is given as a fraction of a full turn. Example: 4 characters at 90
			// degrees each with a difference of 2 give 0.5, which is half a turn.
			listArgs.Add("amount", new Vector3(0.0f, (_increment / 360) * difference, 0.0f));
			// iTween calls OnAnimationComplete on this object when the rotation ends; that call
			// snaps the yaw and clears _animating.
			listArgs.Add("oncompletetarget", this.gameObject);
			listArgs.Add("oncomplete", "OnAnimationComplete");
			_animating = true;
			iTween.RotateBy(platform, listArgs);
		}
	}
	
	public string GetActiveCharacter()
	{
		// Rounding, not truncation. The platform has to rest on sector boundaries, which
		// OnAnimationComplete snaps it to. A yaw such as 359.9 at 90 per sector wraps to index 0.
		_activeIndex = Mathf.RoundToInt(platform.transform.localRotation.eulerAngles.y / _increment) % characters.Length;
		return characters[_activeIndex].enabler;
	}
	
	/// <summary>
	/// Same rounding as GetActiveCharacter, but it returns the index instead of the name.
	/// </summary>
	public int GetActiveCharacterIndex()
	{
		_activeIndex = Mathf.RoundToInt(platform.transform.localRotation.eulerAngles.y / _increment) % characters.Length;
		return _activeIndex;
	}
	
	/// <summary>
	/// Scales the active model to maxScale, its two wrap-around neighbours to the midpoint and all
	/// others to minScale; nothing happens while scale is off. Example: 0.75 and 1.0 give
	/// neighbours 0.875.
	/// </summary>
	public void ScaleCharacters(int activeCharacterIndex, bool immediate = false)
	{
		if (!scale)
		{
			return;
		}
		
		int leftIndex = activeCharacterIndex - 1;
		int rightIndex = activeCharacterIndex + 1;
		
		if(leftIndex < 0)
		{
			leftIndex = characters.Length - 1;
		}
	
		if(rightIndex >= characters.Length)
		{
			rightIndex = 0;
		}

		float midPoint = (minScale + maxScale) / 2f;

		Hashtable listArgs0 = new Hashtable();
		listArgs0.Add("scale", new Vector3(midPoint, midPoint, midPoint));
		listArgs0.Add("time", immediate ? 0.0f : rotationTime);
		listArgs0.Add("easetype", rotationEaseType);
		
		Hashtable listArgs1 = new Hashtable();
		listArgs1.Add("scale", new Vector3(maxScale, maxScale, maxScale));
		listArgs1.Add("time", immediate ? 0.0f : rotationTime);
		listArgs1.Add("easetype", rotationEaseType);
		
		Hashtable listArgs2 = new Hashtable();
		listArgs2.Add("scale", new Vector3(minScale, minScale, minScale));
		listArgs2.Add("time", immediate ? 0.0f : rotationTime);
		listArgs2.Add("easetype", rotationEaseType);
		
		for (int i = 0; i < characters.Length; i++)
		{
			// Stopping running tweens first keeps an earlier scale tween from finishing over the
			// new targets.
			iTween.Stop(characters[i].gameObject);
			if (i != activeCharacterIndex && i != leftIndex && i != rightIndex)
			{
				iTween.ScaleTo(characters[i].gameObject, listArgs2);
			}
		}
		
		// The active model is scaled last. With one character, both neighbours wrap to index 0, so
		// it still ends at maxScale.
		iTween.ScaleTo(characters[leftIndex].gameObject, listArgs0);
		iTween.ScaleTo(characters[rightIndex].gameObject, listArgs0);
		iTween.ScaleTo(characters[activeCharacterIndex].gameObject, listArgs1);
	}
	
	/// <summary>
	/// Predicts the sector the platform is heading to from the current yaw and the swipe. A left
	/// swipe adds one and a right swipe subtracts one, wrapping at both ends; other directions or a
	/// null gesture keep the current index.
	/// </summary>
	public void ScaleCharacters(SwipeGesture gesture, bool immediate = false)
	{
		if (!scale)
		{
			return;
		}
		
		int activeCharacterIndex = GetActiveCharacterIndex();
		if (activeCharacterIndex == -1)
		{
			return;
		}
		
		if (gesture != null)
		{
			if (gesture.Direction == FingerGestures.SwipeDirection.Left)
			{
				activeCharacterIndex += 1;
			}
			
			if (gesture.Direction == FingerGestures.SwipeDirection.Right)
			{
				activeCharacterIndex -= 1;
			}
		}
		
		if(activeCharacterIndex < 0)
		{
			activeCharacterIndex = characters.Length - 1;
		}
	
		if(activeCharacterIndex >= characters.Length)
		{
			activeCharacterIndex = 0;
		}
		
		ScaleCharacters (activeCharacterIndex, immediate);
	}
	
	/// <summary>
	/// A right swipe turns the platform by minus one sector and a left swipe by plus one; both set
	/// _animating until OnAnimationComplete runs.
	/// </summary>
	public void OnSwipe(SwipeGesture gesture)
	{
		if (_animating)
		{
			return;
		}
		
		if (gesture.Direction == FingerGestures.SwipeDirection.Right)
		{
			AudioController.Play ("RotationRight");
			Hashtable listArgs = new Hashtable();
			listArgs.Add("time", rotationTime);
			listArgs.Add("easetype", rotationEaseType);
			listArgs.Add("amount", new Vector3(0.0f, (-_increment / 360), 0.0f));
			listArgs.Add("oncompletetarget", this.gameObject);
			listArgs.Add("oncomplete", "OnAnimationComplete");
			_animating = true;
			iTween.RotateBy(platform, listArgs);
		}
		else if (gesture.Direction == FingerGestures.SwipeDirection.Left)
		{
			AudioController.Play ("RotationLeft");
			Hashtable listArgs = new Hashtable();
			listArgs.Add("time", rotationTime);
			listArgs.Add("easetype", rotationEaseType);
			listArgs.Add("amount", new Vector3(0.0f, (_increment / 360), 0.0f));
			listArgs.Add("oncompletetarget", this.gameObject);
			listArgs.Add("oncomplete", "OnAnimationComplete");
			_animating = true;
			iTween.RotateBy(platform, listArgs);
		}
		
		// Rescaling runs for any swipe direction once no rotation is in progress.
		ScaleCharacters(gesture);
	}
	
	public void PurchaseCharacter()
	{
		// The coroutine runs on CoroutineManager's instance rather than on this component. It
		// keeps the character name that is under the platform at call time.
		CoroutineManager.Instance.StartCoroutine(_PurchaseCharacter(GetActiveCharacter()));
	}
	
	public IEnumerator _PurchaseCharacter(string characterName)
	{
		CharacterData cData = CharacterDatabase.Asset.GetCharacterData(characterName);
		Character character = DataManager.PlayerData.GetCharacter(characterName);
		// cost stays -1 unless an unlock or rank-up can be paid, and showPrompt stays true for
		// every outcome that needs the player's reply.
		int cost = -1;
		bool unlocking = false;
		bool showPrompt = true;
		
		// A character that is not purchasable gets an OK prompt; the routine waits for the reply
		// and stops.
		if(!cData.isPurchasable)
		{
			UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("CANNOT PURCHASE AT THIS TIME.", null, "OK");
			UIController.SceneInstance.PopupOverlay.Show();
			UIController.SceneInstance.ConfirmationPrompt.Show();
			while(!UIController.SceneInstance.ConfirmationPrompt.Result.HasValue)
			{
				yield return null;
			}
			UIController.SceneInstance.PopupOverlay.Hide();
			UIController.SceneInstance.ConfirmationPrompt.Hide();
			yield break;
		}
		
		if (cData != null && character != null)
		{
			if (character.Unlocked)
			{
				// An upgrade is allowed while a next rank exists. Example: with six rank entries,
				// ranks 0 to 4 can upgrade and rank 5 gets the MAX RANK prompt.
				if (character.Rank >= 0 && character.Rank < cData.CharacterRanks.Count - 1)
				{
					if (DataManager.PlayerData.CanSpendGold(cData.CharacterRanks[character.Rank+1].goldCost))
					{
						cost = cData.CharacterRanks[character.Rank+1].goldCost;
						showPrompt = false;
					}
					else
					{
						// The insufficient-gold prompt offers GET GOLD, with a message aimed at
						// the scene controller's DoAction and "Show Store".
						UIController.SceneInstance.ConfirmationPrompt.SetPrompt("INSUFFICIENT GOLD.", new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"), null, "GET GOLD", "OK");
					}
				}
				else
				{
					UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("MAX RANK.", null, "OK");
				}
			}
			else if (DataManager.PlayerData.CanSpendGold(cData.CharacterRanks[0].goldCost))
			{
				cost = cData.CharacterRanks[0].goldCost;
				unlocking = true;
				showPrompt = false;
			}
			else
			{
				UIController.SceneInstance.ConfirmationPrompt.SetPrompt("INSUFFICIENT GOLD.", new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"), null, "GET GOLD", "OK");
			}
		}
		
		if (showPrompt)
		{
			UIController.SceneInstance.PopupOverlay.Show();
			UIController.SceneInstance.ConfirmationPrompt.Show();
			// Polls once per frame until the prompt holds a result.
			while(!UIController.SceneInstance.ConfirmationPrompt.Result.HasValue)
			{
				yield return null;
			}
			UIController.SceneInstance.PopupOverlay.Hide();
			UIController.SceneInstance.ConfirmationPrompt.Hide();
		}
		else
		{
			// When gold is enough, no prompt is shown; ReplyYes sets the result that the purchase
			// branch below checks.
			UIController.SceneInstance.ConfirmationPrompt.ReplyYes();
		}
		UIController.SceneInstance.PopupOverlay.Hide();
		UIController.SceneInstance.ConfirmationPrompt.Hide();
		
		// Any result other than false passes. When cost is still -1, nothing is bought and only
		// the store return action is queued.
		if (UIController.SceneInstance.ConfirmationPrompt.Result != false)
		{
			if (cost == -1)
			{
				UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store To Charselect"));
			}
			else if (UIController.SceneInstance.ConfirmationPrompt.Result == true)
			{
				if (unlocking)
				{
					// Gold is spent before the unlock and refunded if the unlock reports failure,
					// so a failed step leaves the balance as it was.
					if (DataManager.PlayerData.SpendGold(cost))
					{
						if (!DataManager.PlayerData.UnlockCharacter(characterName))
						{
							Logger.LogError("Failed to unlock character.");
							DataManager.PlayerData.RefundGold(cost);
						}
						else
						{
							// A newly unlocked character becomes the active one.
							DataManager.PlayerData.SetActiveCharacter(GetActiveCharacter());
						}
					}
				}
				else
				{
					if (DataManager.PlayerData.SpendGold(cost))
					{
						if (!DataManager.PlayerData.LevelUpCharacter(characterName))
						{
							Logger.LogError("Failed to level up character.");
							DataManager.PlayerData.RefundGold(cost);
						}
						else
						{
							if (this.characters[GetActiveCharacterIndex()].matHandler != null)
							{
							}
						}
					}
				}
			}
		}
		// Clearing the prompt and refreshing the coins element and this view run on every path
		// that reaches this point.
		UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
		UIController.SceneInstance.RefreshElement("Element_Coins");
		
		Refresh();
		yield break;
	}

	public void OnAnimationComplete()
	{
		_animating = false;
		// Snap the yaw to the nearest sector multiple to remove tween drift. With 90-degree
		// sectors, 89.7 becomes 90. This keeps the rounded index in GetActiveCharacter correct.
		float rotY = _increment * Mathf.Round(platform.transform.localRotation.eulerAngles.y/ _increment);
		platform.transform.localRotation = Quaternion.Euler(new Vector3(platform.transform.localRotation.eulerAngles.x, 
		                                                                rotY, 
		                                                                platform.transform.localRotation.eulerAngles.z));
		// Refresh and SetActiveCharacter run after the snap, so both read the corrected yaw.
		Refresh ();
		DataManager.PlayerData.SetActiveCharacter(GetActiveCharacter());
	}
}
