using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest {

	static void SetDate(string Key, DateTime Day){
		PlayerPrefs.SetInt(Key + "Day", Day.Day);
		PlayerPrefs.SetInt(Key + "Month", Day.Month);
		PlayerPrefs.SetInt(Key + "Year", Day.Year);
	}

	[Fact]
	public void StartShowsScoreCoinsAndSavedAudio(){
		PlayerPrefs.SetInt("HighScore", 1500);
		PlayerPrefs.SetInt("Level", 3);
		PlayerPrefs.SetInt("Coins", 42);
		PlayerPrefs.SetInt("SoundON", 1);
		PlayerPrefs.SetInt("MusicON", 1);
		Host.Start();
		Assert.True(UI.HomeMenu.activeSelf);
		Assert.Equal("1500 (3)", UI.ScoreInfo.text);
		Assert.Equal("42", UI.CoinsInfo.text);
		Assert.Same(UI.SoundOFF, UI.SoundImage.sprite);
		Assert.Same(UI.MusicOFF, UI.MusicImage.sprite);
		Assert.False(AudioManager.mee.bgsound.isPlaying);
	}

	[Theory]
	[InlineData(0, 0, 1, 4, 2, 4, 2)]    // same day: the streak stands
	[InlineData(-1, 0, 0, 4, 5, 5, 1)]   // next day after a finished challenge: on, reward day wraps
	[InlineData(-1, 3, 0, 4, 2, 1, 1)]   // finished, but not the day it was due: back to day 1
	[InlineData(-2, 0, 1, 4, 2, 1, 1)]   // unfinished: back to day 1
	public void StartRollsTheDailyChallengeOver(int LastPlayed, int DueIn, int On, int Day, int RewardDay, int NewDay, int NewRewardDay){
		SetDate("ChallengeDate", DateTime.Now.AddDays(LastPlayed));
		SetDate("ChallengeNextDate", DateTime.Now.AddDays(DueIn));
		PlayerPrefs.SetInt("ChallengeON", On);
		PlayerPrefs.SetInt("ChallengeDay", Day);
		PlayerPrefs.SetInt("ChallengeRewardDay", RewardDay);
		PlayerPrefs.SetInt("ChallengeItems", LastPlayed == 0 ? 2 : 1);
		Host.Start();
		Assert.Equal(NewDay, PlayerPrefs.GetInt("ChallengeDay"));
		Assert.Equal(NewRewardDay, PlayerPrefs.GetInt("ChallengeRewardDay"));
		Assert.Equal(LastPlayed == 0 ? 2 : 0, PlayerPrefs.GetInt("ChallengeItems"));
		Assert.Equal(LastPlayed == 0 ? On : 1, PlayerPrefs.GetInt("ChallengeON"));
		Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("ChallengeDateDay"));
	}

	static string RunExample(string Prefs, string Commands){
		var Start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
		};
		Start.Environment["PLAYERPREFS_FILE"] = Prefs;
		using Process P = Process.Start(Start);
		P.StandardInput.Write(Commands);
		P.StandardInput.Close();
		string Output = P.StandardOutput.ReadToEnd();
		P.WaitForExit();
		return Output;
	}

	[Fact]
	public void SoundAndMusicTogglesAreKeptAfterARestart(){
		Host.Start();
		Click("ToggleSoundEffects");
		Log.GetStringBuilder().Clear();
		Click("OpenStore");
		Assert.DoesNotContain("(sound)", Log.ToString());
		Click("ToggleMusic");
		Assert.Same(UI.SoundOFF, UI.SoundImage.sprite);
		Assert.Same(UI.MusicOFF, UI.MusicImage.sprite);
		Assert.False(AudioManager.mee.bgsound.isPlaying);

		string Prefs = Path.GetTempFileName();
		try {
			Assert.Contains("(music) Music", RunExample(Prefs, "click ToggleSoundEffects\nclick ToggleMusic\nquit\n"));
			string Again = RunExample(Prefs, "click OpenStore\nquit\n");
			Assert.DoesNotContain("(music)", Again);
			Assert.DoesNotContain("(sound)", Again);
		} finally { File.Delete(Prefs); }
	}

	[Fact]
	public void CharactersBrowseBuyAndEquip(){
		PlayerPrefs.SetInt("Coins", 600);
		Host.Start();
		Click("OpenCharactersMenu");
		Click("CharactersNavigateLeft");
		Assert.Contains("(sound) ErrorSound", Log.ToString());
		Click("CharactersNavigateRight");
		Assert.Equal("500", UI.BuyCharacterButtonText.text);
		Click("PurchaseCharacter");
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerID"));
		Assert.Equal("Equipped", UI.BuyCharacterButtonText.text);
		Assert.Same(UI.Players[1].Obj.GetComponent<PlayerMovement>(), Controller);

		Click("CharactersNavigateRight");
		Click("PurchaseCharacter");
		Assert.Contains("Billing: unlock_all_copters not paid", Log.ToString());
		Assert.False(UI.Players[2].Unlocked);
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));

		Click("CharactersNavigateLeft");
		Click("CharactersNavigateLeft");
		Assert.Equal("Equip", UI.BuyCharacterButtonText.text);
		Click("PurchaseCharacter");
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerID"));
		Assert.Equal("Equipped", UI.BuyCharacterButtonText.text);

		for(int i = 0; i < 4; i++){ Click("CharactersNavigateRight"); }
		Log.GetStringBuilder().Clear();
		Click("CharactersNavigateRight");
		Assert.Contains("(sound) ErrorSound", Log.ToString());
		Assert.Equal(4, UI.PlayerID);
	}

	[Fact]
	public void UpgradesLevelUpToFullAndConsumablesBuyOneAtATime(){
		PlayerPrefs.SetInt("Coins", 1000);
		Host.Start();
		Click("OpenUpgradesMenu");
		LevelManager.PowerUPVars Orb = LevelManager.mee.PowerUP[0];
		Assert.Equal("50", Orb.UpgradeButtonText.text);
		Click("UpgradePowerUP0");
		Assert.Equal(950, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(12, PlayerPrefs.GetInt("OrbTime"));
		Assert.Equal("100", Orb.UpgradeButtonText.text);
		Assert.Contains("(upgrade: 2/5)", Orb.UpgradeText.text);
		for(int i = 0; i < 4; i++){ Click("UpgradePowerUP0"); }
		Assert.Equal("Full!", Orb.UpgradeButtonText.text);
		Assert.Equal(500, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(18, PlayerPrefs.GetInt("OrbTime"));

		Click("UpgradePowerUP2");
		Assert.Equal(400, PlayerPrefs.GetInt("Coins"));
		Assert.Contains("(single use: 1)", LevelManager.mee.PowerUP[2].UpgradeText.text);

		PlayerPrefs.SetInt("Coins", 10);
		Log.GetStringBuilder().Clear();
		Click("UpgradePowerUP1");
		Click("UpgradePowerUP3");
		Assert.Contains("(sound) ErrorSound", Log.ToString());
		Assert.Equal(10, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("GemLevel", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("MedalAmount"));
	}

	[Fact]
	public void GoalsArePaidMissionByMissionThenTheNextStage(){
		PlayerPrefs.SetInt("Coins", 1000);
		PlayerPrefs.SetInt("MissionTotalDistance", 20);
		Host.Start();
		Click("OpenGoalsMenu");
		Assert.Equal("Score a total of 50 points: 20/50", UI.MissionUI[0].MissionDescription.text);
		Assert.Equal("200", UI.MissionUI[0].MissionButtonText.text);
		Click("UnlockMission0");
		Assert.Equal("Done", UI.MissionUI[0].MissionButtonText.text);
		Assert.Equal(800, PlayerPrefs.GetInt("Coins"));
		Click("UnlockMission1");
		Click("UnlockMission2");
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		Assert.Equal(650, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, MissionsManager.mee.MissionID);
		Assert.Equal("Score 100 points in one game.", UI.MissionUI[0].MissionDescription.text);
		Assert.Equal("Level: 2", UI.LevelInfo.text);

		PlayerPrefs.SetInt("Coins", 2000);
		for(int m = 1; m < 4; m++){
			for(int g = 0; g < 3; g++){ Click("UnlockMission" + g); }
		}
		Assert.Equal(5, PlayerPrefs.GetInt("Level"));
		Assert.Equal(2, PlayerPrefs.GetInt("MissionStage", 1));
		Assert.Equal(0, MissionsManager.mee.MissionID);
		Assert.Equal("200", UI.MissionUI[0].MissionButtonText.text);
		Assert.Equal(0, PlayerPrefs.GetInt("MissionUnlocked3"));
	}

	[Fact]
	public void DailyChallengeShowsItemsAndTimeLeft(){
		Host.Start();
		PlayerPrefs.SetInt("ChallengeItems", 2);
		Click("OpenDailyChallengeMenu");
		Assert.Equal("Day 1: 2/3 - Collect daily items!", UI.ChallengeStatusText.text);
		Assert.Equal(new float[] { 1, 1, 0.5f }, new[] { UI.ChallengeItem1UI.color.a, UI.ChallengeItem2UI.color.a, UI.ChallengeItem3UI.color.a });
		TimeSpan Left = DateTime.Today.AddDays(1) - DateTime.Now;
		Assert.Matches(@"^Challenge ends in: \d\d:\d\d:\d\d$", UI.ChallengeTimerText.text);
		Assert.StartsWith("Challenge ends in: " + Left.Hours.ToString("00"), UI.ChallengeTimerText.text);
		PlayerPrefs.SetInt("ChallengeON", 0);
		Host.Wait(Host.Frame);
		Assert.StartsWith("Come back in: ", UI.ChallengeTimerText.text);
	}

	[Fact]
	public void StoreOpensAndBackReturnsFromEveryMenu(){
		Host.Start();
		foreach(string Menu in new[] { "OpenStore", "OpenCharactersMenu", "OpenUpgradesMenu", "OpenGoalsMenu", "OpenDailyChallengeMenu" }){
			Click(Menu);
			Assert.False(UI.HomeMenu.activeSelf);
			Click("Back");
			Assert.True(UI.HomeMenu.activeSelf);
			Assert.False(UI.BackButton.gameObject.activeSelf);
		}
		Click("OpenStore");
		Assert.True(UI.StoreMenu.activeSelf);
		Assert.Equal(6, UI.MenuID);
	}
}
