/*
 * Holds one promoted app from the popup feed. Inflate clones the hidden template into a clickable
 * list entry with the app's icon and its title in the player's language.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelApp {
	public string id;
	public Dictionary<string, string> title = new Dictionary<string, string>();
	public string googleplayurl;
	public string applestoreurl;
	public string appbundleid;
	public string active;
	public string iconsrc;
	public string bannersrc;
	public Sprite icon;
	public Sprite banner;

	public void Inflate(GameObject template) {
		// The app that is running now is not listed.
		if (Application.identifier == appbundleid) {
			return;
		}
		// The template is enabled so the clone starts active, then disabled again at the end.
		template.SetActive (true);

		GameObject appHolder = Object.Instantiate (template, template.transform.parent);
		appHolder.transform.GetChild (0).GetChild(0).GetComponent<Image> ().sprite = icon;
		string language = ManagerUser.UserInfo.Language;
		// ManagerUser.UserInfo must be loaded; a title missing in both the user's language and
		// "en" makes the lookup throw KeyNotFoundException.
		if (!title.ContainsKey(language)) {
			language = "en";
		}
		appHolder.transform.GetChild (0).GetChild(1).GetComponent<Text>().text = title [language];
		appHolder.transform.SetAsLastSibling ();
		appHolder.name = id;
		appHolder.GetComponent<Button> ().onClick.AddListener (() => { 
			Debug.Log ("This is working lmao!"); 
			Application.OpenURL (googleplayurl);
		});
		template.SetActive (false);
	}

	public void Check() {
		Debug.Log(" -- APP -- ");
		Debug.Log("Id: " + id);
		Debug.Log("Googleplayurl: " + googleplayurl);
		Debug.Log("Applestoreurl: " + applestoreurl);
		Debug.Log("Appbundleid: " + appbundleid);
		Debug.Log("Iconsrc: " + iconsrc);
		Debug.Log("Bannersrc: " + bannersrc);
		foreach(KeyValuePair<string, string> pair in title) {
			Debug.Log ("Title: " + pair.Key + " --> " + pair.Value);
		}
	}		
}
