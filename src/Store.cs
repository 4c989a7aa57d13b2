using UnityEngine;

/// <summary>
/// The scene's store; the games pay their points through its wallet.
/// </summary>
public class Store : MonoBehaviour
{
    public static Store instance;

    public Wallet wallet;

    void Awake()
    {
        instance = this;
    }
}
