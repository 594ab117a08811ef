/*
 * Starts the hall and game flows through GameSceneManager and finishes each in its load callback.
 * The hall shows the welcome logo before the language or hall panel at launch, and the hall panel
 * directly when coming from a game. The game instantiates its scene prefab from Resources and then
 * starts a new game.
 */
using UnityEngine;

/// <summary>
/// 场景流程：进入大厅、开始游戏
/// </summary>
public class SceneController : BaseSingleton<SceneController>
{
    public enum HallEnterMode
    {
        FromLaunch,
        FromGame
    }

    private const string HallScene = "Hall";
    private const string GameScene = "Game";
    // 游戏场景的全部物体
    private const string GameScenePrefab = "Scenes/Game";

    public void LoadHall(HallEnterMode mode)
    {
        GameSceneManager.Instance.LoadScene(HallScene, () => OnHallLoaded(mode));
    }

    public void LoadGame()
    {
        GameSceneManager.Instance.LoadScene(GameScene, OnGameLoaded);
    }

    private void OnHallLoaded(HallEnterMode mode)
    {
        if (mode == HallEnterMode.FromLaunch)
        {
            // 先显示 Logo
            Panel_Welcome welcome = PanelManager.Instance.OpenPanel<Panel_Welcome>();
            if (welcome != null)
            {
                // The next panel opens only when the logo calls back; without a welcome panel it
                // opens at once.
                welcome.ShowLogo(OpenFirstPanel);
            }
            else
            {
                OpenFirstPanel();
            }
        }
        else
        {
            PanelManager.Instance.OpenPanel<Panel_Hall>();
        }
    }

    private void OpenFirstPanel()
    {
        // 首次运行先选择语言
        if (!LanguageManager.Instance.isSetLanguage)
        {
            PanelManager.Instance.OpenPanel<Panel_Language>();
        }
        else
        {
            PanelManager.Instance.OpenPanel<Panel_Hall>();
        }
    }

    private void OnGameLoaded()
    {
        GameObject prefab = Resources.Load<GameObject>(GameScenePrefab);
        if (prefab == null)
        {
            // With the prefab missing, NewGame is never called.
            Debug.LogError("游戏场景预制体加载失败: " + GameScenePrefab);
            return;
        }
        GameObject scene = Instantiate(prefab);
        // Instantiate appends "(Clone)", so the prefab's name is restored here.
        scene.name = prefab.name;

        GameController.Instance.NewGame();
    }
}
