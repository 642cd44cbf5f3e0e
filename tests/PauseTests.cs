/*
 * Exercises PauseController and the PausingListing it works with, through throwaway GameObjects
 * built after Engine.Reset. Entries in pauseGameObjects and pauseTypes choose what
 * ActivatePauseProtocol freezes, dontPause entries carve exceptions out of that, and
 * DeactivatePauseProtocol must put every component back as it was. Kinds builds one running
 * component of each kind the protocol handles, and AssertPaused reads each one's paused or
 * restored state. The last tests drive PausingListing directly with hand-built interpreters,
 * checking that it pauses only running, valid targets.
 */
using UnityEngine;
using WelnoVan;
using WelnoVan.PauseTypes;
using Xunit;
using Scope = WelnoVan.PauseTypes.GameObjectAttributes.PausingAffects;
using TypeScope = WelnoVan.PauseTypes.TypeAttributes.PausingAffects;

public class PauseTests
{
    /// <summary>
    /// Probe and Spawned are empty behaviours, used only as distinct types for entries and as the
    /// MonoBehaviour that AssertPaused reads.
    /// </summary>
    public class Probe : MonoBehaviour { }
    public class Spawned : MonoBehaviour { }
    public class Receiver : MonoBehaviour
    {
        /// <summary>
        /// Each message appends a letter, so the string records both how many calls arrived and
        /// their order, e.g. "PR".
        /// </summary>
        public string calls = "";
        public PauseMessageParameter got;
        void OnPaused(PauseMessageParameter p) { calls += "P"; got = p; }
        void OnResumed(PauseMessageParameter p) { calls += "R"; got = p; }
    }

    /// <summary>
    /// Each call makes a fresh controller on its own GameObject, so no test shares lists with
    /// another.
    /// </summary>
    static PauseController Controller() { return new GameObject("level").AddComponent<PauseController>(); }

    static GameObjectAttributes Entry(GameObject go, Scope affects)
    { return new GameObjectAttributes { gameObject = go, affects = affects }; }

    // A child of parent with one running component of each kind.
    static GameObject Kinds(GameObject parent, System.Type behaviour)
    {
        var go = new GameObject("kinds");
        go.transform.SetParent(parent.transform);
        go.AddComponent(behaviour);
        var rb = go.AddComponent<Rigidbody>();
        rb.velocity = Vector3.up;
        // The constraint starts as FreezePositionX so that a restore can be told apart from the
        // FreezeAll set while paused.
        rb.constraints = RigidbodyConstraints.FreezePositionX;
        go.AddComponent<ParticleSystem>().Play();
        // The trail time starts at 2, so any other value shows the interpreter has overridden it.
        go.AddComponent<TrailRenderer>().time = 2f;
        go.AddComponent<ParticleEmitter>();
        return go;
    }

    static void AssertPaused(GameObject go, bool p)
    {
        var rb = go.GetComponent<Rigidbody>();
        var ps = go.GetComponent<ParticleSystem>();
        // All six flags must equal p: the behaviour is disabled, the body is kinematic, the
        // particles are paused and not playing, the trail time has changed, and the emitter is
        // disabled.
        Assert.Equal(new[] { p, p, p, p, p, p }, new[] { !go.GetComponent<MonoBehaviour>().enabled, rb.isKinematic, ps.isPaused,
            !ps.isPlaying, go.GetComponent<TrailRenderer>().time != 2f, !go.GetComponent<ParticleEmitter>().enabled });
        Assert.Equal(p ? RigidbodyConstraints.FreezeAll : RigidbodyConstraints.FreezePositionX, rb.constraints);
        // Velocity is checked only after resume, because a kinematic body's velocity while paused
        // says nothing about the restore.
        if (!p) Assert.Equal(Vector3.up, rb.velocity);
    }

    [Fact]
    public void P1_PauseProtocolPausesAndResumesWhatEntriesReach()
    {
        Engine.Reset();
        var c = Controller();
        var root = new GameObject("root");
        c.pauseGameObjects.Add(Entry(root, Scope.GameObjectAndChildren));
        var outside = new GameObject("outside").AddComponent<Probe>();
        // The child, then every live Spawned, reached with its GameObject.
        var all = new[] { Kinds(root, typeof(Probe)), Kinds(new GameObject("a"), typeof(Spawned)), Kinds(new GameObject("b"), typeof(Spawned)) };
        // The type entry names only all[1]'s Spawned, yet all[2] must pause as well, so a type
        // entry reaches every live instance of that type.
        c.pauseTypes.Add(new TypeAttributes { script = all[1].GetComponent<Spawned>(), affects = TypeScope.TheGameObject });

        c.ActivatePauseProtocol();
        foreach (var go in all) AssertPaused(go, true);
        // The controller sits outside every entry and must stay enabled, or it could not run the
        // resume.
        Assert.True(outside.enabled && c.enabled);

        c.DeactivatePauseProtocol();
        foreach (var go in all) AssertPaused(go, false);
    }

    [Fact]
    public void P2_DontPauseEntryInsidePausedScopeKeepsRunning()
    {
        Engine.Reset();
        var c = Controller();
        var paused = new GameObject("p").AddComponent<Probe>();
        var kept = new GameObject("k").AddComponent<Probe>();
        var keptType = new GameObject("t").AddComponent<Spawned>();
        kept.transform.SetParent(paused.transform);
        keptType.transform.SetParent(kept.transform);
        // RootAndChildren on the deepest object climbs to the root "p", so the whole chain falls
        // inside the paused scope.
        c.pauseGameObjects.Add(Entry(keptType.gameObject, Scope.RootAndChildren));
        // This exemption covers only "k" itself, so its child "t" would still pause without the
        // type exemption below.
        c.dontPauseGameObjects.Add(Entry(kept.gameObject, Scope.TheGameObject));
        // JustThisBehaviour exempts this one component, which keeps keptType running even inside
        // the paused scope.
        c.dontPauseTypes.Add(new TypeAttributes { script = keptType, affects = TypeScope.JustThisBehaviour });

        c.ActivatePauseProtocol();
        Assert.False(paused.enabled);
        Assert.True(kept.enabled && keptType.enabled);
        c.DeactivatePauseProtocol();
        Assert.True(paused.enabled && kept.enabled && keptType.enabled);
    }

    [Fact]
    public void P3_PauseAndUnpauseMessagesReachReceivers()
    {
        Engine.Reset();
        var c = Controller();
        var receiver = new GameObject("r").AddComponent<Receiver>();
        var data = new GameObject("data");
        c.pauseGameObjects.Add(Entry(receiver.gameObject, Scope.TheGameObject));
        c.pauseMessages.Add(new MessageAttributes { messageCall = "OnPaused", objectData = data });
        c.unpauseMessages.Add(new MessageAttributes { messageCall = "OnResumed", objectData = data });

        c.ActivatePauseProtocol();
        Assert.Equal("P", receiver.calls);
        Assert.True(receiver.got.PauseController == c && receiver.got.ObjectData == data);
        // Clearing got makes the second check prove that the resume message filled it in anew.
        receiver.got = default;
        c.DeactivatePauseProtocol();
        Assert.Equal("PR", receiver.calls);
        Assert.True(receiver.got.PauseController == c && receiver.got.ObjectData == data);
    }

    [Fact]
    public void P4_CallerBuiltListingPausesOnlyWhatRunsAndIsValid()
    {
        Engine.Reset();
        var go = new GameObject("fx");
        var system = go.AddComponent<ParticleSystem>();
        var trail = go.AddComponent<TrailRenderer>();
        var emitter = go.AddComponent<ParticleEmitter>();
        var off = new GameObject("off").AddComponent<ParticleEmitter>();
        system.Play();
        trail.time = 3f;
        off.enabled = false;
        var listing = new PausingListing(Controller());
        // SetSelectedList returns the list chosen by the inclusion, so interpreters are added to
        // it in place.
        listing.SetSelectedList(PauseInclusion.Pause).AddRange(new IPauseProtocolInterpreter[] {
            new ParticleSystemPauseInterpreter(system), new TrailRendererPauseInterpreter(trail),
            new ParticleEmitterPauseInterpreter(emitter), new ParticleEmitterPauseInterpreter(off) });
        Assert.True(listing.IsValid());

        listing.Pause();
        // Four interpreters are listed but only three are paused, because the disabled emitter
        // "off" is skipped.
        Assert.Equal(3, listing.currentlyPauseList.Count);
        Assert.True(system.isPaused && !emitter.enabled && !off.enabled && trail.time == float.PositiveInfinity);
        listing.Unpause();
        Assert.True(system.isPlaying && emitter.enabled && !off.enabled && trail.time == 3f);

        // An interpreter with a null target is enough to make the whole listing invalid.
        listing.pauseInterpreterList.Add(new TrailRendererPauseInterpreter(null));
        Assert.False(listing.IsValid());
    }

    [Fact]
    public void Rules_DisabledStoppedAndDestroyedAreLeftAlone()
    {
        Engine.Reset();
        var c = Controller();
        var go = new GameObject("g");
        var off = go.AddComponent<Probe>();
        off.enabled = false;
        var stopped = go.AddComponent<ParticleSystem>();
        stopped.Stop();
        c.pauseGameObjects.Add(Entry(go, Scope.TheGameObject));
        c.ActivatePauseProtocol();
        c.DeactivatePauseProtocol();
        // Resume does not switch on a behaviour that was already disabled or restart particles
        // that were already stopped.
        Assert.False(off.enabled || stopped.isPlaying);

        var doomed = go.AddComponent<TrailRenderer>();
        var gone = go.AddComponent<ParticleSystem>();
        gone.Play();
        var listing = new PausingListing(c);
        listing.SetSelectedList(PauseInclusion.Pause).AddRange(new IPauseProtocolInterpreter[] {
            new TrailRendererPauseInterpreter(doomed), new ParticleSystemPauseInterpreter(gone) });
        // Destroy takes effect at the end of the frame, so the Engine.Step is needed before the
        // listing sees the components as gone.
        Object.Destroy(doomed);
        Object.Destroy(gone);
        Engine.Step();
        Assert.False(listing.IsValid());
        listing.Pause();
        // Destroyed targets are not added to currentlyPauseList, even though IsValid already
        // reports false.
        Assert.Empty(listing.currentlyPauseList);
    }
}
