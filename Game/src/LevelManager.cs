/*
 * Awake makes sure a GlobalManager exists, collects the NavPoint-tagged objects and marks the game
 * as not started. In scenes other than the title, Start runs an intro coroutine that shows the
 * mission text with narration and waits for Fire, and only then sets gameStarted and canPause.
 * Update toggles pause on the Pause button. Pausing records the velocity of each registered
 * rigidbody and unpausing writes those velocities back, with PauseController handling the rest. A
 * short delay after each toggle blocks an immediate second toggle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PathologicalGames;

using UnityEngine.SceneManagement;

using WelnoVan;
using MovementEffects;

/// <summary>
/// Manages the level initialization, sets the level's narration and starting camera.
/// Also manages the list of NavPoints, sorted by name.
/// </summary>
public class LevelManager : MonoBehaviour {

    [SerializeField]
    private Transform cameraTransform;

    [SerializeField]
    private string missionTitle;
    [SerializeField]
    [TextArea(6, 8)]
    private string missionDescription;
    [SerializeField]
    private float letterTypeDelay = 0.01f;

    private PauseController pause;

    /// <summary>
    /// Bodies registered through AddRigidbodyToList; only these have velocities saved and restored
    /// across a pause.
    /// </summary>
    [HideInInspector]
    public List<Rigidbody> activePauseRigidbodies = new List<Rigidbody>();
    /// <summary>
    /// Velocity snapshot per body from the last pause; each pause overwrites entries, and unpausing
    /// does not clear them.
    /// </summary>
    private Dictionary<Rigidbody, Vector3> activePauseDictionary = new Dictionary<Rigidbody, Vector3>();

    [SerializeField]
    private GameObject globalManager;

    [HideInInspector]
    public List<GameObject> navPoints = new List<GameObject>();

    [SerializeField]
    private AudioClip narrationClip;
    private AudioSource aSource;

    void Awake() {
        // Done in Awake so the GlobalManager.instance calls below find this prefab copy instead of
        // creating a bare one.
        if(FindObjectOfType(typeof(GlobalManager)) == null) {
            GameObject tempGlobal = Instantiate(globalManager, Vector3.zero, Quaternion.identity);
            tempGlobal.name = "GlobalManager";
        }
            /* For each navpoint, insert them into our temp List<>, 
            * sorted via their Transform name. Then add the List to
            * the main navPoints.
            **/
        navPoints.AddRange(GameObject.FindGameObjectsWithTag("NavPoint").OrderBy(gameObject => gameObject.name).ToList());

        if(SceneManager.GetActiveScene().buildIndex == 0) {
            GlobalManager.instance.isTitleScene = true;
        } else {
            GlobalManager.instance.isTitleScene = false;
        }

        // Cleared so gameplay waits for the intro; for the title scene, Start sets it back to true
        // at once.
        GlobalManager.instance.gameStarted = false;

        aSource = GetComponent<AudioSource>();
        aSource.clip = narrationClip;
        aSource.Stop();
    }

    void Start() {
        pause = GetComponent<PauseController>();
        // Pausing stays off during the intro. In the title scene nothing in this class turns it
        // back on.
        GlobalManager.instance.canPause = false;

        Camera.main.transform.position = cameraTransform.position;
        Camera.main.transform.rotation = cameraTransform.rotation;

        if(SceneManager.GetActiveScene().buildIndex != 0) {
            Timing.RunCoroutine(StartMatchSequence());
        } else {
            GlobalManager.instance.gameStarted = true;
        }
    }

    IEnumerator<float> StartMatchSequence() {
        yield return Timing.WaitForSeconds(2);
        aSource.Play();
        Camera.main.GetComponent<UIManager>().ShowMissionStatus(missionTitle, missionDescription, letterTypeDelay);

        yield return Timing.WaitForSeconds(0.2f);

        // Yielding 0 resumes on the next frame, so Fire is checked once per frame.
        while(!Input.GetButtonDown("Fire")) {
            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.2f);
        aSource.Stop();
        Timing.RunCoroutine(Camera.main.GetComponent<UIManager>().HideMissionStatus());
        yield return Timing.WaitForSeconds(1);
        Camera.main.GetComponent<UIManager>().MissionStart();
        // After Fire, play starts about 1.2 s later (0.2 s plus 1 s).
        GlobalManager.instance.gameStarted = true;
        GlobalManager.instance.canPause = true;

        yield break;
    }

    void Update() {
        // canPause gates the toggle, which blocks it during the intro, after a level ends and for
        // 0.25 s after each toggle.
        if(Input.GetButtonDown("Pause") && GlobalManager.instance.canPause) {
            if(GlobalManager.instance.gamePaused) {
                UnpauseGame();
            } else {
                PauseGame();
            }
        }
    }

    public void AddRigidbodyToList(Rigidbody addBody) {
        activePauseRigidbodies.Add(addBody);
    }

    public void RemoveRigidbodyFromList(Rigidbody removeBody) {
        activePauseRigidbodies.Remove(removeBody);
    }

    public void PauseGame() {
        // Cleared first and turned back on by PauseDelay, so a second Pause press within 0.25 s is
        // ignored.
        GlobalManager.instance.canPause = false;
        GlobalManager.instance.gamePaused = true;

        for(int i = 0; i < activePauseRigidbodies.Count; i++) {
            //If the dictionary already contains this, remove it in order to update it.
            if(activePauseDictionary.ContainsKey(activePauseRigidbodies[i])) {
                activePauseDictionary.Remove(activePauseRigidbodies[i]);
            }

            // Example: a body moving at (0, -3, 0) when paused gets (0, -3, 0) back on unpause.
            activePauseDictionary.Add(activePauseRigidbodies[i], activePauseRigidbodies[i].velocity);
        }

        pause.ActivatePauseProtocol();

        Camera.main.GetComponent<UIManager>().TogglePause(true);

        Timing.RunCoroutine(PauseDelay()); //Pause Delay
    }

    public void UnpauseGame() {
        GlobalManager.instance.canPause = false;
        GlobalManager.instance.gamePaused = false;
        Camera.main.GetComponent<UIManager>().TogglePause(false);

        pause.DeactivatePauseProtocol();

        // Bodies registered after the last pause have no snapshot and are skipped.
        for(int i = 0; i < activePauseRigidbodies.Count; i++) {
            if(activePauseDictionary.ContainsKey(activePauseRigidbodies[i])) {
                activePauseRigidbodies[i].velocity = activePauseDictionary[activePauseRigidbodies[i]];
            }
        }

        Timing.RunCoroutine(PauseDelay()); //Pause Delay
    }

    IEnumerator<float> PauseDelay() {
        yield return Timing.WaitForSeconds(0.25f);
        GlobalManager.instance.canPause = true;
    }

}
