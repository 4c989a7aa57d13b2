/*
 * Per-game save entry; -1 means bought but not yet scored.
 */
using System;

[Serializable]
public class Score {
	public string game;
	public int score;
}
