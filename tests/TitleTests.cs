/*
 * Tests drive a scripted game by loading a scene by index and feeding Game.Run command strings
 * ("wait", "click", "press", "enable", mouse moves and buttons). They then check UI objects, the
 * current scene, time, audio heard and files written. Waits add up within a test, so each
 * assertion belongs to a point on the scene's timeline, such as the title sequence or the final
 * messages. Every test starts with Game.Load.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests
{
    [Fact]
    public void G1_TitleSequenceEndsWithClickableMenu()
    {
        Game.Load(0);
        var group = Game.UI("menuCanvas").GetComponent<CanvasGroup>();
        // Title timeline: at 1.1 s the logo background is shown without the Conquest logo, at 1.7
        // s the gunshot effects play, and the menu is still hidden at 5.1 s but ready by 5.6 s.
        Game.Run("wait 1.1");
        Assert.True(Game.UI("logoBG").activeSelf);
        Assert.False(Game.UI("logoConquest").activeSelf);
        Game.Run("wait 0.6");
        Assert.True(((ParticleSystem[])Game.Ui("bulletHitsRound1"))[0].isPlaying && ((ParticleSystem)Game.Ui("smokeParticles")).isPlaying && Game.Heard("Gunshot"));
        Game.Run("wait 3.4");
        Assert.False(Game.UI("menuPanel").activeSelf);
        // Run returns text, and a result without "clicked" means the click was ignored, here
        // because the menu is not yet up.
        Assert.DoesNotContain("clicked", Game.Run("click Button_StartGame"));
        Game.Run("wait 0.5");
        Assert.True(Game.UI("logoConquest").activeSelf && Game.UI("logoCombat").activeSelf && Game.UI("menuPanel").activeSelf);
        Assert.True(group.interactable && Game.UI("menuPanel").transform.localScale == Vector3.one);
    }

    [Fact]
    public void G2_StartGameShrinksMenuAndLoadsMissionBehindTransition()
    {
        Game.Load(0);
        // Waiting 6 s clears the title sequence, which G1 shows is ready by 5.6 s. Checking 0.2 s
        // after the click catches the menu mid-shrink, with its scale strictly between full and
        // gone.
        Game.Run("wait 6", "click Button_StartGame", "wait 0.2");
        Assert.InRange(Game.UI("menuPanel").transform.localScale.x, 0.01f, 0.99f);
        Game.Run("wait 0.5");
        // At 0.7 s after the click the transition exists but scene 0 is still loaded, and by 1.0 s
        // scene 1 has replaced it.
        Assert.True(Game.Scene == 0 && Game.Find<Prime31.TransitionKit.TransitionKit>());
        Game.Run("wait 0.3");
        Assert.Equal(1, Game.Scene);
    }

    [Fact]
    public void G3_PanelsOpenAndCloseFromMenu()
    {
        Game.Load(0);
        Game.Run("wait 6");
        foreach (string p in new[] { "Options", "Controls", "Credits" })
        {
            // Names are built from the loop word, so "Options" gives "optionsPanel",
            // "Button_OptionsOpen" and "Button_OptionsClose".
            GameObject panel = Game.UI(p.ToLower() + "Panel");
            Assert.StartsWith("clicked", Game.Run("click Button_" + p + "Open", "wait 0.5"));
            Assert.True(panel.activeSelf);
            // While any panel is open, Start Game clicks are ignored; once all are closed, the
            // click registers again.
            Assert.DoesNotContain("clicked", Game.Run("click Button_StartGame"));
            Assert.StartsWith("clicked", Game.Run("click Button_" + p + "Close", "wait 0.5"));
            Assert.True(!panel.activeSelf && Game.UI("menuPanel").activeSelf);
        }
        Assert.StartsWith("clicked", Game.Run("click Button_StartGame"));
    }

    [Fact]
    public void G4_QuitGameEndsProgram()
    {
        Game.Load(0);
        Game.Run("wait 6");
        Assert.False(Engine.QuitRequested);
        Game.Run("click Button_QuitGame");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void G5_SavedVolumesAreAppliedAndCurrentOnesSaved()
    {
        try
        {
            Game.Load(0);
            // With no saved file both volumes start at 1, which relies on the finally block below
            // removing the save folder after each run.
            Assert.Equal(new[] { 1f, 1f }, new[] { SoundManager.GetVolumeMusic(), SoundManager.GetVolumeSFX() });
            Game.Run("wait 6", "click Button_OptionsOpen", "wait 0.5");
            GlobalManager.instance.musicLevel = 0.2f;
            GlobalManager.instance.sfxLevel = 0.9f;
            Assert.StartsWith("clicked", Game.Run("click SaveVolumeLevels"));
            // Reloading scene 0 must read back the 0.2 and 0.9 that the save button stored.
            Game.Load(0);
            Assert.Equal(new[] { 0.2f, 0.9f }, new[] { SoundManager.GetVolumeMusic(), SoundManager.GetVolumeSFX() });
        }
        finally { if (Directory.Exists(Game.SaveFolder)) Directory.Delete(Game.SaveFolder, true); }
    }

    [Fact]
    public void G16_FinalMessagesTypeThenFireReturnsToTitle()
    {
        Game.Load(2);
        var complete = Game.Find<GameComplete>();
        var m1 = (TextMeshProUGUI)Commands.Field(complete, "finalTextMessage1");
        var m2 = (TextMeshProUGUI)Commands.Field(complete, "finalTextMessage2");
        Game.Run("wait 2.2");
        // At 2.2 s the first message is only partly typed (1 to 20 characters) and the second has
        // not started.
        Assert.InRange(m1.text.Length, 1, 20);
        Assert.True(m2.text == "" && Game.Heard("Final Narration 1"));
        Game.Run("press Fire", "wait 3");
        Assert.True(m1.text == "The terrorists are defeated." && m2.text.Length > 0 && Game.Heard("Final Narration 2"));
        Assert.False(((GameObject)Commands.Field(complete, "fireToContinue")).activeSelf);
        Game.Run("wait 2");
        Assert.True(m2.text == "Thank you for playing." && ((GameObject)Commands.Field(complete, "fireToContinue")).activeSelf);
        // The scene does not change until Fire is pressed after the continue prompt shows, then
        // returns to the title within 1 s.
        Assert.Equal(2, Game.Scene);
        Game.Run("press Fire", "wait 1");
        Assert.Equal(0, Game.Scene);
    }

    [Fact]
    public void G17_F8WritesEnlargedScreenshotOnceEnabled()
    {
        Game.Load(0);
        string shots = Path.Combine(Game.SaveFolder, "screenshots");
        Game.Run("press F8");
        // F8 writes nothing until the screenshot component is enabled.
        Assert.False(Directory.Exists(shots));
        Game.Run("enable Showcase_HDScreenshots");
        Game.Find<Showcase_HDScreenshots>().enlarge = 2;
        Game.Run("press F8");
        byte[] png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(shots, "Screen_*.png")));
        // Reads a big-endian 32-bit integer. In a PNG, offsets 16 and 20 hold the IHDR width and
        // height, so enlarge = 2 must double both screen dimensions.
        int At(int i) { return png[i] << 24 | png[i + 1] << 16 | png[i + 2] << 8 | png[i + 3]; }
        Assert.Equal(new[] { 2 * Screen.width, 2 * Screen.height }, new[] { At(16), At(20) });
    }

    [Fact]
    public void G18_PauseCameraHidesHudFreezesAndFreesCamera()
    {
        Game.Load(0);
        Game.Run("enable Showcase_PauseCamera");
        var canvas = Game.UI("menuCanvas").GetComponent<Canvas>();
        // F9 hides the HUD and a second F9 restores it. F10 then freezes time, so Time.time stays
        // equal after a 1 s wait.
        Game.Run("press F9");
        Assert.False(canvas.enabled);
        Game.Run("press F9", "press F10");
        float t = Time.time;
        Game.Run("wait 1");
        Assert.True(canvas.enabled && Time.timeScale == 0 && Time.time == t);
        Transform cam = Camera.main.transform;
        for (int b = 0; b < 3; b++)
        {
            Vector3 p = cam.position, f = cam.forward;
            // Each mouse button drags from (0, 0) to (960, 540). The zoom check requires the
            // displacement to be parallel to the old forward, so their cross product is near zero.
            Game.Run("mouse 0 0", "down mouse" + b, "mouse 960 540", "up mouse" + b);
            Vector3 d = cam.position - p;
            // pan moves across the view, rotate turns in place, zoom moves along the view
            Assert.Equal(new[] { b != 1, b == 1, b == 2 },
                new[] { d.magnitude > 0.1f, cam.forward != f, d.magnitude > 0.1f && Vector3.Cross(d, f).magnitude < 1e-3f });
        }
        // F11 advances Time.time by 0.018 while timeScale stays 0.
        Game.Run("press F11", "wait 0.1");
        Assert.Equal(t + 0.018f, Time.time, 4);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void G19_DisableRendererHidesSpawnMarkerMesh()
    {
        Game.Load(1);
        var marker = Game.Find<DisableRenderer>();
        Assert.Equal("Spawn Marker", marker.name);
        Assert.True(!marker.GetComponent<MeshRenderer>().enabled && marker.gameObject.activeSelf);
    }

    [Fact]
    public void G20_CameraShakeLastsItsLengthAndWeakerDoesNotCutIn()
    {
        Game.Load(1);
        var shaker = Game.Find<CameraController>();
        shaker.target = null; // as after the player's death: only the shake moves the camera
        Transform cam = shaker.transform;
        // Moves reports whether the camera position changed over a 0.04 s wait.
        bool Moves() { Vector3 p = cam.position; Game.Run("wait 0.04"); return p != cam.position; }
        Game.Run("wait 0.1");
        Assert.False(Moves());
        shaker.CameraShake(1f, 0.5f);
        Assert.True(Moves());
        Game.Run("wait 0.5");
        Assert.False(Moves());
        // The 1 s shake is still running at 0.64 s even though the weaker 0.1 s shake began at 0.1
        // s, and it has stopped by about 1.04 s.
        shaker.CameraShake(2f, 1f);
        Game.Run("wait 0.1");
        shaker.CameraShake(0.5f, 0.1f);
        Game.Run("wait 0.5");
        Assert.True(Moves());
        Game.Run("wait 0.4");
        Assert.False(Moves());
    }
}
