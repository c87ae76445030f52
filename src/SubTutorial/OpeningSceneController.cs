/*
 * Plays the logo intro full-screen, skippable by input, then waits two end-of-frame points and
 * loads TopScene.
 */
using UnityEngine;
using System.Collections;

public class OpeningSceneController : ASceneController {

    void Start() {
        StartCoroutine(PlayVideo_IE());
    }

    IEnumerator PlayVideo_IE() {
        Handheld.PlayFullScreenMovie("Videos/LogoIntro.mp4", UnityEngine.Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);        
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        WorldLoader.LoadLevel("TopScene");
    }
}
