/*
 * Startup singleton that forces the input and settings singletons to initialize, then loads the
 * hall scene.
 */
using UnityEngine;

public class GameLauncher : BaseSingleton<GameLauncher> {
    private void Start() {
        // 菜单输入
        _ = InputManager.Instance;
        // 应用已保存的设置
        _ = SettingManager.Instance;
        SceneController.Instance.LoadHall(SceneController.HallEnterMode.FromLaunch);
    }
}
