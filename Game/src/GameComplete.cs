/*
 * Plays the end-of-game sequence: two narration clips, each followed by its message typed out one
 * character at a time, then a prompt that lets Fire return to the title scene. Start takes the
 * messages written into the two text fields, blanks the fields and starts the sequence coroutine.
 * The coroutine sets canProceed only after both messages finish, so Update ignores Fire until
 * then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

using TMPro;

public class GameComplete : MonoBehaviour {

    [SerializeField]
    private GameObject fireToContinue;
    private bool canProceed;
    [SerializeField]
    private TextMeshProUGUI finalTextMessage1;
    [SerializeField]
    private TextMeshProUGUI finalTextMessage2;

    [SerializeField]
    private AudioClip narration1;
    [SerializeField]
    private AudioClip narration2;

    private string finalMessage1;
    private string finalMessage2;

    [SerializeField]
    private float letterDelay = 0.02f;

    private AudioSource aSource;

    void Start() {
        aSource = GetComponent<AudioSource>();

        fireToContinue.SetActive(false);

        // The text set in the scene is the source for typing, and blanking the fields next keeps
        // it hidden until the coroutine rebuilds it.
        finalMessage1 = finalTextMessage1.text;
        finalMessage2 = finalTextMessage2.text;

        finalTextMessage1.text = string.Empty;
        finalTextMessage2.text = string.Empty;

        Timing.RunCoroutine(FinalMessageSequence());
    }

    void Update() {
        if(Input.GetButton("Fire") && canProceed) {
            // Cleared at once, so a held Fire button calls the title scene a single time.
            canProceed = false;
            GlobalManager.instance.CallTitleScene();
        }
    }

    IEnumerator<float> FinalMessageSequence() {
        yield return Timing.WaitForSeconds(2f);
        aSource.clip = narration1;
        aSource.Play();
        foreach(char letter in finalMessage1) {
            finalTextMessage1.text += letter;
            yield return Timing.WaitForSeconds(letterDelay);
        }

        yield return Timing.WaitForSeconds(2f);
        aSource.clip = narration2;
        aSource.Play();
        foreach(char letter in finalMessage2) {
            finalTextMessage2.text += letter;
            yield return Timing.WaitForSeconds(letterDelay);
        }

        yield return Timing.WaitForSeconds(2f);

        canProceed = true;
        fireToContinue.SetActive(true);
    }

   
}
