/*
 * Drives a 2D vehicle and the wagons hinged behind it, in one of two modes set by controlss. In
 * auto mode, FixedUpdate steers by raycasts against the OpponentPath layer and writes velocity
 * directly. In input mode, it reads MobileControls or the keyboard axes, pushes or spins the body,
 * burns fuel, and drives the engine audio, fire and dust. Awake registers an input-mode vehicle as
 * the static player, optionally spawns three Boggie wagons and shows one engine model. Crash leads
 * to ExploidTruck, and Flip1 or Flip2 run a DOTween spin on dummy wheels that SetToNormal undoes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TrainController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, and only by input-mode vehicles. FailChecker and FuelReFill reach the player
    /// through it, and the last such vehicle to wake wins.
    /// </summary>
    public static TrainController player;
    public CONTROLS controlss;

    [HideInInspector]
    public Rigidbody2D rb;
    CircleCollider2D bkcol;
    CircleCollider2D frcol;
    [HideInInspector]
    public float forwardMul;
    public float TiltingMul;
    MobileControls mc;
    public float fuel = 100;

    [Header("Player Properties")]
    public int Acceleration = 150;

    public float MinSpeed;
    float aispeed;

    [Header("Effects")]
    public ParticleSystem fireEff1; // Particle systems
    public ParticleSystem fireEff2;
    public ParticleSystem DustEff;
    bool _iscrashed;
    [HideInInspector]
    public bool _paused;

    /// <summary>
    /// Ground points under the two auto-mode side rays; a slot keeps its old value when its ray
    /// misses.
    /// </summary>
    Vector3[] aip = new Vector3[2];
    [Header("Opponent Properties")]
    public float MaxSpeed = 10;
    public bool isEnableFireEffect = true;
    public GameObject exp;
    public AudioSource idleAudio;
    public AudioSource accelAudio;



    [SerializeField]
    Transform targetToFollow;

    [SerializeField]
    GameObject _boggie;

    [SerializeField]
    bool bogiesDynamic = true;

    Boggie[] boggies = new Boggie[0];

    int totalGoods;

    List<GameObject> wheels;
    int autocounter;


    /// <summary>
    /// Needs children named BackWheel and FrontWheel that carry a CircleCollider2D. Only input mode
    /// looks up MobileControls and sets player.
    /// </summary>
    void Awake()
    {
        rb = transform.GetComponent<Rigidbody2D>();

        bkcol = transform.FindChild("BackWheel").GetComponent<CircleCollider2D>();
        frcol = transform.FindChild("FrontWheel").GetComponent<CircleCollider2D>();

        if (controlss == CONTROLS.input)
        {
            mc = FindObjectOfType<MobileControls>();
            if (mc != null)
                mc.SetPlayerFuelGUI(fuel);
            player = this;        //setting player here for mobile controls
            if (mc == null)
            {
                Debug.LogError("Mobile Controls Not Found");
            }
        }



        if (bogiesDynamic)
            CreateBoggies(3);

        SelectEngine();
    }

    void Start()
    {
        if (targetToFollow)
            Follow.Instance._target = targetToFollow;
    }

    void CreateBoggies(int _total)
    {
        // Each wagon is spawned under the engine's parent, 5 units left of the engine, and hinged
        // to the wagon before it (the first wagon to the engine), with anchor x at 1.9.
        boggies = new Boggie[_total];

        for (int i = 0; i < _total; i++)
        {
            GameObject p = Instantiate(_boggie, transform.parent);
            p.transform.position = transform.position + (Vector3.right * -5);

            boggies[i] = p.GetComponent<Boggie>();

            if (i == 0)
            {
                p.GetComponent<HingeJoint2D>().connectedBody = GetComponent<Rigidbody2D>();
            }
            else
            {
                p.GetComponent<HingeJoint2D>().connectedBody = boggies[i - 1].GetComponent<Rigidbody2D>();
            }

            Vector2 anchor = p.GetComponent<HingeJoint2D>().anchor;
            anchor.x = 1.9f;
            p.GetComponent<HingeJoint2D>().anchor = anchor;

            // In an unrotated, unscaled parent, wagons 0, 1 and 2 now sit 5, 10 and 15 units
            // behind; SetPoses later moves them to 5, 13 and 21.
            p.transform.localPosition -= Vector3.right * (i * 5);
        }

        Invoke("SetPoses", .5f);
    }

    void SetPoses()
    {
        for (int i = 0; i < boggies.Length; i++)
        {
            boggies[i].transform.localPosition -= Vector3.right * (i * 3);
        }
    }

    /// <summary>
    /// Adds to totalGoods without clearing it first, so a second call counts the goods twice.
    /// </summary>
    public void FindTotalGoods()
    {
        foreach (var r in boggies)
        {
            totalGoods += r.TotalGoods();
        }

        Debug.Log("totalGoods " + totalGoods);
    }

    public void CalcTotalStayed()
    {
        int totalStayed = 0;
        foreach (var r in boggies)
        {
            totalStayed += r.TotalStayed();
            Debug.Log("totalStayed " + r.TotalStayed());
        }
        Debug.Log("totalGoods " + totalGoods);
        Debug.Log("stayed " + totalStayed);
    }

    void OnEnable()
    {
        if (controlss == CONTROLS.input)
        {
            // Each enable of an input-mode vehicle adds a new pair of looping sources. Clip 1
            // plays at once, while clip 0 waits for FixedUpdate or playAllSounds.
            accelAudio = gameObject.AddComponent<AudioSource>();
            accelAudio.loop = true;
            accelAudio.playOnAwake = true;
            accelAudio.clip = SoundManager.obj.source2clips[1];
            accelAudio.volume = 1f;
            accelAudio.Play();

            idleAudio = gameObject.AddComponent<AudioSource>();
            idleAudio.loop = true;
            idleAudio.playOnAwake = true;
            idleAudio.clip = SoundManager.obj.source2clips[0];
            idleAudio.volume = 1f;
        }
    }

    public void stopAllSounds()
    {
        if (idleAudio)
        {
            idleAudio.Stop();
        }
        if (accelAudio)
        {
            accelAudio.Stop();
        }
        Debug.Log("-->> stop AllVehicle Sounds");
    }

    public void playAllSounds()
    {
        if (SoundManager.ismutesound)
        { return; }


        if (idleAudio)
        {
            idleAudio.Play();
        }
        if (accelAudio)
        {
            accelAudio.Play();
        }
        Debug.Log("-->> playAll AllVehicle Sounds");
    }
    public void ExploidTruck()
    {
        GameObject e = Instantiate(exp, transform.position - new Vector3(0, 2, 0), Quaternion.identity);
        Destroy(e, 3);

        // Only the first WheelJoint2D is removed. The 20000 upward push acts 300 units below the
        // centre, so it also spins the body.
        Destroy(GetComponent<WheelJoint2D>());
        rb.AddForceAtPosition(new Vector2(50, 20000), new Vector2(transform.position.x, transform.position.y - 300));

        wheels = new List<GameObject>();
        // GetWheels walks the whole hierarchy depth-first, this object included, looking for
        // objects named exactly wheel.
        GetWheels(this.gameObject);
        for (int c = 0; c < wheels.Count; c++)
        {
            // Each wheel leaves the hierarchy as its own body. It is pushed up by 1000, with up to
            // ±1000 sideways, spun by up to ±300 torque, and destroyed after 2 s.
            wheels[c].AddComponent<CircleCollider2D>();
            wheels[c].transform.parent = null;
            wheels[c].AddComponent<Rigidbody2D>();
            wheels[c].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-1.0f, 1.0f), 1) * 1000);
            wheels[c].GetComponent<Rigidbody2D>().AddTorque(Random.Range(-1.0f, 1.0f) * 300);
            Destroy(wheels[c], 2);
        }

    }
    void GetWheels(GameObject g)
    {

        if (g.name == "wheel")
        {
            wheels.Add(g);
        }
        for (int a = 0; a < g.transform.childCount; a++)
        {
            GetWheels(g.transform.GetChild(a).gameObject);
        }
    }


    public void Pause()
    {
        // _paused makes FixedUpdate return at once. PauseExit unfreezes the back wheel's body but
        // leaves the fire effects for input-mode FixedUpdate to set again.
        _paused = true;
        if (fireEff1)
        {
            fireEff1.gameObject.SetActive(false);
        }
        if (fireEff2)
        {
            fireEff2.gameObject.SetActive(false);
        }
        bkcol.attachedRigidbody.freezeRotation = true;
    }
    public void FinishRace()
    {
        rb.velocity = Vector2.zero;
        Pause();
   
    }
    public void PauseExit()
    {
        _paused = false;
        bkcol.attachedRigidbody.freezeRotation = false;

    }

    public void Crash()
    {
        // GameManager.isPause makes FailChecker ignore later fails and trigger exits; the
        // explosion follows 0.2 s later.
        _iscrashed = true;
        GameManager.isPause = true;
        Invoke("ExploidTruck", .2f);
        Follow.Instance.StopCam();
    }

    public void RefillFuel()
    {
        // Adds 40, capped at 100: 50 becomes 90, and 80 becomes 100.
        fuel += 40f;
        if (fuel > 100f)
        {
            fuel = 100;
        }
    }

    void FixedUpdate()
    {

        // Paused steps also skip the ground check, so isGrounded and val keep their values.
        if (_paused)
        {
            return;
        }


        if (controlss == CONTROLS.auto)
        {

            // The side rays start 5 units up and 5 to either side, and reach 50 straight down. The
            // third ray looks 7 ahead along the facing. All three hit only OpponentPath.
            Vector3 rayorigin = transform.position + new Vector3(-5, 5, 0);
            Vector3 rayorigin1 = transform.position + new Vector3(5, 5, 0);

            RaycastHit2D hit = Physics2D.Raycast(rayorigin, Vector3.down, 50, 1 << LayerMask.NameToLayer("OpponentPath"));
            RaycastHit2D hit1 = Physics2D.Raycast(rayorigin1, Vector3.down, 50, 1 << LayerMask.NameToLayer("OpponentPath"));
            RaycastHit2D hit2 = Physics2D.Raycast(transform.position, transform.right, 7, 1 << LayerMask.NameToLayer("OpponentPath"));

            if (hit.collider != null)
            {
                Vector3 temp = hit.point;
                temp.z = rayorigin.z;
                aip[0] = temp;
            }

            if (hit1.collider != null)
            {
                Vector3 temp = hit1.point;
                temp.z = rayorigin1.z;
                aip[1] = temp;
            }

            // A path ahead resets speed to MinSpeed, so while it stays ahead, speed is at most
            // MinSpeed plus 0.5.
            if (hit2.collider)
            {
                aispeed = MinSpeed;
            }

            if (hit.collider != null)
            {
                Vector3 temp = bkcol.transform.position - transform.up * (bkcol.radius + 0.05f);
                RaycastHit2D hit3 = Physics2D.Raycast(temp, -transform.up, 0.2f);
                if (hit3.collider != null)
                {
                    // With ground of any layer within 0.2 under the back wheel, speed gains 0.5 a
                    // step up to MaxSpeed and becomes velocity along the facing. For example,
                    // going from MinSpeed 3 to MaxSpeed 10 takes 14 steps.
                    aispeed += 0.5f;

                    aispeed = Mathf.Clamp(aispeed, 0, MaxSpeed);
                    rb.velocity = transform.right * aispeed;
                }

            }

            // eulerAngles.z runs from 0 to 360. A tilt of 60 to 100 gets negative torque and a
            // tilt of 270 to 340 gets positive torque, each ten times the speed.
            if (transform.eulerAngles.z > 60 && transform.eulerAngles.z < 100)
            {
                rb.AddTorque(-rb.velocity.magnitude * 10);
            }

            if (transform.eulerAngles.z > 270 && transform.eulerAngles.z < 340)
            {
                rb.AddTorque(rb.velocity.magnitude * 10);
            }

            // After 51 straight steps with x velocity at or under 0.01 (about 1 s at a 0.02 s
            // fixed step), the vehicle is set upright and lifted 3 units.
            if (rb.velocity.x <= .01f)
            {
                autocounter++;
                if (autocounter > 50)
                {
                    print("Opponent RESSETTED");
                    transform.eulerAngles = Vector3.zero;
                    transform.position += new Vector3(0, 3, 0);
                    autocounter = 0;
                }
            }
            else
            {
                autocounter = 0;
            }
        }

        else if (controlss == CONTROLS.input)
        {
            // Only an empty tank pauses, which stops later steps, so the out-of-fuel UI is shown
            // once. A crash with fuel left returns here every step.
            if (fuel <= 0 || _iscrashed)
            {
                if (fireEff1.gameObject.activeInHierarchy)
                {
                    fireEff1.gameObject.SetActive(false);
                    fireEff2.gameObject.SetActive(false);
                }
                forwardMul = 0;
                TiltingMul = 0;

                if (fuel <= 0)
                {
                    if (mc != null)
                        mc.ShowOutofFuelUI();
                    _paused = true;
                }

                return;
            }

            // The ray origins sit 0.05 past each wheel's radius along the vehicle's down. The back
            // ray reaches 0.6 and the front ray 0.2, and both hit any layer.
            Vector3 posb = bkcol.transform.position - transform.up * (bkcol.radius + 0.05f);
            Vector3 posf = frcol.transform.position - transform.up * (frcol.radius + 0.05f);

            RaycastHit2D hit = Physics2D.Raycast(posb, -transform.up, 0.6f);
            RaycastHit2D hitf = Physics2D.Raycast(posf, -transform.up, 0.2f);

            // While mouse button 0 is held, MobileControls supplies both values; otherwise the
            // keyboard axes do.
            if (Input.GetMouseButton(0))
            {
                    if (mc != null){
                        forwardMul = mc.GetAcc();
                        TiltingMul = mc.GetLean();

                    }
            }
            else// for pc build
            {
                forwardMul = Input.GetAxis("Vertical");
                TiltingMul = Input.GetAxis("Horizontal");
            }

            // Without a keyboard throttle, the mobile controls' throttle (the slider or the latched
            // accelerator) also holds when no touch is down.
            if (mc != null && forwardMul == 0)
                forwardMul = mc.GetAcc();
            if (hit.collider != null) // Acceleration Control - Forward and Backward
            {
                // The drive force is facing times throttle times Acceleration, which is 150 at
                // full throttle by default.
                rb.transform.GetComponent<Rigidbody2D>().AddForce(transform.right * forwardMul * Acceleration);
                //Burn Fuel
                if (forwardMul > 0)
                {
                    //Burn fuel Fast
                    fuel -= forwardMul * 0.07f;

                    // Throttle at or under 0.05 costs another 0.005. Full throttle burns 0.07 a
                    // step, which empties 100 fuel in about 1429 steps, near 28.6 s at 0.02 s.
                    if (forwardMul <= 0.05f)
                    {
                        fuel -= .005f;
                    }
                    if (mc != null)
                        mc.SetPlayerFuelGUI(fuel);
                }
                else
                {
                    //Burn fuel Fast
                    fuel -= forwardMul * -0.07f;

                    // Zero throttle lands here: the scaled term is 0, but this line still costs
                    // 0.005 a step. Full reverse burns 0.07, like full forward.
                    if (forwardMul > -0.05f)
                    {
                        fuel -= .005f;
                    }
                    if (mc != null)
                        mc.SetPlayerFuelGUI(fuel);
                }


                // Control Dust

                if (rb.velocity.magnitude > 5)
                {
                    // Dust emits at three times the speed above 5, so 30 at speed 10.
                    DustEff.emissionRate = rb.velocity.magnitude * 3;
                }
                else
                {
                    DustEff.emissionRate = 0;
                }


            }
            else
            {

                // Off the ground, throttle instead spins the back wheel's own body: full forward
                // gives -100 torque.
                bkcol.transform.GetComponent<Rigidbody2D>().AddTorque(-100 * forwardMul);
            }


            // Play audio according to speed 1.5 min
            currentSpeed = rb.velocity.magnitude * .2f;
            // Pitch is a fifth of speed, capped at 1 and zeroed under 0.3. Speed 4 gives 0.8 and
            // speed 1 gives 0, so pitch is 0 below speed 1.5.
            pitch = (currentSpeed);
            if (pitch > 1f)
            {
                pitch = 1f;
            }
            else if (pitch < .3f)
            {
                pitch = 0f;
            }
            accelAudio.pitch = pitch;

            // Idle stops once pitch is non-zero, and restarts only below speed 1.5, where pitch is
            // 0.
            if (pitch > 0 && idleAudio.isPlaying)
            {
                idleAudio.Stop();
            }
            else if (!idleAudio.isPlaying)
            {
                if (rb.velocity.magnitude < 1.5f)
                {
                    idleAudio.Play();
                }

            }

            // Play fire Effects
            if (forwardMul > 0 && isEnableFireEffect)
            {
                fireEff1.gameObject.SetActive(true);
                fireEff2.gameObject.SetActive(true);
            }
            else
            {
                fireEff1.gameObject.SetActive(false);
                fireEff2.gameObject.SetActive(false);
            }

            if (hit.collider == null || hitf.collider == null) //if any wheel is not on the ground
            {
                // Lean spins the body only with a wheel off the ground: full lean takes 15 from
                // angular velocity each step.
                rb.angularVelocity -= TiltingMul * 15;
            }

            rb.velocity = rb.velocity * .99f; // Air Drag adjustement for high speed

            // The lean is cleared each step so it must be re-read every step; the throttle stays for the
            // wagons, which push with it in their own step.
            TiltingMul = 0;


            if (Input.GetKeyDown(KeyCode.Space))
            {
                Flip1();
            }
            else if (Input.GetKeyDown(KeyCode.A))
            {
                Flip2();
            }
        }

        // Control Gravity 
        RaycastHit2D[] cc = Physics2D.RaycastAll(transform.position, -transform.up, 3);

        // Any hit other than this transform, on a 3-unit ray down from the centre, counts as
        // grounded. val counts airborne seconds and resets on contact.
        isGrounded = false;

        foreach (var r in cc)
        {
            if (r.transform != transform && r.collider != null)
            {
                isGrounded = true;
            }
        }
        if (!isGrounded)
        {
            val += Time.deltaTime;
        }
        else
        {
            val = 0;
        }
    }

    public void SetToNormal()
    {
        // Zeroes rotation on every axis and brings back the real wheels and joints after a flip.
        transform.rotation = Quaternion.Euler(Vector3.zero);
        frontWheels.SetActive(true);
        rareWheels.SetActive(true);
        dummyWheels.SetActive(false);
        joint1.enabled = true;
        joint2.enabled = true;
    }

    public void Flip1()
    {
        // Dummy wheels stand in, and the wheel joints stay off, during a relative, linear 360
        // degree turn about Y over 0.5 s.
        frontWheels.SetActive(false);
        rareWheels.SetActive(false);
        dummyWheels.SetActive(true);
        joint1.enabled = false;
        joint2.enabled = false;

        transform.DORotate(new Vector3(0, 360, 0), .5f).OnComplete(SetToNormal).SetRelative().SetEase(Ease.Linear);
    }
    public void Flip2()
    {
        // Same as Flip1, but the turn is about X.
        frontWheels.SetActive(false);
        rareWheels.SetActive(false);
        dummyWheels.SetActive(true);
        joint1.enabled = false;
        joint2.enabled = false;

        transform.DORotate(new Vector3(360, 0, 0), .5f).OnComplete(SetToNormal).SetRelative().SetEase(Ease.Linear);
    }

    public float GetPitch()
    {
        return pitch;
    }



    [SerializeField]
    GameObject[] engines;
    [SerializeField]
    GameObject frontWheels;
    [SerializeField]
    GameObject rareWheels;
    [SerializeField]
    GameObject dummyWheels;
    [SerializeField]
    public WheelJoint2D joint1;
    [SerializeField]
    public WheelJoint2D joint2;

    float pitch;
    float currentSpeed;
    public bool isGrounded;
    float val;

    void SelectEngine()
    {
        foreach (GameObject e in engines)
        {
            e.SetActive(false);
        }
        // selectedBike must be a valid index into engines.
        engines[UpgradeHandler.selectedBike].SetActive(true);
    }
}
