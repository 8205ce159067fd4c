using UnityEngine;

/// <summary>
/// In-app purchases through the store's billing service. Item 0 is a coin pack and item 2 unlocks
/// every character. Nothing is granted unless the store answers paid.
/// </summary>
public class Purchaser : MonoBehaviour {
	
	public string[] ProductIDs;
	public int CoinPack=1000;
	
	public static Purchaser mee;
	
	void Awake () {
		mee=this;
	}
	
	public void BuyConsumableItem(int ID){
		Billing.BillingService.Buy(ProductIDs[ID], Paid => {
			if(!Paid){
				MyToast.mee.MyShowToastMethod("Purchase failed!");
				return;
			}
			
			if(ID==0){
				PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)+CoinPack);
				UIManager.mee.CoinsInfo.text=PlayerPrefs.GetInt("Coins",0).ToString();
			}
			
			if(ID==2){
				for(int i=0;i<UIManager.mee.Players.Length;i++){
					PlayerPrefs.SetInt("PlayerUnlocked"+i,1);
					UIManager.mee.Players[i].Unlocked=true;
				}
				UIManager.mee.RefreshCharacterInfo();
			}
			
			PlayerPrefs.Save();
		});
	}
}
