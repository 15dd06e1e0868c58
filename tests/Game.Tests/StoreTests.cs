/*
 * Runs the armory and character screens of the main menu through MenuTest's OpenMenu, Click and
 * Press. It then checks the player's gold, the character's unlocks and ranks, and the prompts and
 * labels shown. Tests that need the SMG card's buttons call LevelPlayerUp first. Some purchases
 * happen at once, while others open a prompt that Button_Yes accepts and Button_No cancels. A
 * shortfall opens a prompt whose Yes leads to Element_Store, and Button_Back returns from there to
 * the screen it came from.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The gold store of the armory and the character carousel: buying spends gold and unlocks or
// ranks up; without the gold a prompt offers the real-money store instead.
public class StoreTests : MenuTest {
	/// <summary>
	/// Looked up on each read rather than cached, so it follows whichever armory element is
	/// currently in the scene.
	/// </summary>
	ArmoryElementUGUI Armory { get { return Object.FindObjectOfType<ArmoryElementUGUI>(); } }
	/// <summary>
	/// Read through PlayerData each time, so assertions see the current ranks and unlocks.
	/// </summary>
	static Character Talvebex { get { return DataManager.PlayerData.GetCharacter("Talvebex"); } }

	[Fact]
	public void AWeaponIsUnlockedAtOnceThenRankedUpAfterTheConfirmation() {
		// The level-up makes the SMG card usable; without it the card's Upgrade button stays
		// hidden, as the next test shows.
		DataManager.PlayerData.LevelPlayerUp();
		OpenMenu();
		Click("Button_Armory");
		WeaponStoreElementUGUI card = Armory.GetWeaponStoreElement("SMG");
		Assert.Equal("SMG", card.weaponName.text);
		Press(card, "Button_Equip");
		// Equipping a locked weapon only opens a notice, which Button_Yes closes.
		Assert.Equal("You have not unlocked this weapon!", Prompt);
		Click("Button_Yes");
		Assert.Null(Prompt);

		Press(card, "Button_Upgrade");
		Assert.Equal("- - -", Label("WeaponUpgrade/Stats/Label_Damage"));
		// The first Purchase unlocks the weapon at rank 0 with no confirmation; the coin label
		// uses a thousands separator, while the price label does not.
		Click("Button_Purchase");
		Assert.Equal(0, Talvebex.GetWeaponRank("SMG"));
		Assert.Equal("4,500", Label("Label_Coins"));
		Assert.Equal("500", Label("WeaponUpgrade/Button_Purchase/Label_Price"));

		// Later purchases ask first. No leaves the rank at 0; Yes raises it to 1 and takes 500,
		// from 4500 to 4000.
		Click("Button_Purchase");
		Assert.Equal("Purchase this upgrade?", Prompt);
		Click("Button_No");
		Assert.Equal(0, Talvebex.GetWeaponRank("SMG"));
		Click("Button_Purchase");
		Click("Button_Yes");
		Assert.Null(Prompt);
		Assert.Equal(1, Talvebex.GetWeaponRank("SMG"));
		Assert.Equal(4000, DataManager.PlayerData.Gold);
		// The damage label reads min-max, so the part after the dash must match rank 1's
		// maxDamage.
		Assert.Equal(WeaponDatabase.Asset.GetWeaponData("SMG").WeaponRanks[1].maxDamage.ToString(), Label("WeaponUpgrade/Stats/Label_Damage").Split('-')[1]);

		Click("Button_Back");
		Press(card, "Button_Equip");
		Assert.Equal(3, Talvebex.IsWeaponEquipped("SMG"));
	}

	[Fact]
	public void AWeaponCardShowsItsRankDescriptionAndButtonsOnceTheLevelUnlocksIt() {
		OpenMenu();
		Click("Button_Armory");
		WeaponStoreElementUGUI card = Armory.GetWeaponStoreElement("SMG");
		Assert.False(card.transform.Find("Button_Upgrade").gameObject.activeSelf);
		Click("Button_Back");
		DataManager.PlayerData.LevelPlayerUp();
		Click("Button_Armory");
		// The card object survives the close and reopen; only its parts are switched on after the
		// level-up.
		Assert.Same(card, Armory.GetWeaponStoreElement("SMG"));
		foreach (string part in new[] { "RankBar", "Label_Description", "Button_Equip", "Button_Unequip", "Button_Upgrade" })
			Assert.True(card.transform.Find(part).gameObject.activeInHierarchy, part);
	}

	[Fact]
	public void WithoutTheGoldThePromptLeadsToTheStoreAndBack() {
		DataManager.PlayerData.LevelPlayerUp();
		// Leaves 500 gold, too little for the SMG purchase.
		DataManager.PlayerData.SpendGold(4500);
		OpenMenu();
		Click("Button_Armory");
		Press(Armory.GetWeaponStoreElement("SMG"), "Button_Upgrade");
		Click("Button_Purchase");
		Assert.Equal("Insufficient gold. Earn gold faster by getting an Adrenaline Boost!", Prompt);
		// For this case the prompt's Yes button is relabelled STORE.
		Assert.Equal("STORE", Label("Button_Yes/Label_Yes"));
		Click("Button_Yes");
		Assert.True(Shown("Element_Store") && !Shown("WeaponUpgrade"));
		Assert.Null(Prompt);
		// The failed purchase spent nothing and unlocked nothing.
		Assert.Equal(500, DataManager.PlayerData.Gold);
		Assert.False(Talvebex.HasUnlockedWeapon("SMG"));

		Click("Button_Back");
		// Back returns to LoadOut, not to the upgrade panel.
		Assert.True(Shown("LoadOut") && !Shown("Element_Store"));
	}

	[Fact]
	public void SkillsAndCombosAreBoughtAfterTheConfirmationAndEquipped() {
		DataManager.PlayerData.LevelPlayerUp();
		OpenMenu();
		Click("Button_Armory");
		Click("Button_SkillsTab");
		Assert.True(Shown("Tab_Skills") && !Shown("Tab_Weapons"));
		Assert.Equal("Move 15% faster.", Armory.GetSkillStoreElement(SkillType.LEGDAY).description.text);
		Press(Armory.GetSkillStoreElement(SkillType.DUALPISTOLS), "Button_Purchase");
		Assert.Equal("PURCHASE", Label("SkillUpgrade/Button_Purchase/Label_Upgrade"));
		Click("Button_Purchase");
		// Dual Pistols costs 300, so 5000 becomes 4700 after Yes.
		Assert.Equal("PURCHASE Dual Pistols FOR 300?", Prompt);
		Click("Button_Yes");
		Engine.Step();
		Assert.Equal(0, Talvebex.GetSkillRank(SkillType.DUALPISTOLS));
		Assert.Equal(4700, DataManager.PlayerData.Gold);
		// Once the skill is owned, the panel's button turns to UPGRADE and shows the next rank's
		// price.
		Assert.Equal("UPGRADE", Label("SkillUpgrade/Button_Purchase/Label_Upgrade"));
		Assert.Equal("800", Label("SkillUpgrade/Button_Purchase/Label_Price"));
		Assert.Equal("40%", Label("SkillUpgrade/Modifiers/Label_ModifierNext"));

		Click("Button_Back");
		Assert.True(Shown("Tab_Skills"));
		Press(Armory.GetSkillStoreElement(SkillType.DUALPISTOLS), "Button_Equip");
		Assert.Equal(SkillType.DUALPISTOLS, Talvebex.EquippedSkill);

		Click("Button_CombosTab");
		// && binds tighter than ||, so this picks a card whose second half is Barricade, if it has
		// a second half, or whose first half is; a card with an odd last combo has a null _kData2.
		ComboStoreElementUGUI card = Object.FindObjectsOfType<ComboStoreElementUGUI>().First(c => c._kData2 != null && c._kData2.killComboName == "Barricade" || c._kData.killComboName == "Barricade");
		// Combo1 holds the first half's buttons and Combo2 the second's.
		string half = card._kData.killComboName == "Barricade" ? "Combo1/" : "Combo2/";
		Assert.Equal("1000", card.transform.Find(half + "Button_Buy/Label_Price").GetComponent<UnityEngine.UI.Text>().text);
		Press(card, half + "Button_Buy");
		Assert.Equal("Purchase this Kill Combo?", Prompt);
		Click("Button_Yes");
		// Barricade costs 1000, so 4700 becomes 3700.
		Assert.Equal(3700, DataManager.PlayerData.Gold);
		// -1 is the value this test treats as not unlocked.
		Assert.NotEqual(-1, Talvebex.HasUnlockedKillCombo("Barricade"));
		Press(card, half + "Button_Equip");
		Assert.Equal("Barricade", Talvebex.EquippedCombo1.Name);

		Click("Button_Back");
		// After Back, the menu's loadout shows the equipped skill's icon.
		Assert.Equal("Icon_DUALPISTOLS", GameObject.Find("Image_Skill").GetComponent<UnityEngine.UI.Image>().sprite.name);
	}

	[Fact]
	public void ConsumablesAreBoughtForGoldAndAnEquippedOneIsUsedFromTheLevelTray() {
		OpenMenu();
		Click("Button_Armory");
		Click("Button_ItemsTab");
		Assert.True(Shown("Tab_Items") && !Shown("Tab_Weapons"));
		Press(Armory.GetItemStoreElement("WhiteFlare"), "Button_Buy");
		Press(Armory.GetItemStoreElement("HerbalTea"), "Button_Buy");
		// Both buys happen at once with no prompt and cost 250 together: 5000 becomes 4750.
		Assert.Equal(4750, DataManager.PlayerData.Gold);
		Assert.Equal("1", Armory.GetItemStoreElement("HerbalTea").quantity.text);
		// 4750 minus 4700 leaves 50, not enough for another WhiteFlare.
		DataManager.PlayerData.SpendGold(4700);
		Press(Armory.GetItemStoreElement("WhiteFlare"), "Button_Buy");
		Assert.Equal("INSUFFICIENT GOLD.", Prompt);
		Click("Button_No");
		Assert.Equal(50, DataManager.PlayerData.Gold);

		Press(Armory.GetItemStoreElement("HerbalTea"), "Button_Equip");
		// The equipped tea carries into the level and shows as the tray's only button.
		GameManager game = LevelTests.Play();
		UseableButtonTray tray = HUDControl.SceneInstance.useableButtonTray;
		Assert.Equal("HerbalTea", tray.buttons.Single().consumable.Name);
		tray.buttons[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Engine.Step();
		// Using the only tea removes the item from the inventory altogether, so GetItem returns
		// null.
		Assert.Null(DataManager.PlayerData.inventory.GetItem("HerbalTea"));
	}

	[Fact]
	public void AnOddCombosLastCardShowsItAlone() {
		// Only Barricade stays purchasable, a single combo, so its card has no second half.
		KillComboData[] others = KillComboDatabase.Asset.comboDatas.Where(c => c.isPurchasable && c.killComboName != "Barricade").ToArray();
		foreach (KillComboData combo in others) combo.isPurchasable = false;
		// The asset is shared with later tests, so the flags are put back in finally even when an
		// assert fails.
		try {
			OpenMenu();
			Click("Button_Armory");
			Click("Button_CombosTab");
			ComboStoreElementUGUI card = Armory.GetComboStoreElement("Barricade");
			Assert.True(card.gameObject.activeInHierarchy);
			Assert.Null(card._kData2);
		} finally {
			foreach (KillComboData combo in others) combo.isPurchasable = true;
		}
	}

	[Fact]
	public void AfterACharacterWithMoreTheArmoryShowsOnlyTheCardsOfTheNextOne() {
		OpenMenu();
		Click("Button_Armory");
		// The armory is opened and closed once with Talvebex, so the next opening has to show
		// Basil's cards instead.
		Click("Button_Back");
		DataManager.PlayerData.UnlockCharacter("Basil");
		DataManager.PlayerData.SetActiveCharacter("Basil");
		CharacterData basil = DataManager.PlayerData.ActiveCharacter.Data;
		Click("Button_Armory");
		// Every weapon card must be one of Basil's unique weapons; the message names the failing
		// one.
		Assert.All(Object.FindObjectsOfType<WeaponStoreElementUGUI>(), card => Assert.True(basil.HasUniqueWeapon(card._wData.weaponName), card._wData.weaponName));
		Click("Button_CombosTab");
		Assert.All(Object.FindObjectsOfType<ComboStoreElementUGUI>(), card => Assert.NotEqual(-1, basil.HasUniqueKillCombo(card._kData.killComboName)));
	}

	[Fact]
	public void TheFailedComboEquipPromptCloses() {
		OpenMenu();
		Click("Button_Armory");
		Click("Button_CombosTab");
		ComboStoreElementUGUI card = Object.FindObjectOfType<ComboStoreElementUGUI>();
		// Two combos with comboLevel 0 make the equip fail for both halves.
		card.SetData(new KillComboData { comboLevel = 0 }, new KillComboData { comboLevel = 0 });
		Press(card, "Combo1/Button_Equip");
		Assert.Equal("FAILED TO EQUIP COMBO.", Prompt);
		Click("Button_Yes");
		Assert.Null(Prompt);
		Press(card, "Combo2/Button_Equip");
		Click("Button_Yes");
		Assert.Null(Prompt);
	}

	[Fact]
	public void TheCarouselBuysAndUpgradesCharactersForGold() {
		OpenMenu();
		Click("Button_Characters");
		Assert.Equal("Talvebex", Label("Element_Characters/Label_Name"));
		// Upgrading Talvebex costs 2000: gold drops from 5000 to 3000 and the rank rises to 1.
		Assert.Equal("2000", Label("Button_UpgradeCharacter/Label_Price"));
		Click("Button_UpgradeCharacter");
		Assert.Equal(1, Talvebex.Rank);
		Assert.Equal(3000, DataManager.PlayerData.Gold);
		DataManager.PlayerData.AddGold(2000);
		// Tapping Skin_camo does not change the skin; it stays default.
		Click("Skin_camo");
		Assert.Equal("default", Talvebex.Skin);

		// A swipe from x 900 to x 400 moves the carousel on to the next character, and 0.6 seconds
		// lets it settle. Browsing does not change the active character.
		Program.Run(new[] { "swipe", "900", "300", "400", "300" });
		Engine.Run(0.6f);
		Assert.Equal("Rae", Label("Element_Characters/Label_Name"));
		Assert.Equal("Talvebex", DataManager.PlayerData.ActiveCharacter.Name);
		Assert.Equal("5000", Label("Button_BuyCharacter/Label_Price"));
		// Rae costs 5000, all of the gold after the 2000 added back, and buying her makes her
		// active.
		Click("Button_BuyCharacter");
		Character rae = DataManager.PlayerData.GetCharacter("Rae");
		Assert.True(rae.Unlocked);
		Assert.Equal("Rae", DataManager.PlayerData.ActiveCharacter.Name);
		Assert.Equal("0", Label("Label_Coins"));
		Assert.Equal("2000", Label("Button_UpgradeCharacter/Label_Price"));

		Click("Button_UpgradeCharacter");
		// With 0 gold the upgrade opens the shortfall prompt; Yes leads to the store, and Back
		// returns to the carousel.
		Assert.Equal("INSUFFICIENT GOLD.", Prompt);
		Click("Button_Yes");
		Assert.True(Shown("Element_Store") && !Shown("Element_Characters"));
		Click("Button_Back");
		Assert.True(Shown("Element_Characters"));
		DataManager.PlayerData.AddGold(2000);
		// 2000 gold exactly covers Rae's first upgrade, leaving 0.
		Click("Button_UpgradeCharacter");
		Assert.Equal(1, rae.Rank);
		Assert.Equal(0, DataManager.PlayerData.Gold);
	}
}
