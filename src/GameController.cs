/*
 * Holds the game state and sets Time.timeScale for it, raising onGameStateChanged with the old and
 * new states after each real change. A level-up of the player moves the game to LevelSelection,
 * with time stopped while the tips and upgrade panels are shown. Confirming moves it to
 * Transformer, and CompleteTransformer returns it to InGame. Pause, quit, restart, failure and
 * victory also go through SetGameState, and victory picks one of three endings from the player's
 * talents.
 */
using UnityEngine;

public class GameController : SceneSingleton<GameController>
{
    public enum GameState
    {
        Preparation,
        InGame,
        LevelSelection,
        Transformer,
        Paused,
        Ended
    }

    public GameState currentState = GameState.Preparation;

    public event System.Action<GameState, GameState> onGameStateChanged;

    private void Start()
    {
        LevelManager.Instance.onLevelUpAvailable += OnTriggerLevelUp;
    }

    public void SetGameState(GameState newState)
    {
        // Setting the current state again does nothing and raises no event.
        if (currentState == newState)
        {
            return;
        }
        switch (currentState)
        {
            case GameState.Preparation:
                break;
            case GameState.InGame:
                break;
            case GameState.LevelSelection:
                break;
            case GameState.Transformer:
                break;
            case GameState.Paused:
                break;
            case GameState.Ended:
                break;
        }
        var last = currentState;
        currentState = newState;
        // Only LevelSelection and Paused freeze time; every other state runs at normal speed.
        switch (currentState)
        {
            case GameState.Preparation:
                Time.timeScale = 1.0f;
                break;
            case GameState.InGame:
                Time.timeScale = 1.0f;
                break;
            case GameState.LevelSelection:
                Time.timeScale = 0f;
                break;
            case GameState.Transformer:
                Time.timeScale = 1f;
                break;
            case GameState.Paused:
                Time.timeScale = 0f;
                break;
            case GameState.Ended:
                Time.timeScale = 1.0f;
                break;
        }
        // Listeners already see the new timeScale.
        onGameStateChanged?.Invoke(last, newState);
    }

    public void ContinueGame()
    {
        Debug.LogError("获得存档等级和质量");
        Debug.LogError("获取存档的伴星");
        Debug.LogError("获取存档的成员");
        Debug.LogError("获取存档的天赋");
    }

    public void NewGame()
    {
        SetGameState(GameState.InGame);

        // A new game starts the player as a 陨石.
        PlayerController.Instance.celestial.InitNpc(CelestialType.陨石);

        PanelManager.Instance.OpenPanel<Panel_Play>();
    }

    public void PauseGame()
    {
        // Pausing is only allowed from InGame, and resuming only from Paused, so panels are never
        // swapped in other states.
        if (currentState != GameState.InGame)
        {
            return;
        }

        SetGameState(GameState.Paused);

        PanelManager.Instance.CloseAllPanels();
        PanelManager.Instance.OpenPanel<Panel_Pause>();
    }

    public void CancelPause()
    {
        if (currentState != GameState.Paused)
        {
            return;
        }

        SetGameState(GameState.InGame);

        PanelManager.Instance.CloseAllPanels();
        PanelManager.Instance.OpenPanel<Panel_Play>();
    }

    public void QuitGame()
    {
        SetGameState(GameState.Ended);
        SceneController.Instance.LoadHall(SceneController.HallEnterMode.FromGame);
    }

    public void RestartGame()
    {
        SetGameState(GameState.Ended);
        SceneController.Instance.LoadGame();
    }

    // 触发游戏失败
    public void GameFaild()
    {
        SetGameState(GameState.Ended);
        PlayerController.Instance.stopControl = true;

        // The achievement is unlocked only if it isn't already achieved, and the result panel
        // opens either way.
        AchievementConfig achievement = AchievementManager.Instance.GetAchievement(AchievementID.ACH_FAILED);
        if (!achievement.saveData.isAchieved)
        {
            AchievementManager.Instance.UnlockAchievement(achievement);
        }
        PanelManager.Instance.OpenPanel<Panel_Result>().ShowResult(AchievementID.ACH_FAILED);
    }

    public void GameVictory()
    {
        // 避免重复结算
        if (currentState == GameState.Ended)
        {
            return;
        }

        SetGameState(GameState.Ended);

        PanelManager.Instance.CloseAllPanels();

        // 停止生成单位和岩石
        UnitSpawner.Instance.enabled = false;
        RockManager.Instance.enabled = false;

        PlayerController.Instance.stopControl = true;

        PlayerTalentManager talentManager = PlayerController.Instance.talentManager;

        // 无知陨石
        bool isWuzhiBalack = true;
        // 大行星补全
        bool isSuperGalaxy = false;
        // 矮星补全
        bool isConcentratedStar = false;
        foreach (TalentData talent in talentManager.talents)
        {
            // isWuzhiBalack stays true only if every talent is talent_1_abandon_common, and an
            // empty list keeps it true as well. IDs are lowercased first, so the match ignores
            // case.
            if (isWuzhiBalack && talent.talentID.ToLower() != "talent_1_abandon_common")
            {
                isWuzhiBalack = false;
            }
            if (talent.talentID.ToLower() == "talent_4_planet_1")
            {
                isSuperGalaxy = true;
            }
            if (talent.talentID.ToLower() == "talent_6_dwarfstar_3")
            {
                isConcentratedStar = true;
            }
        }

        // The galaxy ending needs both talents and takes priority. Example: talents
        // talent_1_abandon_common and talent_4_planet_1 give BalckHoleEnd, while no talents at all
        // give AtomEnd.
        if (isSuperGalaxy && isConcentratedStar)
        {
            GalaxyEnd.Instance.GameOver();
        }
        else if (isWuzhiBalack)
        {
            AtomEnd.Instance.GameOver();
        }
        else
        {
            BalckHoleEnd.Instance.GameOver();
        }
    }

    public void OnTriggerLevelUp(CelestialController celestial, LevelData oldLevel, LevelData newLevel)
    {
        // A level-up is ignored while a choice is already open, and so is the level-up of any
        // celestial other than the player's.
        if (currentState == GameState.LevelSelection)
        {
            return;
        }
        if (celestial != PlayerController.Instance.celestial)
        {
            return;
        }
        // Closed first: closing Panel_Catch sets Time.timeScale back to 1.
        PanelManager.Instance.CloseAllPanels();
        SetGameState(GameState.LevelSelection);

        SoundManager.PlaySound(SoundManager.Instance.database.GetRandomClip("LevelUp"));

        // The upgrade options, taken from the new level's talents, open only once the tips panel
        // invokes its callback.
        PanelManager.Instance.OpenPanel<Panel_UpgradeTips>().
            ShowTips(newLevel.levelUpKey, () =>
            {
                PanelManager.Instance.OpenPanel<Panel_Upgrade>().ShowOptions(newLevel.talents);
            });
    }

    public void OnConfirmLevelUp()
    {
        if (currentState != GameState.LevelSelection)
        {
            return;
        }
        // Time runs again in Transformer, and from here only CompleteTransformer leads back to
        // InGame.
        SetGameState(GameState.Transformer);

        PanelManager.Instance.CloseAllPanels();

        PanelManager.Instance.OpenPanel<Panel_Play>();
    }

    public void CompleteTransformer()
    {
        if (currentState != GameState.Transformer)
        {
            return;
        }
        SetGameState(GameState.InGame);
    }
}
