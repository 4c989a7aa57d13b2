using UnityEngine;

public class MenuButtonScript : MonoBehaviour
{
    // Set by Menu.Main
    public static Material shine;
}
