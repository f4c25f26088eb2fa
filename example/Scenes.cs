// The start's scenes, built in code from the game's classes with their serialized fields set as the
// editor's scenes would set them: 0 the main menu, 1 the game, 2 the ending.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using Condition = PortalController.ConditionToOpenPortal;
using RoomType = RoomTransition.RoomType;

public static class Scenes
{
    /// <summary>
    /// Layer numbers; masks are built as 1 &lt;&lt; layer, so Ground is 64, Enemy 128 and Obstacle
    /// 256.
    /// </summary>
    public const int Ground = 6, Enemy = 7, Obstacle = 8;

    /// <summary>
    /// Loads grows on every build, which Game.Frames compares to notice a scene load.
    /// </summary>
    public static int Current, Loads;
    public static string EnteredRoom;
    /// <summary>
    /// Maps a name to the object whose activeInHierarchy decides whether a click is allowed, and to
    /// the action it runs; rebuilt with each scene.
    /// </summary>
    public static readonly Dictionary<string, (GameObject button, Action click)> Buttons = new();
    public static GameObject PausePanel, DeathPanel, Hud;
    public static Material ObstacleMaterial;
    /// <summary>
    /// Kept so that the effect command applies the same asset each time.
    /// </summary>
    public static StatusEffect Effect;

    /// <summary>
    /// Called from Engine.LoadScene while it loads, when AddComponent wakes nothing: every Set
    /// below lands before any Awake runs.
    /// </summary>
    public static void Build(int scene)
    {
        (Current, Loads) = (scene, Loads + 1);
        Buttons.Clear();
        if (scene == 1) BuildGame();
        else if (scene == 0)
        {
            var menu = Make("MainMenu").AddComponent<MainMenu>().Set("gameSceneNum", 1);
            Button("LoadGame", menu.gameObject, menu.LoadGame);
            Button("Quit", menu.gameObject, menu.Quit);
        }
        else Make("Ending");
    }

    // Sets a serialized field, also a base class's private one.
    public static T Set<T>(this T target, string field, object value)
    {
        // Starts at the runtime type and climbs, since Engine.Members is DeclaredOnly; for
        // example, abilitySprite is found on Ability, not on DashAbility. The field must exist
        // somewhere in the chain.
        for (var type = target.GetType(); ; type = type.BaseType)
        {
            var info = type.GetField(field, Engine.Members);
            if (info == null) continue;
            info.SetValue(target, value);
            return target;
        }
    }

    private static void BuildGame()
    {
        // First, so that the others can subscribe to it.
        var playerManager = Make("PlayerManager").AddComponent<PlayerManager>();
        var souls = Make("Souls").AddComponent<SoulsCounter>();
        Make("Squad").AddComponent<SquadManager>();
        // Templates live under this inactive holder: they are not woken or found by
        // FindObjectsByType, and their copies come out active, since only the holder is switched
        // off.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        var dash = new DashAbility().Set("abilitySprite", new Sprite { name = "dash" });
        // Lasts two seconds, which is 100 frames at a timeScale of 1.
        Effect = new StatusEffect().Set("icon", new Sprite { name = "poison" }).Set("duration", 2f);

        var canvas = Make("Canvas");
        DeathPanel = Make("DeathScreen", canvas);
        var death = DeathPanel.AddComponent<DeathScreen>().Set("menuSceneNum", 0).Set("gameSceneNum", 1);
        Button("LoadGameScene", DeathPanel, death.LoadGameScene);
        Button("LoadMenuScene", DeathPanel, death.LoadMenuScene);
        PausePanel = Make("PausePanel", canvas);
        var pause = Make("PauseManager").AddComponent<PauseManager>().Set("menuSceneNum", 0).Set("pausePanel", PausePanel);
        Button("Pause", PausePanel, pause.Pause);
        Button("ReturnToMenu", PausePanel, pause.ReturnToMenu);
        // Switched off after the buttons are added, so those buttons refuse clicks until their
        // panel shows.
        DeathPanel.SetActive(false);
        PausePanel.SetActive(false);

        var player = Capybara("Capybara", new Vector3(0, 1, 0), dash, true);
        var second = Capybara("Capybara2", new Vector3(4, 1, -3), dash, false);
        playerManager.Set("currentPlayer", player);
        // On the canvas itself, so this button stays clickable.
        Button("SwitchToPlayer", canvas, () => playerManager.SwitchToPlayer(second));

        Hud = Make("HUD", canvas);
        var icon = Make("Icon", Hud).AddComponent<Image>();
        var ability = Make("Ability", Hud);
        var cooldown = Make("Cooldown", ability);
        var use = Make("Use", Hud).AddComponent<TMP_Text>();
        use.text = "ready";
        // A RectTransform, parented without keeping its world position, so it sits at the HUD's
        // origin.
        var statusList = new GameObject("StatusEffects", typeof(RectTransform)).transform;
        statusList.SetParent(Hud.transform, false);
        // Template that is set as statusEffectPrefab below; under Prefabs it stays asleep.
        var statusIcon = Make("StatusIcon", prefabs);
        statusIcon.AddComponent<StatusEffectsUI>().Set("iconImage", statusIcon.AddComponent<Image>());
        Hud.AddComponent<PlayerUI>().Set("currentChoosenCapybaraIcon", icon)
            .Set("abilityImage", ability.AddComponent<Image>()).Set("abilityOnCooldown", cooldown)
            .Set("cooldownImage", cooldown.AddComponent<Image>()).Set("cooldownText", Make("Seconds", cooldown).AddComponent<TMP_Text>())
            .Set("abilityButtonUseText", use).Set("statusEffectsParent", statusList).Set("statusEffectPrefab", statusIcon)
            .Set("soulsCounter", souls).Set("soulsAmountText", Make("Souls", Hud).AddComponent<TMP_Text>());

        // The camera rides on RoomTransition's object, which moves to each room.
        var rig = Make("RoomTransition");
        // Ten up and ten back from the rig.
        var camera = Make("Main Camera", rig, new Vector3(0, 10, -10));
        camera.tag = "MainCamera";
        // Looks along (0,-1,1), down at 45 degrees toward +z.
        camera.transform.localRotation = Quaternion.LookRotation(new Vector3(0, -1, 1), Vector3.up);
        camera.AddComponent<Camera>();
        camera.AddComponent<ObstaclesTransparency>().Set("playerPosition", player.transform)
            .Set("obstaclesTransparency", 0.3f).Set("whatIsObstacle", (LayerMask)(1 << Obstacle));
        var transition = rig.AddComponent<RoomTransition>();
        // Rooms sit 100 apart on x, so their 30-wide floors never overlap.
        var start = Room("Start", 0, transition, Condition.FreeCapybara);
        var fight = Room("Fight", 100, transition, Condition.KillUnit);
        var safe = Room("Safe", 200, transition, Condition.FreeCapybara);
        var boss = Room("Boss", 300, transition, Condition.KillUnit);
        // Each room list holds one room, matching the four types queued in roomQueue.
        transition.Set("playerRb", player.GetComponent<Rigidbody>()).Set("playerMovement", player.GetComponent<PlayerMovement>())
            .Set("startRoom", start).Set("fightRooms", new List<GameObject> { fight }).Set("safeRooms", new List<GameObject> { safe })
            .Set("bossRooms", new List<GameObject> { boss }).Set("transitionAnim", rig.AddComponent<Animator>())
            .Set("roomQueue", new List<RoomType> { RoomType.Start, RoomType.Fight, RoomType.Safe, RoomType.Boss });

        // At (0,5,-5) the box sits on the sightline from the camera at (0,10,-10) to the player at
        // (0,1,0), which crosses z=-5 at y=5.5, inside the box's 4 to 6.
        var obstacle = Box(Make("Obstacle", start, new Vector3(0, 5, -5), Obstacle), new Vector3(2, 2, 2), false);
        // One shared material, so that Screen can read its alpha.
        ObstacleMaterial = new Material();
        obstacle.AddComponent<Renderer>().materials = new[] { ObstacleMaterial };

        // No child of the room: once freed it follows the player out.
        var captive = Make("Captive", null, new Vector3(-5, 1, 4));
        // The agent stops 2 short of its destination.
        var agent = captive.AddComponent<NavMeshAgent>();
        (agent.speed, agent.stoppingDistance) = (6f, 2f);
        captive.AddComponent<Damagable>().Set("maxHealth", 50);
        var follower = captive.AddComponent<FollowerCapybara>();
        // Off until RitualManager enables it, so the captive stays put.
        follower.enabled = false;
        // Trigger at the captive's spot, 3 by 2 by 3.
        var ritual = Box(Make("Ritual", start, new Vector3(-5, 1, 4)), new Vector3(3, 2, 3), true);
        start.GetComponent<PortalController>().Set("rm", ritual.AddComponent<RitualManager>().Set("captiveCapybara", follower));

        // Enemy template with 20 health and 5 souls, on the Enemy layer so that attacks and the
        // screen's count pick up its copies.
        var enemy = Unit(Make("Enemy", prefabs, Vector3.zero, Enemy), 20, 5).gameObject;
        Make("EnemySpawner", start).AddComponent<EnemySpawner>().Set("enemyPrefabs", new List<GameObject> { enemy })
            .Set("spawnInterval", 3f).Set("spawnPoints", new[] { Make("SpawnPoint", start, new Vector3(6, 1, 6)).transform });
        // The start room's portal waits on the ritual; these two wait on a unit to die.
        fight.GetComponent<PortalController>().Set("unitToKill", Unit(Make("Guard", fight, new Vector3(0, 1, 4), Enemy), 20, 5));
        boss.GetComponent<PortalController>().Set("unitToKill", Unit(Make("Boss", boss, new Vector3(0, 1, 4), Enemy), 40, 20));
        // Only the start room is active at first.
        foreach (var room in new[] { fight, safe, boss }) room.SetActive(false);
    }

    private static GameObject Capybara(string name, Vector3 position, Ability ability, bool controlled)
    {
        // 1 by 2 by 1, matching playerHeight 2 below.
        var body = Box(Make(name, null, position), new Vector3(1, 2, 1), false);
        body.AddComponent<Rigidbody>();
        body.AddComponent<UnitStats>();
        body.AddComponent<UnitPush>();
        var damagable = body.AddComponent<PlayerDamagable>().Set("deathScreen", DeathPanel);
        body.AddComponent<StatusEffectManager>();
        // Before PlayerMovement, which then sets the dash speed before the impulse lands.
        var abilityUsing = body.AddComponent<PlayerAbilityUsing>();
        // Both capybaras share the one DashAbility asset.
        abilityUsing.myAbility = ability;
        // Ground is sought on layer 6 only, which is the floors' layer.
        var movement = body.AddComponent<PlayerMovement>().Set("orientation", Make("Orientation", body).transform)
            .Set("groundDrag", 5f).Set("playerHeight", 2f).Set("whatIsGround", (LayerMask)(1 << Ground));
        var sprite = Make("Sprite", body);
        sprite.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        body.AddComponent<PlayerAnimations>().Set("playerAnim", sprite.AddComponent<Animator>());
        body.AddComponent<PlayerHeal>().Set("healPerSecond", 5).Set("tickTimer", 1f).Set("playerDamagable", damagable);
        // Hits only layer 7, the enemies.
        var attack = Make("Attack", body).AddComponent<PlayerAttack>().Set("whatIsTarget", (LayerMask)(1 << Enemy));
        // Not looping: one 0.3 second burst per dash.
        var burst = Make("DashStart", body).AddComponent<ParticleSystem>();
        (burst.loop, burst.duration) = (false, 0.3f);
        Make("Effects", body).AddComponent<PlayerEffects>().Set("startDashParticles", burst)
            .Set("dashTrailParticles", Make("DashTrail", body).AddComponent<ParticleSystem>())
            .Set("statusEffectParticles", Make("Status", body).AddComponent<ParticleSystem>());
        Make("Label", body, new Vector3(0, 2, 0)).AddComponent<UI_Rotator>();
        // Only the controlled body moves, attacks and uses its ability; the other starts with
        // these off.
        movement.enabled = attack.enabled = abilityUsing.enabled = controlled;
        return body;
    }

    private static GameObject Room(string name, float x, RoomTransition transition, Condition condition)
    {
        var room = Make(name, null, new Vector3(x, 0, 0));
        // A centre at -0.5 and a height of 1 put the floor's top at y=0, where a capybara at y=1
        // that is 2 tall stands.
        Box(Make("Floor", room, new Vector3(0, -0.5f, 0), Ground), new Vector3(30, 1, 30), false);
        var roomManager = room.AddComponent<RoomManager>();
        roomManager.PlayerSpawnPosition = Make("PlayerSpawn", room, new Vector3(0, 1, 0)).transform;
        var entered = new UnityEvent();
        // Records the room's name for the screen's room field.
        entered.AddListener(() => EnteredRoom = name);
        roomManager.Set("playerEntersRoomEvent", entered);
        // Portal trigger 10 ahead on z of the room's centre.
        var portal = Box(Make("Portal", room, new Vector3(0, 1, 10)), new Vector3(2, 2, 1), true);
        portal.AddComponent<PortalTrigger>().Set("roomTransition", transition);
        room.AddComponent<PortalController>().Set("portal", portal).Set("myCondition", condition);
        return room;
    }

    /// <summary>
    /// A pushable box body with damping 5, as enemies use.
    /// </summary>
    private static Damagable Unit(GameObject unit, int health, int souls)
    {
        Box(unit, Vector3.one, false).AddComponent<Rigidbody>().linearDamping = 5f;
        unit.AddComponent<UnitPush>();
        return unit.AddComponent<Damagable>().Set("maxHealth", health).Set("soulsForKill", souls);
    }

    /// <summary>
    /// The position is local to the parent, since SetParent keeps no world position; a null parent
    /// makes a root.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, Vector3 position = default, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    private static GameObject Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        (box.size, box.isTrigger) = (size, trigger);
        return go;
    }

    /// <summary>
    /// A later button with the same name replaces the earlier one.
    /// </summary>
    private static void Button(string name, GameObject panel, Action click) => Buttons[name] = (Make(name, panel), click);
}
