using UnityEngine;

public class GameLauncher : BaseSingleton<GameLauncher> {

}
