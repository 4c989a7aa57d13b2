/*
 * Shows the end-of-game result popup, kept as a single instance. A game calls showScore, which
 * fills the reward texts, shows either the new-score or the old-score panel and schedules
 * confetti. The player's skip then hands control back to Game once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FinishScreen : MonoBehaviour
{
  public static FinishScreen instance;
  private GameObject child;
  public GameObject newResult;
  public GameObject oldResult;
  public Text[] rewardTexts;
  public Image gameImage;
  public float confetisDelay;
  public GameObject confetis;
  private bool skipCalled = false;
  private IEnumerator gameRoutine;

  void Awake () {
    // The first instance becomes the shared one and hides its content; any later copy destroys
    // itself.
    if (FinishScreen.instance == null) {
      FinishScreen.instance = this;
     this.child = this.transform.GetChild(0).gameObject;
      this.child.SetActive(false);
      this.confetis.SetActive(false);
    } else {
      GameObject.Destroy(this.gameObject);
    }
  }

  public void showScore(bool newScore, int score, Sprite gameImage) {
    this.skipCalled = false;
    // Invoke finds the method by name, so renaming showConfetis silently stops the confetti.
    this.Invoke("showConfetis", this.confetisDelay);
    if (newScore) {
      this.showNewScore(score, gameImage);
    } else {
      this.showOldScore(score);
    }
  }

  void showNewScore(int score, Sprite gameImage) {
    for (int i = 0; i < rewardTexts.Length; i++) {
      // A score of 30 shows as "+30" in every reward text.
      rewardTexts[i].text = "+" + score;
    }
    this.gameImage.sprite = gameImage;
    this.child.SetActive(true);
    this.newResult.SetActive(true);
    this.oldResult.SetActive(false);
  }

  void showOldScore(int score) {
    for (int i = 0; i < rewardTexts.Length; i++) {
      rewardTexts[i].text = "+" + score;
    }
    this.child.SetActive(true);
    this.oldResult.SetActive(true);
    this.newResult.SetActive(false);
  }

  void showConfetis() {
    this.confetis.SetActive(true);
  }

  //Tutorial utility
  public void hide() {
    this.child.SetActive(false);
    this.newResult.SetActive(false);
    this.oldResult.SetActive(false);
    this.confetis.SetActive(false);
  }

  public void skip() {
    // skipCalled is reset by showScore, so skipFinishScreen runs only once per shown result, even
    // on repeated taps.
    if (this.skipCalled) {
      return;
    }
    this.skipCalled = true;
    Game.instance.skipFinishScreen();
  }

  public static float showTime = 4;
  public static float enableTime = 1;
}
