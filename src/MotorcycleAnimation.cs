/*
 * Drives the bike mesh's Animation from the Motorcycle on the same object. A looping additive
 * drive clip on layer 10 always plays, one-shot trick clips play additively on layer 5, and two
 * lean clips on layer 1 are frozen and posed by scrubbing their time. Awake must run before the
 * other methods, since it caches the Animation and the lean states they use. Tricks started
 * through Taunt flag the Motorcycle as DoingTrick for the clip's length.
 */
using UnityEngine;
using System.Collections;

public class MotorcycleAnimation : MonoBehaviour
{
    Transform mesh;
    Animation animationTarget;

    private AnimationState leftLean;
    private AnimationState rightLean;

    private Motorcycle motorcycle;

    public Animation Animation
    {
        get
        {
            return this.animationTarget;
        }
    }
    void Awake()
    {
        this.motorcycle = GetComponent<Motorcycle>();
        this.mesh = this.motorcycle.mesh;
        this.animationTarget = this.mesh.GetComponent<Animation>();
        this.animationTarget.playAutomatically = false;
        this.animationTarget["drive-loop"].wrapMode = WrapMode.Loop;
        this.animationTarget["drive-loop"].blendMode = AnimationBlendMode.Additive;
        this.animationTarget["drive-loop"].speed = 1.0f;
        this.animationTarget["drive-loop"].layer = 10;
        this.animationTarget["drive-loop"].enabled = true;
        this.animationTarget["drive-loop"].weight = 1.0f;

        this.animationTarget["drive-act-1"].layer = 5;
        this.animationTarget["drive-act-1"].blendMode = AnimationBlendMode.Additive;
        this.animationTarget["drive-act-1"].speed = 1.5f;

        this.animationTarget["drive-act-2"].layer = 5;
        this.animationTarget["drive-act-2"].blendMode = AnimationBlendMode.Additive;

        this.animationTarget["whellie"].layer = 5;
        this.animationTarget["whellie"].blendMode = AnimationBlendMode.Additive;

        this.leftLean = this.animationTarget["drive-left"];
        this.leftLean.wrapMode = WrapMode.Loop;
        this.leftLean.blendMode = AnimationBlendMode.Blend;
        this.leftLean.layer = 1;
        // Speed 0 keeps the lean clips from advancing on their own; SetLeanRotation chooses the
        // pose through normalizedTime.
        this.leftLean.speed = 0.0f;

        this.rightLean = this.animationTarget["drive-right"];
        this.rightLean.wrapMode = WrapMode.Loop;
        this.rightLean.blendMode = AnimationBlendMode.Blend;
        this.rightLean.layer = 1;
        this.rightLean.speed = 0.0f;

        this.leftLean.enabled = true;
        this.rightLean.enabled = true;
        this.leftLean.weight = 0.01f;
        this.rightLean.weight = 0.01f;
        this.leftLean.normalizedTime = 0;
        this.rightLean.normalizedTime = 0;
    }

    void Start()
    {
        this.animationTarget.Play("drive-loop");
    }

    public void Taunt(string trickName)
    {
        // Started by name; if a second taunt starts within the first clip's length, the first
        // coroutine's stop step still stops and zeroes all trick clips.
        StartCoroutine("TrickHelper", trickName);
    }

    public void TauntNoWheelie()
    {
        string[] possibleTricks = new string[] {"whellie", "drive-act-2", "drive-act-1"};
        // The integer Random.Range excludes its upper bound, so the index is 1 or 2 and whellie is
        // never picked here.
        this.Taunt(possibleTricks[UnityEngine.Random.Range(1, 3)]);
    }

    private IEnumerator TrickHelper(string trickName)
    {
        float animationLength = 
            this.animationTarget[trickName].length;
        this.motorcycle.DoingTrick = true;

        this.animationTarget.Play(trickName);

        yield return new WaitForSeconds(animationLength);

        this.motorcycle.DoingTrick = false;
        // All three trick clips are stopped and their weights zeroed, whichever one played.
        this.animationTarget.Stop("whellie");
        this.animationTarget.Stop("drive-act-1");
        this.animationTarget.Stop("drive-act-2");

        AnimationState wheelie = this.animationTarget["whellie"];

        this.animationTarget["drive-act-2"].weight =
            this.animationTarget["drive-act-1"].weight =
                wheelie.weight =
                    0.0f;
    }

    public void TauntWheelie()
    {
        // Plays whellie directly, without setting DoingTrick or scheduling a stop.
        this.animationTarget.Play("whellie");
    }

    public void SetLeanRotation(float turnVal)
    {
        // Example with turnVal 0.5 and a multiplier of 1: left weight clamps to 0.02, right weight
        // is 0.5, right normalizedTime is 0.2 and left is 0. The 0.02 floor keeps both lean states
        // slightly weighted.
        this.leftLean.weight = Mathf.Clamp(-turnVal, 0.02f, 1.0f);
        this.rightLean.weight = Mathf.Clamp(turnVal, 0.02f, 1.0f);
        this.leftLean.normalizedTime = Mathf.Clamp(-turnVal * 0.4f * this.motorcycle.turnAnimationMultilpier, 0.0f, 1.0f);
        this.rightLean.normalizedTime = Mathf.Clamp(turnVal * 0.4f * this.motorcycle.turnAnimationMultilpier, 0.0f, 1.0f);
    }

    public void SetEnabled(bool enabled)
    {
        this.animationTarget.enabled = enabled;
        this.leftLean.enabled = enabled;
        this.rightLean.enabled = enabled;
    }
}
