using System.Linq;
using UnityEngine;

/// <summary>Reaches into the running game scene: the player, and bodies placed where a test needs them.</summary>
public static class World
{
    public static CelestialController Player => PlayerController.Instance.celestial;

    public static CelestialEntity Body => Player.celestialEntity;

    /// <summary>An NPC body of that level at that place, standing still (its wandering switched off).</summary>
    public static CelestialEntity Spawn(CelestialType type, Vector3 position)
    {
        NpcFSM npc = Object.Instantiate(Resources.Load<NpcFSM>("Units/Npc"));
        npc.enabled = false;
        npc.controller.InitNpc(type);
        CelestialEntity entity = npc.controller.celestialEntity;
        entity.transform.position = position;
        entity.SetScale(UnitScaleManager.Instance.GetSizeByType(type));
        return entity;
    }

    /// <summary>A loose rock of that mass at that place.</summary>
    public static CelestialEntity Rock(Vector3 position, int mass = 2)
    {
        CelestialEntity rock = GameObjectPool.Instance.CreateObject(Resources.Load<CelestialEntity>("Entities/碎石"));
        rock.transform.position = position;
        rock.ResetRigidbody();
        rock.EnableInteract();
        rock.SetState(CelestialState.Normal);
        rock.SetScale(UnitScaleManager.Instance.GetSizeByType(CelestialType.碎石));
        rock.mass = mass;
        return rock;
    }

    public static int Count(CelestialType type) => Object.FindObjectsOfType<CelestialEntity>().Count(e => e.celestialType == type && e.isActiveAndEnabled);

    /// <summary>Stops the spawners and recycles every body but the player's, so a test sees only what it places.</summary>
    public static void Clear()
    {
        UnitSpawner.Instance.enabled = false;
        RockManager.Instance.enabled = false;
        foreach (CelestialEntity e in Object.FindObjectsOfType<CelestialEntity>())
        {
            if (e != Body) e.Recycle();
        }
        Engine.Step();
    }

    /// <summary>The hidden level jump: hold X, C, J, then press the digit.</summary>
    public static void Jump(int digit) => Session.Do($"press X\npress C\npress J\npress Alpha{digit}\nwait 0.2");

    /// <summary>Confirms the level-up tips and picks the talent with that id from the offered options.</summary>
    public static void Choose(string talentID)
    {
        LevelData next = Player.celestialLevel.pendingLevelUp;
        int index = next.talents.Select(t => t.talentID).ToList().IndexOf(talentID) + 1;
        Session.Do($"click ButtonUpgrade\nwait 0.2\nclick ButtonSelect {index}\nwait 5");
    }

    /// <summary>Levels the player up by the hidden jump to that digit's level, taking that talent.</summary>
    public static void LevelTo(int digit, string talentID = "talent_1_abandon_common")
    {
        Jump(digit);
        Choose(talentID);
    }
}
