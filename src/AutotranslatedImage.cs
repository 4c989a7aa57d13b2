using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer), typeof(Image))]
[DisallowMultipleComponent]
[AddComponentMenu("Autotranslate/Image")]
public class AutotranslatedImage : MonoBehaviour
{
    // Performance note: Could make it an array to minimize memory footprint, but that would hinder
    // ease of editing in the Inspector. Doubt it's going to be pertinent in an Autotranslate image for a game...
    [System.Serializable]
    public class Translation
    {
        public string Language;
        public Sprite sprite;
    }

    public Translation[] translations;

    private void Start()
    {
        // Until ManagerUser.READY is set, this waits frame by frame before reading the language.
        if (!ManagerUser.READY)
        {
            StartCoroutine(delayedStart()); // wait for the languaje to be downloaded
        }
        else
        {
            changeImage(); // first time it does it
        }
    }

    private IEnumerator delayedStart()
    {
        while (!ManagerUser.READY)
            yield return null;
        changeImage();
    }

    private void changeImage()
    {
        Image image = GetComponent<Image>();
        string language = ManagerUser.UserInfo.Language;

        // Language codes are matched exactly with ==, so "es" and "ES" differ. If nothing matches,
        // the sprite set in the Inspector stays.
        for (int q = 0; q < translations.Length; q++)
        {
            if (translations[q].Language == language)
            {
                image.sprite = translations[q].sprite;
                return;
            }
        }
    }
}
