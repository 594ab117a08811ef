/*
 * Plays the galaxy ending. GameOver stops camera following, moves this object to the camera and
 * starts three coroutines that run side by side. AbsorbEvernthing pulls the existing entities
 * toward that point, and RotateCamera tilts and pulls back the camera over rotateTime seconds.
 * ExecuteEffect recycles every entity but the player's body after six seconds, grows a spinning
 * galaxy while shrinking that body, then unlocks ACH_LIFE and opens the result panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GalaxyEnd : SceneSingleton<GalaxyEnd>
{
    [SerializeField] private ParticleSystem particle;
    [SerializeField] private Transform galaxy;
    /// <summary>
    /// Final spin in degrees per second; RotateGalaxy slows down to this value from 100.
    /// </summary>
    [SerializeField] private float galaxyRotateSpeed = 10f;
    /// <summary>
    /// Seconds the camera takes to reach its tilted end pose.
    /// </summary>
    [SerializeField] private float rotateTime = 20f;

    public void GameOver()
    {
        // 停止相机跟随
        CameraController.Instance.StopFollow();

        // 将当前GalaxyEnd位置设为相机当前位置
        transform.position = CameraController.Instance.transform.position;

        StartCoroutine(AbsorbEvernthing());
        StartCoroutine(ExecuteEffect());
        StartCoroutine(RotateCamera());
    }

    IEnumerator AbsorbEvernthing()
    {
        // Snapshot taken at the start. Only enabled entities on active objects, other than the
        // player's body that ExecuteEffect shrinks, are pulled in; anything spawned later is left
        // to the recycle in ExecuteEffect.
        CelestialEntity[] entitys = FindObjectsOfType<CelestialEntity>();
        List<CelestialEntity> entities = new List<CelestialEntity>();
        foreach (CelestialEntity item in entitys)
        {
            if(item.enabled && item.gameObject.activeInHierarchy)
            {
                if (item != PlayerController.Instance.celestial.celestialEntity) entities.Add(item);
                // 这里要销毁伴星，防止玩家角色被吸入后，角色的伴行星会被重新释放。
                if(item.controller != null)
                {
                    Destroy(item.controller.gameObject);
                }
                item.RemoveRigidbody();
                item.DisableInteract();
            }
        }

        // The target point is captured now, so ExecuteEffect moving this object later does not
        // move it.
        Vector3 pos = transform.position;
        Vector3 localScale = Vector3.one * 0.2f;
        float lerp = 0;
        // lerp grows by 0.1 per second, so the pull lasts about ten seconds. Lerping from the
        // current position each frame makes entities accelerate into the point while shrinking
        // toward scale 0.2.
        while (lerp < 1)
        {
            lerp += Time.deltaTime * 0.1f;

            foreach (CelestialEntity item in entities)
            {
                item.transform.position = Vector3.Lerp(item.transform.position, pos, lerp);
                item.transform.localScale = Vector3.Lerp(item.transform.localScale, localScale, lerp);
            }
            yield return null;
            // Entities already recycled by ExecuteEffect are left alone.
            entities.RemoveAll(item => !item.gameObject.activeSelf);
        }
        // Only entities still active at the end are recycled here.
        foreach (CelestialEntity item in entities)
        {
            item.Recycle();
        }

    }

    IEnumerator ExecuteEffect()
    {
        yield return new WaitForSeconds(3f);

        var cele = PlayerController.Instance.celestial.celestialEntity;
        // The particles and the galaxy image are centred on the player's body.
        transform.position = cele.transform.position;

        particle.gameObject.SetActive(true);
        particle.Play();

        yield return new WaitForSeconds(3f);


        // 清除主角星球以外的所有实体对象（与其他结局一样的处理）
        CelestialEntity[] entities = FindObjectsOfType<CelestialEntity>();
        foreach (CelestialEntity item in entities)
        {
            if (item != cele) item.Recycle();
        }
        // 清除粒子
        particle.Stop();
        // 星系旋转
        StartCoroutine(RotateGalaxy());

        // 播放星系图片
        galaxy.localPosition = Vector3.zero;
        galaxy.localScale = Vector3.zero;
        galaxy.gameObject.SetActive(true);

        // 放大星系，缩小主角星球
        Vector3 celeSize = cele.transform.localScale;
        float lerp = 0f;
        float temp = 0f;
        // temp reaches π/2 at 0.2 per second, after about 7.85 seconds. Its sine eases out, so the
        // galaxy grows to 0.5 and the body shrinks to 0.01 fast at first and slowly at the end.
        while (temp < Mathf.PI / 2)
        {
            temp += Time.deltaTime * 0.2f;
            lerp = Mathf.Sin(temp);
            galaxy.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 0.5f, lerp);
            cele.transform.localScale = Vector3.Lerp(celeSize, Vector3.one * 0.01f, lerp);
            yield return null;
        }

        cele.Recycle();


        yield return new WaitForSeconds(5f);
        AchievementConfig achievement = AchievementManager.Instance.GetAchievement(AchievementID.ACH_LIFE);
        if (!achievement.saveData.isAchieved)
        {
            AchievementManager.Instance.UnlockAchievement(achievement);
        }
        PanelManager.Instance.OpenPanel<Panel_Result>().ShowResult(AchievementID.ACH_LIFE);
    }
    IEnumerator RotateCamera()
    {
        // 停止相机跟随
        CameraController.Instance.StopFollow();

        Transform cameraRoot = CameraController.Instance.transform;
        Vector3 posFrom = cameraRoot.position;
        Vector3 posEnd = posFrom;
        // The camera ends 10 units back along z, tilted to 45 degrees about x.
        posEnd.z -= 10;
        Quaternion rotFrom = cameraRoot.rotation;
        Quaternion rotEnd = Quaternion.Euler(45, 0, 0);
        float lerp = 0;
        while (lerp < 1.0f)
        {
            lerp += Time.deltaTime / rotateTime;
            cameraRoot.rotation = Quaternion.Lerp(rotFrom, rotEnd, lerp);
            cameraRoot.position = Vector3.Lerp(posFrom, posEnd, lerp);
            yield return null;
        }
    }
    IEnumerator RotateGalaxy()
    {
        // Starts at 100 degrees per second and slows by 10 per second until it is at or below
        // galaxyRotateSpeed; with the default of 10 that takes nine seconds. It keeps spinning
        // until this object is inactive.
        float rotateSpeed = 100;
        while (gameObject.activeInHierarchy)
        {
            if (rotateSpeed > galaxyRotateSpeed)
            {
                rotateSpeed -= Time.deltaTime * 10;
            }
            galaxy.Rotate(0, rotateSpeed * Time.deltaTime, 0);
            yield return null;
        }
    }
}
