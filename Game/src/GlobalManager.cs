/*
 * Holds shared game state: started and paused flags, soldier and spawner counts for the current
 * level, and saved music and SFX volumes, reached through a lazily found or created static
 * instance. UpdateAllies and UpdateTerrorists change the soldier counts and refresh the UIManager
 * counters on the main camera. After a one-second wait, CheckCurrentLevelStatus turns empty counts
 * into a level win or loss. Scene changes run a squares transition, and once the screen is covered
 * they reset the counts, load the target scene and despawn pooled child objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using MovementEffects;

using Prime31.TransitionKit;

using PathologicalGames;

public class GlobalManager : MonoBehaviour {

    public bool gameStarted = true;
    [HideInInspector]
    public bool gamePaused;
    [HideInInspector]
    public bool isTitleScene;

    private static GlobalManager _instance;
    /// <summary>
    /// Reading this never creates an instance, unlike instance below.
    /// </summary>
    public static bool isActive {
        get{
            return _instance != null;
        }
    }

    [HideInInspector]
    public bool canPause = true;

    /// <summary>
    /// Lazily resolves the singleton: first a GlobalManager already in the scene, otherwise a new
    /// object carrying one, which is marked DontDestroyOnLoad so it survives scene loads. An
    /// instance found in the scene is not marked here.
    /// </summary>
    public static GlobalManager instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType(typeof(GlobalManager)) as GlobalManager;

                if(_instance == null) {
                    GameObject go = new GameObject("GlobalManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<GlobalManager>();
                }
            }

            return _instance;
        }
    }

    public int soldierCountAllied;
    public int soldierCountTerrorists;

    public int enemySpanwersInLevel;
    public int alliedSpawnersInLevel;

    [HideInInspector]
    public float musicLevel = 1;
    [HideInInspector]
    public float sfxLevel = 1;

    void Awake() {
        Application.runInBackground = true;

        // Each volume keeps its default of 1 unless a saved value exists under its key; both are
        // then pushed to SoundManager so audio matches the stored settings at startup.
        if(ES2.Exists("ConquestCombat.sav?tag=MusicVolume")) {
            //Previous data exists. Load it.
            musicLevel = ES2.Load<float>("ConquestCombat.sav?tag=MusicVolume");
        }
        if(ES2.Exists("ConquestCombat.sav?tag=SFXVolume")) {
            //Previous data exists. Load it.
            sfxLevel = ES2.Load<float>("ConquestCombat.sav?tag=SFXVolume");
        }

        SoundManager.SetVolumeMusic(musicLevel);
        SoundManager.SetVolumeSFX(sfxLevel);
    }

    /// <summary>
    /// Writes under the same keys Awake reads, so these levels are restored on the next launch.
    /// </summary>
    public void SaveVolumeLevels() {
        ES2.Save<float>(this.musicLevel, "ConquestCombat.sav?tag=MusicVolume");
        ES2.Save<float>(this.sfxLevel, "ConquestCombat.sav?tag=SFXVolume");
    }

    /// <summary>
    /// Runs before each scene load so counts from the previous level don't carry into the next one.
    /// </summary>
    void ResetLevel() {
        this.soldierCountAllied = 0;
        this.soldierCountTerrorists = 0;
        this.alliedSpawnersInLevel = 0;
        this.enemySpanwersInLevel = 0;
    }

    /// <summary>
    /// Example: with soldierCountAllied at 3, passing false makes it 2 and the allied counter shows
    /// 2. Needs a main camera carrying a UIManager.
    /// </summary>
    public void UpdateAllies(bool addding) {
        if(addding) {
            soldierCountAllied += 1;
        } else {
            soldierCountAllied -= 1;
        }

        Camera.main.GetComponent<UIManager>().SetAlliedCounter(this.soldierCountAllied);
    }

    public void UpdateTerrorists(bool adding) {
        if(adding) {
            soldierCountTerrorists += 1;
        } else {
            soldierCountTerrorists -= 1;
        }

        Camera.main.GetComponent<UIManager>().SetTerroristCounter(this.soldierCountTerrorists);
    }

    /// <summary>
    /// Waits one second, then checks the counts. The win branch is tested first, so if both sides
    /// are empty at once the level completes. For example, enemySpanwersInLevel 0 and
    /// soldierCountTerrorists 0 give a completion even when the allied counts are also 0.
    /// </summary>
    public IEnumerator<float> CheckCurrentLevelStatus() {
        yield return Timing.WaitForSeconds(1);

        //If no spawners left to spawn and no enemies left on level
        if(enemySpanwersInLevel <=0 && soldierCountTerrorists <=0) {
            CallLevelComplete();
        }

        //If no allied (player) spanwers remain and no allied soldiers left on level
        else if(alliedSpawnersInLevel <=0 && soldierCountAllied <=0) {
            CallLevelFailed();
        }

        yield break;
    }

    public void CallLevelComplete() {
        // This guard makes completion and failure one-shot: whichever runs first clears
        // gameStarted, and later calls to either return early.
        if(!this.gameStarted) {
            return;
        }

        this.gameStarted = false;
        // Pausing is blocked while the result screen runs.
        this.canPause = false;

        Timing.RunCoroutine(Camera.main.GetComponent<UIManager>().CallMissionComplete());
    }

    public void CallLevelFailed() {
        if(!this.gameStarted) {
            return;
        }

        this.gameStarted = false;
        this.canPause = false;

        Timing.RunCoroutine(Camera.main.GetComponent<UIManager>().CallMissionFailed());
    }

    /// <summary>
    /// The transition covers the screen, and the handler subscribed next loads the scene when
    /// onScreenObscured fires, then unsubscribes itself so a single call loads a single scene.
    /// </summary>
    public void CallTitleScene() {
        SquaresTransition transition = new SquaresTransition {
            duration = 1f,
            squareSize = new Vector2(3, 5),
            squareColor = Color.black
        };

        TransitionKit.instance.transitionWithDelegate(transition);
        TransitionKit.onScreenObscured += TransitionObscuredTitle;
    }

    void TransitionObscuredTitle() {
        ResetLevel();

        // Build index 0 is the title scene, as LevelManager also treats it.
        SceneManager.LoadScene(0);

        // Children of this object currently spawned from the pool named "PoolManager" are returned
        // to it, so pooled objects parented here don't stay live in the new scene.
        foreach(Transform childTransform in this.transform) {
            if(PoolManager.Pools["PoolManager"].IsSpawned(childTransform)) {
                PoolManager.Pools["PoolManager"].Despawn(childTransform);
            }
        }

        TransitionKit.onScreenObscured -= TransitionObscuredTitle;
    }

    public void CallRetryScene() {
        SquaresTransition transition = new SquaresTransition {
            duration = 1f,
            squareSize = new Vector2(3, 5),
            squareColor = Color.black
        };

        TransitionKit.instance.transitionWithDelegate(transition);
        TransitionKit.onScreenObscured += TransitionObscuredRetry;
    }

    void TransitionObscuredRetry() {
        ResetLevel();

        // Reloads the current build index to replay the level.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

        // This path despawns every child that is active in the hierarchy, with no IsSpawned check.
        foreach(Transform childTransform in this.transform) {
            if(childTransform.gameObject.activeInHierarchy) {
                PoolManager.Pools["PoolManager"].Despawn(childTransform);
            }
        }

        TransitionKit.onScreenObscured -= TransitionObscuredRetry;
    }

    public void CallNextScene() {
        SquaresTransition transition = new SquaresTransition {
            duration = 1f,
            squareSize = new Vector2(3, 5),
            squareColor = Color.black
        };

        TransitionKit.instance.transitionWithDelegate(transition);
        TransitionKit.onScreenObscured += TransitionObscuredNext;
    }

    void TransitionObscuredNext() {
        ResetLevel();

        // Example: from build index 2 this loads index 3.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);

        foreach(Transform childTransform in this.transform) {
            if(childTransform.gameObject.activeInHierarchy) {
                PoolManager.Pools["PoolManager"].Despawn(childTransform);
            }
        }

        TransitionKit.onScreenObscured -= TransitionObscuredNext;
    }
}
