/*
 * Plays the intro scene: it fades in, waits, plays an audio crumb and shows a speech bubble, then
 * fades out and loads the Title scene. Two coroutines run alongside it: one loads Title as soon as
 * any input is pressed, the other moves the motorcycle back and forth.
 */
using System.Collections;
using UnityEngine;

public class IntroManager : SingletonScript<IntroManager>
{
    public Transform motorcycleTransform;

    public AudioCrumb introCrumb;

    IEnumerator Start () {
        StartCoroutine(SkipHelper());
        StartCoroutine(MotorcycleHelper());
        yield return Fader.i.FadeFromBlack(1);
        yield return new WaitForSeconds(3);

        introCrumb.Play();
        IntroBubbleUI.i.Show();

        yield return new WaitForSeconds(3);
        yield return Fader.i.FadeToBlack(1);
        Application.LoadLevel("Title");
    }

    IEnumerator SkipHelper() {
        while (true) {
            if (Inputx.InputDown()) {
                Application.LoadLevel("Title");
            }
            yield return null;
        }
    }

    IEnumerator MotorcycleHelper() {
        Vector3 startPos = motorcycleTransform.position;
        while (true) {
            float timer = 0;
            // The int overload of Random.Range excludes the max, so each leg lasts a whole 2 to 9
            // seconds.
            float length = Random.Range(2, 10);

            Vector3 endPos = startPos + new Vector3(-15, -5, 0);
            while (timer < length) {
                // timer / length runs from 0 toward 1; halfway through a 4 second leg it is 0.5.
                motorcycleTransform.position = Vector3x.Hermite(startPos, endPos, timer / length);
                timer += Time.deltaTime;
				yield return null;
			}

            timer = 0;
            length = Random.Range(2, 10);

            while (timer < length) {
                motorcycleTransform.position = Vector3x.Hermite(endPos, startPos, timer / length);
                timer += Time.deltaTime;
				yield return null;
			}

        }
	}
}
