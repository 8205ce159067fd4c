using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Signs in with a device-based custom id, then copies title data keys into static fields on BmData
/// and AppChecker.
/// </summary>
public class PlayFabManager : MonoBehaviour {

	string[] titleDataParts;

	public void Start()
		
	{
		// Invoke calling our main playfab function with some delay
		Invoke("callPlayFab",0.5f);
		
	}
	public string mPlayFabId = "YOUR_TITLE_ID";

	void callPlayFab()
	{
		// Always add your titleID especially when you are using sharable login between your diffeerent games.
		
		PlayFabSettings.TitleId = mPlayFabId; // private
		// The "a" prefix plus the device identifier maps each device to one account. Changing the
		// prefix signs every device in to a new account. CreateAccount lets the first login create
		// it.
		var request = new LoginWithCustomIDRequest { 
			CustomId = "a"+SystemInfo.deviceUniqueIdentifier, 
			CreateAccount = true};
		PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, OnLoginFailure);
	}


	void GetingPlayFabIdForUser()
	{
		var request = new GetAccountInfoRequest();
		request.Username = "sample_user";
		
		PlayFabClientAPI.GetAccountInfo(request, result => {
			Debug.Log("id "+result.AccountInfo.PlayFabId);
			
			
		}, 
		error => {
			Debug.Log("id A");
			
			
		});
	}
	
	
	
	// Calling Title Data and setting it to our different classes variable
	
	void OnLoginSuccess(LoginResult result)
	
	{
		// After successfully getting login result it calls ClientGetTitleData Function
		
		ClientGetTitleData();


	}
	
	void OnLoginFailure(PlayFabError error)
	
	{
		// If error comes with playfab then it will show message and it will open second scene
		
		
		Debug.LogWarning("Something went wrong with your first API call.  :(");
		
		Debug.LogError("Here's some debug information:");
		
		Debug.LogError(error.GenerateErrorReport());
		
		
		MyToast.mee.MyShowToastMethod ("error "+error.GenerateErrorReport());
		
		
		// Loads scene index 1 from the build settings, so the scene order there decides where a
		// failed login lands.
		Application.LoadLevel(1);
		
	}
	
	//------------    Title Data Request ----------------------
	
	public void ClientGetTitleData()
	
	{
		
		PlayFabClientAPI.GetTitleData(
			new GetTitleDataRequest (), result =>
			
		{
			
			
			// With no data, every setting keeps its previous value.
			if (result.Data != null) 
			{
				
				// Checking if MenuAd is running or not
				
				
				if (result.Data.ContainsKey("needMenuAd"))  
				
				{
					BmData.NeedMenuAd=result.Data["needMenuAd"];
				}
				
				// if "showexternalad" is "yes" at playfab then it gets value of menu ad image and starts cross promotion
				
				if (result.Data.ContainsKey("showexternalad"))  
				{
					
					// The value has the form "flag_url": "yes_abc" gives the flag "yes" and the
					// URL "abc". With no underscore the whole value becomes the flag and MenuAdUrl
					// keeps its previous value. Only the first underscore splits, so the URL keeps its own.
					titleDataParts=result.Data["showexternalad"].Split( new  char[] {'_'}, 2 );
					BmData.needExternalAd = titleDataParts[0];
					if (titleDataParts.Length > 1)
					{
						BmData.MenuAdUrl = titleDataParts[1];
					}
					
					// This is an exact, case-sensitive match, so "Yes" does not start the cross
					// promotion.
					if (BmData.needExternalAd == "yes") 
					{
						// When the flag is "yes", "externalimage" must also exist in title data,
						// or this indexer throws.
						BmData.MenuAdImage = result.Data["externalimage"];
						
						
						//Here is main staff to load image at menu cross promotion material
						// Later it invokes in menu ad to set image toimage component
						
						LoadImageData.mee.LoadImageNow (BmData.MenuAdImage,BmData.MenuAd_Image);
					}
				}
				
				
				
				// using the multiple games , creates more excitment, we can easily change here
				
				if (result.Data.ContainsKey("downloadgame"))  
				{   
					BmData.GameToDownload = result.Data["downloadgame"];
					
					
				}
				
				// Use in case you want to launch some special promotion of specific app , then is it runs at time of special days , otherwise it stays "no"
				
				if (result.Data.ContainsKey("isinsale")) 
				{    
					BmData.isinsale = result.Data["isinsale"];
				}
				
				//if "no" stops external ads in the game
				
				if (result.Data.ContainsKey("showads")) 
				{    
					
					BmData.showads = result.Data["showads"];
				}
				
				if (result.Data.ContainsKey("forceOpen")) 
				{    
					BmData.forceOpen = result.Data["forceOpen"];
				}
				
				
				if (result.Data.ContainsKey("morgamesIcons")) 
				{    
					titleDataParts=result.Data["morgamesIcons"].Split( new  char[] {'#'} );
				}
				
				
				
				
				if (result.Data.ContainsKey("adddelay")) 
				{    
					
					// Each delay is a dotted decimal, read the same whatever the device's culture. A
					// value that fails throws here, and the keys checked after it are left unset.
					BmData.AddDelay = float.Parse(result.Data["adddelay"], CultureInfo.InvariantCulture);
				}
				
				if (result.Data.ContainsKey("AddDelay_lf")) 
				{    
					
					BmData.AddDelay_lf = float.Parse(result.Data["AddDelay_lf"], CultureInfo.InvariantCulture);
				}
				
				if (result.Data.ContainsKey("AddDelay_menu")) 
				{    
					
					BmData.AddDelay_menu = float.Parse(result.Data["AddDelay_menu"], CultureInfo.InvariantCulture);
				}
				
				if (result.Data.ContainsKey("AddDelay_ls")) 
				{    
					
					BmData.AddDelay_ls = float.Parse(result.Data["AddDelay_ls"], CultureInfo.InvariantCulture);
				}
				
				if (result.Data.ContainsKey("AddtoAddDelay")) 
				{    
					
					BmData.MAddDelay = float.Parse(result.Data["AddtoAddDelay"], CultureInfo.InvariantCulture);
				}
				
				
				// Here you can change more custom data with these uppper example and and another common example with more like two variables per line
				
				
				
				
				if (result.Data.ContainsKey("GiftGamePackage")) 
				{    
					
					AppChecker.GiftGamePackage = result.Data["GiftGamePackage"];
					
				}
				if (result.Data.ContainsKey("GiftGameName")) 
				{   
					AppChecker.GiftGameName= result.Data["GiftGameName"];
				}
				
				
				
				
			}
			
			Debug.Log(BmData.MenuAdUrl+" got data: "+BmData.needExternalAd+" :: "+BmData.MenuAdUrl);
			
			
			
		},
			
			error =>
			
		{
			
			Debug.Log("Got error getting titleData:");
			
			MyToast.mee.MyShowToastMethod ("Error came ");
			
			
			
			Debug.Log(error.GenerateErrorReport());
			
			
		});
		
	}
	
	//---------------- Set user data ---------
	
	private void SetUserData()
	
	{
		
		var request = new UpdateUserDataRequest()
			
		{
			
			Data = new Dictionary<string, string>() 
			{ 
				{"Ancestor","Arthur"},
				
				{"Successor","Fred"}
				
			},
			
			Permission = UserDataPermission.Public
			
		};
		
		PlayFabClientAPI.UpdateUserData(request, result =>
		                                
		                                {
			Debug.Log("Successfully updated user data "); },
		                                
		                                
		                                
		                                error =>
		{
			Debug.Log("Got error setting user data Ancestor to Arthur");
			
			Debug.Log(error.GenerateErrorReport());
			
		});
		
	}
	
	
	//--------------- Get User Data --------------
	
	void GetUserData() 
		
	{
		var request = new GetUserDataRequest()
			
		{
			
			// Left unset, the backend reads the signed-in player's own data.
			PlayFabId =null,
			
			Keys = null
			
		};
		
		PlayFabClientAPI.GetUserData(request,
		                             
		                             
		                             result =>
		{
			
			Debug.Log("Got user data:");
			
			if ((null == result.Data) || !result.Data.ContainsKey("Ancestor"))
				
				
			{
				
				Debug.Log("No Ancestor"); 
				
			}
			
			else
				
			{
				
				Debug.Log("Ancestor: " + result.Data["Ancestor"].Value);
				
			}
			
		},
		                             
		                             
		                             error =>
		{
			
			Debug.Log("Got error retrieving user data:");
			
			Debug.Log(error.GenerateErrorReport());
			
		});
		
	}
	
}
