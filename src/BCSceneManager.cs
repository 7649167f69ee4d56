/*
 * Runs screen changes as a stack of named screens: Action carries out each change through the
 * private Push and Pop, then reactivates the new top root, logs the stack and raises the end
 * event. Push hides the current root before loading the scene additively and adding a fresh root
 * with its BCScene. Pop destroys the top root and unloads its scene. Update sends the Escape key
 * to the top screen's layers first, and pops the screen only when no layer is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the stack of screens. Each screen is an additive scene whose root object, named after the
/// scene, carries the BCScene with its layers; only the top screen's root is active.
/// </summary>
public class BCSceneManager : Singleton<BCSceneManager>
{
    public enum ACTION
    {
        ACTION_PUSH,
        ACTION_POP,
        ACTION_REPLACE,
        ACTION_INSERT,      // old scene, new scene: drops what stands above the old scene, then pushes the new one
        ACTION_POPFORNAME,  // pops until the named scene is on top
    }

    public class SceneInfo
    {
        public string name;
        public GameObject scene;
    }

    public event Action<string> SceneChageStart;
    public event Action<string> SceneChageEnd;

    private List<SceneInfo> stack = new List<SceneInfo>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && SceneCount() > 0)
        {
            BCScene top = CurrentScene().scene.GetComponent<BCScene>();
            // With one screen left and no open layer the key does nothing, so the bottom screen is
            // never popped this way.
            if (!top.OnBackKey() && SceneCount() > 1)
            {
                Action(ACTION.ACTION_POP, null, null);
            }
        }
    }

    public SceneInfo CurrentScene()
    {
        // Null on an empty stack; callers check SceneCount first.
        return stack.Count > 0 ? stack[stack.Count - 1] : null;
    }

    public int SceneCount()
    {
        return stack.Count;
    }

    public bool IsContainsScene(string name)
    {
        return stack.Exists(s => s.name == name);
    }

    public void LogStack()
    {
        Debug.Log("[BCSceneManager] " + string.Join(" > ", stack.ConvertAll(s => s.name).ToArray()));
    }

    public void AddLayerForCurrentScene(BCLayer layer)
    {
        if (SceneCount() > 0)
        {
            CurrentScene().scene.GetComponent<BCScene>().AddLayer(layer);
        }
    }

    /// <summary>
    /// Only ACTION_INSERT reads the old name, so the other actions can use this form.
    /// </summary>
    public void Action(ACTION action, string sceneName, Dictionary<string, object> datas)
    {
        Action(action, null, sceneName, datas);
    }

    public void Action(ACTION action, string oldSceneName, string sceneName, Dictionary<string, object> datas = null)
    {
        // For a plain pop the start and end events get a null name.
        if (SceneChageStart != null) SceneChageStart(sceneName);
        switch (action)
        {
            case ACTION.ACTION_PUSH:
                Push(sceneName);
                break;
            case ACTION.ACTION_POP:
                Pop();
                break;
            case ACTION.ACTION_REPLACE:
                Pop();
                Push(sceneName);
                break;
            case ACTION.ACTION_INSERT:
                while (SceneCount() > 0 && CurrentScene().name != oldSceneName) Pop();
                if (SceneCount() == 0) Push(oldSceneName);
                Push(sceneName);
                break;
            case ACTION.ACTION_POPFORNAME:
                while (SceneCount() > 1 && CurrentScene().name != sceneName) Pop();
                break;
        }
        // Push deactivated the previous top, so the root a pop reveals is still inactive until
        // this line.
        if (SceneCount() > 0) CurrentScene().scene.SetActive(true);
        LogStack();
        if (SceneChageEnd != null) SceneChageEnd(sceneName);
    }

    private void Push(string sceneName)
    {
        if (SceneCount() > 0) CurrentScene().scene.SetActive(false);
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        // The root is a new object named after the scene, not one found in the loaded scene.
        GameObject root = new GameObject(sceneName);
        root.AddComponent<BCScene>();
        stack.Add(new SceneInfo { name = sceneName, scene = root });
    }

    private void Pop()
    {
        if (SceneCount() == 0) return;
        SceneInfo top = CurrentScene();
        // Removed before it is destroyed, so the stack already ends at the screen below.
        stack.RemoveAt(stack.Count - 1);
        Destroy(top.scene);
        SceneManager.UnloadSceneAsync(top.name);
    }
}
