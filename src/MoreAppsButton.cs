/*
 * Builds the cross-promotion UI from two remote XML feeds. Start first loads the popup feed fully,
 * turning each active app into a PanelApp with icon, banner, localized titles and an entry in the
 * apps panel. It then loads the button feed and downloads its images in parallel, while ShowButton
 * rotates them through the button image. ShowBanner shows one panel app picked at random. Nothing
 * loads when advertising is off.
 */
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoreAppsButton : MonoBehaviour {
	//Information and content about app cross promotion
	public string uriButton;		// URI for apps button
	public string uriPopup;			// URI for popup banner
	public List<ButtonApp> appsButton = new List<ButtonApp>();
	public List<PanelApp> appsPanel = new List<PanelApp>();
	public float showTime;			// Wait time between app button image changes
	public GameObject appHolderTemplate;
	public GameObject moreAppsPanel;
	public GameObject showObject;
	public GameObject bannerObject;
	public Image showImage;
	public GridLayoutResize grid;
	private PanelApp bannerApp;
	private XmlDocument xmlDoc;

	private IEnumerator Start() {
		//Initialization
		moreAppsPanel.SetActive(false);
		appHolderTemplate.SetActive(false);
		showObject.SetActive(false);
		bannerObject.SetActive(false);

		if (!Menu.Main.instance.AdvertismentEnabled) {
			yield break;
		}

		ManagerAds.moreAppsButtonActive (false);
		// Waits for the whole panel, icons and banners included, before the button feed is
		// requested.
		yield return StartCoroutine(LoadAppsPanel());
		WWW www = new WWW(uriButton);
		yield return www;
		XmlDocument buttonDoc = new XmlDocument();
		buttonDoc.LoadXml(www.text);
		foreach (XmlNode node in buttonDoc.GetElementsByTagName("app")) {
			StartCoroutine(LoadImage(node["id"].InnerText, node["imagesrc"].InnerText));
		}
		StartCoroutine(ShowButton());
	}

	private IEnumerator LoadImage(string id, string imagesrc) {
		// imagesrc may be relative; it is resolved against uriButton.
		WWW www = new WWW(new System.Uri(new System.Uri(uriButton), imagesrc).AbsoluteUri);
		yield return www;
		// Each image is added when its download finishes, so appsButton follows completion order,
		// not feed order.
		appsButton.Add(new ButtonApp { id = id, imagesrc = imagesrc, sprite = ToSprite(www.texture) });
	}

	private IEnumerator LoadAppsPanel() {
		WWW www = new WWW(uriPopup);
		yield return www;
		xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(www.text);
		foreach (XmlNode node in xmlDoc.GetElementsByTagName("app")) {
			// Only apps whose active element is exactly "true" are kept.
			if (node["active"].InnerText != "true") {
				continue;
			}
			PanelApp app = new PanelApp { id = node["id"].InnerText, googleplayurl = node["googleplayurl"].InnerText,
				applestoreurl = node["applestoreurl"].InnerText, appbundleid = node["appbundleid"].InnerText,
				active = node["active"].InnerText, iconsrc = node["iconsrc"].InnerText, bannersrc = node["bannersrc"].InnerText };
			foreach (XmlNode title in node.SelectNodes("title")) {
				// Titles are keyed by their lang attribute, which Inflate looks up by the player's
				// language.
				app.title[title.Attributes["lang"].Value] = title.InnerText;
			}
			WWW icon = new WWW(new System.Uri(new System.Uri(uriPopup), app.iconsrc).AbsoluteUri);
			yield return icon;
			app.icon = ToSprite(icon.texture);
			WWW banner = new WWW(new System.Uri(new System.Uri(uriPopup), app.bannersrc).AbsoluteUri);
			yield return banner;
			app.banner = ToSprite(banner.texture);
			app.Inflate(appHolderTemplate);
			appsPanel.Add(app);
		}
		// Grows the grid to fit the entries Inflate just added.
		grid.UpdateSize();
		if (appsPanel.Count > 0) {
			// The integer Random.Range excludes its max, giving an index from 0 to Count-1.
			bannerApp = appsPanel[UnityEngine.Random.Range(0, appsPanel.Count)];
		}
	}

	private static Sprite ToSprite(Texture2D texture) {
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	private void SaveImage() {
	}

	private IEnumerator ShowButton(){
		// Coroutine to show app button images cyclically
		Debug.Log("Start corroutine ShowImages");
		// Waits for the first image. Count is read on every step, so later images join the
		// rotation, and index 2 of 3 wraps to 0.
		while(appsButton.Count == 0) {
			yield return null;
		}

		int imageIndex = 0;
		while(true) {
			Debug.Log("Showing: " + appsButton[imageIndex].id);
			showImage.sprite = appsButton[imageIndex].sprite;
			yield return new WaitForSeconds(showTime);
			imageIndex = (imageIndex + 1) % appsButton.Count;
		}
	}

	public void OpenPanel() {
		moreAppsPanel.SetActive(true);
	}

	public void ClosePanel() {
		moreAppsPanel.SetActive(false);
	}
		
	public void ShowBanner() {
		if (bannerApp == null) {
			Debug.LogWarning ("Banner app was null");
			return;
		}
		// The listener captures shown rather than bannerApp, which is replaced below by the next
		// random pick, so a click opens the app on screen.
		PanelApp shown = bannerApp;
		bannerObject.transform.GetChild(0).GetChild (0).GetComponent<Image>().sprite = bannerApp.banner;		
		// Clearing first keeps a single listener per banner shown.
		bannerObject.GetComponent<Button>().onClick.RemoveAllListeners();
		bannerObject.GetComponent<Button>().onClick.AddListener(() => { Application.OpenURL(shown.googleplayurl); });
		bannerObject.SetActive(true);
		if (appsPanel.Count > 0) {
			bannerApp = appsPanel [UnityEngine.Random.Range (0, appsPanel.Count)];
		} 
		Debug.Log ("Banner Image: " + bannerApp.id);
	}

}
