using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the HUD tray for a consumable or a kill combo. Its stack counts the uses left;
/// each press uses one (the next queued consumable, or the player's kill combo through
/// InputManager), and when the stack is spent the button tells the tray, which removes it.
/// </summary>
public class HUDUseableButton : MonoBehaviour
{
	public Image icon;
	public Text stackLabel;
	/// <summary>
	/// The default look, hidden when a case prefab from the tray supplies its own.
	/// </summary>
	public GameObject visual;

	public int stack;
	public Consumable consumable;
	public KillCombo killCombo;
	public Queue<Consumable> consumableQueue = new Queue<Consumable>();

	private UseableButtonTray _tray;
	private bool _disablePress;

	public void Init(Consumable consumable, UseableButtonTray tray, int stack)
	{
		Init(consumable, false, false, tray, stack);
	}

	public void Init(Consumable consumable, bool disablePress, UseableButtonTray tray, int stack)
	{
		Init(consumable, disablePress, false, tray, stack);
	}

	public void Init(Consumable consumable, bool disablePress, bool hideVisible, UseableButtonTray tray, int stack)
	{
		this.consumable = consumable;
		consumableQueue.Enqueue(consumable);

		ItemData data = ItemDatabase.Asset.GetItemData(consumable.Name);
		Init(data != null ? data.spriteNameDefault : string.Empty, disablePress, hideVisible, tray, stack);
	}

	public void Init(KillCombo killCombo, UseableButtonTray tray, int stack)
	{
		Init(killCombo, false, false, tray, stack);
	}

	public void Init(KillCombo killCombo, bool disablePress, UseableButtonTray tray, int stack)
	{
		Init(killCombo, disablePress, false, tray, stack);
	}

	public void Init(KillCombo killCombo, bool disablePress, bool hideVisible, UseableButtonTray tray, int stack)
	{
		this.killCombo = killCombo;

		KillComboData data = KillComboDatabase.Asset.GetKillComboData(killCombo.Name);
		Init(data != null ? data.spriteNameDefault : string.Empty, disablePress, hideVisible, tray, stack);
	}

	private void Init(string spriteName, bool disablePress, bool hideVisible, UseableButtonTray tray, int stack)
	{
		_tray = tray;
		_disablePress = disablePress;
		visual.SetActive(!hideVisible);
		if (!string.IsNullOrEmpty(spriteName))
		{
			icon.sprite = Resources.Load<Sprite>(spriteName);
		}
		SetStack(stack);
	}

	public void SetStack(int stack)
	{
		this.stack = stack;
		stackLabel.text = stack.ToString();
	}

	/// <summary>
	/// The button's press. A kill combo press counts only if InputManager let the player's combo
	/// go (it refuses while paused or while kill streaks are locked).
	/// </summary>
	public void Use()
	{
		if (_disablePress)
		{
			return;
		}

		if (consumable != null)
		{
			Consumable used = consumableQueue.Count > 0 ? consumableQueue.Dequeue() : consumable;
			used.Activate();
			if (consumableQueue.Count > 0)
			{
				consumable = consumableQueue.Peek();
			}
		}
		else if (killCombo != null)
		{
			InputManager.SceneInstance.UseKillstreak();
			if (GameManager.SceneInstance.playerController.ActiveCombo == killCombo)
			{
				return;
			}
		}

		SetStack(stack - 1);
		if (stack <= 0)
		{
			_tray.UseItem(this);
		}
	}
}
