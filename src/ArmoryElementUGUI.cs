/*
 * Builds the armory store's four tabs (weapons, skills, kill combos and consumable items) from the
 * game databases and shows the tabs requested by the parameter string. Refresh copies each
 * database list and filters it to entries the active character owns and that are purchasable, then
 * sorts it. It writes the entries into a pooled element list, creating elements only when the pool
 * is too short and hiding any surplus; the stored counts mark how many pool entries are live.
 * _Show always calls Refresh first and then shows only the live elements of each requested tab,
 * and the lookup methods search the pools by data name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ArmoryElementUGUI : TabMasterElement
{
	/// <summary>
	/// _Hide resets the horizontal anchored position of these backgrounds to 0 and keeps their
	/// vertical position.
	/// </summary>
	public List<RectTransform> scrollingBackgrounds = new List<RectTransform>();
	
	public UIElement weaponsTabElement;
	public GameObject weaponGrid;
	public ScrollRect weaponPanel;
	public GameObject weaponElementPrefab;
	/// <summary>
	/// Pool of weapon elements reused across refreshes; only the first _weaponCount entries hold
	/// current data.
	/// </summary>
	private List<WeaponStoreElementUGUI> _weaponElements = new List<WeaponStoreElementUGUI>();
	private int _weaponCount;
	
	public UIElement skillsTabElement;
	public GameObject skillGrid;
	public ScrollRect skillPanel;
	public GameObject skillElementPrefab;
	/// <summary>
	/// Same pooling pattern as the weapon fields; _skillCount marks the live prefix of this pool.
	/// </summary>
	private List<SkillStoreElementUGUI> _skillElements = new List<SkillStoreElementUGUI>();
	private int _skillCount;
	
	public UIElement combosTabElement;
	public GameObject comboGrid;
	public ScrollRect comboPanel;
	public GameObject comboElementPrefab;
	/// <summary>
	/// Each combo element shows up to two combos, so _comboCount counts filled elements, not
	/// combos.
	/// </summary>
	private List<ComboStoreElementUGUI> _comboElements = new List<ComboStoreElementUGUI>();
	private int _comboCount;
	
	public UIElement itemsTabElement;
	/// <summary>
	/// The item tab uses UIGrid and UIScrollView, where the other three tabs use a GameObject grid
	/// and a ScrollRect.
	/// </summary>
	public UIGrid itemGrid;
	public UIScrollView itemPanel;
	public GameObject itemElementPrefab;
	private List<ItemStoreElement> _itemElements = new List<ItemStoreElement>();
	private int _itemCount;
	
	/// <summary>
	/// Rebuilds the four tabs in sequence. Each section works on a new List copy, so RemoveAll and
	/// Sort leave the database lists untouched.
	/// </summary>
	public override void Refresh ()
	{
		base.Refresh ();
		
		List<WeaponData> weaponsData = new List<WeaponData>(WeaponDatabase.Asset.weaponDatas);
		// Ownership is checked against the active character, so switching characters changes which
		// weapons appear.
		weaponsData.RemoveAll (x => !DataManager.PlayerData.ActiveCharacter.Data.HasUniqueWeapon(x.weaponName));
		weaponsData.RemoveAll (x => !x.isPurchasable);
		// Entries not marked coming soon sort first, because false compares below true, then by
		// ascending weight. Example: available weights 3 and 1 give 1 then 3, and a coming-soon
		// weapon of weight 0 still goes last.
		weaponsData.Sort(delegate(WeaponData x, WeaponData y)
		{
			int comparison = x.isComingSoon.CompareTo(y.isComingSoon);
			if (comparison == 0)
			{
				return x.weight.CompareTo(y.weight);
			}
			return comparison;
		});
		// i walks the data and ii walks the pool; in this section they always advance together.
		int i = 0;
		int ii = 0;
		for(; i < weaponsData.Count; i++)
		{
			// Reuses a pooled element when one is left; otherwise it creates one under the grid
			// and appends it, so the pool only grows.
			if (_weaponElements.Count > ii)
			{
				_weaponElements[ii].SetData(weaponsData[i]);
			}
			else
			{
				WeaponStoreElementUGUI element = UIController.SceneInstance.CreateElement (weaponElementPrefab, weaponGrid.transform) as WeaponStoreElementUGUI;
				element.SetData(weaponsData[i]);
				_weaponElements.Add(element);
			}
			ii++;
		}
		// Elements beyond the current data count stay in the pool but are hidden, so switching to
		// a character with fewer weapons leaves no stale entries; _Show shows only the filled ones.
		_weaponCount = weaponsData.Count;
		for (int j = weaponsData.Count; j < _weaponElements.Count; j++)
		{
			_weaponElements[j].Hide("immediate");
		}
		
		List<SkillData> skillsData = new List<SkillData>(SkillDatabase.Asset.skillDatas);
		skillsData.RemoveAll (x => !DataManager.PlayerData.ActiveCharacter.Data.HasUniqueSkill(x.skillType));
		skillsData.RemoveAll (x => !x.isPurchasable);
		// Skills sort with entries not coming soon first, then by ascending level required.
		skillsData.Sort(delegate(SkillData x, SkillData y)
		{
			int comparison = x.isComingSoon.CompareTo(y.isComingSoon);
			if (comparison == 0)
			{
				return x.progressionData.levelRequired.CompareTo(y.progressionData.levelRequired);
			}
			return comparison;
		});
		i = 0;
		ii = 0;
		for(; i < skillsData.Count; i++)
		{
			if (_skillElements.Count > ii)
			{
				_skillElements[ii].SetData(skillsData[i]);
			}
			else
			{
				SkillStoreElementUGUI element = UIController.SceneInstance.CreateElement (skillElementPrefab, skillGrid.transform) as SkillStoreElementUGUI;
				element.SetData(skillsData[i]);
				_skillElements.Add(element);
			}
			ii++;
		}
		skillsData.Sort(delegate(SkillData x, SkillData y)
		{
			int comparison = x.isComingSoon.CompareTo(y.isComingSoon);
			if (comparison == 0)
			{
				return x.displayName.CompareTo(y.displayName);
			}
			return comparison;
		});
		_skillCount = skillsData.Count;
		for (int j = skillsData.Count; j < _skillElements.Count; j++)
		{
			_skillElements[j].Hide("immediate");
		}
		
		List<KillComboData> comboData = new List<KillComboData>(KillComboDatabase.Asset.comboDatas);
		// HasUniqueKillCombo returns an int here, and -1 is taken as the character not having the
		// combo.
		comboData.RemoveAll (x => DataManager.PlayerData.ActiveCharacter.Data.HasUniqueKillCombo(x.killComboName) == -1);
		comboData.RemoveAll (x => !x.isPurchasable);
		// Three keys, all ascending: not coming soon first, then comboLevel, then storePriority.
		comboData.Sort(delegate(KillComboData x, KillComboData y)
		{
			int comparison = x.isComingSoon.CompareTo(y.isComingSoon);
			if (comparison == 0)
			{
				comparison = x.comboLevel.CompareTo(y.comboLevel);
				if (comparison == 0)
				{
					return x.storePriority.CompareTo(y.storePriority);
				}
				else
				{
					return comparison;
				}
			}
			else
			{
				return comparison;
			}
		});
		i = 0;
		ii = 0;
		// Each pass consumes two entries (i and i+1) for one element; the extra i++ at the end
		// skips the second. With an odd count the last element gets the last combo alone.
		for(; i < comboData.Count; i++)
		{
			// These two checks repeat the RemoveAll filters above.
			if (comboData[i].isPurchasable == false){
				continue;
			}
			else if(DataManager.PlayerData.ActiveCharacter.Data.HasUniqueKillCombo(comboData[i].killComboName) == -1)
			{
				continue;
			}
			
			if (_comboElements.Count > ii)
			{
				// The second slot gets the next combo, or null when i is the last index. Example:
				// five combos fill three elements as (0,1), (2,3) and (4,null).
				_comboElements[ii].SetData(comboData[i], i + 1 < comboData.Count ? comboData[i+1] : null);
			}
			else
			{
				ComboStoreElementUGUI element = UIController.SceneInstance.CreateElement (comboElementPrefab, comboGrid.transform) as ComboStoreElementUGUI;
				element.SetData(comboData[i], i + 1 < comboData.Count ? comboData[i+1] : null);
				_comboElements.Add(element);
			}
			ii++;
			i++;
		}
		// Each element holds a pair, so the surplus starts at the number of elements filled.
		_comboCount = ii;
		for (int j = ii; j < _comboElements.Count; j++)
		{
			_comboElements[j].Hide("immediate");
		}
		
		// Items are filtered only by isPurchasable, with no character check and no sort, so they
		// keep database order; here i indexes the data and the pool directly.
		List<ItemData> itemsData = new List<ItemData>(ItemDatabase.Asset.consumables);
		itemsData.RemoveAll (x => !x.isPurchasable);
		for(i = 0; i < itemsData.Count; i++)
		{
			if (_itemElements.Count > i)
			{
				_itemElements[i].SetData(itemsData[i]);
			}
			else
			{
				ItemStoreElement element = UIController.SceneInstance.CreateElement (itemElementPrefab, itemGrid.transform) as ItemStoreElement;
				element.SetData(itemsData[i]);
				_itemElements.Add(element);
			}
		}
		_itemCount = itemsData.Count;
		for (int j = itemsData.Count; j < _itemElements.Count; j++)
		{
			_itemElements[j].Hide("immediate");
		}
	}
	
	/// <summary>
	/// Linear search over the whole weapon pool, including hidden surplus elements; returns the
	/// first element whose data has this weapon name, or null.
	/// </summary>
	public WeaponStoreElementUGUI GetWeaponStoreElement (string name)
	{
		foreach (WeaponStoreElementUGUI storeElement in _weaponElements)
		{
			if (storeElement._wData.weaponName == name)
			{
				return storeElement;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same search over the skill pool, matching on skill type.
	/// </summary>
	public SkillStoreElementUGUI GetSkillStoreElement (SkillType sType)
	{
		foreach (SkillStoreElementUGUI storeElement in _skillElements)
		{
			if (storeElement._pData.skillType == sType)
			{
				return storeElement;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same search over the combo pool, matching the name in each element's _kData.
	/// </summary>
	public ComboStoreElementUGUI GetComboStoreElement (string name)
	{
		foreach (ComboStoreElementUGUI storeElement in _comboElements)
		{
			if (storeElement._kData.killComboName == name)
			{
				return storeElement;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same search over the item pool, matching on item name.
	/// </summary>
	public ItemStoreElement GetItemStoreElement (string name)
	{
		foreach (ItemStoreElement storeElement in _itemElements)
		{
			if (storeElement._iData.itemName == name)
			{
				return storeElement;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Refresh runs first so the counts passed to GetRange are current. Several keywords can appear
	/// together, and each matching tab is shown in turn.
	/// </summary>
	protected override void _Show(string parameters)
	{
		this.Refresh();
		
		// Contains is a substring test. The keyword is then removed so that later checks, ShowTab
		// and the elements receive the string without it.
		bool showWeapons = parameters.Contains("weapons");
		if (showWeapons)
		{
			parameters = parameters.Replace("weapons", string.Empty);
			System.Collections.Generic.Dictionary<string,string> trackArgs = new System.Collections.Generic.Dictionary<string, string>();
			// Analytics event with an empty argument dictionary; each tab sends its own event
			// name.
			CustomUpsightManager.CustomEvent("menu_gun", trackArgs);
			UIController.SceneInstance.ShowTab(this.weaponsTabElement.gameObject.name, parameters, "immediate");
			// GetRange(0, _weaponCount) shows only the elements that Refresh filled; the hidden
			// surplus stays hidden.
			foreach (WeaponStoreElementUGUI storeElement in _weaponElements.GetRange(0, _weaponCount))
			{
				storeElement.Show(parameters);
			}
			
			// A marker is appended after each shown tab, so base._Show can tell that a tab was
			// shown.
			parameters += "-didshowtab";
		}
		
		bool showSkills = parameters.Contains("skills");
		if (showSkills)
		{
			parameters = parameters.Replace("skills", string.Empty);
			System.Collections.Generic.Dictionary<string,string> trackArgs = new System.Collections.Generic.Dictionary<string, string>();
			CustomUpsightManager.CustomEvent("menu_skill", trackArgs);
			UIController.SceneInstance.ShowTab(this.skillsTabElement.gameObject.name, parameters, "immediate");
			foreach (SkillStoreElementUGUI storeElement in _skillElements.GetRange(0, _skillCount))
			{
				storeElement.Show(parameters);
			}
			
			parameters += "-didshowtab";
		}
		
		bool showCombos = parameters.Contains("combos");
		if (showCombos)
		{
			parameters = parameters.Replace("combos", string.Empty);
			System.Collections.Generic.Dictionary<string,string> trackArgs = new System.Collections.Generic.Dictionary<string, string>();
			CustomUpsightManager.CustomEvent("menu_combo", trackArgs);
			UIController.SceneInstance.ShowTab(this.combosTabElement.gameObject.name, parameters, "immediate");
			foreach (ComboStoreElementUGUI storeElement in _comboElements.GetRange(0, _comboCount))
			{
				storeElement.Show(parameters);
			}
			
			parameters += "-didshowtab";
		}
		
		bool showItems = parameters.Contains("items");
		if (showItems)
		{
			parameters = parameters.Replace("items", string.Empty);
			System.Collections.Generic.Dictionary<string,string> trackArgs = new System.Collections.Generic.Dictionary<string, string>();
			CustomUpsightManager.CustomEvent("menu_boost", trackArgs);
			UIController.SceneInstance.ShowTab(this.itemsTabElement.gameObject.name, parameters, "immediate");
			foreach (ItemStoreElement storeElement in _itemElements.GetRange(0, _itemCount))
			{
				storeElement.Show(parameters);
			}
			
			parameters += "-didshowtab";
		}
		
		// base._Show receives the stripped string plus any markers. Example: "weapons" arrives as
		// "-didshowtab".
		base._Show (parameters);
	}
	
	protected override void _Hide (string parameters)
	{
		foreach (RectTransform trans in scrollingBackgrounds)
		{
			trans.anchoredPosition = new Vector2(0, trans.anchoredPosition.y);
		}
		base._Hide (parameters);
	}
}
