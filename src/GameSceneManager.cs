/*
 * Loads one scene at a time asynchronously, closing all panels first and reporting progress
 * through OnProgressUpdate. Every load except the first shows the loading panel. After the load
 * and one more frame, it stores the scene name, runs the callback, reports progress 1 and fades
 * the loading panel out.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景加载：显示加载界面并通知加载进度
/// </summary>
public class GameSceneManager : BaseSingleton<GameSceneManager>
{
    /// <summary>
    /// 加载进度 0~1
    /// </summary>
    public static event Action<float> OnProgressUpdate;

    public string currentSceneName = string.Empty;

    // 启动时的第一次加载不显示加载界面
    private bool hasLoadedScene;
    private bool isLoading;

    public void LoadScene(string sceneName, Action onLoaded)
    {
        // A request made during a load is dropped, not queued, so its callback never runs.
        if (isLoading)
        {
            Debug.LogError("正在加载场景，忽略加载 " + sceneName);
            return;
        }
        isLoading = true;

        PanelManager.Instance.CloseAllPanels();
        Panel_Loading loading = null;
        if (hasLoadedScene)
        {
            loading = PanelManager.Instance.OpenPanel<Panel_Loading>();
        }
        hasLoadedScene = true;

        StartCoroutine(LoadSceneRoutine(sceneName, onLoaded, loading));
    }

    private IEnumerator LoadSceneRoutine(string sceneName, Action onLoaded, Panel_Loading loading)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        if (operation == null)
        {
            Debug.LogError("场景加载失败: " + sceneName);
            isLoading = false;
            yield break;
        }
        while (!operation.isDone)
        {
            OnProgressUpdate?.Invoke(operation.progress);
            yield return null;
        }
        // 等一帧，确保旧场景物体已经销毁
        yield return null;

        // isLoading clears before onLoaded runs, so the callback itself may start another load.
        currentSceneName = sceneName;
        isLoading = false;
        onLoaded?.Invoke();

        OnProgressUpdate?.Invoke(1f);
        if (loading != null && loading.isOpen)
        {
            loading.Fadeout();
        }
    }
}
