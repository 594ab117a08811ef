/*
 * Persistent singleton with two inspector toggles for where data is stored; its initialization
 * runs the base setup, then logs two errors.
 */
using UnityEngine;

public class ArchiveManager : BaseSingleton<ArchiveManager> {
    [Header("以 Unity PlayerPrefs 的形式存储数据")]
    public bool saveToPlayerPrefs;

    [Header("同步到 Steam云储存")]
    public bool syncSteamCloud;

    protected override void Init() {
        base.Init();
        Debug.LogError("尚未启用 ArchiveManager");
        Debug.LogError("当前没有任何 ArchiveData");
    }

    public void SaveArchive() { }
}
