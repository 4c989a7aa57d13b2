/*
 * Keeps the player's save record in the static UserInfo and stores it as a BinaryFormatter file
 * named after the current game in the Saves folder under the persistent data path. dataLoad must
 * run first: it creates that folder, fills UserInfo from the file or from defaults, and sets
 * READY. Every later change to scores, purchases or language edits UserInfo and then rewrites the
 * whole file through dataSave. A game's entry in Scores also marks ownership: -1 means bought but
 * not yet scored, and higher values are best scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public static class ManagerUser {
	public static User UserInfo;
	public static bool READY = false;

	//only the types stored in the save file may be read back
	private sealed class UserInfoBinder : SerializationBinder {
		private static readonly Type[] allowed = { typeof(User), typeof(Score), typeof(List<Score>), typeof(List<int>), typeof(Score[]), typeof(int[]) };

		/// <summary>
		/// assemblyName is ignored and only the type name decides; any type outside the list aborts
		/// the load with SerializationException.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName) {
			for (int i = 0; i < allowed.Length; i++) {
				if (withoutAssemblies(allowed[i].FullName) == withoutAssemblies(typeName)) {
					return allowed[i];
				}
			}
			throw new SerializationException("Unexpected type in save file: " + typeName);
		}

		// The save names the assembly of a generic argument after the runtime that wrote it
		// (mscorlib for List<int>), so names are compared without those assemblies.
		private static string withoutAssemblies(string typeName) {
			// Each ", assembly...]" inside brackets becomes "]", so List`1[[System.Int32,
			// mscorlib, ...]] reduces to List`1[[System.Int32]].
			return System.Text.RegularExpressions.Regex.Replace(typeName, @", [^\[\]]+\]", "]");
		}
	}

	//save game with this method
	public static void dataSave(){
		BinaryFormatter bf = new BinaryFormatter();
		//application path
		string dir = Application.persistentDataPath;
		//file path
		string save = Path.Combine(dir, "Saves");
		string file = Path.Combine(save, "UserInfo" + Menu.Main.GameName + ".binary");
		//save info
		FileStream fs = File.Create(file);
		// Overwrites the whole file; File.Create throws if the Saves folder is missing, and
		// dataLoad is what creates it.
		bf.Serialize(fs, UserInfo);
		fs.Close();
	}

	//load data from the binary file
	public static User dataLoad(){
		Debug.Log ("Path of data files: " + Application.persistentDataPath);
		// A fresh User whose field initializers supply every default not set below.
		UserInfo = new User ();
		//application path
		string dir = Application.persistentDataPath;
		//file path
		string save = Path.Combine(dir, "Saves");
		string file = Path.Combine(save, "UserInfo" + Menu.Main.GameName + ".binary");

		if (!Directory.Exists (save)) {
			Directory.CreateDirectory (save);
		}

		//check if file exists
		if(!File.Exists(file)){
			//file doesn't exist
			Debug.Log ("First time entering the game, keeping default Info.");
			UserInfo.Money = 0;
			UserInfo.Scores = new List<Score>();
			UserInfo.Purchases = new List<int> ();
			UserInfo.FirstTime = true;
			UserInfo.FlipedPage = false;
			UserInfo.EnteredTreeHouse = false;
			UserInfo.Language = getUserLanguage ();
			dataSave();
		} else {
			//file exists
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new UserInfoBinder();
			using (FileStream fs = File.Open(file, FileMode.Open))
				UserInfo = (User)bf.Deserialize(fs);
		}
		READY = true; 
		return UserInfo;
	}

	private static string getUserLanguage() {
		string leng;
		// Catalan, Spanish and Basque all map to "es"; any language not listed, English included,
		// falls to "br".
		switch (Application.systemLanguage) {
		case SystemLanguage.Catalan:
			leng = "es";
			break;
		case SystemLanguage.Spanish:
			leng = "es";
			break;
		case SystemLanguage.Basque:
			leng = "es";
			break;
		case SystemLanguage.German:
			leng = "de";
			break;
		case SystemLanguage.French:
			leng = "fr";
			break;
		case SystemLanguage.Italian:
			leng = "it";
			break;
		case SystemLanguage.Portuguese:
			leng = "pt";
			break;
		case SystemLanguage.Russian:
			leng = "ru";
			break;
		default:
			leng = "br";
			break;
		}

		Debug.Log ("Final language: " + leng);

		return leng;
	}

	public static void dataErase() {
		//application path
		string dir = Application.persistentDataPath;
		//file path
		string save = Path.Combine(dir, "Saves");
		string file = Path.Combine(save, "UserInfo" + Menu.Main.GameName + ".binary");
		//check if file exists
		if(File.Exists(file)){
			File.Delete (file);
		}
	}



	public static void languageChange(string leng) {
		bool found = false;
		// Stops at the first match; an unknown code leaves both the language and the save
		// untouched.
		for (int i = 0; i < Menu.Main.Languages.Length && !found; i++) {
			if (Menu.Main.Languages[i].Equals(leng)) {
				found = true;
			}
		}

		if (!found) {
			Debug.Log ("Not found!");
			return;
		}

		Debug.Log ("Language found");
		UserInfo.Language = leng;
		dataSave ();
		// Narrations are reloaded only after the new language is stored and saved.
		ManagerSound.UnloadNarrations ();
		ManagerSound.LoadNarrations ();
	}


	public static int scoreGame(int score) {
		// The active scene's name is the key for the game's entry.
		string currentScene = SceneManager.GetActiveScene ().name;
		// Returns -2 for a first score, the previous score when it is matched or beaten, and -1
		// when the stored score is higher and kept. For example, stored 5 with new 7 stores 7 and
		// returns 5; stored 9 with new 7 returns -1.
		for (int i = 0; i < UserInfo.Scores.Count; i++) {
			if (UserInfo.Scores [i].game == currentScene) {
				int oldscore;
				if (UserInfo.Scores [i].score == -1) {
					UserInfo.Scores [i].score = score;
					oldscore = -2;
				} else if (UserInfo.Scores [i].score <= score) {
					oldscore = UserInfo.Scores [i].score;
					UserInfo.Scores [i].score = score;
					Debug.Log ("Found matching register with less score.");
				} else {
					Debug.Log ("Found matching register with higher score.");
					oldscore = -1;
				}
				dataSave ();
				return oldscore;
			}
		}

		Debug.Log ("THIS SHOULD NEVER HAPPEN.");
		// Reached only when the scene has no entry, which is then added as if scored for the first
		// time.
		Score sc = new Score ();
		sc.game = currentScene;
		sc.score = score;
		UserInfo.Scores.Add (sc);
		dataSave ();
		return -2;
	}

	public static bool hasBadge(string name) {
		for (int i = 0; i < UserInfo.Scores.Count; i++) {
			// A badge needs an entry scored at least once, since a bought but unscored entry holds
			// -1.
			if (UserInfo.Scores [i].game == name && UserInfo.Scores [i].score > -1) {
				return true;
			}
		}
		return false;
	}

	public static int badgeCount() {
		int count = 0;
		for (int i = 0; i < UserInfo.Scores.Count; i++) {
			if (UserInfo.Scores [i].score > -1) {
				count++;
			}
		}
		return count;
	}

	public static void buyGame(string name) {
		Score sc = new Score ();
		sc.game = name;
		sc.score = -1;
		// There is no check for an existing entry, so buying the same name twice adds a second
		// entry.
		UserInfo.Scores.Add (sc);
		dataSave();
		AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "Menu", 1, name, "Game", null, null, null);
	}

	public static void buyAllGames() {
		for (int i = 0; i < Menu.Main.instance.allGameScenes.Length; i++) {
			buyGame (Menu.Main.instance.allGameScenes [i]);
		}
	}

	public static void buyItem(int i) {
		UserInfo.Purchases.Add (i);
		dataSave ();
		AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "InGame shop", 1, "" + i, "Cosmetic", "BakingCake", null, null);
	}

	public static bool isBought(string game) {
		for (int i = 0; i < UserInfo.Scores.Count; i++) {
			// Any entry counts, whatever its score.
			if (UserInfo.Scores [i].game == game) {
				return true;
			}
		}
		return false;
	}

	private static void printUserInfo () {
		Debug.Log ("Name: " + UserInfo.Name);
		Debug.Log ("Language: " + UserInfo.Language);
		Debug.Log ("Dinero: " + UserInfo.Money);
		string games = string.Empty;
		for (int i = 0; i < UserInfo.Scores.Count; i++) { 
			games += UserInfo.Scores [i].game + ": " + UserInfo.Scores [i].score + "; ";
		}
		Debug.Log ("Games: " + games);
	}
}
