// Stand-in for the PlayFab game backend's client, in process: accounts by custom id, user data per
// account, and title data read from the JSON object (string to string) in the file that
// PLAYFAB_TITLE_DATA names (unset: no keys). Calls answer at once through their callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab {

	public static class PlayFabSettings {
		public static string TitleId;
	}

	public class PlayFabError {
		public string Error;
		public string ErrorMessage;
		public string GenerateErrorReport(){ return Error + ": " + ErrorMessage; }
	}

	public static class PlayFabClientAPI {
		static readonly Dictionary<string, string> Accounts = new Dictionary<string, string>();
		static readonly Dictionary<string, Dictionary<string, UserDataRecord>> UserData = new Dictionary<string, Dictionary<string, UserDataRecord>>();
		static string SignedIn;

		static PlayFabError Fail(string error, string message){ return new PlayFabError { Error = error, ErrorMessage = message }; }

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback){
			if(string.IsNullOrEmpty(PlayFabSettings.TitleId)){ errorCallback(Fail("InvalidTitleId", "No title id is set.")); return; }
			if(string.IsNullOrEmpty(request.CustomId)){ errorCallback(Fail("InvalidParams", "CustomId is required.")); return; }
			if(!Accounts.ContainsKey(request.CustomId)){
				if(!request.CreateAccount){ errorCallback(Fail("AccountNotFound", "User not found")); return; }
				Accounts[request.CustomId] = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
				UserData[Accounts[request.CustomId]] = new Dictionary<string, UserDataRecord>();
			}
			SignedIn = Accounts[request.CustomId];
			resultCallback(new LoginResult { PlayFabId = SignedIn });
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback){
			if(SignedIn == null){ errorCallback(Fail("NotAuthenticated", "Must be logged in to call this method")); return; }
			string File = Environment.GetEnvironmentVariable("PLAYFAB_TITLE_DATA");
			var Data = new Dictionary<string, string>();
			if(!string.IsNullOrEmpty(File)){
				try { Data = JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)); }
				catch(Exception E) when (E is IOException || E is JsonException || E is UnauthorizedAccessException){
					errorCallback(Fail("InternalServerError", E.Message)); return;
				}
			}
			resultCallback(new GetTitleDataResult { Data = Data });
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback){
			if(SignedIn == null){ errorCallback(Fail("NotAuthenticated", "Must be logged in to call this method")); return; }
			resultCallback(new GetAccountInfoResult { AccountInfo = new UserAccountInfo { PlayFabId = SignedIn } });
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback){
			if(SignedIn == null){ errorCallback(Fail("NotAuthenticated", "Must be logged in to call this method")); return; }
			foreach(var Pair in request.Data){ UserData[SignedIn][Pair.Key] = new UserDataRecord { Value = Pair.Value }; }
			resultCallback(new UpdateUserDataResult());
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback){
			if(SignedIn == null){ errorCallback(Fail("NotAuthenticated", "Must be logged in to call this method")); return; }
			string Id = request.PlayFabId ?? SignedIn;
			if(!UserData.TryGetValue(Id, out var Records)){ errorCallback(Fail("AccountNotFound", "User not found")); return; }
			var Data = new Dictionary<string, UserDataRecord>();
			foreach(var Pair in Records){
				if(request.Keys == null || request.Keys.Contains(Pair.Key)){ Data[Pair.Key] = Pair.Value; }
			}
			resultCallback(new GetUserDataResult { Data = Data });
		}
	}
}

namespace PlayFab.ClientModels {

	public class LoginWithCustomIDRequest { public string CustomId; public bool CreateAccount; }
	public class LoginResult { public string PlayFabId; }
	public class GetTitleDataRequest {}
	public class GetTitleDataResult { public Dictionary<string, string> Data; }
	public class GetAccountInfoRequest { public string Username; }
	public class UserAccountInfo { public string PlayFabId; }
	public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
	public enum UserDataPermission { Private, Public }
	public class UserDataRecord { public string Value; }
	public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission Permission; }
	public class UpdateUserDataResult {}
	public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
	public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
}
