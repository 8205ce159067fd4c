using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part for a console: loads the scene, runs frames, and carries out typed commands.
/// </summary>
public static class Host {

	public const float Frame = 1f / 60f;

	/// <summary>Loads the scene and runs its first frame.</summary>
	public static void Start(){
		Application.Scenes = new List<Action> { SceneBuilder.Build };
		Application.LoadLevel(0);
		Engine.Step(Frame);
	}

	/// <summary>Clicks the first active button of that name; false when there is none.</summary>
	public static bool Click(string Name){
		foreach(Button B in UnityEngine.Object.FindObjectsOfType(typeof(Button))){
			if(B.name == Name){
				B.onClick.Invoke();
				Engine.Step(Frame);
				return true;
			}
		}
		return false;
	}

	/// <summary>Set by the console program: frames then take their time, as on a device.</summary>
	public static bool RealTime;

	public static void Wait(float Seconds){
		for(float T = 0; T < Seconds - Frame / 2; T += Frame){
			Engine.Step(Frame);
			if(RealTime){ System.Threading.Thread.Sleep((int)(Frame * 1000)); }
		}
	}

	/// <summary>Every active text with its text, and every active button.</summary>
	public static string Show(){
		var Out = new StringBuilder();
		foreach(Text T in UnityEngine.Object.FindObjectsOfType(typeof(Text))){ Out.AppendLine(T.name + ": " + T.text.Replace("\n", " | ")); }
		foreach(Button B in UnityEngine.Object.FindObjectsOfType(typeof(Button))){ Out.AppendLine("[" + B.name + "]"); }
		return Out.ToString();
	}

	/// <summary>Carries out commands until quit or the end of the input; prefs are saved then.</summary>
	public static void Run(TextReader Input, TextWriter Output){
		string Line;
		while((Line = Input.ReadLine()) != null){
			string[] Words = Line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if(Words.Length == 0){ continue; }
			string Arg = Words.Length > 1 ? Words[1].Trim() : "";
			if(Words[0] == "quit"){ break; }
			else if(Words[0] == "click"){ if(!Click(Arg)){ Output.WriteLine("No active button " + Arg); } }
			else if(Words[0] == "hold"){ UnityEngine.Input.Held = true; }
			else if(Words[0] == "release"){ UnityEngine.Input.Held = false; }
			else if(Words[0] == "wait" && float.TryParse(Arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float Seconds)){ Wait(Seconds); }
			else if(Words[0] == "show"){ Output.Write(Show()); }
			else { Output.WriteLine("Commands: click NAME, hold, release, wait SECONDS, show, quit"); }
		}
		PlayerPrefs.Save();
	}
}
