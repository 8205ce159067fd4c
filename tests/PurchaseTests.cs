/*
 * Drives the store by named button clicks and checks prefs and UI: with billing left unpaid, as
 * SceneTest sets it, purchases only log a failure toast, while with Pays set the first consumable
 * adds 1000 coins and the third marks characters unlocked.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests : SceneTest {

	[Fact]
	public void UnpaidGrantsNothing(){
		PlayerPrefs.SetInt("Coins", 5);
		Host.Start();
		Click("OpenStore");
		Click("BuyConsumableItem0");
		Click("BuyConsumableItem2");
		Assert.Contains("Toast: Purchase failed!", Log.ToString());
		Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
		Assert.False(UI.Players[1].Unlocked);
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerUnlocked1"));
	}

	[Fact]
	public void PaidGrantsCoinsAndEveryCharacter(){
		Billing.BillingService.Pays = true;
		PlayerPrefs.SetInt("Coins", 5);
		Host.Start();
		Click("OpenStore");
		Click("BuyConsumableItem0");
		Assert.Equal(1005, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("1005", UI.CoinsInfo.text);
		Click("BuyConsumableItem2");
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerUnlocked4"));
		Click("Back");
		Click("OpenCharactersMenu");
		// One step right reaches character 1, which the pack unlocked, so the button reads Equip
		// and selecting it leaves the 1005 coins untouched.
		Click("CharactersNavigateRight");
		Assert.Equal("Equip", UI.BuyCharacterButtonText.text);
		Click("PurchaseCharacter");
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerID"));
		Assert.Equal(1005, PlayerPrefs.GetInt("Coins"));
	}
}
