/*
 * A Car variant that spawns with alternating top lights and a looping siren. It drives by the base
 * behaviour until it is within 55 units ahead of the player, and then, if doesSwerve is set,
 * swerves to x of -10 or 10 while slowing. Setup randomizes speeds and the swerve choice, Show
 * resets physics and state for reuse, and FixedUpdate hides the car once it is 30 units behind the
 * player. Crashing and hiding clear SpawnManager's inPursuit flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoliceCar : Car
{
    public Renderer[] topLights;
    public AudioClip[] sirenClips;
    public AudioClip swerveClip;

    float targetSpeed;
    bool crashed;
    float turnSpeed;
    bool pursuingMotorcycle;
    PhysicMaterial frictionLessMat;
    Rigidbody rb;
    float speedMultiplier;
    bool doesSwerve;

    void Awake()
    {
        // Caches the body collider's material so Show can apply it to every collider on the car.
        this.frictionLessMat = this.transform.Find("Mesh/body").GetComponent<Collider>().material;
        doesChangeLanes = false;
        this.rb = GetComponent<Rigidbody>();
        this.audioSource = GetComponent<AudioSource>();
        this.childRenderers = new List<Renderer>(this.transform.GetComponentsInChildren<Renderer>(true));
        this.childRigdibodies = new List<Rigidbody>(this.transform.GetComponentsInChildren<Rigidbody>(true));
    }
    public override void Setup()
    {
        base.Setup();
        this.accelerateSpeed = Random.Range(40.0f, 60.0f);
        this.brakeSpeed = Random.Range(20.0f, 40.0f);
        this.speedMultiplier = Random.Range(0.9f, 1.05f);
        // Range(0, 3) returns 0, 1 or 2, so doesSwerve is true about two times in three.
        this.doesSwerve = Random.Range(0, 3) != 0 ? true : false;
    }
    public override void Show(Vector3 origin, int lane, float laneOff, float signal, float changeLane)
    {
        base.Show(origin, lane, laneOff, signal, changeLane);
        // Stops any swerve or siren coroutine left from the previous use before the sirens
        // restart.
        StopAllCoroutines();

        for (int i = 0; i < this.topLights.Length; i++)
        {
            this.topLights[i].enabled = false;
        }

        this.rb.velocity = Vector3.zero;
        this.rb.angularVelocity = Vector3.zero;
        SetColliderMaterial(this.transform, this.frictionLessMat);
        this.pursuingMotorcycle = false;
        this.crashed = false;
        this.PlaySirens();
        // The upper bound grows from 0.05 to 0.08 as player speed goes from 85 to 200; at speed
        // 142.5 the range is 0.015 to 0.065, with a random sign.
        this.turnSpeed = Random.Range(0.015f, Mathf.Lerp(0.05f, 0.08f, Mathf.InverseLerp(85, 200, player.Speed))) * (Random.Range(0, 2) == 0 ? -1 : 1);
    }
    IEnumerator PursueMotorcycleHelper()
    {
        // Set before the first yield, so the FixedUpdate that started this coroutine takes the
        // pursuit branch next time and does not start it again; the flag stays true after the
        // loop.
        this.pursuingMotorcycle = true;

        float timer = 0.0f;
        float length = Random.Range(1.2f, 1.8f);
        float startXPos = this.transform.position.x;
        float endXPos = Random.Range(0, 2) == 0 ? -10 : 10;
        Quaternion forwardRot = Quaternion.identity;
        // The car yaws 42 degrees toward the side it moves to, while speed falls linearly from its
        // start value toward zero.
        float rotAngle = startXPos > endXPos ? -42 : 42;
        float startSpeed = this.speed;

        SingletonScript<AudioManager>.i.PlayClipAtPosition(this.swerveClip, this.transform.position, 1, Random.Range(0.9f, 1.0f));

        while (timer < length)
        {
            float alpha = timer / length;
            Vector3 pos = this.transform.position;
            pos.x = Mathfx.Hermite(startXPos, endXPos, alpha);
            this.transform.position = pos;
            this.speed = Mathf.Lerp(startSpeed, 0, alpha);

            this.rb.MoveRotation(Quaternion.Slerp(Quaternion.Euler(0, 0, 0), Quaternion.Euler(0, rotAngle, 0), alpha));

            timer += Time.smoothDeltaTime;

            yield return null;
        }
    }

    public void PlaySirens()
    {
        StartCoroutine("PlaySirensHelper");
    }

    private IEnumerator PlaySirensHelper()
    {
        // The 0 to 0.3 second delay staggers sirens between cars. The loop needs at least four
        // topLights and one siren clip, and runs until StopAllCoroutines ends it.
        yield return new WaitForSeconds(Random.Range(0.0f, 0.3f));

        this.audioSource.loop = true;
        this.audioSource.clip = this.sirenClips[Random.Range(0, this.sirenClips.Length)];
        this.audioSource.Play();

        while (true)
        {
            this.topLights[0].enabled = true;
            this.topLights[1].enabled = true;
            this.topLights[2].enabled = false;
            this.topLights[3].enabled = false;

            yield return new WaitForSeconds(0.3f);

            this.topLights[0].enabled = false;
            this.topLights[1].enabled = false;
            this.topLights[2].enabled = true;
            this.topLights[3].enabled = true;

            yield return new WaitForSeconds(0.3f);
        }
    }

    void Turn(float x)
    {
        this.transform.Rotate(0, x * 75.0f * Time.deltaTime, 0.0f);
    }

    public override void FixedUpdate()
    {
        if (!this.alive)
            return;

        float motorcycleZPos = player.transform.position.z;

        // While crashing, distance is measured from the ragdoll body instead of the motorcycle.
        if (SingletonScript<GameManager>.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
        {
            motorcycleZPos = player.RiderRagdoll.body.transform.position.z;
        }

        if (!this.crashed)
        {
            if (Random.Range(0, 1000) == 0)
                this.turnSpeed = -this.turnSpeed;

            if (this.pursuingMotorcycle)
            {
                // During and after the swerve, base movement is skipped and the car moves only
                // along world forward at this.speed.
                rb.MovePosition(this.transform.position + Vector3.forward * this.speed * Time.deltaTime);
            }
            else
            {
                base.FixedUpdate();

                if ((this.transform.position.z - motorcycleZPos) < 55)
                {
                    if (this.doesSwerve)
                    {
                        StopCoroutine("ChangeLaneHelper");
                        StopCoroutine("DriftHelper");
                        StartCoroutine("PursueMotorcycleHelper");
                    }
                }
            }
        }

        // Checked even after a crash, so a crashed car is still hidden once it is 30 units behind.
        if ((motorcycleZPos - this.transform.position.z) > 30)
        {
            this.Hide();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        int layer = collision.gameObject.layer;

        if (layer == Globals.LayerBuilding || layer == Globals.LayerCar || layer == Globals.LayerConstruction)
        {
            // crashed does not gate this, so each such collision while alive calls Crash again and
            // adds another torque.
            if (this.alive)
            {
                this.Crash(layer);
            }
        }
    }

    protected override void Hide()
    {
        SingletonScript<SpawnManager>.i.inPursuit = false;
        base.Hide();

        for (int i = 0; i < this.topLights.Length; i++)
        {
            this.topLights[i].enabled = false;
        }
    }

    public void Crash(int layer)
    {
        this.crashed = true;
        this.rb.angularVelocity = Vector3.zero;

        float[] torqueValues = new float[] { 6500f, -6500f, 3000f, -3000f };
        this.rb.AddTorque(this.transform.right * torqueValues[Random.Range(0, torqueValues.Length)]);

        SingletonScript<SpawnManager>.i.inPursuit = false;
    }

    void SetColliderMaterial(Transform trans, PhysicMaterial mat)
    {
        if (trans.GetComponent<Collider>())
        {
            trans.GetComponent<Collider>().material = mat;
        }

        foreach (Transform child in trans)
        {
            if (child.GetComponent<Collider>())
            {
                child.GetComponent<Collider>().material = mat;
            }

            this.SetColliderMaterial(child, mat);
        }
    }

    /// <summary>
    /// Overridden with an empty body, so a police car does nothing when an emergency vehicle is
    /// incoming.
    /// </summary>
    public override void EmergencyVehicleIncoming()
    {
    }
}
