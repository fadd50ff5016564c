/*
 * Loads scenes by name through coroutines, either replacing the current scene or adding to it, and
 * reports completion first to a per-call callback and then to the shared onLevelLoadedEvent. Each
 * public load method packs the name, the callback and the Unity async load function into a
 * LoadRequest and starts LoadLevelInternal. LoadLevelInternal asks LoadDeviceSpecificLevel to try
 * the name under each prefix chosen in Awake until one load starts. Awake must run before any
 * load, because the prefix list is filled there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadLevelService : MonoBehaviour, Service
{
    /// <summary>
    /// Bundles what one load needs, so the same coroutine serves both additive and replacing loads.
    /// </summary>
    private class LoadRequest
    {
        public readonly string levelName;
        public readonly Action<string> levelLoadedDelegate;
        public readonly Func<string, AsyncOperation> loadFunction;

        public LoadRequest(string levelName, Action<string> levelLoadedDelegate, Func<string, AsyncOperation> loadFunction)
        {
            this.levelName = levelName;
            this.levelLoadedDelegate = levelLoadedDelegate;
            this.loadFunction = loadFunction;
        }
    }

    /// <summary>
    /// Tried in list order, and the first prefixed name that starts a load wins. It is filled with
    /// only the empty string, so names are tried exactly as given.
    /// </summary>
    private List<string> _levelNamePrefixes;

    private void Awake()
    {
        _levelNamePrefixes = GetLevelNamePrefixesForDevice();
    }

    public event Action<string> onLevelLoadedEvent;

    public void LoadLevelAdditive(string levelName)
    {
        LoadLevelAdditive(levelName, null);
    }

    public void LoadLevelAdditive(string levelName, Action<string> levelLoadedDelegate)
    {
        var loadRequest = new LoadRequest(
            levelName,
            levelLoadedDelegate,
            Application.LoadLevelAdditiveAsync);
        StartCoroutine(LoadLevelInternal(loadRequest));
    }

    public void LoadLevel(int levelId)
    {
        throw new Exception("Loading a level by its id is not implemented.");
    }

    public void LoadLevel(string levelName)
    {
        LoadLevel(levelName, null);
    }

    public void LoadLevel(string levelName, Action<string> levelLoadedDelegate)
    {
        var loadRequest = new LoadRequest(
            levelName,
            levelLoadedDelegate,
            Application.LoadLevelAsync);
        StartCoroutine(LoadLevelInternal(loadRequest));
    }

    private IEnumerator LoadLevelInternal(LoadRequest loadRequest)
    {
        AsyncOperation asyncOperation = LoadDeviceSpecificLevel(loadRequest);
        // No prefix produced a load, so the coroutine ends without calling the callback or raising
        // the event.
        if (asyncOperation == null)
        {
            yield break;
        }
        yield return asyncOperation;
        print("Level loaded '" + loadRequest.levelName + "'");

        // The per-call callback runs before the event subscribers.
        if (loadRequest.levelLoadedDelegate != null)
        {
            loadRequest.levelLoadedDelegate(loadRequest.levelName);
        }
        if (onLevelLoadedEvent != null)
        {
            onLevelLoadedEvent(loadRequest.levelName);
        }
    }

    private AsyncOperation LoadDeviceSpecificLevel(LoadRequest loadRequest)
    {
        for (int index = 0; index < _levelNamePrefixes.Count; index++)
        {
            string levelNamePrefix = _levelNamePrefixes[index];
            string levelNameToLoad = levelNamePrefix + loadRequest.levelName;

            print("Trying to load level '" + loadRequest.levelName + "' as '" + levelNameToLoad + "'");
            // A null result is read as "scene not found", so the loop moves on and a later prefix
            // can still supply the scene.
            AsyncOperation asyncOperation = loadRequest.loadFunction(levelNameToLoad);

            if (asyncOperation != null)
            {
                return asyncOperation;
            }
            print("Level not found '" + levelNameToLoad + "'");
        }
        return null;
    }

    private static List<string> GetLevelNamePrefixesForDevice()
    {
        print("Selecting default resources");
        var prefixes = new List<string>();
        prefixes.Add(string.Empty);

        return prefixes;
    }
}
