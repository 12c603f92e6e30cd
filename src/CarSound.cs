/*
 * Plays the player car's engine audio. Start keeps inst, takes the static car's rigidbody (the car
 * must be set first), loops the idle clip and finds the wheel joint tagged CAR. Update maps speed
 * to pitch through curvePitch and divides it in slow motion; while gas is held it adds one-shot
 * first-start or acceleration sounds, which it removes on release. StartEngine plays the start
 * clip and then starts the idle loop.
 */
using System.Collections;
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class CarSound : MonoBehaviour
{
    public CarSoundSet soundSet;
    public AudioSource startSound;
    public static Car car;
    
    [HideInInspector] public AudioSource source;

    private WheelJoint2D wheelJoint;
    private Rigidbody2D carBody;
    private AudioSource firstStart;
    private AudioSource gasOn;

    private bool gas;

    [SerializeField] private AnimationCurve curvePitch;

    public static CarSound inst;



    void Start()
    {
        inst = this;

        source = GetComponent<AudioSource>();

        carBody = car.GetComponent<Rigidbody2D>();

        source.clip = soundSet.idleEngine;
        source.loop = true;
        
        WheelJoint2D[] wheelJoints = car.GetComponentsInChildren<WheelJoint2D>();

        foreach (var item in wheelJoints)
        {
            // Takes the first joint tagged CAR; if there is none, wheelJoint stays null.
            if(item.tag == "CAR")
            {
                wheelJoint = item;
                break;
            }
        }

        // These keys map speed 0 to pitch 1 and speed 111 to pitch 3, on top of any keys set in
        // the inspector.
        curvePitch.AddKey(0, 1);
        curvePitch.AddKey(111f, 3);
    }

    public IEnumerator StartEngine()
    {
        startSound = SoundsManager.CreateSound(CarSound.car.transform, soundSet.startEngine);
        startSound.priority = 10;

        float time = startSound.clip.length / 2;

        StartCoroutine(Blipping(soundSet.blippingTime));
        
        // The idle loop starts halfway through the start clip, so the two overlap.
        yield return new WaitForSeconds(time);

        source.Play();
    }

    IEnumerator Blipping(float blippingTime)
    {
        yield return new WaitForSeconds(blippingTime);

        if (!CarSound.car.GetComponentInChildren<Silencer>())
        {
            yield break;
        }

        // Calls the silencer's StartEngine on 18 consecutive frames, looking it up again each
        // frame.
        for (int i = 0; i < 18; i++)
        {
            CarSound.car.GetComponentInChildren<Silencer>().StartEngine();
            yield return null;
        }
    }

    IEnumerator SwitchIdleSound()
    {
        yield return new WaitForSeconds(source.clip.length - 0.5f);

        source.clip = soundSet.idleEngine;
        source.loop = true;
        source.Play();
    }

    void Update()
    {
        if (Time.timeScale < 1)
        {
            // In slow motion the curve is divided by 3, so the pitch-3 key gives 1, and the
            // overlay sounds play at 0.38.
            source.pitch = curvePitch.Evaluate(carBody.velocity.magnitude) / 3;
            if (firstStart)
            {
                firstStart.pitch = 0.38f;
            }
            if (gasOn)
            {
                gasOn.pitch = 0.38f;
            }
        } else
        {
            if (InputController.gas)
            {
                source.pitch = curvePitch.Evaluate(carBody.velocity.magnitude);
            }
            else
            {
                // After release the pitch falls 0.05 per frame back to 1; e.g. from 2.0 it takes
                // 20 frames.
                if (source.pitch > 1) source.pitch -= 0.05f;
                else
                {
                    source.pitch = 1;
                }
            }
        }
        
        if (InputController.gas)
        {
            // The first-start sound plays only when none exists, the wheel motor speed is above -1
            // and fuel is above 1; otherwise the gas flag lets the acceleration sound start once
            // per press.
            if (!firstStart && wheelJoint.motor.motorSpeed > -1 && CarSound.car.fuelAmount > 1)
            {
                firstStart = SoundsManager.CreateSound(CarSound.car.transform, soundSet.firstStart);
            }
            else
            {
                if (!gas && !gasOn)
                {
                    gasOn = SoundsManager.CreateSound(CarSound.car.transform, soundSet.acceleration);
                    gas = true;
                }
            }
        }
        else
        {
            // The first-start sound is removed only if it is still playing, and the acceleration
            // sound is always removed; clearing gas lets the next press play it again.
            if(firstStart && firstStart.isPlaying)
            {
                Destroy(firstStart.gameObject);
            }
            if (gasOn)
            {
                Destroy(gasOn.gameObject);
            }
            gas = false;
        }
    }
}
