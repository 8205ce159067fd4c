// Stand-in for the Unity engine's PlayerPrefs: whole numbers by key, in memory, loaded at first
// use from, and written by Save to, the file that PLAYERPREFS_FILE names (one key=value a line).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public static class PlayerPrefs {
		static Dictionary<string, int> Values;

		static Dictionary<string, int> Store {
			get {
				if(Values != null){ return Values; }
				Values = new Dictionary<string, int>();
				string File = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if(!string.IsNullOrEmpty(File) && System.IO.File.Exists(File)){
					foreach(string Line in System.IO.File.ReadAllLines(File)){
						int At = Line.LastIndexOf('=');
						if(At > 0 && int.TryParse(Line.Substring(At + 1), out int Value)){ Values[Line.Substring(0, At)] = Value; }
					}
				}
				return Values;
			}
		}

		public static int GetInt(string key){ return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue){ return Store.TryGetValue(key, out int Value) ? Value : defaultValue; }
		public static void SetInt(string key, int value){ Store[key] = value; }
		public static void DeleteAll(){ Store.Clear(); }

		public static void Save(){
			string File = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if(string.IsNullOrEmpty(File)){ return; }
			var Lines = new List<string>();
			foreach(var Pair in Store){ Lines.Add(Pair.Key + "=" + Pair.Value); }
			System.IO.File.WriteAllLines(File, Lines);
		}
	}
}
