using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every game's Controller: counts the time left down on the HUD, ends the game at 0,
/// records the score and shows the finish screen, then leaves the game.
/// </summary>
public class Game : MonoBehaviour
{
    public static Game instance;

    // Set by Menu.Main
    public static AudioClip goodSound, wrongSound, levelUpSound, crowdSound, gemSound;
    public static string[] endGameNarrations, newScoreGameNarrations, congratsGameNarrations;

    [Header("Game")]
    public float gameTime = 60;
    public Sprite gameImage;
    public int currentLevel;
    public bool gameFinished;

    protected Menu.HUD _HUD;
    protected bool inSled;
    int score;
    float finishTime;
    bool leaving;

    void Start()
    {
        instance = this;
        _HUD = Menu.HUD.instance;
        score = 0;
        initialization();
    }

    void Update()
    {
        if (gameFinished)
            return;

        if (!_HUD.timeless)
        {
            gameTime = Mathf.Max(gameTime - Time.deltaTime, 0);
        }
        update();

        if (gameTime <= 0)
        {
            finish();
        }
    }

    protected virtual void initialization() { }

    protected virtual void update() { }

    protected virtual void end() { }

    public void addScore(int points)
    {
        score += points;
    }

    /// <summary>
    /// scoreGame gives -2 on a first completion, -1 when the old score stays higher, otherwise the
    /// beaten or tied score.
    /// </summary>
    void finish()
    {
        gameFinished = true;
        finishTime = Time.time;
        end();

        int result = ManagerUser.scoreGame(score);
        FinishScreen.instance.showScore(result != -1, score, gameImage);
        if (result != -1)
        {
            ManagerSound.PlayEffect(crowdSound);
        }
        string[] narrations = result == -2 ? congratsGameNarrations : result == -1 ? endGameNarrations : newScoreGameNarrations;
        if (narrations.Length > 0)
        {
            ManagerSound.PlayNarration(narrations[Random.Range(0, narrations.Length)]);
        }
        StartCoroutine(leaveAfter(FinishScreen.showTime));
    }

    IEnumerator leaveAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        skipFinishScreen();
    }

    /// <summary>
    /// Leaves once; a skip in the first FinishScreen.enableTime seconds leaves when they are over.
    /// </summary>
    public void skipFinishScreen()
    {
        if (leaving)
            return;
        leaving = true;
        StartCoroutine(leave(finishTime + FinishScreen.enableTime - Time.time));
    }

    IEnumerator leave(float wait)
    {
        yield return new WaitForSeconds(wait);
        _HUD.exitGame();
    }
}
