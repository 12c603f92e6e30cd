/*
 * Picks which Cinemachine virtual camera is live by raising and lowering camera priorities, and
 * sets the brain's default blend time before each switch. Start finds the player car, enemy
 * vehicle and level manager, sets the follow targets, builds the car/enemy target group and, when
 * the saved follow preference is on, runs the enemy-car intro. The static methods act through inst
 * (set in Awake) and cBrain (set in Start), so nothing may call them before this component has
 * started. Each physics step sizes the main lens from car speed and switches the group camera by
 * enemy distance, with a cooldown that Update counts down.
 */
using System.Collections;
using UnityEngine;
using Cinemachine;

public class BehaviorCamera : MonoBehaviour
{
    public static bool follow
    {
        get
        {
            // A missing key reads as true, so follow defaults to on; bool.ToString writes
            // "True"/"False", which bool.Parse reads back.
            return !PlayerPrefs.HasKey("follow") || bool.Parse(PlayerPrefs.GetString("follow"));
        }
        set
        {
            PlayerPrefs.SetString("follow", value.ToString());
            PlayerPrefs.Save();
        }
    }


    [SerializeField] private CinemachineVirtualCamera vcamMain; //основная
    [SerializeField] private CinemachineVirtualCamera vcamMainFly; //основная при полете
    [SerializeField] private CinemachineVirtualCamera vcamEnemyCar; //авто противника
    [SerializeField] private CinemachineVirtualCamera vcamGroup; //группа техники
    [SerializeField] private CinemachineVirtualCamera vcamTriggerGroup;
    [SerializeField] private CinemachineVirtualCamera vcamFinish;

    [Space(8)]
    [SerializeField] private CinemachineTargetGroup targetGroup;
    [SerializeField] private CinemachineTargetGroup targetTriggerGroup;

    [SerializeField] private AnimationCurve curveCameraDistance;

    private Transform enemyCar;
    private Transform transformCar;
    private Rigidbody2D carBody;
    private Car car;

    private float timeFocusOnGroup;

    private static CinemachineBrain cBrain;
    private static BehaviorCamera inst;
    void Awake()
    {
        inst = this;
    }
    void Start()
    {
        // enemyCar stays null in levels without an EnemyVehicle; FixedUpdate checks it before
        // measuring distance.
        if(FindObjectOfType<EnemyVehicle>()) enemyCar = FindObjectOfType<EnemyVehicle>().transform;
        vcamFinish.Follow = FindObjectOfType<LevelManager>().transform;
        car = FindObjectOfType<Car>();
        transformCar = car.transform;
        carBody = transformCar.GetComponent<Rigidbody2D>();
        cBrain = Camera.main.GetComponent<CinemachineBrain>();

        vcamEnemyCar.Follow = enemyCar;

        LevelManager.cvcb = vcamMain;
        
        // Weights 10 against 3 pull the group's framing toward the player car.
        targetGroup.m_Targets = new CinemachineTargetGroup.Target[2]
        {
            new CinemachineTargetGroup.Target
            {
                target = transformCar,
                weight = 10,
                radius = 5
            },
            new CinemachineTargetGroup.Target
            {
                target = enemyCar,
                weight = 3,
                radius = 5
            },

        };

        vcamMain.m_Follow = transformCar;
        vcamMainFly.m_Follow = transformCar;

        if (follow)
        {
            StartCoroutine(StartBehaviorCamera());
        }
        

    }

    /// <summary>
    /// Shows the enemy car at priority 12 for 2.8 s, then drops it to 9 so the brain blends back
    /// over 1.9 s, and starts the engine sound if it isn't playing and the set has a start clip.
    /// </summary>
    IEnumerator StartBehaviorCamera()
    {
        vcamEnemyCar.Priority = 12;
        yield return new WaitForSeconds(2.8f);
        cBrain.m_DefaultBlend.m_Time = 1.9f;
        vcamEnemyCar.Priority = 9;
        if(CarSound.inst && !CarSound.inst.source.isPlaying && CarSound.inst.soundSet.startEngine)
        {
            CarSound.inst.StartCoroutine(CarSound.inst.StartEngine());
        }
    }

    /// <summary>
    /// Ends the intro at once with the same values; it doesn't stop a running intro coroutine,
    /// which later writes the same values again.
    /// </summary>
    public static void Skip()
    {
        cBrain.m_DefaultBlend.m_Time = 1.9f;
        inst.vcamEnemyCar.Priority = 9;
    }

    /// <summary>
    /// Radii 50 and 30 keep the framing wide until SetSizeTargets tightens it; priority 18 lifts
    /// this camera above all the others this class sets, and the 0.38 s blend makes the cut quick.
    /// </summary>
    public static void StartTriggerGroupFollow(Transform target)
    {
        inst.targetTriggerGroup.m_Targets = new CinemachineTargetGroup.Target[2]
        {
            new CinemachineTargetGroup.Target
            {
                target = inst.transformCar,
                weight = 0.5f,
                radius = 50
            },
            new CinemachineTargetGroup.Target
            {
                target = target,
                weight = 0.5f,
                radius = 30
            },

        };

        inst.vcamTriggerGroup.Priority = 18;

        cBrain.m_DefaultBlend.m_Time = 0.38f;

        SlowMoManager.StartSlowMo();
    }

    /// <summary>
    /// Indexes 0 and 1 rely on StartTriggerGroupFollow having filled the array with two targets.
    /// </summary>
    public static void SetSizeTargets()
    {
        inst.targetTriggerGroup.m_Targets[0].radius = 10;
        inst.targetTriggerGroup.m_Targets[1].radius = 10;
    }

    /// <summary>
    /// Priority 5 hands control back, and the blend returns to the default 1.9 s.
    /// </summary>
    public static void StopTriggerGroupFollow()
    {
        inst.vcamTriggerGroup.Priority = 5;
        cBrain.m_DefaultBlend.m_Time = 1.9f;
    }

    public static void StartFly()
    {
        if (inst)
        {
            inst.vcamMainFly.Priority = 11;
        }
    }

    public static void StopFly()
    {
        if (inst)
        {
            // When countShotDown is above zero the return from the flight camera blends in 0.58 s;
            // that time stays until another method resets it.
            if (UI.ui.countShotDown > 0)
            {
                cBrain.m_DefaultBlend.m_Time = 0.58f;
            }
            inst.vcamMainFly.Priority = 8;
        }

        
    }

    public static void Finish()
    {
        // Nothing in this class lowers this priority again.
        inst.vcamFinish.Priority = 18;
    }

    private void FixedUpdate()
    {
        // Runs every physics step, so it overrides any other setting of this lens size while the
        // car moves.
        this.vcamMain.m_Lens.OrthographicSize = curveCameraDistance.Evaluate(carBody.velocity.magnitude);

        if (enemyCar)
        {
            float distanceToEnemy = Vector2.Distance(car.fuelTank.transform.position, enemyCar.position);
            // Within 10–17 units of the fuel tank, after the cooldown, the group camera goes live
            // for at least 3 s; e.g. at 12 units it rises to 11, and if the distance is 20 three
            // seconds later the else branch drops it to 8. If the distance is still inside the
            // band, it is raised again and held another 3 s.
            if (distanceToEnemy > 10 && distanceToEnemy < 17 && timeFocusOnGroup < 0)
            {
                this.vcamGroup.Priority = 11;
                timeFocusOnGroup = 3;
            }
            else if(timeFocusOnGroup < 0 && vcamGroup.Priority == 11)
            {
                this.vcamGroup.Priority = 8;
                timeFocusOnGroup = 3;
            }
        }
    }

    private void Update()
    {
        timeFocusOnGroup -= Time.deltaTime;
        // Shows the HUD on every frame in which the active blend weight is above 0.9, near the end
        // of a blend.
        if (cBrain.ActiveBlend != null && cBrain.ActiveBlend.BlendWeight > 0.9f)
        {
            UI.ShowHud();
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            // Only saves the preference; the intro reads it in Start, so the change shows on the
            // next load.
            follow = follow ? false : true;
        }

    }

    

}
