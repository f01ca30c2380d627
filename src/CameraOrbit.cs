/*
 * Rotates a camera about its vertical axis while the player drags. HandleInput converts horizontal
 * pointer movement into yaw and sets RotatingCamera during a drag. Stop ends that coroutine by
 * name and clears the flag.
 */
using UnityEngine;
using System.Collections;

public class CameraOrbit : MonoBehaviour
{
    public Transform cameraTransform;

    Vector3 rotationAngles;
    bool rotatingCamera = false;

    public bool RotatingCamera { get { return rotatingCamera; } }
    public void Stop()
    {
        // StopCoroutine with a name only stops a coroutine that was started with the same name.
        StopCoroutine("HandleInput");
        rotatingCamera = false;
    }

    IEnumerator HandleInput()
    {
        while (true)
        {
            if (!Inputx.InputDown())
            {
                yield return null;
            }
            rotatingCamera = true;

            if (Inputx.InputDownStart())
            {
                // Store the camera starting angles.
                // Angles are captured only on the frame a press starts; a press already in
                // progress keeps the previous angles.
                rotationAngles = cameraTransform.eulerAngles;
            }

            Vector2 lastPos = Inputx.InputPosition();
            while (Inputx.InputDown())
            {
                Vector2 currentPos = Inputx.InputPosition();
                Vector2 offset = currentPos - lastPos;

                // Example: a 10-pixel drag in a frame at 1/60 s adds 10 * 60 / 60 = 10 degrees of
                // yaw.
                rotationAngles.y += offset.x * 60F * Time.deltaTime;
                cameraTransform.eulerAngles = rotationAngles;

                lastPos = Inputx.InputPosition();


                yield return null;
            }
            rotatingCamera = false;

            // After a drag the loop waits for the release before it can start again.
            while (Inputx.InputDown())
            {
                yield return null;
            }
            yield return null;
        }
    }
}
