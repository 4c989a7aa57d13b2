using System.Collections;
using UnityEngine;

/// <summary>
/// Points scored fly as a coin from where they were won to the wallet, and become money when it
/// arrives.
/// </summary>
public class Wallet : MonoBehaviour
{
    public CoinAnimation coin;
    public ParticleSystem stars;

    public void ScorePoints(Vector3 position, int points, float delay = 0)
    {
        StartCoroutine(FlyCoin(position, points, delay));
    }

    /// <summary>
    /// With no position the coin leaves from the middle of the screen.
    /// </summary>
    public void ScorePoints(int points, float delay)
    {
        ScorePoints(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0)), points, delay);
    }

    IEnumerator FlyCoin(Vector3 position, int points, float delay)
    {
        yield return new WaitForSeconds(delay);
        CoinAnimation flying = Instantiate(coin, transform);
        flying.transform.position = position;
        yield return flying.StartCoroutine(flying.Fly(transform.position));

        ManagerSound.PlayEffect(CoinAnimation.coinsSound);
        ManagerMoney.add(points);
    }

    public void StarsExplosion(int amount, Vector3 position)
    {
        stars.transform.position = position;
        stars.Emit(amount);
    }
}
