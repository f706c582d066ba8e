/*
 * Makes the attached Button interactable once a set delay has passed after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnableButton : MonoBehaviour {
    public int TimeToEnableInMilliseconds = 2000;

    public void Start() {
        StartCoroutine(MakeInteractive());
    }

    IEnumerator MakeInteractive() {
        // Milliseconds become seconds, so the default 2000 waits 2 seconds; realtime waiting still
        // runs at a time scale of 0.
        yield return new WaitForSecondsRealtime(TimeToEnableInMilliseconds * .001f);
        GetComponent<Button>().interactable = true;
    }
}
