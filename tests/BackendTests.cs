using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class BackendTests : SceneTest {

	static void TitleData(string Json){
		string File = Path.GetTempFileName();
		System.IO.File.WriteAllText(File, Json);
		Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", File);
	}

	[Fact]
	public void SignInCopiesTheKnownTitleDataKeys(){
		TitleData("{\"needMenuAd\":\"yes\",\"showexternalad\":\"no_promo_page\",\"downloadgame\":\"game.two\",\"isinsale\":\"yes\"," +
			"\"showads\":\"no\",\"morgamesIcons\":\"a#b\",\"adddelay\":\"3.5\",\"AddDelay_lf\":\"4\",\"AddDelay_menu\":\"5\"," +
			"\"AddDelay_ls\":\"6\",\"AddtoAddDelay\":\"7\",\"GiftGamePackage\":\"gift.pkg\",\"GiftGameName\":\"Gift\"}");
		BmData.forceOpen = "before";
		var Culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Host.Start();
		Host.Wait(0.4f);
		Assert.Equal("yes", BmData.showads);
		Host.Wait(0.2f);
		Assert.Equal("yes", BmData.NeedMenuAd);
		Assert.Equal("no", BmData.needExternalAd);
		Assert.Equal("promo_page", BmData.MenuAdUrl);
		Assert.Equal("game.two", BmData.GameToDownload);
		Assert.Equal("yes", BmData.isinsale);
		Assert.Equal("no", BmData.showads);
		Assert.Equal("before", BmData.forceOpen);
		Assert.Equal(new float[] { 3.5f, 4, 5, 6, 7 }, new[] { BmData.AddDelay, BmData.AddDelay_lf, BmData.AddDelay_menu, BmData.AddDelay_ls, BmData.MAddDelay });
		Assert.Equal("gift.pkg", AppChecker.GiftGamePackage);
		Assert.Equal("Gift", AppChecker.GiftGameName);
		CultureInfo.CurrentCulture = Culture;

		bool SignedIn = false;
		PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "a" + SystemInfo.deviceUniqueIdentifier }, R => SignedIn = true, E => {});
		Assert.True(SignedIn);
	}

	[Fact]
	public void ThePromotionImageIsFetchedOverHttp_OrTheErrorLogged(){
		var Free = new TcpListener(IPAddress.Loopback, 0);
		Free.Start();
		string Url = "http://127.0.0.1:" + ((IPEndPoint)Free.LocalEndpoint).Port + "/";
		Free.Stop();
		using var Server = new HttpListener();
		Server.Prefixes.Add(Url);
		Server.Start();
		Server.BeginGetContext(Serve, Server);

		foreach(string Image in new[] { "ad.png", "missing.png" }){
			TitleData("{\"showexternalad\":\"yes_promo\",\"externalimage\":\"" + Url + Image + "\"}");
			Host.Start();
			DateTime Until = DateTime.Now.AddSeconds(10);
			while(!Log.ToString().Contains(Url + Image) && DateTime.Now < Until){ Host.Wait(0.1f); }
		}
		Assert.Contains("Image " + Url + "ad.png loaded: 3x2", Log.ToString());
		Assert.Equal(3, BmData.MenuAd_Image.width);
		Assert.Contains("Error: Image " + Url + "missing.png not loaded", Log.ToString());
	}

	static void Serve(IAsyncResult Result){
		var Server = (HttpListener)Result.AsyncState;
		if(!Server.IsListening){ return; }
		HttpListenerContext Context = Server.EndGetContext(Result);
		Server.BeginGetContext(Serve, Server);
		byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0 };
		if(Context.Request.Url.AbsolutePath == "/ad.png"){ Context.Response.OutputStream.Write(Png); }
		else { Context.Response.StatusCode = 404; }
		Context.Response.Close();
	}

	[Fact]
	public void AFailedSignInToastsAndAsksForScene1_AFailedTitleDataCallToasts(){
		Host.Start();
		((PlayFabManager)UnityEngine.Object.FindObjectOfType(typeof(PlayFabManager))).mPlayFabId = "";
		Host.Wait(0.6f);
		Assert.Contains("Toast: error InvalidTitleId", Log.ToString());
		Assert.Contains("Error: Scene '1' couldn't be loaded", Log.ToString());

		Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", "/nonexistent/title.json");
		Host.Start();
		Host.Wait(0.6f);
		Assert.Contains("Toast: Error came", Log.ToString());
	}

	[Fact]
	public void AdsShowAfterTheirDelays_UnlessShowadsIsNo(){
		BmData.AddDelay_menu = 1;
		BmData.AddDelay_ls = 0.5f;
		Host.Start();
		Host.Wait(0.9f);
		Assert.DoesNotContain("Ad:", Log.ToString());
		Host.Wait(0.2f);
		Assert.Contains("Ad:", Log.ToString());
		foreach(string Menu in new[] { "OpenCharactersMenu", "OpenUpgradesMenu", "OpenGoalsMenu" }){
			Log.GetStringBuilder().Clear();
			Click(Menu);
			Assert.DoesNotContain("Ad:", Log.ToString());
			Host.Wait(0.5f);
			Assert.Contains("Ad:", Log.ToString());
			Click("Back");
		}

		BmData.AddDelay = 0.5f;
		StartRun();
		Host.Wait(5.3f);
		Log.GetStringBuilder().Clear();
		Click("SkipRevive");
		Host.Wait(0.5f);
		Assert.Contains("Ad:", Log.ToString());

		BmData.showads = "no";
		Log.GetStringBuilder().Clear();
		Host.Start();
		Host.Wait(1.1f);
		Assert.DoesNotContain("Ad:", Log.ToString());
	}
}
