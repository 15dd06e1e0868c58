/*
 * Registers test products with GoogleIAB, opens the store and presses buy on the week row. Only a
 * purchase allowed by TestAllowNextPurchase extends Bonus_End_Time; any other shows the error
 * prompt.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The real-money boost store through the billing stand-in, which takes no payment: a purchase
// fails and grants nothing unless the test itself lets it through.
public class IapStoreTests : MenuTest {
	[Fact]
	public void ProductsAreListedAndOnlyAPurchaseThatGoesThroughGrantsTheBoost() {
		// The products are registered before the menu opens; the rows list them from month down to
		// day.
		GoogleIAB.TestSetProduct("stim_bonus_1_day", "Boost for a day", "$0.99", "USD");
		GoogleIAB.TestSetProduct("stim_bonus_7_days", "Boost for a week", "$4.99", "USD");
		GoogleIAB.TestSetProduct("stim_bonus_30_days", "Boost for a month", "$14.99", "USD");
		DateTime before = DataManager.PlayerData.Bonus_End_Time;
		OpenMenu();
		Click("Button_Store");
		IAPStoreItemElementUGUI[] rows = GameObject.Find("Element_Store/Grid").GetComponentsInChildren<IAPStoreItemElementUGUI>();
		Assert.Equal(new[] { "Boost for a month $14.99", "Boost for a week $4.99", "Boost for a day $0.99" }, rows.Select(r => r.itemName.text + " " + r.priceLabel.text));

		// An unallowed purchase shows the error with the overlay and leaves the boost end
		// unchanged; Yes closes both.
		Press(rows[1], "Button_Buy");
		Assert.Equal("Something went wrong with your transaction. The service may be unavailable.", Prompt);
		Assert.True(Shown("Element_PopupOverlay"));
		Assert.Equal(before, DataManager.PlayerData.Bonus_End_Time);
		Click("Button_Yes");
		Assert.False(Shown("ConfirmationPrompt_UGUI") || Shown("Element_PopupOverlay"));

		// The allowed purchase shows no prompt, sets the boost end 7 days ahead and plays the
		// upgrade animation.
		GoogleIAB.TestAllowNextPurchase("stim_bonus_7_days");
		Press(rows[1], "Button_Buy");
		Assert.Null(Prompt);
		Assert.False(Shown("Element_PopupOverlay"));
		Assert.InRange((DataManager.PlayerData.Bonus_End_Time - DateTime.Now).TotalDays, 6.99, 7.01);
		Assert.True(Shown("WeaponUpgradeAnimation/Display"));

		// The allowance covers one purchase only: the next one fails and leaves the 7 days as they
		// were.
		Press(rows[1], "Button_Buy");
		Assert.NotNull(Prompt);
		Assert.InRange((DataManager.PlayerData.Bonus_End_Time - DateTime.Now).TotalDays, 6.99, 7.01);
	}
}
