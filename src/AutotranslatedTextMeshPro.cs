using System.Collections;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer), typeof(TextMeshProUGUI))]
[DisallowMultipleComponent]
[AddComponentMenu("Autotranslate/TextMeshPro")]
public class AutotranslatedTextMeshPro : MonoBehaviour
{
    // Performance note: Could make it an array to minimize memory footprint, but that would hinder
    // ease of editing in the Inspector. Doubt it's going to be pertinent in an Autotranslate image for a game...
    [System.Serializable]
    public class Translation
    {
        public string Language;
        public string Text;
    }

    public Translation[] translations;

    private void Start()
    {
        // When the user data is not ready, the text is set on the first frame that it is.
        if (!ManagerUser.READY)
        {
            StartCoroutine(delayedStart()); // wait for the languaje to be downloaded
        }
        else
        {
            changeText(); // first time it does it
        }
    }

    private IEnumerator delayedStart()
    {
        while (!ManagerUser.READY)
            yield return null;
        changeText();
    }

    private void changeText()
    {
        TextMeshProUGUI textmesh = GetComponent<TextMeshProUGUI>();
        string language = ManagerUser.UserInfo.Language;

        // An exact code match picks the text. If no entry matches, the text from the Inspector is
        // kept.
        for (int q = 0; q < translations.Length; q++)
        {
            if (translations[q].Language == language)
            {
                textmesh.text = translations[q].Text;
                return;
            }
        }
    }
}
