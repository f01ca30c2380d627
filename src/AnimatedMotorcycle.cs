/*
 * Drives a display-only motorcycle in the menus, playing its idle loop, tricks, voice lines and a
 * random sideways drift. Awake sets up the animation states and turns off the gameplay Motorcycle
 * parts. Start makes the body kinematic and strips the crash colliders, so the bike never takes
 * part in physics. StartDriving, Taunt and TauntWithVO run coroutines. StopDriving stops them all
 * and clears the trick flag.
 */
using UnityEngine;
using System.Collections;

public class AnimatedMotorcycle : SingletonScript<AnimatedMotorcycle>
{
    public Renderer bikeRenderer;
    public Renderer bikerRenderer;

    private Vector3 startPos;
    private Animation animationTarget;
    private Motorcycle motorcycle;
    private bool doingTrick = false;

    public Animation AnimationTarget { get { return animationTarget; } }
    public Motorcycle Motorcycle { get { return motorcycle; } }
    public bool DoingTrick { get { return doingTrick; } }

    /// <summary>
    /// Lean clips are set up in Awake on layer 1, frozen with speed 0 and given a near-zero weight.
    /// </summary>
    AnimationState leftLean;
    AnimationState rightLean;

    void Awake()
    {

        motorcycle = GetComponent<Motorcycle>();
        SetFlames(false);
        animationTarget = GetComponentInChildren<Animation>();
        // The drive loop is additive, so it layers on top of the blended lean clips.
        animationTarget["drive-loop"].wrapMode = WrapMode.Loop;
        animationTarget["drive-loop"].blendMode = AnimationBlendMode.Additive;
        animationTarget["drive-loop"].speed = 1.0f;

        leftLean = animationTarget["drive-left"];
        leftLean.wrapMode = WrapMode.Loop;
        leftLean.blendMode = AnimationBlendMode.Blend;
        leftLean.layer = 1;
        leftLean.speed = 0.0f;

        rightLean = animationTarget["drive-right"];
        rightLean.wrapMode = WrapMode.Loop;
        rightLean.blendMode = AnimationBlendMode.Blend;
        rightLean.layer = 1;
        rightLean.speed = 0.0f;

        leftLean.enabled = true;
        rightLean.enabled = true;

        // A tiny weight keeps the lean states enabled and sampled at time 0 without visibly moving
        // the rider.
        leftLean.weight = 0.01f;
        rightLean.weight = 0.01f;
        leftLean.normalizedTime = 0.0f;
        rightLean.normalizedTime = 0.0f;


        // The gameplay Motorcycle script, score trigger and rear light are turned off, because
        // this bike is only for show.
        motorcycle.enabled = false;
        motorcycle.ScoreCollider.enabled = false;
        motorcycle.RearLight.enabled = false;
        // These renderers are taken from the Motorcycle, which replaces anything assigned in the
        // inspector.
        bikeRenderer = motorcycle.BikeRenderer;
        bikerRenderer = motorcycle.BikerRenderer;
    }

    void Start()
    {
        startPos = transform.position;
        GetComponent<Rigidbody>().isKinematic = true;
        StopCollisions(transform.Find("Crash Colliders"));
        motorcycle.SetSpeed(115);
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Walks the hierarchy recursively. It turns off collision detection on every Rigidbody and
    /// destroys every Collider below the given transform.
    /// </summary>
    void StopCollisions(Transform trans)
    {
        if (trans.GetComponent<Rigidbody>())
        {
            trans.GetComponent<Rigidbody>().detectCollisions = false;
        }
        if (trans.GetComponent<Collider>())
        {
            Destroy(trans.GetComponent<Collider>());
        }
        foreach (Transform t in trans)
        {
            StopCollisions(t);
        }
    }

    /// <summary>
    /// requestedTrick must be -1 for a random pick, or 0 to 3 to index trickChoices.
    /// </summary>
    public void Taunt(int requestedTrick = -1)
    {
        string[] trickChoices = new string[] { "whellie", "drive-act-2", "drive-act-1", "drift" };
        // The integer Random.Range excludes the maximum, so the pick is 0 to 3.
        int trickNum = requestedTrick == -1 ? UnityEngine.Random.Range(0, trickChoices.Length) : requestedTrick;
        // If any trick clip is already playing, the call is ignored, so tricks never overlap.
        foreach (string s in trickChoices)
        {
            if (animationTarget.IsPlaying(s) == true)
            {
                return;
            }
        }
        // Started by name, so DoingTrick stays true for exactly the clip's length.
        StartCoroutine("TrickHelper", trickChoices[trickNum]);
    }

    IEnumerator TrickHelper(string trickName)
    {
        float animationLength = animationTarget[trickName].length;
        this.doingTrick = true;
        animationTarget.Play(trickName);
        yield return new WaitForSeconds(animationLength);
        this.doingTrick = false;
    }

    public void TauntWithVO()
    {
        Taunt();
        StartCoroutine(VOHelper());
    }

    IEnumerator VOHelper()
    {
        // If no voice is available yet, the lookup is retried once on the next frame before it
        // gives up.
        CharacterVO charVO = VOManager.i.VOForCharacter(motorcycle.characterID);
        if (charVO == null)
        {
            yield return null;
            charVO = VOManager.i.VOForCharacter(motorcycle.characterID);
        }

        if (charVO != null)
        {
            VOManager.i.Play(VOManager.Type.MenuCustomize, charVO);
        }
        yield return null;
    }


    public void StartDriving()
    {
        StartCoroutine("DriveHelper");
    }

    IEnumerator DriveHelper()
    {
        // Each pass drifts out to a random point and back to startPos, so the motion never strays
        // from the start.
        yield return new WaitForSeconds(3);
        while (true)
        {
            float timer = 0;
            // Integer arguments, so the leg lasts a whole 2 to 9 seconds.
            float length = UnityEngine.Random.Range(2, 10);
            float direction = UnityEngine.Random.Range(0, 2) == 0 ? 1.0f : -1.0f;
            // Example: with direction -1 and a roll of 0.7, endPos is startPos plus (-0.7, 0, 2).
            Vector3 endPos = startPos + new Vector3(UnityEngine.Random.Range(0.0f, 1.4f) * direction, 0.0f, 2.0f);
            while (timer < length)
            {
                transform.position = Vector3x.Hermite(startPos, endPos, timer / length);
                // The lean follows the drift direction on the way out and the opposite sign on the
                // way back.
                motorcycle.SetLeanRotation(Mathfx.Sin(0, direction * 0.05f, timer / length));
                timer += Time.deltaTime;
                yield return null;
            }

            timer = 0;
            length = UnityEngine.Random.Range(2, 10);
            while (timer < length)
            {
                transform.position = Vector3x.Hermite(endPos, startPos, timer / length);
                motorcycle.SetLeanRotation(Mathfx.Sin(0, direction * -0.05f, timer / length));
                timer += Time.deltaTime;
                yield return null;
            }
            
        }
    }

    public void StopDriving(bool resetPos = true)
    {
        // This stops every coroutine on the component, including any running trick or VO
        // coroutine, so DoingTrick is cleared here.
        StopAllCoroutines();
        doingTrick = false;
        
        if(resetPos)
        {
            transform.position = startPos;
        }
    }

    public void ShowName()
    {
        // Sets the floating label to the selected character's name in upper case before showing
        // it.
        motorcycle.FloatingName.Text = SingletonScript<CharacterManager>.i.CharacterFromID(motorcycle.characterID).name.ToUpper();
        motorcycle.ShowName();
    }

    public void HideName()
    {
        motorcycle.HideName();
    }

    public void SetFlames(bool flamesOn)
    {
        // Guards against calls made before Awake has found the Motorcycle.
        if (motorcycle)
        {
            motorcycle.SetFlames(flamesOn, false);
        }
    }
}
