/*
 * Drives the game's UI from one component. In the title scene (build index 0) it plays a timed
 * logo intro and runs the main menu's panels. In any other scene it shows the HUD unit counters,
 * the mission briefing text, the start banner, the pause menu with its confirmation dialogs, and
 * the end-of-mission results. Awake picks the canvas for the scene and hides every transient
 * element, so later coroutines can scale or rotate them in from a known hidden state. Animations
 * pair a LeanTween tween with a Timing wait of the same length, and the matching CanvasGroup is
 * made non-interactable until the transition ends, so clicks cannot start overlapping transitions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MovementEffects;
using TMPro;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Expects a BlurOptimized component on the same GameObject; several methods fetch it with
/// GetComponent and switch it on behind menus, the briefing and the results, and off again for
/// play.
/// </summary>
public class UIManager : MonoBehaviour
{
    [SerializeField] private GameObject mainCanvas;
    /// <summary>
    /// Taken from mainCanvas in Awake. Its alpha fades out under the mission status screen, and its
    /// interactable flag gates HUD, pause and end-screen clicks during transitions.
    /// </summary>
    private CanvasGroup mainCanvasGroup;
    [SerializeField] private TextMeshProUGUI alliedCounter;
    [SerializeField] private TextMeshProUGUI terroristCounter;
    [SerializeField] private GameObject missionFailed;
    [SerializeField] private GameObject missionComplete;
    [SerializeField] private GameObject pausedText;
    [SerializeField] private GameObject pauseBG;
    [Header("Start Match Text")]
    [SerializeField] private GameObject missionStatusCanvas;
    /// <summary>
    /// Alpha is faded from 0 to 1 by ShowMissionStatus and back to 0 by HideMissionStatus.
    /// </summary>
    private CanvasGroup missionStatusCG;
    [SerializeField] private TextMeshProUGUI missionTitleText;
    [SerializeField] private TextMeshProUGUI missionStatusText;
    [SerializeField] private TextMeshProUGUI startText;
    /// <summary>
    /// Two copies of the start text that slide apart to x -500 and +500 while fading, in
    /// CallMissionStart.
    /// </summary>
    [SerializeField] private TextMeshProUGUI startTextGhost1;
    [SerializeField] private TextMeshProUGUI startTextGhost2;
    [SerializeField] private AudioClip startSound;
    [Header("Buttons")]
    [SerializeField] private GameObject nextButton;
    [SerializeField] private GameObject retryButton;
    [SerializeField] private GameObject quitButton;
    [Header("Menu Canvas")]
    [SerializeField] private GameObject menuCanvas;
    /// <summary>
    /// Blocks title-menu input until the intro ends and during each panel flip or scale.
    /// </summary>
    private CanvasGroup menuCanvasGroup;
    [SerializeField] private ParticleSystem smokeParticles;
    [SerializeField] private AudioClip logoImpactSound;
    /// <summary>
    /// Played one after another with a random 0.05 to 0.075 s gap by LogoBulletHitsRoundOne; the
    /// second array is played the same way by LogoBulletHitsRoundTwo.
    /// </summary>
    [SerializeField] private ParticleSystem[] bulletHitsRound1;
    [SerializeField] private ParticleSystem[] bulletHitsRound2;
    /// <summary>
    /// One random clip from this array plays with each bullet hit; an empty array gives silent
    /// hits.
    /// </summary>
    [SerializeField] private AudioClip[] firingSounds;
    [SerializeField] private GameObject studioGartevoLogo;
    [Header("Panels")]
    [SerializeField] private GameObject menuPanel;
    [SerializeField] private GameObject optionsPanel;
    [SerializeField] private GameObject controlsPanel;
    [SerializeField] private GameObject creditsPanel;
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject restartConfirmationPanel;
    [SerializeField] private GameObject quitConfirmationPanel;
    [Header("Logo Elements")]
    [SerializeField] private GameObject logoBG;
    [SerializeField] private GameObject logoConquest;
    [SerializeField] private GameObject logoCombat;

    #region Canvas Groups
    /// <summary>
    /// Each referenced canvas must carry a CanvasGroup, since the cached fields are used later
    /// without null checks.
    /// </summary>
    private void Awake()
    {
        //Assigns the canvas groups
        mainCanvasGroup = mainCanvas.GetComponent<CanvasGroup>();
        menuCanvasGroup = menuCanvas.GetComponent<CanvasGroup>();
        missionStatusCG = missionStatusCanvas.GetComponent<CanvasGroup>();

        //Turns 'off' Mission Status at start
        missionStatusCanvas.SetActive(false);

        //Turns 'on' the Main Canvas if we're loading a level, or turns it off for the title scene
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            // Build index 0 is treated as the title scene. Blur stays on behind the menu, and the
            // menu canvas stays non-interactable until CallTitleSequence re-enables it at its end.
            GetComponent<BlurOptimized>().enabled = true;
            menuCanvasGroup.interactable = false;
            mainCanvas.SetActive(false);
            menuCanvas.SetActive(true);
            //Menu panels are deactivated here, the menu panel is activated in the title sequence
            menuPanel.SetActive(false);
            optionsPanel.SetActive(false);
            controlsPanel.SetActive(false);
            creditsPanel.SetActive(false);
            //Title sequence visibility
            logoBG.SetActive(false);
            logoConquest.SetActive(false);
            logoCombat.SetActive(false);
            //Runs title sequence
            Timing.RunCoroutine(CallTitleSequence());
        }
        else
        {
            // Any other scene is treated as a level. The HUD shows unblurred, but its CanvasGroup
            // starts non-interactable, and in this class only the pause, confirmation and
            // end-screen coroutines turn it back on.
            GetComponent<BlurOptimized>().enabled = false;
            mainCanvasGroup.interactable = false;
            mainCanvas.SetActive(true);
            menuCanvas.SetActive(false);
            //Menus are disabled here
            pausePanel.SetActive(false);
            restartConfirmationPanel.SetActive(false);
            quitConfirmationPanel.SetActive(false);
        }

        //Turns 'off' Mission Status End-Stage elements at start
        nextButton.SetActive(false);
        retryButton.SetActive(false);
        quitButton.SetActive(false);
        missionFailed.SetActive(false);
        missionComplete.SetActive(false);
        pausedText.SetActive(false);
        pauseBG.SetActive(false);
        //Turns 'off' Mission Start elements at start
        startText.gameObject.SetActive(false);
        startTextGhost1.gameObject.SetActive(false);
        startTextGhost2.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Shows zero counts until SetAlliedCounter and SetTerroristCounter are called; the label
    /// format here must match those setters.
    /// </summary>
    private void Start()
    {
        alliedCounter.text = "Allied Units: 0";
        terroristCounter.text = "Terrorists: 0";
    }

    #region Title Sequence
    /// <summary>
    /// Timeline from launch: the background slams in at 1.0 s and lands at 1.3 s with smoke and
    /// sound. Round one of hits starts at 1.6 s, logoConquest scales in at 1.8 s, round two starts
    /// at 2.15 s, and logoCombat scales in at 2.25 s. The menu panel appears at 5.25 s, and menu
    /// input is enabled at 5.5 s.
    /// </summary>
    private IEnumerator<float> CallTitleSequence()
    {
        yield return Timing.WaitForSeconds(1f);

        // Starts at 15 times normal size so the 0.3 s tween reads as the logo slamming down. The
        // next wait has the same length, so the smoke and impact sound land when the tween ends.
        logoBG.transform.localScale = new Vector3(15f, 15f, 15f);
        logoBG.SetActive(true);
        LeanTween.scale(logoBG, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(0.3f);
        smokeParticles.Play();
        // The impact sound is skipped when no clip is assigned.
        if (logoImpactSound)
            SoundManager.PlaySFX(logoImpactSound, true, 0f, SoundManager.GetVolumeSFX() * 0.5f, Random.Range(0.8f, 1f), transform.position);
        yield return Timing.WaitForSeconds(0.3f);
        // Each round of hits runs as its own coroutine, so the logo timeline continues without
        // waiting for every hit to finish.
        Timing.RunCoroutine(LogoBulletHitsRoundOne());

        yield return Timing.WaitForSeconds(0.2f);
        // Zero scale before activation keeps the word from showing at full size before its tween
        // begins.
        logoConquest.transform.localScale = Vector3.zero;
        logoConquest.SetActive(true);
        LeanTween.scale(logoConquest, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(0.35f);
        Timing.RunCoroutine(LogoBulletHitsRoundTwo());

        yield return Timing.WaitForSeconds(0.1f);
        logoCombat.transform.localScale = Vector3.zero;
        logoCombat.SetActive(true);
        LeanTween.scale(logoCombat, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(3f);
        menuPanel.transform.localScale = Vector3.zero;
        menuPanel.SetActive(true);
        LeanTween.scale(menuPanel, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(0.25f);
        menuCanvasGroup.interactable = true;
    }
    #endregion

    #region Mission Status
    /// <summary>
    /// Opens the mission briefing. The title appears at once and the body is typed out letter by
    /// letter. Music fades toward 0.2 over half a second, HUD and status canvases cross-fade over
    /// one second, and blur is switched on. HideMissionStatus reverses each of these.
    /// </summary>
    public void ShowMissionStatus(string title, string body, float typeDelay)
    {
        missionTitleText.text = title;
        // Cleared here because TypeMissionStatusText appends to this text, so any leftover would
        // be typed onto.
        missionStatusText.text = string.Empty;
        missionStatusCG.alpha = 0f;
        missionStatusCanvas.SetActive(true);

        LeanTween.value(gameObject, UpdateMusicVolume, SoundManager.GetVolumeMusic(), 0.2f, 0.5f).setEase(LeanTweenType.easeInQuad);
        Timing.RunCoroutine(TypeMissionStatusText(body, typeDelay));

        GetComponent<BlurOptimized>().enabled = true;
        LeanTween.alphaCanvas(mainCanvasGroup, 0f, 1f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.alphaCanvas(missionStatusCG, 1f, 1f).setEase(LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// Waits half a second, then appends one character per letterDelay. A 20-character body with a
    /// delay of 0.05 finishes about 1.5 s after the call (0.5 + 20 × 0.05). An empty body leaves
    /// the text empty.
    /// </summary>
    private IEnumerator<float> TypeMissionStatusText(string message, float letterDelay)
    {
        yield return Timing.WaitForSeconds(0.5f);

        foreach (char letter in message)
        {
            missionStatusText.text += letter;
            yield return Timing.WaitForSeconds(letterDelay);
        }
    }

    /// <summary>
    /// The caller has to start this with Timing.RunCoroutine. It restores music to
    /// GlobalManager.instance.musicLevel over one second. After the 0.75 s fades it disables blur
    /// and the canvas and clears both texts, ready for the next ShowMissionStatus.
    /// </summary>
    public IEnumerator<float> HideMissionStatus()
    {
        LeanTween.alphaCanvas(mainCanvasGroup, 1f, 0.75f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.alphaCanvas(missionStatusCG, 0f, 0.75f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.value(gameObject, UpdateMusicVolume, SoundManager.GetVolumeMusic(), GlobalManager.instance.musicLevel, 1f).setEase(LeanTweenType.easeInQuad);

        // Matches the 0.75 s alpha fades, so the canvas is deactivated only once it is fully
        // transparent.
        yield return Timing.WaitForSeconds(0.75f);

        GetComponent<BlurOptimized>().enabled = false;
        missionStatusCanvas.SetActive(false);
        missionTitleText.text = string.Empty;
        missionStatusText.text = string.Empty;
    }

    /// <summary>
    /// Callback for the LeanTween.value music fades; each tween update passes the current
    /// interpolated volume here.
    /// </summary>
    private void UpdateMusicVolume(float newVolume)
    {
        SoundManager.SetVolumeMusic(newVolume);
    }
    #endregion

    #region Logo Effects
    /// <summary>
    /// Plays every hit in order, so eight hits take roughly 0.4 to 0.6 s (8 × 0.05 to 8 × 0.075).
    /// Random.Range with int arguments excludes its upper bound, so the sound index stays inside
    /// firingSounds.
    /// </summary>
    private IEnumerator<float> LogoBulletHitsRoundOne()
    {
        for (int i = 0; i < bulletHitsRound1.Length; i++)
        {
            bulletHitsRound1[i].Play();
            if (firingSounds.Length > 0)
                SoundManager.PlaySFX(firingSounds[Random.Range(0, firingSounds.Length)], true, 0f, SoundManager.GetVolumeSFX() * 0.5f, Random.Range(0.8f, 1f), transform.position);
            yield return Timing.WaitForSeconds(Random.Range(0.05f, 0.075f));
        }
    }

    /// <summary>
    /// Same flow as round one, applied to the second array.
    /// </summary>
    private IEnumerator<float> LogoBulletHitsRoundTwo()
    {
        for (int i = 0; i < bulletHitsRound2.Length; i++)
        {
            bulletHitsRound2[i].Play();
            if (firingSounds.Length > 0)
                SoundManager.PlaySFX(firingSounds[Random.Range(0, firingSounds.Length)], true, 0f, SoundManager.GetVolumeSFX() * 0.5f, Random.Range(0.8f, 1f), transform.position);
            yield return Timing.WaitForSeconds(Random.Range(0.05f, 0.075f));
        }
    }
    #endregion

    #region Unit Counters
    /// <summary>
    /// Overwrites the whole label, so callers pass the current total, not a change.
    /// </summary>
    public void SetAlliedCounter(int aValue)
    {
        alliedCounter.text = "Allied Units: " + aValue.ToString();
    }

    public void SetTerroristCounter(int tValue)
    {
        terroristCounter.text = "Terrorists: " + tValue.ToString();
    }
    #endregion

    #region Start Match
    /// <summary>
    /// Starts the start banner animation and returns at once.
    /// </summary>
    public void MissionStart()
    {
        Timing.RunCoroutine(CallMissionStart());
    }

    /// <summary>
    /// Scales startText down from 15 times size in 0.2 s, then plays startSound if one is assigned.
    /// Over the next second the main text fades while both ghosts slide apart and fade. After that
    /// second all three are deactivated.
    /// </summary>
    private IEnumerator<float> CallMissionStart()
    {
        startText.transform.localScale = new Vector3(15f, 15f, 15f);
        startText.gameObject.SetActive(true);
        LeanTween.scale(startText.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutQuad);
        yield return Timing.WaitForSeconds(0.2f);
        if (startSound)
            SoundManager.PlaySFX(startSound, true, 0f, SoundManager.GetVolumeSFX() * 1f, 1f, transform.position);
        LeanTween.value(startText.gameObject, TweenReadyTextMain, startText.color.a, 0f, 1f).setEase(LeanTweenType.easeInQuad);

        startTextGhost1.gameObject.SetActive(true);
        startTextGhost2.gameObject.SetActive(true);
        // Only x changes; each ghost keeps its own anchored y.
        LeanTween.move(startTextGhost1.GetComponent<RectTransform>(), new Vector2(-500f, startTextGhost1.GetComponent<RectTransform>().anchoredPosition.y), 1f).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(startTextGhost2.GetComponent<RectTransform>(), new Vector2(500f, startTextGhost2.GetComponent<RectTransform>().anchoredPosition.y), 1f).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.value(startTextGhost1.gameObject, TweenReadyTextAlphaGhost1, startTextGhost1.color.a, 0f, 1f).setEase(LeanTweenType.easeInQuad);
        LeanTween.value(startTextGhost2.gameObject, TweenReadyTextAlphaGhost2, startTextGhost2.color.a, 0f, 1f).setEase(LeanTweenType.easeInQuad);

        yield return Timing.WaitForSeconds(1f);
        startText.gameObject.SetActive(false);
        startTextGhost1.gameObject.SetActive(false);
        startTextGhost2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tween callback for the main start text; it keeps the text's RGB and replaces only alpha, as
    /// do the two ghost callbacks below.
    /// </summary>
    private void TweenReadyTextMain(float newAlpha)
    {
        startText.color = new Color(startText.color.r, startText.color.g, startText.color.b, newAlpha);
    }
    private void TweenReadyTextAlphaGhost1(float newAlpha)
    {
        startTextGhost1.color = new Color(startTextGhost1.color.r, startTextGhost1.color.g, startTextGhost1.color.b, newAlpha);
    }
    private void TweenReadyTextAlphaGhost2(float newAlpha)
    {
        startTextGhost2.color = new Color(startTextGhost2.color.r, startTextGhost2.color.g, startTextGhost2.color.b, newAlpha);
    }
    #endregion

    #region Game States
    /// <summary>
    /// The caller runs this through Timing. HUD input is blocked first. Two seconds later the
    /// banner scales down from 10 times size in 0.3 s and blur turns on. After two more seconds the
    /// next, retry and quit buttons appear, and input returns 0.1 s later, 4.1 s after the start.
    /// </summary>
    public IEnumerator<float> CallMissionComplete()
    {
        mainCanvasGroup.interactable = false;
        yield return Timing.WaitForSeconds(2f);
        missionComplete.transform.localScale = new Vector3(10f, 10f, 10f);
        missionComplete.SetActive(true);
        LeanTween.scale(missionComplete, Vector3.one, 0.3f).setEase(LeanTweenType.easeInOutQuad);
        GetComponent<BlurOptimized>().enabled = true;
        yield return Timing.WaitForSeconds(2f);
        nextButton.SetActive(true);
        retryButton.SetActive(true);
        quitButton.SetActive(true);
        yield return Timing.WaitForSeconds(0.1f);
        mainCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Same timeline as CallMissionComplete but without the next button, leaving only retry and
    /// quit.
    /// </summary>
    public IEnumerator<float> CallMissionFailed()
    {
        mainCanvasGroup.interactable = false;
        yield return Timing.WaitForSeconds(2f);
        missionFailed.transform.localScale = new Vector3(10f, 10f, 10f);
        missionFailed.SetActive(true);
        LeanTween.scale(missionFailed, Vector3.one, 0.3f).setEase(LeanTweenType.easeInOutQuad);
        GetComponent<BlurOptimized>().enabled = true;
        yield return Timing.WaitForSeconds(2f);
        retryButton.SetActive(true);
        quitButton.SetActive(true);
        yield return Timing.WaitForSeconds(0.1f);
        mainCanvasGroup.interactable = true;
    }
    #endregion

    #region Menu Control
    /// <summary>
    /// Shrinks the menu and all three logo layers to zero in 0.3 s, then asks GlobalManager for the
    /// next scene. Timing.KillAllCoroutines stops every running Timing coroutine, so leftover title
    /// animations stop touching their objects.
    /// </summary>
    private IEnumerator<float> StartGame()
    {
        LeanTween.scale(menuPanel, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInQuad);
        LeanTween.scale(logoBG, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInQuad);
        LeanTween.scale(logoConquest, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInQuad);
        LeanTween.scale(logoCombat, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInQuad);
        yield return Timing.WaitForSeconds(0.3f);
        GlobalManager.instance.CallNextScene();
        Timing.KillAllCoroutines();
    }

    /// <summary>
    /// Card flip between menu and options. The visible panel turns 90° about the up axis in 0.15 s,
    /// so it ends edge-on. It is then swapped for the other panel, which turns another 90° to face
    /// front. The whole flip takes 0.3 s with menu input off.
    /// </summary>
    private IEnumerator<float> ToggleOptionsPanel(bool enabling)
    {
        float flipTime = 0.15f;
        menuCanvasGroup.interactable = false;

        if (enabling)
        {
            LeanTween.rotateAround(menuPanel, transform.up, 90f, flipTime).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
            // 270° plus the coming 90° turn ends at 360°, which faces forward; the closing path
            // uses -270° and -90° the same way.
            optionsPanel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
            optionsPanel.SetActive(true);
            menuPanel.SetActive(false);
            LeanTween.rotateAround(optionsPanel, transform.up, 90f, flipTime).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
        }
        else
        {
            LeanTween.rotateAround(optionsPanel, transform.up, -90f, flipTime).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
            menuPanel.transform.localRotation = Quaternion.Euler(new Vector3(0f, -270f, 0f));
            menuPanel.SetActive(true);
            optionsPanel.SetActive(false);
            LeanTween.rotateAround(menuPanel, transform.up, -90f, flipTime).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
        }

        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Opening disables the panel's own Button and every Button in menuPanel, then scales the panel
    /// in over 0.2 s and re-enables only the panel's Button. Closing reverses this and restores the
    /// menu buttons one at a time.
    /// </summary>
    private IEnumerator<float> ToggleControlsPanel(bool enabling)
    {
        menuCanvasGroup.interactable = false;

        if (enabling)
        {
            // The controls panel is itself a Button. It stays disabled until the scale-in ends, so
            // a click during the tween cannot start closing it.
            controlsPanel.GetComponent<Button>().interactable = false;
            Button[] menuButtons = menuPanel.GetComponentsInChildren<Button>();
            for (int i = 0; i < menuButtons.Length; i++)
            { menuButtons[i].interactable = false; }
            controlsPanel.transform.localScale = Vector3.zero;
            controlsPanel.SetActive(true);
            LeanTween.scale(controlsPanel, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(0.2f);
            controlsPanel.GetComponent<Button>().interactable = true;
        }
        else
        {
            controlsPanel.GetComponent<Button>().interactable = false;
            LeanTween.scale(controlsPanel, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(0.2f);
            controlsPanel.SetActive(false);
            Button[] menuButtons = menuPanel.GetComponentsInChildren<Button>();
            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].interactable = true;
                //Force update of buttons here
                menuButtons[i].enabled = false;
                // The 0.01 s wait per button means restoring N buttons takes about N × 0.01 s, and
                // menu input stays off until the loop ends.
                yield return Timing.WaitForSeconds(0.01f);
                menuButtons[i].enabled = true;
            }
        }

        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Same flow as ToggleControlsPanel, applied to creditsPanel.
    /// </summary>
    private IEnumerator<float> ToggleCreditsPanel(bool enabling)
    {
        menuCanvasGroup.interactable = false;

        if (enabling)
        {
            creditsPanel.GetComponent<Button>().interactable = false;
            Button[] menuButtons = menuPanel.GetComponentsInChildren<Button>();
            for (int i = 0; i < menuButtons.Length; i++)
            { menuButtons[i].interactable = false; }
            creditsPanel.transform.localScale = Vector3.zero;
            creditsPanel.SetActive(true);
            LeanTween.scale(creditsPanel, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(0.2f);
            creditsPanel.GetComponent<Button>().interactable = true;
        }
        else
        {
            creditsPanel.GetComponent<Button>().interactable = false;
            LeanTween.scale(creditsPanel, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(0.2f);
            creditsPanel.SetActive(false);
            Button[] menuButtons = menuPanel.GetComponentsInChildren<Button>();
            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].interactable = true;
                //Force update of buttons here
                menuButtons[i].enabled = false;
                yield return Timing.WaitForSeconds(0.01f);
                menuButtons[i].enabled = true;
            }
        }

        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Showing makes pauseBG and pausedText appear and flips pausePanel in from 270° in 0.15 s.
    /// Hiding is instant, with no flip: any open confirmation dialog is closed along with the pause
    /// elements.
    /// </summary>
    private IEnumerator<float> TogglePauseMenu(bool showPause)
    {
        float flipTime = 0.15f;
        mainCanvasGroup.interactable = false;

        if (showPause)
        {
            pauseBG.SetActive(true);
            pausedText.SetActive(true);
            pausePanel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
            pausePanel.SetActive(true);
            LeanTween.rotateAround(pausePanel, transform.up, 90f, flipTime).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
        }
        else
        {
            // This runs before pausePanel is deactivated, because GetComponentsInChildren without
            // includeInactive finds no Buttons under an inactive panel. Without it, the buttons a
            // confirmation dialog disabled would stay disabled the next time the pause menu opens.
            if (restartConfirmationPanel.activeInHierarchy || quitConfirmationPanel.activeInHierarchy)
            {
                Button[] pauseMenuButtons = pausePanel.GetComponentsInChildren<Button>();
                for (int i = 0; i < pauseMenuButtons.Length; i++)
                { pauseMenuButtons[i].interactable = true; }
            }
            pauseBG.SetActive(false);
            pausedText.SetActive(false);
            pausePanel.SetActive(false);
            // activeSelf reads the dialog's own flag, which deactivating pausePanel just above
            // does not change.
            if (restartConfirmationPanel.activeSelf)
                restartConfirmationPanel.SetActive(false);
            if (quitConfirmationPanel.activeSelf)
                quitConfirmationPanel.SetActive(false);
        }

        mainCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Opening disables every Button under pausePanel and flips the dialog in from 270°. Closing
    /// flips the dialog away, deactivates it, then re-enables the pause buttons one per 0.01 s.
    /// TogglePauseMenu also re-enables those buttons if the pause menu is hidden while this dialog
    /// is open.
    /// </summary>
    private IEnumerator<float> ToggleRestartConfirmation(bool enabling)
    {
        float flipTime = 0.15f;
        mainCanvasGroup.interactable = false;

        if (enabling)
        {
            Button[] pauseMenuButtons = pausePanel.GetComponentsInChildren<Button>();
            for (int i = 0; i < pauseMenuButtons.Length; i++)
            { pauseMenuButtons[i].interactable = false; }
            restartConfirmationPanel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
            restartConfirmationPanel.SetActive(true);
            LeanTween.rotateAround(restartConfirmationPanel, transform.up, 90f, flipTime).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
        }
        else
        {
            LeanTween.rotateAround(restartConfirmationPanel, transform.up, -90f, 0.25f).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
            restartConfirmationPanel.SetActive(false);
            Button[] pauseMenuButtons = pausePanel.GetComponentsInChildren<Button>();
            for (int i = 0; i < pauseMenuButtons.Length; i++)
            {
                pauseMenuButtons[i].interactable = true;
                //Force update of buttons here
                pauseMenuButtons[i].enabled = false;
                yield return Timing.WaitForSeconds(0.01f);
                pauseMenuButtons[i].enabled = true;
            }
        }

        mainCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Mirrors ToggleRestartConfirmation for the quit dialog.
    /// </summary>
    private IEnumerator<float> ToggleQuitConfirmation(bool enabling)
    {
        float flipTime = 0.15f;
        mainCanvasGroup.interactable = false;

        if (enabling)
        {
            Button[] pauseMenuButtons = pausePanel.GetComponentsInChildren<Button>();
            for (int i = 0; i < pauseMenuButtons.Length; i++)
            { pauseMenuButtons[i].interactable = false; }
            quitConfirmationPanel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
            quitConfirmationPanel.SetActive(true);
            LeanTween.rotateAround(quitConfirmationPanel, transform.up, 90f, flipTime).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
        }
        else
        {
            LeanTween.rotateAround(quitConfirmationPanel, transform.up, -90f, 0.25f).setEase(LeanTweenType.easeInOutQuad);
            yield return Timing.WaitForSeconds(flipTime);
            quitConfirmationPanel.SetActive(false);
            Button[] pauseMenuButtons = pausePanel.GetComponentsInChildren<Button>();
            for (int i = 0; i < pauseMenuButtons.Length; i++)
            {
                pauseMenuButtons[i].interactable = true;
                //Force update of buttons here
                pauseMenuButtons[i].enabled = false;
                yield return Timing.WaitForSeconds(0.01f);
                pauseMenuButtons[i].enabled = true;
            }
        }

        mainCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Changes only the pause UI; nothing in this class alters game time or game state here.
    /// </summary>
    public void TogglePause(bool enabling)
    {
        Timing.RunCoroutine(TogglePauseMenu(enabling));
    }
    #endregion

    #region BUTTONS

    #region Pause Buttons
    public void Button_PauseResume()
    {
        // Looks up the LevelManager by tag on every click, so the level scene needs an object
        // tagged LevelManager that carries that component.
        GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>().UnpauseGame();
    }

    public void Button_PauseRestartConfirmationOpen()
    {
        Timing.RunCoroutine(ToggleRestartConfirmation(true));
    }

    public void Button_PauseRestartConfirmationClose()
    {
        Timing.RunCoroutine(ToggleRestartConfirmation(false));
    }

    /// <summary>
    /// Hands the scene change to GlobalManager; no dialog is closed first.
    /// </summary>
    public void Button_PauseRestartConfirmationYes()
    {
        GlobalManager.instance.CallRetryScene();
    }

    public void Button_PauseQuitConfirmationOpen()
    {
        Timing.RunCoroutine(ToggleQuitConfirmation(true));
    }

    public void Button_PauseQuitConfirmationClose()
    {
        Timing.RunCoroutine(ToggleQuitConfirmation(false));
    }

    public void Button_PauseQuitConfirmationYes()
    {
        GlobalManager.instance.CallTitleScene();
    }
    #endregion

    #region End Buttons
    /// <summary>
    /// End-screen buttons only become visible after CallMissionComplete or CallMissionFailed
    /// reveals them.
    /// </summary>
    public void Button_NextMission()
    {
        GlobalManager.instance.CallNextScene();
    }

    public void Button_RetryMission()
    {
        GlobalManager.instance.CallRetryScene();
    }

    public void Button_QuitMission()
    {
        GlobalManager.instance.CallTitleScene();
    }
    #endregion

    #region Main Menu Buttons
    /// <summary>
    /// Input is cut at the click because StartGame waits 0.3 s before changing scene, and a second
    /// click would start another StartGame.
    /// </summary>
    public void Button_StartGame()
    {
        menuCanvasGroup.interactable = false;
        Timing.RunCoroutine(StartGame());
    }

    public void Button_QuitGame()
    {
        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }
    #endregion

    #region Options Menu Buttons
    /// <summary>
    /// Each open and close pair starts the matching toggle. The toggles turn the menu canvas group
    /// off while they run, so clicks during a transition are ignored.
    /// </summary>
    public void Button_OptionsOpen()
    {
        Timing.RunCoroutine(ToggleOptionsPanel(true));
    }

    public void Button_OptionsClose()
    {
        Timing.RunCoroutine(ToggleOptionsPanel(false));
    }

    public void Button_ControlsOpen()
    {
        Timing.RunCoroutine(ToggleControlsPanel(true));
    }

    public void Button_ControlsClose()
    {
        Timing.RunCoroutine(ToggleControlsPanel(false));
    }

    public void Button_CreditsOpen()
    {
        Timing.RunCoroutine(ToggleCreditsPanel(true));
    }

    public void Button_CreditsClose()
    {
        Timing.RunCoroutine(ToggleCreditsPanel(false));
    }
    #endregion

    #endregion
}
