// The mission's jobs and the rules they rest on, played through the example's scenes and typed commands.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Team = SoldierController.team;

/// <summary>
/// Each test first calls Game.Load or StartMission, and these run Engine.Reset, so no test inherits
/// another's soldiers or counters.
/// </summary>
public class MissionTests
{
    /// <summary>
    /// G is a getter, not a cached field, so after a reload (G13) it reads whatever instance is
    /// current.
    /// </summary>
    static GlobalManager G { get { return GlobalManager.instance; } }
    /// <summary>
    /// FindObjectsOfType returns only active objects, so despawned or pooled objects drop out of
    /// every helper built on this.
    /// </summary>
    static List<T> All<T>() where T : Object { return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToList(); }
    // An active object whose name starts so, such as a pooled effect ("Blood Hit(Clone)").
    static bool Live(string name) { return All<GameObject>().Exists(o => o.name.StartsWith(name)); }
    /// <summary>
    /// A UI field can hold a GameObject or a component; both reduce to a GameObject, and
    /// activeInHierarchy makes a hidden parent hide it too.
    /// </summary>
    static bool Shown(string field) { object o = Game.Ui(field); return (o as GameObject ?? ((Component)o).gameObject).activeInHierarchy; }
    /// <summary>
    /// The cast throws if the field is not a TextMeshProUGUI, so pass only text fields.
    /// </summary>
    static string Hud(string field) { return ((TextMeshProUGUI)Game.Ui(field)).text; }
    /// <summary>
    /// The camera blur is on behind the briefing and the end screen, and off during play.
    /// </summary>
    static bool Blur { get { return Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled; } }
    /// <summary>
    /// player=false skips the player, so this returns the first spawned soldier of that side, or
    /// null if none is active.
    /// </summary>
    static SoldierController Soldier(Team team, bool player = false)
    { return All<SoldierController>().Find(s => s.isPlayer == player && s.soldierTeam == team); }
    /// <summary>
    /// Pass true for the terrorists' barracks and false for the allies'.
    /// </summary>
    static Spawner_Structure Spawner(bool terrorists)
    { return All<Spawner_Structure>().Find(s => (s.spawnerTeam == Spawner_Structure.team.Terrorists) == terrorists); }
    /// <summary>
    /// Five damage is enough to bring down any soldier these tests kill this way.
    /// </summary>
    static void Kill(SoldierController s) { s.GetComponent<Health>().TakeDamage(5); }
    // What the end screen shows: the banner and the buttons, once clickable and blurred behind.
    static string EndScreen()
    {
        // The order of this array fixes the order of words in EndScreen's result.
        string[] parts = { "missionComplete", "missionFailed", "nextButton", "retryButton", "quitButton" };
        // The result is empty until the blur is on and the canvas accepts clicks, so a screen that
        // is still fading in reads as "".
        return Blur && ((CanvasGroup)Game.Ui("mainCanvasGroup")).interactable ? string.Join(" ", parts.Where(Shown)) : "";
    }

    [Fact]
    public void G6_BriefingShowsThenFireStartsTheMission()
    {
        Game.Load(1);
        AudioSource narration = Game.Find<LevelManager>().GetComponent<AudioSource>();
        // The narration and briefing must start between 1.9 s and 2.6 s after load.
        Game.Run("wait 1.9");
        Assert.False(narration.isPlaying || Shown("missionStatusCanvas"));
        Game.Run("wait 0.7");
        Assert.True(narration.isPlaying && Shown("missionStatusCanvas") && Blur);
        Assert.Equal("Operation Crossing", Hud("missionTitleText"));
        string typed = Hud("missionStatusText");
        // 0.6 s into the briefing the status text is still being typed: non-empty but shorter than
        // 20 characters.
        Assert.True(typed.Length > 0 && typed.Length < 20);
        // Pause pressed during the briefing must have no effect, as the next assertion shows.
        Game.Run("wait 2", "press Pause");
        Assert.EndsWith("clear the field.", Hud("missionStatusText"));
        Assert.False(G.gameStarted || G.gamePaused);
        // The main HUD stays hidden (alpha 0) until Fire dismisses the briefing.
        Assert.Equal(0f, ((CanvasGroup)Game.Ui("mainCanvasGroup")).alpha);

        Game.Run("press Fire", "wait 1.5");
        Assert.False(narration.isPlaying || Shown("missionStatusCanvas") || Blur);
        Assert.Equal(1f, ((CanvasGroup)Game.Ui("mainCanvasGroup")).alpha);
        Assert.True(Shown("startText") && Game.Heard("Mission Start") && G.gameStarted);
        Game.Run("press Pause");
        Assert.True(G.gamePaused);
    }

    [Fact]
    public void G7_SpawnersSendSoldiersEverySpawnDelayWhileTheGameRuns()
    {
        Game.Load(1);
        Assert.Equal(new[] { 1, 1 }, new[] { G.alliedSpawnersInLevel, G.enemySpanwersInLevel });
        // Without Fire the game never starts, so after 6 s only the player exists.
        Game.Run("wait 6");
        Assert.Single(All<SoldierController>());
        // The game starts 1.2 s after Fire; the first soldiers come a full spawnDelay (4 s) later.
        Game.Run("press Fire", "wait 5.1");
        // At 5.1 s after Fire no soldier has come yet (1.2 + 4 = 5.2); at 5.3 s one has come from
        // each side.
        Assert.Single(All<SoldierController>());
        Game.Run("wait 0.2");
        SoldierController ally = Soldier(Team.Allies), terrorist = Soldier(Team.Terrorists);
        Assert.Equal(3, All<SoldierController>().Count);
        // Allies move in the +1 direction and terrorists in the -1 direction.
        Assert.Equal(new[] { 1, -1 }, new[] { ally.moveDirInt, terrorist.moveDirInt });
        Game.Run("wait 4");
        // One more spawnDelay adds one soldier per side: 3 becomes 5.
        Assert.Equal(5, All<SoldierController>().Count);
    }

    [Fact]
    public void G8_SoldiersAreCountedWalkSeeAndShootAndThePlayerIsFollowed()
    {
        Game.StartMission();
        // The player counts as an allied unit, so the count starts at 1.
        Assert.Equal(new[] { "Allied Units: 1", "Terrorists: 0" }, new[] { Hud("alliedCounter"), Hud("terroristCounter") });
        // StartMission ends 1.5 s after Fire, and 3.8 s more reaches 5.3 s, just past the first
        // spawn at 5.2 s.
        Game.Run("wait 3.8");
        Assert.Equal(new[] { "Allied Units: 2", "Terrorists: 1" }, new[] { Hud("alliedCounter"), Hud("terroristCounter") });
        SoldierController ally = Soldier(Team.Allies), terrorist = Soldier(Team.Terrorists), player = Soldier(Team.Allies, true);
        // Past the first nav point each goes on to the next one its way.
        Game.Run("wait 2");
        Assert.True(ally.transform.position.z > -19 && terrorist.transform.position.z < 19);
        // Carried within sight of the terrorist and its barracks, the ally turns on them and fires.
        ally.transform.position = new Vector3(0, 0, 15);
        Game.Run("wait 0.02");
        // Sight must hold exactly the terrorist and the terrorist barracks, with nothing extra.
        Assert.Equal(new[] { terrorist.transform, Spawner(true).transform }.ToHashSet(), ally.targetsInSight.ToHashSet());
        Assert.Contains(All<Bullet>(), b => b.firingSoldier == ally.transform);

        // Holding the forward axis and Fire for a second moves the player and keeps it shooting.
        Game.Run("axis Vertical 1", "down Fire", "wait 1");
        Vector3 at = player.transform.position;
        Assert.True(at.z > -18.5f);
        Assert.Contains(All<Bullet>(), b => b.firingSoldier == player.transform);
        // The camera trails the player at an offset of (0, 30, 7), to within one unit.
        Assert.True(Vector3.Distance(at + new Vector3(0, 30, 7), Camera.main.transform.position) < 1f);
    }

    [Fact]
    public void G9_BulletsHitSoldiersAndOtherThingsOrDespawnPastTheirRange()
    {
        Game.StartMission();
        // Facing the open field: the bullet flies 40 units and returns to the pool unspent.
        Game.Run("press Fire", "wait 0.2");
        // Single also proves that one press fires exactly one bullet.
        Bullet bullet = All<Bullet>().Single();
        Game.Run("wait 1.3");
        // At 30 units/s (see G14), 40 units take about 1.33 s, so 1.5 s after firing the bullet is
        // back in the pool without a hit.
        Assert.False(bullet.gameObject.activeSelf || Live("Dust Hit") || Game.Heard("Ricochet"));

        // Turned to its own barracks: a hit on a spawner damages it and plays the other effect.
        Game.Run("axis Vertical -1", "axis Vertical 0", "press Fire", "wait 0.2");
        // One bullet takes one point from the barracks.
        Assert.Equal(9, Commands.Field(Spawner(false), "spawnerHealth"));
        Assert.True(Live("Dust Hit") && Game.Heard("Ricochet") && !Live("Blood Hit") && !bullet.gameObject.activeSelf);

        // The first allied soldier comes out behind the player and takes the next shot.
        Game.Run("wait 2", "press Fire", "wait 0.2");
        Assert.Equal(4, Soldier(Team.Allies).GetComponent<Health>().currentHealth);
        Assert.True(Live("Blood Hit") && Game.Heard("Flesh Hit") && !bullet.gameObject.activeSelf);
    }

    [Fact]
    public void G10_TheDeadLeaveADecalAndTheFieldAndThePlayerShakesTheCamera()
    {
        Game.StartMission();
        Game.Run("wait 3.8");
        SoldierController terrorist = Soldier(Team.Terrorists), player = Soldier(Team.Allies, true);
        // The terrorist barracks goes first, so killing the terrorist leaves that side empty.
        Spawner(true).TakeDamage(10);
        terrorist.GetComponent<Health>().TakeDamage(3);
        Decal decal = All<Decal>().Single();
        // The decal starts at zero scale, just below the ground, and grows from there.
        Assert.Equal(Vector3.zero, decal.transform.localScale);
        Assert.Equal(-0.5f, decal.transform.position.y, 3);
        Assert.False(terrorist.gameObject.activeSelf);
        Assert.Equal("Terrorists: 0", Hud("terroristCounter"));
        // The death's level check, a second later, finds the terrorists beaten.
        Game.Run("wait 1.1");
        Assert.False(G.gameStarted);
        Game.Run("wait 1");
        Vector3 size = decal.transform.localScale;
        // Once grown, the decal is square in x and z, between 3 and 5 across, and flat at a y
        // scale of 1.
        Assert.True(size.x == size.z && size.x >= 3 && size.x <= 5 && size.y == 1);

        CameraController cam = Camera.main.GetComponent<CameraController>();
        // The player's death starts the camera shake, and the counter falls back to 1 because the
        // spawned ally still stands.
        Kill(player);
        Assert.True((bool)Commands.Field(cam, "camShakePlay"));
        Assert.False(player.gameObject.activeSelf);
        Assert.Equal("Allied Units: 1", Hud("alliedCounter"));
    }

    [Fact]
    public void G11_SpawnerDarkensInHealthBandsAndIsRuinedAtZero()
    {
        Game.Load(1);
        Spawner_Structure barracks = Spawner(true);
        // Health is set to 20 before play so that the bands fall on whole numbers of damage.
        Engine.SetField(barracks, "spawnerHealth", 20);
        Game.Run("wait 2.5", "press Fire", "wait 1.5");
        MeshRenderer mesh = barracks.GetComponent<MeshRenderer>();
        // 80, 75, 50 and 25 % of its health left: each band takes in its upper edge.
        Assert.Equal(new[] { 1f, 0.75f, 0.5f, 0.25f }, new[] { 4, 1, 5, 5 }.Select(d => { barracks.TakeDamage(d); return mesh.material.color.r; }));
        barracks.TakeDamage(5);
        Assert.True(Live("Explosion") && Game.Heard("Explosion"));
        // At zero the intact mesh and its collider switch off and the destroyed model takes their
        // place.
        Assert.True(((GameObject)Commands.Field(barracks, "destroyedModel")).activeSelf && !mesh.enabled && !barracks.GetComponent<Collider>().enabled);
        Assert.Equal(2, barracks.GetComponentsInChildren<ParticleSystem>().Count(p => p.isPlaying));
        // The ruined barracks is no longer counted as a terrorist spawner.
        Assert.Equal(0, G.enemySpanwersInLevel);
        Game.Run("wait 1.1");
        Assert.False(G.gameStarted);
    }

    [Fact]
    public void G12_MissionCompleteWhenTerroristsAreGoneFailedWhenAlliesAre()
    {
        Game.StartMission();
        // Left alone, the allies win the duels and raze the terrorists' barracks (about 37 s); the screen follows 4 s on.
        Game.Run("wait 46");
        Assert.Equal(new[] { 0, 0 }, new[] { G.enemySpanwersInLevel, G.soldierCountTerrorists });
        // Only a completed mission offers the Next button.
        Assert.Equal("missionComplete nextButton retryButton quitButton", EndScreen());

        Game.StartMission();
        // With the allied barracks gone and the player dead, the allies' side is empty.
        Spawner(false).TakeDamage(10);
        Kill(Soldier(Team.Allies, true));
        Game.Run("wait 5.2");
        Assert.Equal("missionFailed retryButton quitButton", EndScreen());
    }

    [Fact]
    public void G13_EndButtonsLoadTheNextSceneTheMissionAgainOrTheTitle()
    {
        foreach (var (button, scene) in new[] { ("Next", 2), ("Retry", 1), ("Quit", 0) })
        {
            Game.StartMission();
            // At this point no terrorist soldier exists yet, so razing the barracks alone
            // completes the mission.
            Spawner(true).TakeDamage(10);
            // 5.2 s covers the level check a second later plus the screen appearing 4 s after it.
            Game.Run("wait 5.2");
            UIManager ui = Camera.main.GetComponent<UIManager>();
            Assert.StartsWith("clicked", Game.Run("click Button_" + button + "Mission"));
            Game.Run("wait 0.6");
            // A destroyed UnityEngine.Object converts to false, so this proves the old scene was
            // unloaded.
            Assert.False(ui);
            Assert.Equal(scene, Game.Scene);
            // Retried, the mission counts its spawners and soldiers afresh.
            if (scene == 1) Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { G.soldierCountAllied, G.soldierCountTerrorists, G.alliedSpawnersInLevel, G.enemySpanwersInLevel });
        }
    }

    [Fact]
    public void G14_PauseFreezesTheMissionAndItsMenuResumesRestartsOrQuits()
    {
        Game.StartMission();
        // Waiting 4 s brings out an ally; Fire followed at once by Pause catches its bullet in
        // flight.
        Game.Run("wait 4", "press Fire", "press Pause");
        SoldierController ally = Soldier(Team.Allies);
        Transform bullet = All<Bullet>().Single().transform;
        Rigidbody body = bullet.GetComponent<Rigidbody>();
        Vector3 a = ally.transform.position, b = bullet.position;
        Game.Run("wait 1");
        Assert.True(G.gamePaused && Shown("pausePanel") && Shown("pausedText") && !ally.enabled && body.isKinematic);
        // Neither the soldier nor the bullet moved during the second of pause.
        Assert.Equal(new[] { a, b }, new[] { ally.transform.position, bullet.position });

        Assert.StartsWith("clicked", Game.Run("click Button_PauseResume"));
        Assert.False(G.gamePaused || Shown("pausePanel"));
        // Resume restores the bullet's velocity of 30 units/s along z.
        Assert.Equal(new Vector3(0, 0, 30), body.velocity);
        // 0.6 units is 30 units/s over 0.02 s.
        Assert.Equal(b.z + 0.6f, bullet.position.z, 3);
        Assert.True(ally.enabled && ally.transform.position.z > a.z);
        Game.Run("wait 5"); // bullets go back to the pool and come out again
        List<Rigidbody> cached = Game.Find<LevelManager>().activePauseRigidbodies;
        // After bullets have cycled through the pool, the cached bodies hold no duplicates and no
        // inactive objects.
        Assert.True(cached.Count == cached.Distinct().Count() && cached.All(r => r.gameObject.activeInHierarchy));

        foreach (var (menu, scene) in new[] { ("Restart", 1), ("Quit", 0) })
        {
            // For example, "Restart" gives the panel "restartConfirmationPanel" and the command
            // "click Button_PauseRestartConfirmationOpen".
            string panel = menu.ToLower() + "ConfirmationPanel", open = "click Button_Pause" + menu + "ConfirmationOpen";
            Game.StartMission();
            Game.Run("press Pause", "wait 0.2", open, "wait 0.2");
            Assert.True(Shown(panel));
            // While a confirmation is open, the Resume button refuses the click.
            Assert.EndsWith("not clickable now", Game.Run("click Button_PauseResume"));
            Game.Run("click Button_Pause" + menu + "ConfirmationClose", "wait 0.3");
            Assert.False(Shown(panel));
            UIManager ui = Camera.main.GetComponent<UIManager>();
            Game.Run(open, "wait 0.2", "click Button_Pause" + menu + "ConfirmationYes", "wait 0.6");
            Assert.False(ui);
            Assert.Equal(scene, Game.Scene);
        }

        // Resumed with a confirmation open inside the pause panel: the next pause shows no confirmation.
        Game.StartMission();
        // Moving the panel under pausePanel lets closing the pause panel hide it too, which sets
        // up the case below.
        Game.UI("restartConfirmationPanel").transform.SetParent(Game.UI("pausePanel").transform);
        Game.Run("press Pause", "wait 0.3", "click Button_PauseRestartConfirmationOpen", "wait 0.3", "press Pause", "wait 0.3", "press Pause", "wait 0.3");
        Assert.True(Shown("pausePanel") && !Shown("restartConfirmationPanel"));
    }

    [Fact]
    public void G15_PlayerAtTheRadarCallsTheTruckOnce()
    {
        Game.StartMission();
        Transform radar = Game.Find<ReinforcementsRadar>().transform;
        // A soldier within 0.5 of this exit point is taken to have come off the truck.
        Vector3 exit = ((Transform)Commands.Field(Game.Find<Spawner_Truck>(), "spawnTransform")).position;
        HashSet<SoldierController> fromTruck = new HashSet<SoldierController>();
        // Walks the player with the axes, noting each soldier standing at the truck's exit.
        void Walk(string h, string v, float seconds)
        {
            Game.Run("axis Horizontal " + h, "axis Vertical " + v);
            // Stepping one frame at a time keeps a soldier that stands at the exit only briefly
            // from being missed.
            for (float t = 0; t < seconds; t += Engine.FrameTime)
            {
                Engine.Step();
                // A set counts each soldier once, however many frames it stands at the exit.
                fromTruck.UnionWith(All<SoldierController>().Where(s => Vector3.Distance(s.transform.position, exit) < 0.5f));
            }
        }
        Walk("-1", "0.5", 2.3f); // in at about 2.1 s
        Assert.True(radar.GetComponentInChildren<Animator>().GetBool("RadarActive") && Game.Heard("Radar Ping"));
        Assert.True(radar.GetComponentInChildren<ParticleSystem>().isPlaying);
        // The count taken before pausing shows whether any soldier comes out during the pause.
        int soldiers = All<SoldierController>().Count;
        Game.Run("press Pause", "wait 2"); // the truck holds its soldiers back while paused
        Assert.Equal(soldiers, All<SoldierController>().Count);
        Game.Run("press Pause");
        Walk("1", "0", 1);
        Walk("-1", "0", 1.5f); // out and in again
        // Three distinct soldiers after leaving and coming back means the second visit added none.
        Assert.Equal(3, fromTruck.Count);
    }

    [Fact]
    public void Rules_OutcomeNeedsOneSideEmptyCompleteWinsTiesFirstOneCounts()
    {
        Game.StartMission();
        SoldierController player = Soldier(Team.Allies, true);
        // The allied barracks is gone, but the standing player keeps the allies' side from being
        // empty.
        Spawner(false).TakeDamage(10); // the player still stands
        Game.Run("wait 3.8");
        Assert.True(G.gameStarted);
        SoldierController terrorist = Soldier(Team.Terrorists);
        // The terrorist barracks is gone, but a standing terrorist keeps the mission going.
        Spawner(true).TakeDamage(10); // a terrorist still stands
        Game.Run("wait 1.1");
        Assert.True(G.gameStarted);
        // Both sides empty at once: complete wins, and a failure after it is ignored.
        Kill(terrorist);
        Kill(player);
        Game.Run("wait 1.1");
        // The failure reported after the completion must leave the complete screen in place.
        G.CallLevelFailed();
        Game.Run("wait 4.2");
        Assert.Equal("missionComplete nextButton retryButton quitButton", EndScreen());
    }
}
