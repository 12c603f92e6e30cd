/*
 * Drives an enemy vehicle by pushing its wheel motors faster on every physics step and matches an
 * engine sound's pitch to the first wheel's motor speed. Start collects the child WheelJoint2D
 * components, copies their motors, derives the body mass from the shared static car and builds the
 * pitch curve. FixedUpdate then calls Gas, which writes each updated motor back to its joint. The
 * static car must be set before Start runs, and source exists only if sound was enabled at Start.
 */
using UnityEngine;

public class EnemyVehicle : MonoBehaviour
{
    [SerializeField] WheelJoint2D[] wheelJoints;
    [SerializeField] JointMotor2D[] wheelMotors;
    [SerializeField] Rigidbody2D corpus;
    
    [Space(5)]
    [SerializeField] AudioClip engineSound;
    [SerializeField] AnimationCurve pitchCurve;
    AudioSource source;

    /// <summary>
    /// швидкість машини
    /// </summary>
    public float maxSpeed = -5000;
    public float brakeForce = 12000;
    float angleCar;
    WheelJoint2D joint;


    float maxBackSpeed = 50000;
    //коли гонить машина
    [SerializeField] float acceleration = 1500;

    //коли тормозить машина
    float deacceleration = -3000;
    float gravity = 9.8f;
    public static Car car;

    void Start()
    {
        wheelJoints = GetComponentsInChildren<WheelJoint2D>();
        // Update reads this first wheel's motor speed to set the pitch. Start throws if there are
        // no child wheel joints.
        joint = wheelJoints[0];

        wheelMotors = new JointMotor2D[wheelJoints.Length];
        for (int i = 0; i < wheelMotors.Length; i++)
        {
            wheelMotors[i] = wheelJoints[i].motor;
        }

        corpus.mass = (float)(car.GetTotalMass() / 3);
        print(car.GetTotalMass());

        pitchCurve.AddKey(0f, 1f);
        // The curve maps motor speed 0 to pitch 1 and maxSpeed (-5000) to pitch 2, so the pitch
        // rises as the motor speed goes more negative.
        pitchCurve.AddKey(maxSpeed, 2f);


        if (SoundsManager.enabled)
        {
            source = SoundsManager.CreateSound3D(transform, engineSound, true);
            source.GetComponent<SoundHolder>().pitchControl = () => 
            {
            };
            source.priority += Random.Range(0, 8);
        }

        
    }

    //гнать машину
    public void Gas()
    {
        for (int i = 0; i < wheelMotors.Length; i++)
        {
            
            // Each step lowers the motor speed, and the clamp range [-5000, 50000] treats negative
            // speed as forward. For example, with a zero angle term, acceleration 1500 and a 0.02
            // s step lower the speed by 30 per step until it stops at -5000.
            wheelMotors[i].motorSpeed = Mathf.Clamp(wheelMotors[i].motorSpeed - (acceleration - gravity * Mathf.PI * (angleCar / 180) * 80) * Time.deltaTime
                , maxSpeed, maxBackSpeed);

            // JointMotor2D is a struct, so the edited copy has no effect until it is assigned back
            // to the joint.
            wheelJoints[i].motor = wheelMotors[i];
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        
    }
    void FixedUpdate()
    {
        Gas();
    }
    void Update()
    {
        if (SoundsManager.enabled)
        {
            if (Time.timeScale < 1)
            {
                // During slow motion the pitch is cut to a third of the curve value.
                source.pitch = pitchCurve.Evaluate(joint.motor.motorSpeed) / 3;
            }
            else
            {
                source.pitch = pitchCurve.Evaluate(joint.motor.motorSpeed);
            }
        }
    }
}
