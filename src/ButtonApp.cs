/*
 * Holds one downloaded button image and its app id for MoreAppsButton.
 */
using UnityEngine;

public class ButtonApp {
	public string id;
	public string imagesrc;
	public Sprite sprite;
}
