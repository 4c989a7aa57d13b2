/*
 * Moves a coin toward a target over flightTime seconds, frame by frame, then places it exactly
 * there and destroys it; Wallet waits on Fly before paying.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// One coin flying to its target.
/// </summary>
public class CoinAnimation : MonoBehaviour
{
    // Set by Menu.Main
    public static AudioClip coinsSound;

    public float flightTime = 0.6f;

    public IEnumerator Fly(Vector3 target)
    {
        Vector3 start = transform.position;
        float time = 0;
        while (time < flightTime)
        {
            transform.position = Vector3.Lerp(start, target, time / flightTime);
            time += Time.deltaTime;
            yield return null;
        }
        // The last interpolation stays below 1, so the coin is placed on the target itself.
        transform.position = target;
        Destroy(gameObject);
    }
}
