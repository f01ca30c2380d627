/*
 * Shows a warning scene with the selected character's ragdoll posed in place, then moves on to the
 * intro. Awake sets up screen recording options for weak devices. After 0.1 seconds a coroutine
 * starts that jumps to the title screen on any input. Otherwise the scene fades out after 8
 * seconds and loads Intro.
 */
using UnityEngine;
using System.Collections;

public class WarningManager : MonoBehaviour
{
    public Transform ragdollSpawnTransform;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Awake()
    {
        Everyplay.SetDisableSingleCoreDevices(true);
        // Quality levels 0 and 1 are flagged as low memory.
        if (QualitySettings.GetQualityLevel() <= 1)
        {
            Everyplay.SetLowMemoryDevice(true);
        }
    }

    void Start()
    {
        StartCoroutine(WarningHelper());
    }

    IEnumerator WarningHelper()
    {
        int characterID = CharacterManager.i.SelectedCharacterID;
        Ragdoll ragdollPrefab = CharacterManager.i.CharacterRagdoll(characterID);
        if (ragdollPrefab)
        {
            Ragdoll ragdoll = Instantiate(ragdollPrefab, ragdollSpawnTransform.position,
                                          ragdollSpawnTransform.rotation) as Ragdoll;
            // The ragdoll wears the character's selected body texture.
            ragdoll.bodyRenderer.material.mainTexture = CharacterManager.i.BodyTexture(characterID,
                                                            CharacterManager.i.GetBodyIndex(characterID));
            // The RagdollBody script is disabled and the root rigidbody removed, so the body stays
            // posed at the spawn point.
            ragdoll.gameObject.GetComponentInChildren<RagdollBody>().enabled = false;
            Destroy(ragdoll.rootRigidbody);
        }
        yield return new WaitForSeconds(0.1f);
        // Skip watching starts only after the 0.1-second wait.
        StartCoroutine(SkipHelper());
        yield return new WaitForSeconds(8.0f);
        yield return Fader.i.FadeToBlack(1f);
        Application.LoadLevel("Intro");
    }

    IEnumerator AutoFreezeRagdoll(Ragdoll ragdoll)
    {
        yield return new WaitForSeconds(4.5f);
        Utilityx.SetKinematic(ragdoll.transform, true);
    }

    IEnumerator SkipHelper()
    {
        while (true)
        {
            // Any input skips straight to Title instead of Intro.
            if (Inputx.InputDown())
            {
                Application.LoadLevel("Title");
            }
            yield return null;
        }
    }
}
