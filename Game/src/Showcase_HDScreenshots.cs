using UnityEngine;

public class Showcase_HDScreenshots : MonoBehaviour {

    [SerializeField]
    private KeyCode screenshotKey = KeyCode.F8;

    [Range(1, 6)]
    public int enlarge = 1;

    /// <summary>
    /// Disable this script by default so that it's disabled when the game is shipped (not in builder settings)
    /// </summary>
    void Awake() {
        // Starts disabled, so screenshots only work after enabling the component by hand.
        this.enabled = false;
    }


    ///<summary>
    /// Return a file name for a screenshot with information embedded in it.
    ///</summary>
    public static string ScreenShotName() {
        // The timestamp is second-resolution, so two shots in the same second overwrite each
        // other.
        return string.Format("/screenshots/Screen_{0}.png", System.DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss"));
    }


    void Update() {
        if(Input.GetKeyDown(screenshotKey)) {
            // Saves into a screenshots folder beside the Assets folder, created on first use.
            string path = Application.dataPath + "/.." + ScreenShotName();

            if(!System.IO.Directory.Exists(Application.dataPath + "/../screenshots/")) {
                System.IO.Directory.CreateDirectory(Application.dataPath + "/../screenshots/");
            }

            // enlarge multiplies the resolution; for example, 2 on a 1920x1080 screen gives
            // 3840x2160.
            Application.CaptureScreenshot(path, enlarge);
            Debug.Log(string.Format("Took screenshot to: {0}", path));
        }
    }

}
