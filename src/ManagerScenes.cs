/*
 * Loads and unloads scenes through Unity's SceneManager while keeping two lists in step by index:
 * scene names in loadedScenes and scene handles in _loadedScenes. Single loads reset both lists to
 * the new scene and Additive loads append to both, so unloadScene can find a handle by its name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ManagerScenes
{
    public enum mode
    {
        Single,
        Additive,
    }

    public static List<string> loadedScenes = new List<string>();
    static List<Scene> _loadedScenes = new List<Scene>();
    static string lastScene;

    public static void loadScene(string sceneName, mode m)
    {
        LoadSceneMode loadMode;

        if (m == mode.Additive)
        {
            loadMode = LoadSceneMode.Additive;
            loadedScenes.Add(sceneName);
        }
        else
        {
            loadMode = LoadSceneMode.Single;
            loadedScenes.Clear();
            loadedScenes.Add(sceneName);
            _loadedScenes.Clear();
        }
        lastScene = sceneName;
        SceneManager.LoadScene(sceneName, loadMode);
        // Fetched after the load call: a scene not yet loaded has no valid handle before it.
        _loadedScenes.Add(SceneManager.GetSceneByName(sceneName));
    }

    public static AsyncOperation loadSceneAsync(string sceneName, mode m)
    {
        LoadSceneMode loadMode;

        if (m == mode.Additive)
        {
            loadMode = LoadSceneMode.Additive;
            loadedScenes.Add(sceneName);
        }
        else
        {
            loadMode = LoadSceneMode.Single;
            loadedScenes.Clear();
            loadedScenes.Add(sceneName);
            _loadedScenes.Clear();
        }
        lastScene = sceneName;
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, loadMode);
        _loadedScenes.Add(SceneManager.GetSceneByName(sceneName));
        // With activation off, the scene loads but does not activate until the caller sets
        // allowSceneActivation back to true on the returned operation.
        async.allowSceneActivation = false;
        return async;
    }

    public static void unloadScene(string sceneName)
    {
        // Walking from the end keeps RemoveAt from shifting entries not yet visited, and removes
        // every entry with a matching name.
        for (int q = _loadedScenes.Count - 1; q >= 0; q--)
        {
            if (loadedScenes[q] == sceneName)
            {
                SceneManager.UnloadSceneAsync(_loadedScenes[q]);
                _loadedScenes.RemoveAt(q);
                loadedScenes.RemoveAt(q);
            }
        }
    }

    public static string currentScene()
    {
        return SceneManager.GetActiveScene().name;
    }
}
