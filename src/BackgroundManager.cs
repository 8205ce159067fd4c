using UnityEngine;
using System;

/// <summary>
/// The backgrounds, each a pool of objects. The one marked MainBG is shown for characters that have
/// no background of their own.
/// </summary>
public class BackgroundManager : MonoBehaviour {
	
	[Serializable] public class BackgroundVars{
		public GameObject[] Pool;
		public bool MainBG;
	}
	
	public BackgroundVars[] Background;
	
	/// <summary>
	/// The index of the background whose pool holds Obj, or -1 when none does.
	/// </summary>
	public int FindBackgroundID(GameObject Obj){
		for(int i=0;i<Background.Length;i++){
			if(Array.IndexOf(Background[i].Pool,Obj)>=0){
				return i;
			}
		}
		return -1;
	}
}
