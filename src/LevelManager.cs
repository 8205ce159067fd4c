using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Places the waves ahead of the running character and keeps the power-ups. Power-ups whose
/// SpawnInGame is set are levelled upgrades picked up in a run; the others are consumables bought
/// one at a time and used from their buttons.
/// </summary>
public class LevelManager : MonoBehaviour {
	
	[Serializable] public class PowerUPVars{
		public string Name;
		public string Description;
		public Sprite Icon;
		public bool SpawnInGame;
		public bool LastAllGame;
		public int Price;
		public int MaxLevel;
		public int DefaultTime;
		public int TimeToAdd;
		public Image MenuImage;
		public Text UpgradeText;
		public Button UpgradeButton;
		public Text UpgradeButtonText;
		[HideInInspector] public float ButtonY;
		[HideInInspector] public float ButtonTimer;
		public float ButtonDisplayTime;
		[HideInInspector] public bool Used;
		[HideInInspector] public bool Active;
		[HideInInspector] public float TimeLeft;
	}
	
	/// <summary>
	/// One wave: an object whose children are its coins, pickups and obstacles.
	/// </summary>
	[Serializable] public class WaveVars{
		public GameObject Obj;
	}
	
	public PowerUPVars[] PowerUP;
	[HideInInspector] public int[] UnSpawnablePowerUP;
	
	public WaveVars[] MainWaves;
	/// <summary>
	/// The set the run draws from: the equipped character's own, or MainWaves.
	/// </summary>
	[HideInInspector] public WaveVars[] Wave;
	
	public float WaveSpace=12;
	[HideInInspector] public float LastX;
	
	/// <summary>
	/// Power-ups enabled in this run.
	/// </summary>
	[HideInInspector] public int RunPowerUPs;
	
	public static LevelManager mee;
	
	void Awake () {
		mee=this;
		
		List<int> IDs=new List<int>();
		for(int i=0;i<PowerUP.Length;i++){
			if(!PowerUP[i].SpawnInGame){IDs.Add(i);}
		}
		UnSpawnablePowerUP=IDs.ToArray();
	}
	
	public void LoadWavePool(){
		foreach(WaveVars W in MainWaves){
			W.Obj.SetActive(false);
		}
		foreach(UIManager.PlayersVars P in UIManager.mee.Players){
			foreach(WaveVars W in P.Wave){
				W.Obj.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Readies a run of the equipped character.
	/// </summary>
	public void LoadCharacter(){
		foreach(PowerUPVars P in PowerUP){
			P.Used=false;
			P.Active=false;
		}
		RunPowerUPs=0;
		LastX=Camera.main.transform.position.x+WaveSpace;
		LoadWavePool();
	}
	
	void Update () {
		PlayerMovement Controller=UIManager.mee.Controller;
		if(!Controller.IsRunning || Controller.IsPaused){return;}
		
		Camera View=Camera.main;
		float Left=View.ScreenToWorldPoint(new Vector3(0,0,0)).x;
		float Right=View.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x;
		
		// A wave left behind the screen is hidden, so that it can be placed again.
		foreach(WaveVars W in Wave){
			if(W.Obj.activeSelf && W.Obj.transform.position.x+WaveSpace<Left){
				W.Obj.SetActive(false);
			}
		}
		
		if(LastX<=Right){
			List<WaveVars> Hidden=new List<WaveVars>();
			foreach(WaveVars W in Wave){
				if(!W.Obj.activeSelf){Hidden.Add(W);}
			}
			
			if(Hidden.Count>0){
				WaveVars W=Hidden[UnityEngine.Random.Range(0,Hidden.Count)];
				W.Obj.transform.position=new Vector3(LastX,W.Obj.transform.position.y,W.Obj.transform.position.z);
				W.Obj.SetActive(true);
				
				bool ShowChallengeItem=PlayerPrefs.GetInt("ChallengeON",1)==1 && PlayerPrefs.GetInt("ChallengeItems",0)<3;
				for(int i=0;i<W.Obj.transform.childCount;i++){
					GameObject Child=W.Obj.transform.GetChild(i).gameObject;
					Child.SetActive(Child.tag!="ChallengeItem" || ShowChallengeItem);
				}
			}
			
			LastX+=WaveSpace;
		}
		
		foreach(PowerUPVars P in PowerUP){
			if(P.Active && !P.LastAllGame){
				P.TimeLeft-=Time.deltaTime;
				if(P.TimeLeft<=0){P.Active=false;}
			}
		}
	}
	
	/// <summary>
	/// The power-up lasts its upgraded time, or the whole run where LastAllGame is set.
	/// </summary>
	public void EnablePowerUP(int ID){
		PowerUP[ID].Active=true;
		PowerUP[ID].TimeLeft=PlayerPrefs.GetInt(PowerUP[ID].Name+"Time",PowerUP[ID].DefaultTime);
		RunPowerUPs++;
	}
	
	public void ResetPowerUPMissions(){
		foreach(PowerUPVars P in PowerUP){
			PlayerPrefs.SetInt("MissionUse"+P.Name,0);
		}
	}
}
