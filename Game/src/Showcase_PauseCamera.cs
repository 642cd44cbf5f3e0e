using UnityEngine;
using System.Collections;


/// <summary>
/// Pause camera for taking showcase screenshots.
/// 
/// The HUD key toggles the child canvases.
/// The screenshot mode key pauses the game (time scale 0) and enables the free camera.
/// The next frame key advances the game by one frame.
/// While in screenshot mode:
///     Left mouse drag pans the camera on its XY plane.
///     Right mouse drag rotates the camera.
///     Middle mouse drag moves the camera along its view axis.
/// </summary>


public class Showcase_PauseCamera : MonoBehaviour {
    Vector3 mouseOrigin;    // Position of cursor when mouse dragging starts
    bool isPanning;     // Is the camera being panned?
    bool isRotating;    // Is the camera being rotated?
    bool isZooming; // Is the camera zooming?
    bool usingPauseFreeCamera = false;    // Are we viewing in pause-screenShot mode?
    private float originalTimeScale;    // The original time scale before we pause the camera.

    // Position and rotation of what the camera was when the pause free camera has been invoked.
    private Vector3 originalCameraPos;
    private Quaternion originalCameraRotation;

    // Canvus of UI items we need to turn off when we do the pause cam.
    Canvas[] childCanvas;

    /// <summary>
    /// Disable this script by default so that it's disabled when the game is shipped (not in builder settings)
    /// </summary>
    void Awake() {
        // Starts disabled, so the free camera only works after enabling the component by hand.
        this.enabled = false;
    }

    /// <summary>
    /// Some variables you'd like to adjust.
    /// Speeds for panning/zooming/rotating.
    /// </summary>
    [SerializeField]
    private float panSpeed = 1.0f;
    [SerializeField]
    private float turnSpeed = 2.0f;
    [SerializeField]
    private float zoomSpeed = 1.0f;

    // Track if the UI is active so we can toggle it with ToggleHUDKey
    bool hudActive = true;

    // This stuff can be your favorite keys.
    [SerializeField]
    private KeyCode toggleHUDKey = KeyCode.F9;
    [SerializeField]
    private KeyCode toggleScreenshotModeKey = KeyCode.F10;
    [SerializeField]
    private KeyCode nextFrameKey = KeyCode.F11;


    /// <summary>
    /// This sets up the free camera/pause mode to do screenshots.
    /// It sets the Time.timescale to a fixed value.
    /// </summary>
    void switchCameraMode() {
        if(usingPauseFreeCamera) {
            // Back to normal.
            usingPauseFreeCamera = false;
            // Leaving restores a time scale of 1, not the previous value, so any earlier slow
            // motion is lost.
            Time.timeScale = 1.0f;
        } else {
            // Freeze the game while the free camera is in use.
            Time.timeScale = 0.0f;

            usingPauseFreeCamera = true;
        }
    }

    /// <summary>
    /// Helper function to advance one frame.
    /// This works by restoring a time scale close to normal for one frame,
    /// then re-applying timeScale = 0.
    /// </summary>
    IEnumerator AdvanceOneFrame() {
        // Run at almost normal speed.
        Time.timeScale = 0.9f;
        // Wait one frame.
        yield return null;
        // Pause the game again the next update.
        Time.timeScale = 0.0f;
    }

    void Update() {
        /* These are "Showcase" related functions. Do not use them if you are writing actual game code...
         * This is showcase screenshot stuff.
         */
        if(Input.GetKeyDown(toggleHUDKey)) {
            if(hudActive) {
                // Canvases are collected when hidden and reused when shown, so canvases added in
                // between stay visible.
                childCanvas = GetComponentsInChildren<Canvas>();
                for(int i = 0; i < childCanvas.Length; i++) { childCanvas[i].enabled = false; }
                hudActive = false;
            } else {
                for(int i = 0; i < childCanvas.Length; i++) { childCanvas[i].enabled = true; }
                hudActive = true;
            }
        }

        // Advance one frame.
        if(Input.GetKeyDown(nextFrameKey)) {
            StartCoroutine(AdvanceOneFrame());
        }

        // Toggle switch to screenshot mode.
        if(Input.GetKeyDown(toggleScreenshotModeKey)) {
            switchCameraMode();
        }

        // Only do these next few cases if we're in pause mode (1 frame at a time.)
        if(usingPauseFreeCamera) {
            // If the left mouse has been pushed down it stays/monitored until button up.
            if(Input.GetMouseButtonDown(0)) {
                mouseOrigin = Input.mousePosition;
                isPanning = true;
            }
            // If the right mouse has been pushed down it stays/monitored until button up.
            if(Input.GetMouseButtonDown(1)) {
                mouseOrigin = Input.mousePosition;
                isRotating = true;
            }
            // Middle mouse zooms in/out
            if(Input.GetMouseButtonDown(2)) {
                mouseOrigin = Input.mousePosition;
                isZooming = true;
            }

            // Stop each action once its mouse button is released.
            if(!Input.GetMouseButton(0)) { // left
                isPanning = false;
            }
            if(!Input.GetMouseButton(1)) { // right
                isRotating = false;
            }
            if(!Input.GetMouseButton(2)) { // middle
                isZooming = false;
            }

            // Rotate camera along X and Y axis
            if(isRotating) {
                // The offset from the drag start is in viewport units, so speed keeps growing the
                // farther the mouse moves from where the drag began.
                Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
                transform.RotateAround(transform.localPosition, transform.right, -pos.y * turnSpeed);
                transform.RotateAround(transform.localPosition, Vector3.up, pos.x * turnSpeed);
            }

            // Move the camera on it's XY plane
            if(isPanning) {
                Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
                Vector3 move = new Vector3(pos.x * panSpeed, pos.y * panSpeed, 0);
                transform.Translate(move, Space.Self);
            }

            // Move the camera linearly along Z axis
            if(isZooming) {
                Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
                // Dragging up moves forward along the view direction, dragging down moves back.
                Vector3 move = pos.y * zoomSpeed * transform.forward;
                transform.Translate(move, Space.World);
            }

        }
    }
}
