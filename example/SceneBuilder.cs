/*
 * Host registers Build as the only scene action, so loading level 0 runs it and creates every
 * object, either at the root or under Canvas. Make creates and parents each object, and the other
 * helpers add one component and fill it with named placeholders. Objects are wired by assigning
 * fields on the components returned, so later steps reuse earlier ones, such as Night and
 * NightWaves for character 3. Every menu but HomeMenu starts inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Builds the game's one scene in code, as the engine would load it: the managers, the five
/// characters, the backgrounds, the waves and every menu. Art and clips are blank named
/// placeholders. Buttons are named after what they call.
/// </summary>
public static class SceneBuilder {

	/// <summary>
	/// Parenting happens before the active flag is set. An object made with Active false hides its
	/// whole subtree, so that menu's buttons and texts are not the active ones that Host.Click and
	/// Host.Show go through.
	/// </summary>
	static GameObject Make(string Name, Transform Parent, bool Active = true){
		GameObject G = new GameObject(Name);
		if(Parent != null){ G.transform.SetParent(Parent); }
		G.SetActive(Active);
		return G;
	}

	static Text MakeText(string Name, Transform Parent, bool Active = true){
		return Make(Name, Parent, Active).AddComponent<Text>();
	}

	static Image MakeImage(string Name, Transform Parent){
		Image I = Make(Name, Parent).AddComponent<Image>();
		I.sprite = new Sprite { name = Name };
		return I;
	}

	/// <summary>
	/// With Call null no listener is added, as for the upgrade, mission and consumable buttons.
	/// Clicking one of these from the console finds it and invokes an empty onClick.
	/// </summary>
	static Button MakeButton(string Name, Transform Parent, UnityAction Call = null, bool Active = true){
		Button B = Make(Name, Parent, Active).AddComponent<Button>();
		if(Call != null){ B.onClick.AddListener(Call); }
		return B;
	}

	static AudioClip Clip(string Name){ return new AudioClip { name = Name }; }

	/// <summary>
	/// A wave: coins, a daily item and a power-up pickup on the ground, a rock to fly over, coins in
	/// the air and, with Bird, an obstacle near the top to come down under.
	/// </summary>
	static LevelManager.WaveVars MakeWave(string Name, bool Bird){
		// The wave is made at the origin. LevelManager.LoadWavePool hides it, and
		// LevelManager.Update later moves it to LastX; its items follow because their positions
		// are offsets from the wave.
		GameObject W = Make(Name, null);
		float Ground = -5.4f;
		Item("Coin", W, 1, Ground, 1);
		Item("Coin", W, 2, Ground, 1);
		Item("ChallengeItem", W, 3, Ground, 1);
		Item("PowerUP", W, 4, Ground, 1);
		Item("Obstacle", W, 8, Ground + 1, 2);
		Item("Coin", W, 8, 0, 1);
		Item("Coin", W, 9, 0, 1);
		// The last item is at x 11, inside LevelManager's WaveSpace of 12, so waves placed 12
		// apart do not overlap.
		if(Bird){ Item("Obstacle", W, 11, 3.4f, 4); }
		return new LevelManager.WaveVars { Obj = W };
	}

	/// <summary>
	/// PlayerMovement.OnTriggerEnter2D and LevelManager match on the tag, not the name; both get
	/// the same string.
	/// </summary>
	static void Item(string Tag, GameObject Wave, float X, float Y, float Height){
		GameObject G = Make(Tag, Wave.transform);
		G.tag = Tag;
		// This is set after parenting, so the world position is the wave's position plus (X, Y).
		// For example, the rock is at (8, -4.4).
		G.transform.position = Wave.transform.position + new Vector3(X, Y, 0);
		Collider2D C = G.AddComponent<Collider2D>();
		// As a trigger, the collider reports the character's touch through OnTriggerEnter2D.
		// Height runs from 1 for coins to 4 for the high obstacle.
		C.isTrigger = true;
		C.size = new Vector2(1, Height);
	}

	/// <summary>
	/// Builds in dependency order: first the camera, which PlayerMovement.Start and LevelManager
	/// read through Camera.main; then the managers, whose fields are filled later; then the menus,
	/// whose buttons call UIManager; and last the characters, which need Night and NightWaves.
	/// </summary>
	public static void Build(){
		Make("Main Camera", null).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

		// Managers
		Make("BmData", null).AddComponent<BmData>();
		Make("MyToast", null).AddComponent<MyToast>();
		Make("LoadImageData", null).AddComponent<LoadImageData>();
		Make("PlayFabManager", null).AddComponent<PlayFabManager>();
		Purchaser Store = Make("Purchaser", null).AddComponent<Purchaser>();
		Store.ProductIDs = new string[] { "coins_pack", "coins_pack_large", "unlock_all_copters" };

		// UIManager updates before AudioManager, which reads the "SoundON" pref that it writes.
		UIManager UI = Make("UIManager", null).AddComponent<UIManager>();
		// The AudioSource is added before AudioManager, so the Awake that runs when AudioManager
		// is added finds it through GetComponent for bgsound.
		GameObject AudioObj = Make("AudioManager", null);
		AudioObj.AddComponent<AudioSource>();
		AudioManager Audio = AudioObj.AddComponent<AudioManager>();
		Audio.CountDownSound = Clip("CountDownSound");
		Audio.Music = Clip("Music");
		Audio.GamePlaySound = Clip("GamePlaySound");
		// Only the Main clips are set for coin, power-up, death and revive. CoinSound,
		// PowerUPSound, DeathSound and ReviveSound stay null here, and PlaySound does nothing for
		// a null clip.
		Audio.MainCoinSound = Clip("CoinSound");
		Audio.MainPowerUPSound = Clip("PowerUPSound");
		Audio.MainDeathSound = Clip("DeathSound");
		Audio.MainReviveSound = Clip("ReviveSound");
		Audio.ClickSound = Clip("ClickSound");
		Audio.ErrorSound = Clip("ErrorSound");
		Audio.UpgradeSound = Clip("UpgradeSound");
		Audio.HighScoreSound = Clip("HighScoreSound");
		Audio.ObstacleSound = Clip("ObstacleSound");

		BackgroundManager BG = Make("BackgroundManager", null).AddComponent<BackgroundManager>();
		// Night is kept in a local because it is also character 3's Background. It is in the
		// second pool, so FindBackgroundID gives 1 for it, while the first pool, Sky1 and Sky2, is
		// the MainBG.
		GameObject Night = Make("NightSky1", null);
		BG.Background = new BackgroundManager.BackgroundVars[] {
			new BackgroundManager.BackgroundVars { Pool = new GameObject[] { Make("Sky1", null), Make("Sky2", null) }, MainBG = true },
			new BackgroundManager.BackgroundVars { Pool = new GameObject[] { Night, Make("NightSky2", null) } },
		};

		MissionsManager Missions = Make("MissionsManager", null).AddComponent<MissionsManager>();
		// Four missions of three goals each. MissionsManager.Update reads goals 0 to 2, so every
		// mission needs at least three. For example, the third mission's BlankScore of 30 counts
		// points scored across runs while a run had no coins.
		Missions.Missions = new MissionsManager.MissionVars[] {
			Mission(new MissionsManager.GoalVars { TotalDistance = 50 }, new MissionsManager.GoalVars { TotalCoins = 10 }, new MissionsManager.GoalVars { PlayGames = 2 }),
			Mission(new MissionsManager.GoalVars { OneDistance = 100 }, new MissionsManager.GoalVars { UsePowerUP = 1, PowerUPName = "Token" }, new MissionsManager.GoalVars { TotalPowerUPs = 3 }),
			Mission(new MissionsManager.GoalVars { OneCoins = 5 }, new MissionsManager.GoalVars { OnePowerUPs = 2 }, new MissionsManager.GoalVars { BlankScore = 30 }),
			Mission(new MissionsManager.GoalVars { BeatScore = 1 }, new MissionsManager.GoalVars { OneDistance = 300 }, new MissionsManager.GoalVars { TotalCoins = 50 }),
		};

		LevelManager Level = Make("LevelManager", null).AddComponent<LevelManager>();
		// NightWaves is kept out of MainWaves and goes only to character 3.
		Level.MainWaves = new LevelManager.WaveVars[] { MakeWave("Wave0", true), MakeWave("Wave1", false), MakeWave("Wave2", true) };
		LevelManager.WaveVars[] NightWaves = { MakeWave("NightWave0", true), MakeWave("NightWave1", true) };

		// The interface
		Transform Canvas = Make("Canvas", null).transform;

		UI.HomeMenu = Make("HomeMenu", Canvas);
		MakeButton("Play", UI.HomeMenu.transform, UI.Play);
		MakeButton("OpenCharactersMenu", UI.HomeMenu.transform, UI.OpenCharactersMenu);
		MakeButton("OpenUpgradesMenu", UI.HomeMenu.transform, UI.OpenUpgradesMenu);
		MenuButtons(UI, UI.HomeMenu.transform);

		UI.EndGameMenu = Make("EndGameMenu", Canvas, false);
		UI.EndGameInfo = MakeText("EndGameInfo", UI.EndGameMenu.transform);
		MakeButton("RestartGame", UI.EndGameMenu.transform, UI.RestartGame);
		MakeButton("BackToMainMenu", UI.EndGameMenu.transform, UI.BackToMainMenu);
		MenuButtons(UI, UI.EndGameMenu.transform);

		UI.PauseMenu = Make("PauseMenu", Canvas, false);
		MakeButton("ResumeGame", UI.PauseMenu.transform, UI.ResumeGame);
		// This BackToMainMenu shares its name with the one in EndGameMenu; Host.Click takes the
		// first active one.
		MakeButton("BackToMainMenu", UI.PauseMenu.transform, UI.BackToMainMenu);
		MenuButtons(UI, UI.PauseMenu.transform);

		UI.StoreMenu = Make("StoreMenu", Canvas, false);
		MakeButton("BuyConsumableItem0", UI.StoreMenu.transform, () => Store.BuyConsumableItem(0));
		MakeButton("BuyConsumableItem2", UI.StoreMenu.transform, () => Store.BuyConsumableItem(2));

		UI.CharactersMenu = Make("CharactersMenu", Canvas, false);
		UI.CharacterDescription = MakeText("CharacterDescription", UI.CharactersMenu.transform);
		UI.CharacterImage = MakeImage("CharacterImage", UI.CharactersMenu.transform);
		// The price text is a child of the PurchaseCharacter button, so it shows and hides with
		// the button.
		UI.BuyCharacterButtonText = MakeText("BuyCharacterButtonText", MakeButton("PurchaseCharacter", UI.CharactersMenu.transform, UI.PurchaseCharacter).transform);
		MakeButton("CharactersNavigateLeft", UI.CharactersMenu.transform, UI.CharactersNavigateLeft);
		MakeButton("CharactersNavigateRight", UI.CharactersMenu.transform, UI.CharactersNavigateRight);
		UI.UpgradeCopter = new GameObject[5];
		for(int i = 0; i < 5; i++){ UI.UpgradeCopter[i] = Make("CopterPreview" + i, UI.CharactersMenu.transform); }

		UI.UpgradesMenu = Make("UpgradesMenu", Canvas, false);
		// Only Orb and Gem set SpawnInGame, so a pickup in a run can give only one of those two.
		// Token and Medal are the consumables.
		Level.PowerUP = new LevelManager.PowerUPVars[] {
			new LevelManager.PowerUPVars { Name = "Orb", Description = "Picked up in flight; upgrades make it last longer.", SpawnInGame = true, Price = 50, MaxLevel = 5, DefaultTime = 10, TimeToAdd = 2 },
			new LevelManager.PowerUPVars { Name = "Gem", Description = "Picked up in flight; upgrades make it last longer.", SpawnInGame = true, Price = 75, MaxLevel = 4, DefaultTime = 8, TimeToAdd = 2 },
			new LevelManager.PowerUPVars { Name = "Token", Description = "Bought one at a time and used from its button as a run starts.", Price = 100, MaxLevel = 1, DefaultTime = 5, ButtonDisplayTime = 5 },
			new LevelManager.PowerUPVars { Name = "Medal", Description = "Bought one at a time and used from its button as a run starts.", LastAllGame = true, Price = 150, MaxLevel = 1, ButtonDisplayTime = 5 },
		};
		for(int i = 0; i < Level.PowerUP.Length; i++){
			LevelManager.PowerUPVars P = Level.PowerUP[i];
			P.Icon = new Sprite { name = P.Name + "Icon" };
			P.MenuImage = MakeImage("PowerUPImage" + i, UI.UpgradesMenu.transform);
			P.UpgradeText = MakeText("PowerUPText" + i, UI.UpgradesMenu.transform);
			P.UpgradeButton = MakeButton("UpgradePowerUP" + i, UI.UpgradesMenu.transform);
			P.UpgradeButtonText = MakeText("UpgradePrice" + i, P.UpgradeButton.transform);
		}

		UI.GoalsMenu = Make("GoalsMenu", Canvas, false);
		UI.LevelInfo = MakeText("LevelInfo", UI.GoalsMenu.transform);
		UI.MissionUI = new UIManager.MissionUIVars[3];
		for(int i = 0; i < 3; i++){
			Button B = MakeButton("UnlockMission" + i, UI.GoalsMenu.transform);
			UI.MissionUI[i] = new UIManager.MissionUIVars {
				MissionDescription = MakeText("MissionDescription" + i, UI.GoalsMenu.transform),
				MissionButton = B,
				MissionButtonText = MakeText("MissionPrice" + i, B.transform),
			};
		}

		UI.ChallengeMenu = Make("ChallengeMenu", Canvas, false);
		UI.ChallengeStatusText = MakeText("ChallengeStatusText", UI.ChallengeMenu.transform);
		UI.ChallengeTimerText = MakeText("ChallengeTimerText", UI.ChallengeMenu.transform);
		UI.ChallengeItem1UI = MakeImage("ChallengeItem1UI", UI.ChallengeMenu.transform);
		UI.ChallengeItem2UI = MakeImage("ChallengeItem2UI", UI.ChallengeMenu.transform);
		UI.ChallengeItem3UI = MakeImage("ChallengeItem3UI", UI.ChallengeMenu.transform);

		UI.MissionNotification = Make("MissionNotification", Canvas, false);
		UI.MissionNotificationText = MakeText("MissionNotificationText", UI.MissionNotification.transform);

		UI.LoosingMenu = Make("LoosingMenu", Canvas, false);
		UI.ReviveInfo = MakeText("ReviveInfo", UI.LoosingMenu.transform);
		MakeButton("Revive", UI.LoosingMenu.transform, UI.Revive);
		MakeButton("SkipRevive", UI.LoosingMenu.transform, UI.SkipRevive);

		UI.ScoreInfo = MakeText("ScoreInfo", Canvas);
		UI.CoinsInfo = MakeText("CoinsInfo", Canvas);
		UI.CountDownText = MakeText("CountDownText", Canvas, false);
		UI.TimerImg = MakeImage("TimerImg", Canvas);
		UI.BackButton = MakeButton("Back", Canvas, UI.Back, false);
		UI.PauseButton = MakeButton("Pause", Canvas, UI.Pause, false);

		UI.SoundImage = MakeImage("SoundImage", MakeButton("ToggleSoundEffects", Canvas, UI.ToggleSoundEffects).transform);
		UI.SoundON = new Sprite { name = "SoundON" };
		UI.SoundOFF = new Sprite { name = "SoundOFF" };
		UI.MusicImage = MakeImage("MusicImage", MakeButton("ToggleMusic", Canvas, UI.ToggleMusic).transform);
		UI.MusicON = new Sprite { name = "MusicON" };
		UI.MusicOFF = new Sprite { name = "MusicOFF" };

		// Two use buttons, as many as the power-ups without SpawnInGame. Both start inactive and
		// get no listener here.
		UI.ConsPowerUPsUI = new UIManager.ConsPowerUPsVars[2];
		for(int i = 0; i < 2; i++){
			Button B = MakeButton("UseConsPowerUP" + i, Canvas, null, false);
			UI.ConsPowerUPsUI[i] = new UIManager.ConsPowerUPsVars { ConsPowerUPButton = B, ConsPowerUPImage = MakeImage("ConsPowerUPImage" + i, B.transform) };
		}

		// The characters
		Text MissionMsg = MakeText("MissionMsg", null, false);
		Text ChallengeMsg = MakeText("ChallengeMsg", null, false);
		string[] Names = { "Blue Copter", "Red Copter", "Green Copter", "Night Copter", "Gold Copter" };
		UI.Players = new UIManager.PlayersVars[5];
		for(int i = 0; i < 5; i++){
			GameObject Obj = Make("Copter" + i, null);
			Obj.AddComponent<SpriteRenderer>();
			Obj.AddComponent<Collider2D>();
			Obj.AddComponent<Rigidbody2D>().isKinematic = true;
			PlayerMovement Controller = Obj.AddComponent<PlayerMovement>();
			// While disabled, neither Update nor Start runs. Start reads the character's position
			// when the controller is first enabled.
			Controller.enabled = false;
			Controller.Animate = true;
			Controller.animator = Obj.AddComponent<Animator>();
			Controller.MissionMsg = MissionMsg;
			Controller.ChallengeMsg = ChallengeMsg;
			// Prices are i * 500, so 0, 500, 1000, 1500 and 2000, and only character 0 starts
			// unlocked. Wave is an empty array, not null, because LoadWavePool loops over every
			// character's Wave.
			UI.Players[i] = new UIManager.PlayersVars {
				Obj = Obj, Price = i * 500, Unlocked = i == 0, Description = Names[i],
				Image = new Sprite { name = Names[i] }, Wave = new LevelManager.WaveVars[0],
			};
		}
		// Character 3 is the only one given its own background, waves and sounds.
		UI.Players[3].Background = Night;
		UI.Players[3].Wave = NightWaves;
		UI.Players[3].CoinSound = Clip("NightCoinSound");
		UI.Players[3].PowerUPSound = Clip("NightPowerUPSound");
		UI.Players[3].DeathSound = Clip("NightDeathSound");
		UI.Players[3].ReviveSound = Clip("NightReviveSound");
	}

	static MissionsManager.MissionVars Mission(params MissionsManager.GoalVars[] Goals){
		return new MissionsManager.MissionVars { Goal = Goals };
	}

	/// <summary>The menus that Back closes again during a pause or after a loss.</summary>
	static void MenuButtons(UIManager UI, Transform Menu){
		// The same three names are made in HomeMenu, EndGameMenu and PauseMenu, so the menu that
		// is active decides which button a click reaches.
		MakeButton("OpenGoalsMenu", Menu, UI.OpenGoalsMenu);
		MakeButton("OpenDailyChallengeMenu", Menu, UI.OpenDailyChallengeMenu);
		MakeButton("OpenStore", Menu, UI.OpenStore);
	}
}
