/*
 * Save record that ManagerUser stores with BinaryFormatter; field names form the save format, so
 * renaming one breaks reading older saves.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class User {
	public string Name = " ";
	public string Language = "en";
	public int Money;
	public bool FirstTime = true;
	public bool Advertisment = true;
	public bool Store = true;
	public List<Score> Scores;
	public List<int> Purchases;
	public bool Muted;
	public bool AskLanguage;
	public bool FlipedPage;
	public int LastPage = 1;
	public bool EnteredTreeHouse;
}
