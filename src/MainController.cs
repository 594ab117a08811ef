/*
 * Exposes one call that quits the application through Application.Quit.
 */
using UnityEngine;

/// <summary>
/// 主控制器：退出游戏
/// </summary>
public class MainController : BaseSingleton<MainController>
{
    public void Quit()
    {
        Application.Quit();
    }
}
