using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer), typeof(Text))]
[DisallowMultipleComponent]
[AddComponentMenu("Autotranslate/Text")]
public class AutotranslatedText : MonoBehaviour
{
    // Performance note: Could make it an array to minimize memory footprint, but that would hinder
    // ease of editing in the Inspector. Doubt it's going to be pertinent in an Autotranslate text for a game...
    [System.Serializable]
    public class Translation
    {
        public string Language;
        public string Text;
    }

    public Translation[] translations;
    private bool marked = false;

    private void Awake()
    {
        // just in case is changed in an Awake and Start needs to start in the Awake, which needs the Start to be complete...
        if (!marked)
        {
            StartCoroutine(delayedStart());
        }
    }

    private IEnumerator delayedStart()
    {
        // Polls every frame, however long it takes, so the text is set only once the language is
        // known.
        while (!ManagerUser.READY)
        {
            yield return null;  // wait for the content to be downloaded and the languaje to be set
        }

        changeText();
    }

    private void changeText()
    {
        Text txt = GetComponent<Text>();
        string language = ManagerUser.UserInfo.Language;

        // Exact, case-sensitive match on the language code. With no match the Inspector text is
        // left as is.
        for (int q = 0; q < translations.Length; q++)
        {
            if (translations[q].Language == language)
            {
                txt.text = translations[q].Text;
                return;
            }
        }
    }

    // Sometimes objects are instanciated and the translations are inserted after the Coroutine Start has ended
    // In these cases a call like this to manually call to translate is needed
    public void UpdateText()
    {
        // Marks the component as translated by hand.
        marked = true;
        // Stops the polling coroutine so that it cannot later overwrite the text set here.
        StopAllCoroutines();
        changeText();
    }
}
