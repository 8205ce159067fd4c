using UnityEngine;
using System;

/// <summary>
/// The missions, three goals each. Progress is saved in prefs: "MissionUnlocked"+m for a mission and
/// "Mission"+(g+1)+"Goal"+m for a goal. During a run it checks the current mission's open goals.
/// </summary>
public class MissionsManager : MonoBehaviour {
	
	/// <summary>
	/// Each non-zero field is a target. One* fields count within one run, Total* fields and the
	/// others count across runs in prefs.
	/// </summary>
	[Serializable] public class GoalVars{
		public int OneDistance;
		public int TotalDistance;
		public int OneCoins;
		public int TotalCoins;
		public int OnePowerUPs;
		public int TotalPowerUPs;
		public int UsePowerUP;
		public int BlankScore;
		public int PlayGames;
		public int BeatScore;
		public string PowerUPName;
		[HideInInspector] public bool Unlocked;
	}
	
	[Serializable] public class MissionVars{
		public GoalVars[] Goal;
		[HideInInspector] public bool Unlocked;
	}
	
	public MissionVars[] Missions;
	[HideInInspector] public int MissionID;
	public int MissionUnlockPrice=200;
	public int MissionsReward=250;
	
	public static MissionsManager mee;
	
	void Awake () {
		mee=this;
		UnlockMissions();
	}
	
	/// <summary>
	/// Applies the saved progress. When every mission is complete, the stage is over and all
	/// mission and goal flags are cleared first. MissionID becomes the first incomplete mission.
	/// </summary>
	public void UnlockMissions(){
		bool AllDone=true;
		for(int m=0;m<Missions.Length;m++){
			if(PlayerPrefs.GetInt("MissionUnlocked"+m,0)!=1){AllDone=false;}
		}
		
		if(AllDone){
			for(int m=0;m<Missions.Length;m++){
				PlayerPrefs.SetInt("MissionUnlocked"+m,0);
				for(int g=0;g<Missions[m].Goal.Length;g++){
					PlayerPrefs.SetInt("Mission"+(g+1)+"Goal"+m,0);
				}
			}
		}
		
		MissionID=0;
		for(int m=Missions.Length-1;m>=0;m--){
			Missions[m].Unlocked=PlayerPrefs.GetInt("MissionUnlocked"+m,0)==1;
			for(int g=0;g<Missions[m].Goal.Length;g++){
				Missions[m].Goal[g].Unlocked=PlayerPrefs.GetInt("Mission"+(g+1)+"Goal"+m,0)==1;
			}
			if(!Missions[m].Unlocked){MissionID=m;}
		}
	}
	
	void Update () {
		PlayerMovement Controller=UIManager.mee.Controller;
		if(!Controller.IsRunning){return;}
		
		for(int g=0;g<3;g++){
			GoalVars Goal=Missions[MissionID].Goal[g];
			if(Goal.Unlocked || !GoalMet(Goal,Controller)){continue;}
			
			Goal.Unlocked=true;
			PlayerPrefs.SetInt("Mission"+(g+1)+"Goal"+MissionID,1);
			
			Controller.MissionMsg.text="Goal "+(g+1)+" complete!";
			UIManager.mee.MissionNotification.SetActive(true);
			UIManager.mee.RefreshMissions();
			
			if(UIManager.mee.LevelUPMsg){
				UIManager.mee.LevelUPMsg=false;
				Controller.LevelUP=true;
				Controller.LevelingUP=true;
			}
			return;
		}
	}
	
	bool GoalMet(GoalVars Goal,PlayerMovement Controller){
		if(Goal.OneDistance!=0 && Controller.Score<Goal.OneDistance){return false;}
		if(Goal.TotalDistance!=0 && PlayerPrefs.GetInt("MissionTotalDistance",0)<Goal.TotalDistance){return false;}
		if(Goal.OneCoins!=0 && Controller.Coins<Goal.OneCoins){return false;}
		if(Goal.TotalCoins!=0 && PlayerPrefs.GetInt("MissionTotalCoins",0)<Goal.TotalCoins){return false;}
		if(Goal.OnePowerUPs!=0 && LevelManager.mee.RunPowerUPs<Goal.OnePowerUPs){return false;}
		if(Goal.TotalPowerUPs!=0 && PlayerPrefs.GetInt("MissionTotalPowerUPs",0)<Goal.TotalPowerUPs){return false;}
		if(Goal.UsePowerUP!=0 && PlayerPrefs.GetInt("MissionUse"+Goal.PowerUPName,0)<Goal.UsePowerUP){return false;}
		if(Goal.BlankScore!=0 && PlayerPrefs.GetInt("MissionBlankScore",0)<Goal.BlankScore){return false;}
		if(Goal.PlayGames!=0 && PlayerPrefs.GetInt("MissionPlayGames",0)<Goal.PlayGames){return false;}
		if(Goal.BeatScore!=0 && Controller.Score<=PlayerPrefs.GetInt("HighScore",0)){return false;}
		return true;
	}
}
