using System.Collections;
using UnityEngine;

/// <summary>
/// Scene changes behind the papers: they cover the screen, the scene loads, they uncover it. Kept
/// across scenes; one transition at a time.
/// </summary>
public class Transitions : MonoBehaviour
{
    public static Transitions instance;

    public GameObject papers;
    public float coverTime = 0.5f;

    private bool inTransition = false;
    private string preloadedScene;
    private AsyncOperation preloaded;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        papers.SetActive(false);
    }

    public void Papers(string scene)
    {
        if (inTransition)
            return;
        StartCoroutine(PapersRoutine(scene));
    }

    IEnumerator PapersRoutine(string scene)
    {
        inTransition = true;
        papers.SetActive(true);
        yield return new WaitForSeconds(coverTime);

        // A scene preloaded under the same name is activated instead of loaded again.
        if (preloaded != null && preloadedScene == scene)
        {
            preloaded.allowSceneActivation = true;
            yield return preloaded;
        }
        else
        {
            ManagerScenes.loadScene(scene, ManagerScenes.mode.Single);
            yield return null;
        }
        preloaded = null;

        yield return new WaitForSeconds(coverTime);
        papers.SetActive(false);
        inTransition = false;
    }

    public void PreLoadScene(string scene)
    {
        preloadedScene = scene;
        preloaded = ManagerScenes.loadSceneAsync(scene, ManagerScenes.mode.Single);
    }
}
