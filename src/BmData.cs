using UnityEngine;

/// <summary>
/// Ad and promotion settings, copied from title data by PlayFabManager. The delays are in seconds.
/// CallMyAds is invoked by name from UIManager.
/// </summary>
public class BmData : MonoBehaviour {
	
	public static float AddDelay;
	public static float AddDelay_lf;
	public static float AddDelay_menu;
	public static float AddDelay_ls;
	public static float MAddDelay;
	
	public static string NeedMenuAd="no";
	public static string needExternalAd="no";
	public static string MenuAdUrl="";
	public static string MenuAdImage="";
	public static string GameToDownload="";
	public static string isinsale="no";
	public static string showads="yes";
	public static string forceOpen="no";
	
	public static Texture2D MenuAd_Image=new Texture2D(2,2);
	
	public static BmData mee;
	
	void Awake () {
		mee=this;
	}
	
	/// <summary>
	/// Shows an interstitial ad, unless title data set showads to "no".
	/// </summary>
	public void CallMyAds(){
		if(showads!="no"){
			Ads.Interstitial.Show();
		}
	}
}
