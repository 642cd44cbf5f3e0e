// The engine's part: builds the three scenes by build index from the project's own components, with blank placeholders where the engine would hold art and UI.
using System;
using System.Collections.Generic;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using WelnoVan;
using WelnoVan.PauseTypes;

/// <summary>What a button's OnClick entry holds in the editor: the public method it calls.</summary>
public class ClickTarget : MonoBehaviour
{
    /// <summary>
    /// Commands.Click compares this name with its argument; no real OnClick listener is wired.
    /// </summary>
    public string method;
}

public static class Scenes
{
    /// <summary>
    /// The ground object's layer and the decal's spawnMask share this value; 1 &lt;&lt; 8 is 256, a
    /// mask that selects only that layer.
    /// </summary>
    const int GroundLayer = 8;

    public static void Register()
    {
        // The indices are build indices: Program loads 0 first, and Mission and GameCompleteScene
        // are 1 and 2.
        Engine.RegisterScene(0, Title);
        Engine.RegisterScene(1, Mission);
        Engine.RegisterScene(2, GameCompleteScene);
    }

    /// <summary>
    /// The constructor adds the listed component types; SetParent with false keeps the new object's
    /// default local pose, so it starts at its parent's position.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent != null) { go.transform.SetParent(parent, false); }
        return go;
    }

    /// <summary>
    /// This fills inspector-only fields by name, so each string must match a field of the target
    /// component exactly.
    /// </summary>
    static void Set(object target, string field, object value) { Engine.SetField(target, field, value); }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        TextMeshProUGUI label = Make(name, parent, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static GameObject Button(string name, Transform parent, string method)
    {
        // A RectTransform is given to each UI element first, and the Button component is what
        // Commands.Clickable checks.
        GameObject go = Make(name, parent, typeof(RectTransform), typeof(Button));
        go.AddComponent<ClickTarget>().method = method;
        return go;
    }

    static ParticleSystem Particles(string name, Transform parent, float duration = 1f)
    {
        ParticleSystem ps = Make(name, parent).AddComponent<ParticleSystem>();
        // MainModule is a struct that writes through to its system, so setting duration on this
        // local copy still changes ps.
        ParticleSystem.MainModule main = ps.main;
        main.duration = duration;
        return ps;
    }

    static AudioClip[] Clips(params string[] names) { return Array.ConvertAll(names, n => new AudioClip(n)); }

    /// <summary>Prefabs stand outside the scene's play, under an inactive object.</summary>
    static Transform PrefabRoot()
    {
        GameObject root = new GameObject("Prefabs");
        // Everything parented under this inactive root is inactive in the hierarchy, so it serves
        // only as a template to instantiate or spawn from, and Commands.Describe skips it.
        root.SetActive(false);
        return root.transform;
    }

    static GameObject GlobalManagerPrefab(Transform prefabs)
    {
        GameObject go = Make("GlobalManager", prefabs);
        go.AddComponent<GlobalManager>();
        // The pool name matches the key that SoldierController.Fire reads from PoolManager.Pools,
        // so bullets can be spawned once this manager is in play.
        go.AddComponent<SpawnPool>().poolName = "PoolManager";
        return go;
    }

    /// <summary>The main camera with the UI manager, the showcase tools and its canvases as children.</summary>
    static GameObject MainCamera(bool mission)
    {
        GameObject cam = Make("Main Camera", null);
        // The tag makes this Camera.main, which Commands.Click searches for buttons and
        // SoldierController reads for its CameraController.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        UIManager ui = cam.AddComponent<UIManager>();
        cam.AddComponent<BlurOptimized>();
        cam.AddComponent<Showcase_HDScreenshots>();
        cam.AddComponent<Showcase_PauseCamera>();
        // Only the mission camera gets CameraController, which receives the player's speed each
        // frame and the death shake.
        if (mission) { cam.AddComponent<CameraController>(); }

        Transform main = Make("Main Canvas", cam.transform, typeof(Canvas), typeof(CanvasGroup)).transform;
        Set(ui, "mainCanvas", main.gameObject);
        Set(ui, "alliedCounter", Text("Allied Counter", main, ""));
        Set(ui, "terroristCounter", Text("Terrorist Counter", main, ""));
        Set(ui, "missionFailed", Text("Mission Failed", main, "MISSION FAILED").gameObject);
        Set(ui, "missionComplete", Text("Mission Complete", main, "MISSION COMPLETE").gameObject);
        Set(ui, "pausedText", Text("Paused Text", main, "PAUSED").gameObject);
        Set(ui, "pauseBG", Make("Pause Background", main, typeof(RectTransform)));
        Set(ui, "startText", Text("Start Text", main, "MISSION START"));
        Set(ui, "startTextGhost1", Text("Start Text Ghost 1", main, "MISSION START"));
        Set(ui, "startTextGhost2", Text("Start Text Ghost 2", main, "MISSION START"));
        Set(ui, "startSound", new AudioClip("Mission Start"));
        Set(ui, "nextButton", Button("Next Button", main, "Button_NextMission"));
        Set(ui, "retryButton", Button("Retry Button", main, "Button_RetryMission"));
        Set(ui, "quitButton", Button("Quit Button", main, "Button_QuitMission"));
        // Resume, Restart and Quit are children of this panel, so Clickable reports them locked
        // whenever the panel is inactive.
        Transform pause = Make("Pause Panel", main, typeof(RectTransform)).transform;
        Set(ui, "pausePanel", pause.gameObject);
        Button("Resume", pause, "Button_PauseResume");
        Button("Restart", pause, "Button_PauseRestartConfirmationOpen");
        Button("Quit", pause, "Button_PauseQuitConfirmationOpen");
        // Each confirmation panel holds its own yes and no buttons, and they are reachable only
        // while that panel is active.
        Transform restart = Make("Restart Confirmation", main, typeof(RectTransform)).transform;
        Set(ui, "restartConfirmationPanel", restart.gameObject);
        Button("Restart Yes", restart, "Button_PauseRestartConfirmationYes");
        Button("Restart No", restart, "Button_PauseRestartConfirmationClose");
        Transform quit = Make("Quit Confirmation", main, typeof(RectTransform)).transform;
        Set(ui, "quitConfirmationPanel", quit.gameObject);
        Button("Quit Yes", quit, "Button_PauseQuitConfirmationYes");
        Button("Quit No", quit, "Button_PauseQuitConfirmationClose");

        Transform status = Make("Mission Status Canvas", cam.transform, typeof(Canvas), typeof(CanvasGroup)).transform;
        Set(ui, "missionStatusCanvas", status.gameObject);
        Set(ui, "missionTitleText", Text("Mission Title", status, ""));
        Set(ui, "missionStatusText", Text("Mission Description", status, ""));

        Transform menu = Make("Menu Canvas", cam.transform, typeof(Canvas), typeof(CanvasGroup)).transform;
        Set(ui, "menuCanvas", menu.gameObject);
        Set(ui, "smokeParticles", Particles("Smoke", menu));
        Set(ui, "logoImpactSound", new AudioClip("Logo Impact"));
        Set(ui, "bulletHitsRound1", new[] { Particles("Bullet Hit 1", menu), Particles("Bullet Hit 2", menu), Particles("Bullet Hit 3", menu) });
        Set(ui, "bulletHitsRound2", new[] { Particles("Bullet Hit 4", menu), Particles("Bullet Hit 5", menu), Particles("Bullet Hit 6", menu) });
        Set(ui, "firingSounds", Clips("Gunshot 1", "Gunshot 2"));
        Set(ui, "logoBG", Make("Logo Background", menu, typeof(RectTransform)));
        Set(ui, "logoConquest", Make("Logo Word 1", menu, typeof(RectTransform)));
        Set(ui, "logoCombat", Make("Logo Word 2", menu, typeof(RectTransform)));
        Transform panel = Make("Menu Panel", menu, typeof(RectTransform)).transform;
        Set(ui, "menuPanel", panel.gameObject);
        Button("Start Game", panel, "Button_StartGame");
        Button("Options", panel, "Button_OptionsOpen");
        Button("Controls", panel, "Button_ControlsOpen");
        Button("Credits", panel, "Button_CreditsOpen");
        Button("Quit Game", panel, "Button_QuitGame");
        Transform options = Make("Options Panel", menu, typeof(RectTransform)).transform;
        Set(ui, "optionsPanel", options.gameObject);
        Button("Save Volumes", options, "SaveVolumeLevels");
        Button("Back", options, "Button_OptionsClose");
        // The controls and credits panels are buttons themselves, so clicking the open panel
        // closes it.
        Set(ui, "controlsPanel", Button("Controls Panel", menu, "Button_ControlsClose"));
        Set(ui, "creditsPanel", Button("Credits Panel", menu, "Button_CreditsClose"));
        return cam;
    }

    /// <summary>The object tagged LevelManager, holding the pause controller and the GlobalManager prefab.</summary>
    static LevelManager LevelManagerObject(Transform prefabs, string title, string description)
    {
        GameObject go = Make("LevelManager", null);
        // SoldierController.Start finds this tag to read the level's navPoints, so every
        // nav-walking soldier needs exactly this object.
        go.tag = "LevelManager";
        LevelManager level = go.AddComponent<LevelManager>();
        go.AddComponent<PauseController>();
        go.AddComponent<AudioSource>();
        GameObject start = Make("Camera Start", null);
        // The camera starts at (0, 30, -40), pitched 35 degrees down toward the field.
        start.transform.position = new Vector3(0, 30, -40);
        start.transform.rotation = Quaternion.Euler(35, 0, 0);
        Set(level, "cameraTransform", start.transform);
        Set(level, "missionTitle", title);
        Set(level, "missionDescription", description);
        Set(level, "narrationClip", new AudioClip("Mission Narration"));
        // LevelManager receives the GlobalManager prefab reference from under the inactive prefab
        // root.
        Set(level, "globalManager", GlobalManagerPrefab(prefabs));
        return level;
    }

    public static void Title()
    {
        Transform prefabs = PrefabRoot();
        // The title camera has no CameraController, and its LevelManager has an empty title and
        // description.
        MainCamera(false);
        LevelManagerObject(prefabs, "", "");
    }

    static GameObject Effect(string name, Transform prefabs)
    {
        // Hit and explosion effects last half a second, against the default of one second.
        return Particles(name, prefabs, 0.5f).gameObject;
    }

    static GameObject BulletPrefab(Transform prefabs)
    {
        GameObject go = Make("Bullet", prefabs);
        Bullet bullet = go.AddComponent<Bullet>();
        // With gravity off, a bullet keeps the flat velocity that Fire gives it.
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.1f;
        go.AddComponent<TrailRenderer>().time = 0.2f;
        go.AddComponent<CachePauseVelocity>();
        Set(bullet, "hitSoldierParticles", Effect("Blood Hit", prefabs));
        Set(bullet, "hitOtherParticles", Effect("Dust Hit", prefabs));
        Set(bullet, "hitSoldierAudio", Clips("Flesh Hit"));
        Set(bullet, "hitOtherAudio", Clips("Ricochet"));
        // The bullet despawns after 40 units of distance.
        Set(bullet, "distanceDespawn", 40f);
        return go;
    }

    static GameObject DecalPrefab(Transform prefabs)
    {
        GameObject go = Make("Blood Decal", prefabs);
        go.AddComponent<MeshRenderer>();
        Set(go.AddComponent<Decal>(), "spawnMask", (LayerMask)(1 << GroundLayer));
        return go;
    }

    /// <summary>A soldier: counted, walking, seeing through its child's trigger, firing pooled bullets.</summary>
    static GameObject Soldier(string name, Transform parent, SoldierController.team team, GameObject bullet, GameObject decal)
    {
        GameObject go = Make(name, parent);
        // Commands.Look lists soldiers by this tag.
        go.tag = "Soldier";
        SoldierController soldier = go.AddComponent<SoldierController>();
        soldier.soldierTeam = team;
        Set(soldier, "bulletPrefab", bullet);
        Set(go.AddComponent<Health>(), "deathDecals", new[] { decal });
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<CachePauseVelocity>();
        // The 12-unit trigger on a child is the soldier's sight, kept apart from the 0.5-unit body
        // collider.
        GameObject sight = Make("Sight", go.transform);
        SphereCollider sightCollider = sight.AddComponent<SphereCollider>();
        sightCollider.isTrigger = true;
        sightCollider.radius = 12f;
        sight.AddComponent<SightTrigger>();
        return go;
    }

    static Spawner_Structure Spawner(string name, Spawner_Structure.team team, Vector3 position, int moveDir, GameObject soldier, Transform prefabs)
    {
        GameObject go = Make(name, null);
        go.tag = "Spawner";
        go.transform.position = position;
        // A spawner faces its soldiers' walking direction; for the terrorist barracks at z 28,
        // yawed 180 degrees, the spawn point at local z 3 lands at world z 25.
        go.transform.rotation = Quaternion.Euler(0, moveDir > 0 ? 0 : 180, 0);
        Spawner_Structure spawner = go.AddComponent<Spawner_Structure>();
        spawner.spawnerTeam = team;
        go.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        go.AddComponent<MeshRenderer>();
        GameObject exit = Make("Spawn Point", go.transform);
        exit.transform.localPosition = new Vector3(0, 0, 3);
        Set(spawner, "characters", new[] { soldier });
        Set(spawner, "spawnTransform", exit.transform);
        Set(spawner, "destroyedModel", Make("Ruined Model", go.transform));
        Set(spawner, "soldierMoveDir", moveDir);
        // At 10 health, the barracks take ten hits if each bullet deals one point.
        Set(spawner, "spawnerHealth", 10);
        Set(spawner, "spawnDelay", 4f);
        Set(spawner, "destroyParticles", Effect("Explosion", prefabs));
        Set(spawner, "destroySounds", Clips("Explosion"));
        Set(spawner, "smokeParticles", new[] { Particles("Smoke", go.transform) });
        Set(spawner, "debrisParticles", Particles("Debris", go.transform));
        // These shades of grey mark damage steps at three quarters, half and a quarter of health.
        Set(spawner, "threeQuarterColor", new Color(0.75f, 0.75f, 0.75f));
        Set(spawner, "halfColor", new Color(0.5f, 0.5f, 0.5f));
        Set(spawner, "quarterColor", new Color(0.25f, 0.25f, 0.25f));
        return spawner;
    }

    public static void Mission()
    {
        Transform prefabs = PrefabRoot();
        MainCamera(true);
        LevelManager level = LevelManagerObject(prefabs, "Operation Crossing",
            "Terrorists hold the north bridge. Destroy their barracks and clear the field.");

        GameObject bullet = BulletPrefab(prefabs), decal = DecalPrefab(prefabs);
        // These soldiers are templates under the inactive prefab root, so they aren't counted by
        // GlobalManager and don't walk.
        GameObject ally = Soldier("Allied Soldier", prefabs, SoldierController.team.Allies, bullet, decal);
        GameObject terrorist = Soldier("Terrorist", prefabs, SoldierController.team.Terrorists, bullet, decal);
        // Terrorists start with 3 health.
        terrorist.GetComponent<Health>().currentHealth = 3;

        PauseController pause = level.GetComponent<PauseController>();
        // Fill finds components by the type of script, so this entry reaches every
        // SoldierController present when the pause starts, including terrorists and the player,
        // not just this template.
        pause.pauseTypes.Add(new TypeAttributes { script = ally.GetComponent<SoldierController>(), affects = TypeAttributes.PausingAffects.GameObjectAndChildren });
        // Each pooled bullet's own components, such as its Rigidbody and TrailRenderer, get their
        // matching interpreters.
        pause.pauseTypes.Add(new TypeAttributes { script = bullet.GetComponent<Bullet>(), affects = TypeAttributes.PausingAffects.TheGameObject });

        for (int i = 0; i < 5; i++)
        {
            GameObject nav = Make("NavPoint " + i, null);
            nav.tag = "NavPoint";
            // The nav points lie along x 0 at z -20, -10, 0, 10 and 20; an ally leaving the spawn
            // point at z -25 starts at the point at z -20.
            nav.transform.position = new Vector3(0, 0, -20 + 10 * i);
        }

        Spawner_Structure allies = Spawner("Allied Barracks", Spawner_Structure.team.Allies, new Vector3(0, 0, -28), 1, ally, prefabs);
        Spawner("Terrorist Barracks", Spawner_Structure.team.Terrorists, new Vector3(0, 0, 28), -1, terrorist, prefabs);
        // Only the allied barracks is paused by type, through its Spawner_Structure.
        pause.pauseTypes.Add(new TypeAttributes { script = allies, affects = TypeAttributes.PausingAffects.TheGameObject });

        GameObject player = Soldier("Player", null, SoldierController.team.Allies, bullet, decal);
        // isPlayer is set before Start and Update run, and both read it, so the player skips the
        // nav walk.
        player.GetComponent<SoldierController>().isPlayer = true;
        // The player starts 2 units behind the first nav point.
        player.transform.position = new Vector3(0, 0, -22);

        GameObject truck = Make("Truck", null);
        truck.tag = "ReinforcementTruck";
        truck.transform.position = new Vector3(-12, 0, -24);
        Spawner_Truck reinforcements = truck.AddComponent<Spawner_Truck>();
        GameObject tailgate = Make("Truck Exit", truck.transform);
        // With the truck left unrotated, the exit sits at world (-10, 0, -24).
        tailgate.transform.localPosition = new Vector3(2, 0, 0);
        Set(reinforcements, "characters", new[] { ally });
        Set(reinforcements, "spawnTransform", tailgate.transform);
        // Each reinforcement is the ally template, and it walks in the default direction of 1 with
        // the default delay of one second.
        Set(reinforcements, "reinforcementCount", 3);

        GameObject radar = Make("Radar", null);
        radar.transform.position = new Vector3(-10, 0, -16);
        BoxCollider area = radar.AddComponent<BoxCollider>();
        area.isTrigger = true;
        // The radar's trigger box is 4 units wide, centred at (-10, 0, -16).
        area.size = new Vector3(4, 4, 4);
        radar.AddComponent<ReinforcementsRadar>();
        Set(radar.GetComponent<ReinforcementsRadar>(), "activatedSound", new AudioClip("Radar Ping"));
        Particles("Radar Particles", radar.transform);
        Make("Radar Dish", radar.transform).AddComponent<Animator>();

        GameObject ground = Make("Ground", null);
        ground.layer = GroundLayer;
        BoxCollider floor = ground.AddComponent<BoxCollider>();
        floor.center = new Vector3(0, -1, 0);
        // The 100 by 1 by 100 floor is centred at y -1, so its top surface lies at y -0.5.
        floor.size = new Vector3(100, 1, 100);

        GameObject marker = Make("Spawn Marker", null);
        marker.AddComponent<MeshRenderer>();
        marker.AddComponent<DisableRenderer>();
    }

    public static void GameCompleteScene()
    {
        Transform prefabs = PrefabRoot();
        GameObject cam = Make("Main Camera", null);
        cam.tag = "MainCamera";
        // This camera has no UIManager, canvases or buttons of its own, so click finds nothing to
        // press in this scene.
        cam.AddComponent<Camera>();
        Transform canvas = Make("Final Canvas", cam.transform, typeof(Canvas)).transform;

        GameObject go = Make("Game Complete", null);
        go.AddComponent<AudioSource>();
        GameComplete complete = go.AddComponent<GameComplete>();
        Set(complete, "finalTextMessage1", Text("Final Message 1", canvas, "The terrorists are defeated."));
        Set(complete, "finalTextMessage2", Text("Final Message 2", canvas, "Thank you for playing."));
        Set(complete, "fireToContinue", Text("Fire To Continue", canvas, "Press Fire to continue").gameObject);
        Set(complete, "narration1", new AudioClip("Final Narration 1"));
        Set(complete, "narration2", new AudioClip("Final Narration 2"));
        // Unlike the other scenes, this one instantiates the GlobalManager itself; the new name
        // replaces the default name that Instantiate gives a clone.
        UnityEngine.Object.Instantiate(GlobalManagerPrefab(prefabs)).name = "GlobalManager";
    }
}
