/*
 * Ends the run when the player strays too far from the world origin. While the game is InGame,
 * LateUpdate checks the player's distance at most once per second. Past warningDistance it shows
 * the play panel's arrow once; past maxDistance it hides the arrow and starts Devour. Devour
 * places this object in front of the camera on the player's side and moves it toward the camera.
 * Within one unit it shows the border quad, unlocks ACH_BORDER if needed, ends the game and opens
 * the result panel. The coroutine field also works as a guard, so only one Devour runs at a time.
 */
using System.Collections;
using UnityEngine;

public class BorderBlackHole : SceneSingleton<BorderBlackHole>
{
    [Header("允许玩家距离原点的最大距离,超多次距离，黑洞现身")] [SerializeField] float maxDistance = 1111;
    [SerializeField] GameObject brderQuad;
    public float warningDistance = 999;
    [SerializeField] float moveSpeed = 1;
    [SerializeField] bool isWarning = false;

    private float nextCheckTime;
    private Coroutine coroutine;

    void Start()
    {
        isWarning = false;
        // The object waits out of view at z -999 until Devour moves it.
        transform.position = new Vector3(0, 0, -999);
    }

    void LateUpdate()
    {
        if (Time.time < nextCheckTime)
        {
            return;
        }

        // Throttles the check: the next one runs no sooner than one second later, even when the
        // guard below returns early.
        nextCheckTime = Time.time + 1;

        // 没在游戏中退出
        if (coroutine != null || GameController.Instance.currentState != GameController.GameState.InGame)
        {
            return;
        }

        var pos = PlayerController.Instance.transform.position;
        // magnitude is the player's distance from the world origin.
        var distance = pos.magnitude;
        if (distance > maxDistance)
        {
            coroutine = StartCoroutine(Devour());

            isWarning = false;
            PanelManager.Instance.GetPanel<Panel_Play>().ShowArrow(false);
        }
        else if (distance > warningDistance)
        {
            // 警告页面
            if (isWarning == false)
            {
                isWarning = true;
                PanelManager.Instance.GetPanel<Panel_Play>().ShowArrow(true);
            }
        }
        else
        {
            // Moving back inside warningDistance resets the flag, so the arrow is shown again the
            // next time the player crosses out. The arrow itself is not hidden here.
            isWarning = false;
        }
    }

    IEnumerator Devour()
    {
        var pos = PlayerController.Instance.transform.position.normalized;
        // The normalized direction plus (0.5, 0.5) gives a viewport point offset from the screen
        // centre toward the player's side. For example, a player due right gives (1.5, 0.5),
        // beyond the right edge.
        pos = pos + new Vector3(0.5f, 0.5f, 0);

        var camTr = Camera.main.transform;
        // Viewport z is the world distance from the camera. A camera at local z -20 puts the hole
        // 100 units away.
        pos.z = Mathf.Abs(camTr.localPosition.z) * 5;

        pos = Camera.main.ViewportToWorldPoint(pos);
        transform.position = pos;
        while (Vector3.Distance(transform.position, camTr.position) > 1)
        {
            var dir = camTr.position - transform.position;
            // Shrinking z before normalizing makes the hole close in sideways faster than in
            // depth.
            dir.z *= 0.3f;
            dir.Normalize();
            transform.Translate(dir * moveSpeed * Time.deltaTime);
            yield return null;
        }

        brderQuad.SetActive(true);
        // 解锁成就
        var achievement = AchievementManager.Instance.GetAchievement(AchievementID.ACH_BORDER);
        if (achievement.saveData.isAchieved == false)
            AchievementManager.Instance.UnlockAchievement(achievement);


        GameController.Instance.SetGameState(GameController.GameState.Ended);
        PanelManager.Instance.CloseAllPanels();
        var panel = PanelManager.Instance.OpenPanel<Panel_Result>();
        panel.ShowResult(AchievementID.ACH_BORDER);

        // Clearing the handle lets the guard pass again, but the state is now Ended, so LateUpdate
        // still returns early.
        coroutine = null;
    }
}
