/*
 * Plays whole runs through the scene host and checks the controller, UI and saved prefs at timed
 * points. Each test starts from the empty prefs and unpaid billing that SceneTest sets, seeds only
 * the prefs it needs, then advances simulated time with Host.Wait and steers with Click and
 * Input.Held. Timings lean on the ground layout described on the class: the pickups are met within
 * 4.5 seconds of running, and a grounded run has hit the rock by 5.3 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs along the ground: every wave starts with two coins, a daily item and a power-up pickup on
/// the ground, then a rock that a grounded copter hits about 5.1 seconds into the run.
/// </summary>
public class RunTests : SceneTest {

	/// <summary>
	/// Waits 5.3 s, just past the rock contact near 5.1 s, so it must be called as the run starts
	/// moving, as every caller here does.
	/// </summary>
	static void LoseOnTheFirstRock(){
		Host.Wait(5.3f);
		Assert.True(Controller.IsLoosing);
	}

	[Fact]
	public void PlayCountsDownThenRuns_UnlessTheCharacterIsLocked(){
		// Character 2 is locked in the empty prefs, so Play is refused: the toast offers the
		// all-copters pack, whose billing fails because Pays is false, and the home menu stays.
		PlayerPrefs.SetInt("PlayerID", 2);
		Host.Start();
		Click("Play");
		Assert.Contains("Toast: Locked!, Unlock All Copters", Log.ToString());
		Assert.Contains("Billing: unlock_all_copters not paid", Log.ToString());
		Assert.False(Controller.enabled);
		Assert.True(UI.HomeMenu.activeSelf);

		Click("OpenCharactersMenu");
		Click("PurchaseCharacter");
		Click("CharactersNavigateRight");
		Click("Back");
		Click("Play");
		// Samples the countdown text every frame while it is visible and records only changes, so
		// a value held over many frames counts once.
		var Shown = new List<string>();
		while(UI.CountDownText.gameObject.activeSelf){
			if(Shown.LastOrDefault() != UI.CountDownText.text){ Shown.Add(UI.CountDownText.text); }
			Host.Wait(Host.Frame);
		}
		// Empty texts shown between steps are dropped before comparing.
		Assert.Equal(new[] { "3", "2", "1", "Go!!" }, Shown.Where(T => T != "").ToArray());
		Assert.True(Controller.IsRunning);
		Assert.Equal("0", UI.ScoreInfo.text);
		Assert.True(UI.PauseButton.gameObject.activeSelf);
		Assert.True(UI.ScoreInfo.gameObject.activeSelf && UI.CoinsInfo.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("MissionPlayGames"));
	}

	[Fact]
	public void FlightRisesFallsStaysOnScreenAndMeetsTheCharactersWaves(){
		PlayerPrefs.SetInt("PlayerUnlocked3", 1);
		PlayerPrefs.SetInt("PlayerID", 3);
		StartRun();
		Host.Wait(0.2f);
		// -5.4 and 5.4 are the lowest and highest y the copter reaches, compared to three decimal
		// places.
		Assert.Equal(-5.4f, Controller.transform.position.y, 3);
		Input.Held = true;
		Host.Wait(0.5f);
		float Y = Controller.transform.position.y;
		Assert.True(Y > -3f && !Controller.GoingDown);
		Input.Held = false;
		Host.Wait(0.1f);
		Assert.True(Controller.GoingDown && Controller.transform.position.y < Y);
		Input.Held = true;
		// Two seconds of holding or releasing reaches either bound from anywhere, and the copter
		// stays there instead of passing it.
		Host.Wait(2f);
		Assert.Equal(5.4f, Controller.transform.position.y, 3);
		Input.Held = false;
		Host.Wait(2f);
		Assert.Equal(-5.4f, Controller.transform.position.y, 3);
		Assert.False(Controller.GoingDown);

		// After about 4.8 s of running, the score is 23 or 24, near five per second; since the
		// prefs started empty, the saved total distance equals it.
		Assert.InRange(Controller.Score, 23, 24);
		Assert.Equal(Controller.Score.ToString(), UI.ScoreInfo.text);
		Assert.Equal(Controller.Score, PlayerPrefs.GetInt("MissionTotalDistance"));
		// Character 3 brings its own wave: the same list object as its UI entry, with active
		// objects only at x 12 and 24, and no main wave active.
		var Placed = LevelManager.mee.Wave.Where(W => W.Obj.activeSelf).Select(W => W.Obj.transform.position.x).OrderBy(X => X).ToArray();
		Assert.Same(UI.Players[3].Wave, LevelManager.mee.Wave);
		Assert.Equal(new float[] { 12, 24 }, Placed);
		Assert.DoesNotContain(LevelManager.mee.MainWaves, W => W.Obj.activeSelf);
	}

	[Fact]
	public void ConsumablesShowAtTheStartAndAreSpentForTheirTime(){
		// One token and one medal in stock make the consumable buttons show before the countdown
		// ends.
		PlayerPrefs.SetInt("TokenAmount", 1);
		PlayerPrefs.SetInt("MedalAmount", 1);
		Host.Start();
		Click("Play");
		Assert.True(UI.ConsPowerUPsUI[1].ConsPowerUPButton.gameObject.activeSelf);
		// Button 0 spends the token, which is power-up slot 2: the stock drops to 0 and both
		// mission counters rise by one.
		Click("UseConsPowerUP0");
		LevelManager.PowerUPVars Token = LevelManager.mee.PowerUP[2];
		Assert.Equal(0, PlayerPrefs.GetInt("TokenAmount"));
		Assert.Equal(1, PlayerPrefs.GetInt("MissionUseToken"));
		Assert.Equal(1, PlayerPrefs.GetInt("MissionTotalPowerUPs"));
		Assert.True(Token.Active && Token.Used);
		Assert.False(UI.ConsPowerUPsUI[0].ConsPowerUPButton.gameObject.activeSelf);

		// After the countdown the medal button is still offered, and pausing hides it.
		Host.Wait(UI.CountDownTimer);
		Assert.True(UI.ConsPowerUPsUI[1].ConsPowerUPButton.gameObject.activeSelf);
		Click("Pause");
		Assert.False(UI.ConsPowerUPsUI[1].ConsPowerUPButton.gameObject.activeSelf);
		Click("ResumeGame");
		// The token stays active 4.9 s after resuming and is off by 5.1 s.
		Host.Wait(4.9f);
		Assert.True(Token.Active);
		Host.Wait(0.2f);
		Assert.False(Token.Active);
	}

	[Fact]
	public void ContactsCollectCoinsPowerUPsAndTheDailyItemThenARockLoses(){
		// Day 2 of the daily challenge with 2 items already held: the daily item on the ground
		// makes 3, which finishes the challenge, turns it off, sets the next one for tomorrow and
		// adds a 200 coin reward.
		PlayerPrefs.SetInt("ChallengeItems", 2);
		PlayerPrefs.SetInt("ChallengeRewardDay", 2);
		PlayerPrefs.SetInt("Coins", 10);
		StartRun();
		Host.Wait(4.5f);
		Assert.Equal(2, Controller.Coins);
		Assert.Equal("2", UI.CoinsInfo.text);
		Assert.Equal(2, PlayerPrefs.GetInt("MissionTotalCoins"));
		Assert.Equal(3, PlayerPrefs.GetInt("ChallengeItems"));
		Assert.True(Controller.ChallengeFinished);
		Assert.Equal(0, PlayerPrefs.GetInt("ChallengeON"));
		Assert.Equal(DateTime.Now.AddDays(1).Day, PlayerPrefs.GetInt("ChallengeNextDateDay"));
		// The saved coins are the 10 seeded, plus the 2 picked up, plus the 200 reward, while
		// Controller.Coins counts only this run's 2.
		Assert.Equal(10 + 2 + 200, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("Reward: 200 coins.", Controller.ChallengeMsg.text);
		Assert.Single(LevelManager.mee.PowerUP, P => P.Active && P.SpawnInGame);
		Assert.Equal(1, LevelManager.mee.RunPowerUPs);
		Assert.Equal(1, PlayerPrefs.GetInt("TotalPowerUPs"));

		// By 5.3 s the rock has been hit: the sprite is hidden, the Dead flag is set, and the
		// losing menu offers a revive for 100.
		Host.Wait(0.8f);
		Assert.True(Controller.IsLoosing && !Controller.IsRunning);
		Assert.False(Controller.GetComponent<SpriteRenderer>().enabled);
		Assert.True(Controller.animator.GetBool("Dead"));
		Assert.True(UI.LoosingMenu.activeSelf);
		Assert.Equal("100", UI.ReviveInfo.text);
	}

	[Fact]
	public void ACharacterWithoutItsOwnSoundsGetsTheMainOnesBack(){
		PlayerPrefs.SetInt("PlayerUnlocked3", 1);
		PlayerPrefs.SetInt("PlayerID", 3);
		Host.Start();
		Click("OpenCharactersMenu");
		Click("PurchaseCharacter");
		Click("Back");
		Click("Play");
		Host.Wait(UI.CountDownTimer);
		LoseOnTheFirstRock();
		Assert.Contains("(sound) DeathSound", Log.ToString());
		Assert.DoesNotContain("Night", Log.ToString());
	}

	[Fact]
	public void PauseResumeAndBackDuringAPause(){
		StartRun();
		Host.Wait(0.3f);
		Click("Pause");
		// While paused, x does not change for a whole second; it advances again only after
		// resuming.
		float X = Controller.transform.position.x;
		Host.Wait(1f);
		Assert.Equal(X, Controller.transform.position.x);
		Assert.True(UI.PauseMenu.activeSelf);
		Click("OpenGoalsMenu");
		Assert.False(UI.PauseMenu.activeSelf);
		Click("Back");
		Assert.True(UI.PauseMenu.activeSelf);
		Assert.False(UI.GoalsMenu.activeSelf);
		Click("ResumeGame");
		Host.Wait(0.2f);
		Assert.True(Controller.transform.position.x > X);
		Assert.True(UI.PauseButton.gameObject.activeSelf);
	}

	[Fact]
	public void ReviveIsPaidAndDoubles_WithTooFewCoinsTheStoreIsAsked(){
		// 148 seeded plus the 2 coins taken before the rock, minus the 100 revive, leaves 50.
		PlayerPrefs.SetInt("Coins", 148);
		StartRun();
		LoseOnTheFirstRock();
		Click("Revive");
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(2, Controller.TimesToRevive);
		Assert.DoesNotContain(LevelManager.mee.Wave, W => W.Obj.activeSelf);
		Assert.False(UI.LoosingMenu.activeSelf);
		// Running resumes only after the revive countdown plus one frame.
		Host.Wait(UI.ReviveCountDownTimer + Host.Frame);
		Assert.True(Controller.IsRunning);
		Assert.Contains("(sound) ReviveSound", Log.ToString());

		// Six more seconds reach the next rock; the revive now costs 200, which 50 coins cannot
		// pay, so a toast shows and the coin pack is requested only after a delay, absent at first
		// and logged unpaid 0.5 s later.
		Host.Wait(6f);
		Assert.True(Controller.IsLoosing);
		Assert.Equal("200", UI.ReviveInfo.text);
		Click("Revive");
		Assert.Contains("Toast: No Enough coins", Log.ToString());
		Assert.DoesNotContain("coins_pack", Log.ToString());
		Host.Wait(0.5f);
		Assert.Contains("Billing: coins_pack not paid", Log.ToString());
		Assert.True(Controller.IsLoosing);
	}

	[Fact]
	public void SkipOrTimeOutEndsTheRunOnTheEndScreen(){
		// The seeded high score of 5 is beaten and replaced by the run's score, and the end text
		// adds the day 1 challenge line.
		PlayerPrefs.SetInt("HighScore", 5);
		PlayerPrefs.SetInt("ChallengeItems", 2);
		StartRun();
		LoseOnTheFirstRock();
		Click("SkipRevive");
		int Score = Controller.Score;
		Assert.True(UI.EndGameMenu.activeSelf && Controller.Lost);
		Assert.Equal(Score, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(Score + "\n2\nChallenge completed: Day 1 - Reward: 100 coins.", UI.EndGameInfo.text);
		Assert.Contains("(sound) HighScoreSound", Log.ToString());

		// With the high score set one above this run's score it stays unchanged; waiting out the
		// losing countdown ends the run like skipping does, this time without a challenge line.
		PlayerPrefs.SetInt("HighScore", Score + 1);
		StartRun();
		LoseOnTheFirstRock();
		Host.Wait(UI.LoosingCountDownTimer);
		Assert.True(UI.EndGameMenu.activeSelf && Controller.Lost);
		Assert.Equal(Score + "\n2", UI.EndGameInfo.text);
		Assert.Equal(Score + 1, PlayerPrefs.GetInt("HighScore"));
	}

	[Fact]
	public void PlayAgainStartsARunByItself_MainMenuReloadsToTheMenu(){
		StartRun();
		LoseOnTheFirstRock();
		Click("SkipRevive");
		// Restart reloads the scene, so UI then refers to a new UIManager, and the countdown
		// starts without the home menu.
		UIManager Before = UI;
		Click("RestartGame");
		Assert.NotSame(Before, UI);
		Assert.False(UI.HomeMenu.activeSelf);
		Assert.True(UI.CountDownText.gameObject.activeSelf);
		Host.Wait(UI.CountDownTimer);
		Assert.True(Controller.IsRunning);
		Assert.Equal(0, PlayerPrefs.GetInt("AutoPlay"));

		LoseOnTheFirstRock();
		Click("SkipRevive");
		// Back to the main menu reloads to the home menu within a second, with the controller
		// disabled.
		Click("BackToMainMenu");
		Host.Wait(1f);
		Assert.True(UI.HomeMenu.activeSelf);
		Assert.False(Controller.enabled);
	}

	[Fact]
	public void GoalsMetByPlayCompleteThemselvesAndLevelUp(){
		// Seeded distance of 45 plus 1.2 s of running completes mission 1's goal 0; with goal 0 of
		// missions 2 and 3 already set, the level becomes 2 and MissionID moves to 1.
		PlayerPrefs.SetInt("MissionTotalDistance", 45);
		PlayerPrefs.SetInt("Mission2Goal0", 1);
		PlayerPrefs.SetInt("Mission3Goal0", 1);
		StartRun();
		Host.Wait(1.2f);
		Assert.Equal(1, PlayerPrefs.GetInt("Mission1Goal0"));
		Assert.Equal(1, PlayerPrefs.GetInt("MissionUnlocked0"));
		Assert.True(UI.MissionNotification.activeSelf);
		Assert.Equal("Goal 1 complete!", UI.MissionNotificationText.text);
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		Assert.Equal(1, MissionsManager.mee.MissionID);
		Assert.True(Controller.LevelUP && Controller.LevelingUP);

		// 1.2 s plus 4.1 s totals 5.3 s, past the first rock.
		Host.Wait(4.1f);
		Assert.True(Controller.IsLoosing);
		Click("SkipRevive");
		Assert.EndsWith("\nLevel up: 2 - Reward: 250 coins.", UI.EndGameInfo.text);
	}
}
