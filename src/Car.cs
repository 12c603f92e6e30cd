/*
 * Drives a 2D vehicle whose wheels are WheelJoint2D motors. Each frame, Update reads the gas and
 * brake input and shifts every wheel's motor speed, and FixedUpdate's tilt angle feeds a slope
 * term into that change. Awake hands this car to several static fields and applies upgrade levels
 * stored in PlayerPrefs. Start caches the joints and their motors, and Gas, Brake and
 * Deaccelaration need that cache before they run. Gas pushes motor speed toward the negative
 * maxSpeed, and braking and coasting pull it back toward zero. Fuel drains while gas is applied;
 * once it is empty and the body is almost still, level completion is shown once.
 */
using UnityEngine;
using YG;

public class Car : MonoBehaviour
{
	/// <summary>
	/// These two arrays are parallel, index for index. Start refills both from the children, so
	/// values set in the inspector are replaced.
	/// </summary>
	[SerializeField] WheelJoint2D[] wheelJoints;
	[SerializeField] JointMotor2D[] wheelMotors;

	[SerializeField] Rigidbody2D corpus;

	[Header("Upgradable Parts")]
	public GameObject stabs;

	public GameObject engine;

	public GameObject fuelTank;

	public GameObject transmission;

	public GameObject sawHolder;

	public GameObject[] weapons;
	public GameObject[] armors;
	[Header("References")]
	[SerializeField] GameObject spark, preview;

	public int priceWeapon = 300;
	public int priceArmor = 110;

	/// <summary>
	/// Signed tilt in degrees within (-180, 180], refreshed in FixedUpdate.
	/// </summary>
	float angleCar;

	/// <summary>
	/// Lower clamp bound on motor speed and the limit that Gas drives toward. maxBackSpeed below is
	/// the upper bound.
	/// </summary>
	public float maxSpeed = -12000f;
	public float brakeForce = 12000f;
	float maxBackSpeed = 50000f;
	[SerializeField] float acceleration = 1500f;
	float deacceleration = -3000.0f;

	float gravity = 9.8f;

	public float fuelAmount = 100.0f;
	public float fuelConsumption = 0.10f;
	public float engineVolume = 1.0f;

	/// <summary>
	/// Keeps the level-complete screen from being shown more than once.
	/// </summary>
	bool stoped = false;

	Silencer silencer;

	/// <summary>
	/// The static references are assigned before the Set* calls, so upgrade levels read from
	/// PlayerPrefs are applied before the first frame.
	/// </summary>
	private void Awake()
	{
		Transmission.car = this;

		Engine.car = this;

		FuelTank.car = this;

		SetEngine();
		SetFuelTank();
		SetArmor();
		SetTransmission();
		SetStabs();
		SetWeapon();
		SetWheels();
		FuelDatchick.car = this;
		EnemyVehicle.car = this;
	}

	void Start()
	{
		int index = 0;
		// Reads the fifth character of the object name as a one-based car number. For example,
		// "Car 3(Clone)" gives '3', so indexCurrentCar becomes 2. A non-digit falls back to
		// countCars. Names shorter than five characters make Substring throw.
		if (int.TryParse(gameObject.name.Substring(4, 1), out index))
		{
            Garage.indexCurrentCar = index - 1;
		}
		else
		{
			Garage.indexCurrentCar = Garage.countCars;
		}

		SoundsManager.CreateCarSound(this);

		CarSound.car = this;


		silencer = GetComponentInChildren<Silencer>();

		wheelJoints = GetComponentsInChildren<WheelJoint2D>();

		wheelMotors = new JointMotor2D[wheelJoints.Length];

		for (int i = 0; i < wheelMotors.Length; i++)
		{

			// JointMotor2D is a struct, so the motor is copied into the array slot through a ref.
			// Later changes must be written back to the joint.
			ref JointMotor2D motor = ref wheelMotors[i];

			motor = wheelJoints[i].motor;

		}

		for (int i = 0; i < transform.childCount; i++)
		{

			// Each child on layer 12 gets a Spark component that holds the spark prefab.
			if (transform.GetChild(i).gameObject.layer == 12)
			{

				transform.GetChild(i).gameObject.AddComponent<Spark>().spark = spark;

			}

		}

		BulletPlayer.car = transform;
	}

	public void Gas()
	{
		if (fuelAmount > 0.0f)
		{

			if (silencer) silencer.StartEngine();

			fuelAmount -= fuelConsumption * Time.deltaTime;

			for (int i = 0; i < wheelMotors.Length; i++)
			{

				// Worked example: acceleration 1500, angle 10°, dt 0.02. The slope term is
				// 9.8·π·(10/180)·80 ≈ 136.8, so the speed drops by (1500−136.8)·0.02 ≈ 27.3,
				// clamped to [-12000, 50000]. A positive tilt weakens the push.
				wheelMotors[i].motorSpeed = Mathf.Clamp(wheelMotors[i].motorSpeed - (acceleration - gravity * Mathf.PI * (angleCar / 180) * 80) * Time.deltaTime, maxSpeed, maxBackSpeed);

				wheelJoints[i].motor = wheelMotors[i];

			}


		}
		else
		{

			if (silencer) silencer.GasUp();

			// With an empty tank, the wheels are braked and the body's drag is raised instead.
			Brake();

			corpus.drag = 1;

		}
	}

	public void Brake()
	{
		// The sign of the first wheel alone picks the direction for all wheels, so at least one
		// wheel joint must exist. The clamps stop the speed at zero instead of letting it cross.
		// For example, -100 + 12000·0.02 gives 140, which is clamped to 0.
		if (wheelMotors[0].motorSpeed > 0)
		{

			for (int i = 0; i < wheelMotors.Length; i++)
			{

				wheelMotors[i].motorSpeed = Mathf.Clamp(wheelMotors[i].motorSpeed - brakeForce * Time.deltaTime, 0, maxBackSpeed);

				wheelJoints[i].motor = wheelMotors[i];

			}

		}
		else if (wheelMotors[0].motorSpeed < 0)
		{
			for (int i = 0; i < wheelMotors.Length; i++)
			{

				wheelMotors[i].motorSpeed = Mathf.Clamp(wheelMotors[i].motorSpeed + brakeForce * Time.deltaTime, maxSpeed, 0);

				wheelJoints[i].motor = wheelMotors[i];

			}
		}
	}

	public void Deaccelaration()
	{
		if (silencer) silencer.GasUp();

		// Coasting eases the speed toward zero. A stopped wheel on a tilt picks its branch from
		// the sign of the angle. For example, at angle 0 and dt 0.02, -1000 becomes -1000 +
		// 3000·0.02 = -940.
		if (wheelMotors[0].motorSpeed < 0 || (wheelMotors[0].motorSpeed == 0 && angleCar < 0))
		{

			for (int i = 0; i < wheelMotors.Length; i++)
			{

				wheelMotors[i].motorSpeed = Mathf.Clamp(wheelMotors[i].motorSpeed - (deacceleration - gravity * Mathf.PI * (angleCar / 180) * 80) * Time.deltaTime, maxSpeed, 0);

				wheelJoints[i].motor = wheelMotors[i];

			}

		}
		else if (wheelMotors[0].motorSpeed > 0 || (wheelMotors[0].motorSpeed == 0 && angleCar > 0))
		{

			for (int i = 0; i < wheelMotors.Length; i++)
			{

				// This mirrors the branch above for positive speeds: 1000 becomes 940 at angle 0
				// and dt 0.02, clamped to [0, maxBackSpeed].
				wheelMotors[i].motorSpeed = Mathf.Clamp(wheelMotors[i].motorSpeed - (-deacceleration - gravity * Mathf.PI * (angleCar / 180) * 80) * Time.deltaTime, 0, maxBackSpeed);

				wheelJoints[i].motor = wheelMotors[i];

			}


		}
	}

	private void FixedUpdate()
	{
		angleCar = transform.localEulerAngles.z;
		// Maps 0..360 to a signed angle, so 350 becomes -10.
		if (angleCar >= 180) angleCar -= 360;

		// StartFly may run for hits met before a GROUND hit, but StopFly follows and the loop ends
		// there. Any ground within 5 units below therefore leaves the camera stopped.
		RaycastHit2D[] h = Physics2D.RaycastAll(transform.position, Vector3.down, 5f);
		if (h.Length > 0)
		{
			foreach (var item in h)
			{
				if (item.transform.CompareTag("GROUND"))
				{
					BehaviorCamera.StopFly();
					break;
				}
				else
				{
					BehaviorCamera.StartFly();
				}

			}
		}
		else
		{
			BehaviorCamera.StartFly();
		}
	}

	void Update()
	{

		if (fuelAmount <= 0.0f)
		{

			// Completion needs the tank empty and a speed below 1. stoped makes it fire only once.
			if (corpus.velocity.magnitude < 1f && !stoped)
			{

				UI.ShowLevelComplete();

				stoped = true;

			}

		}

		if (InputController.gas)
		{

			Gas();

		}
		else
		{

			Deaccelaration();

		}


		// Braking runs after Gas or Deaccelaration, so both can change the speed in the same
		// frame.
		if (InputController.brake)
		{

			Brake();

		}

		// The keyboard keys add to the on-screen input, so holding G with gas pressed runs Gas
		// twice in one frame and uses fuel twice.
		if (Input.GetKey(KeyCode.G))
		{
			Gas();

		}

		if (Input.GetKey(KeyCode.B))
		{

			Brake();

		}

		if (Input.GetKeyDown(KeyCode.C))
		{
			// Deletes every PlayerPrefs key, which resets every stage level to 0.
			PlayerPrefs.DeleteAll();
		}

	}

	public void SetEngine()
	{
		// SetSettings receives the stage even when it is 0. The part is only activated for stages
		// above 0.
		engine.GetComponent<Engine>().SetSettings(stageEngine);
		if (stageEngine > 0)
		{
			engine.SetActive(true);
		}
		else
		{
			engine.SetActive(false);
		}
	}

	public void SetFuelTank()
	{
		fuelTank.GetComponent<FuelTank>().SetSettings(stageFuel);
		if (stageFuel > 0)
		{
			fuelTank.SetActive(true);
		}
		else
		{
			fuelTank.SetActive(false);
		}
	}

	public void SetArmor()
	{
		foreach (var item in armors)
		{
			item.SetActive(false);
		}
		// Activates the first stageArmor pieces. The clamp keeps the index in range, so stage 5
		// with 3 armors shows all 3.
		for (int i = 0; i < Mathf.Clamp(stageArmor, 0, armors.Length); i++)
		{
			armors[i].SetActive(true);
		}
	}

	public void SetTransmission()
	{
		transmission.GetComponent<Transmission>().SetSettings(stageTransmission);
		if (stageTransmission > 0)
		{
			transmission.SetActive(true);
		}
		else
		{
			transmission.SetActive(false);
		}
	}

	public void SetStabs()
	{
		stabs.GetComponent<Stabs>().SetSettings(stageStabs);
		if (stageStabs > 0)
		{
			stabs.SetActive(true);
		}
		else
		{
			stabs.SetActive(false);
		}
	}

	public void SetWeapon()
	{
		foreach (var item in weapons)
		{
			item.SetActive(false);
		}


		for (int i = 0; i < Mathf.Clamp(stageWeapon, 0, weapons.Length); i++)
		{
			weapons[i].SetActive(true);
		}
		// Collision is enabled on the saw holder's joints whatever the weapon stage is.
		if (sawHolder)
		{
			var t = sawHolder.GetComponents<WheelJoint2D>();
			foreach (var item in t)
			{
				item.enableCollision = true;
			}
		}
	}

	public void SetWheels()
	{
		// Applies the stage to every Wheel in the scene, not only to this car's children.
		var w = FindObjectsOfType<Wheel>();
		foreach (var item in w)
		{
			item.SetSettings(stageWheels);
		}
	}

	public void SetAcceleration(int value)
	{
		acceleration = value;
	}

	public void SetMaxSpeed(int value)
	{
		maxSpeed = value;
	}


	/// <summary>
	/// Each stage property keys PlayerPrefs by the object name with "(Clone)" removed and trimmed,
	/// plus a part suffix. For example, "Car 2(Clone)" becomes "Car 2engine". A missing key reads
	/// as 0, and each setter saves at once.
	/// </summary>
	public int stageEngine
	{

		get
		{
			if (PlayerPrefs.HasKey(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "engine"))
			{
				return PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "engine");
			}
			return 0;

		}

		set
		{
			PlayerPrefs.SetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "engine", value);
			PlayerPrefs.Save();

		}

	}

	public int stageStabs
	{

		get
		{
			if (PlayerPrefs.HasKey(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "stabs"))
			{
                return PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "stabs");
			}
			return 0;

		}

		set
		{
			PlayerPrefs.SetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "stabs", value);
			PlayerPrefs.Save();

		}

	}

	public int stageTransmission
	{

		get
		{
			if (PlayerPrefs.HasKey(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "transmission"))
			{
                return PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "transmission");
			}
			return 0;

		}

		set
		{
			PlayerPrefs.SetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "transmission", value);
			PlayerPrefs.Save();

		}

	}

	public int stageFuel
	{

		get
		{
			if (PlayerPrefs.HasKey(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "fuel"))
			{
                return PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "fuel");
			}
			return 0;

		}

		set
		{
			PlayerPrefs.SetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "fuel", value);
			PlayerPrefs.Save();

		}

	}

	public int stageWeapon
	{

		get
		{
			if (PlayerPrefs.HasKey(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "weapon"))
			{
                return PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "weapon");
			}
			return 0;

		}

		set
		{
			PlayerPrefs.SetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "weapon", value);
			PlayerPrefs.Save();

		}

	}

	public int stageArmor
	{

		get
		{
			if (PlayerPrefs.HasKey(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "armor"))
			{
                return PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "armor");
			}
			return 0;

		}

		set
		{
			PlayerPrefs.SetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "armor", value);
			PlayerPrefs.Save();

		}

	}

	public int stageWheels
	{

		get
		{
			if (PlayerPrefs.HasKey(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "wheels"))
			{
                return PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "wheels");
			}
			return 0;

		}

		set
		{
			PlayerPrefs.SetInt(gameObject.name.Replace("(Clone)", string.Empty).Trim() + "wheels", value);
			PlayerPrefs.Save();

		}

	}


	/// <summary>
	/// Only direct children count. Each mass is truncated before it is added, so two bodies of 1.7
	/// give 2, not 3.
	/// </summary>
	public int GetTotalMass()
	{

		int mass = 0;

		for (int i = 0; i < transform.childCount; i++)
		{

			if (transform.GetChild(i).GetComponent<Rigidbody2D>())
			{

				mass += (int)transform.GetChild(i).GetComponent<Rigidbody2D>().mass;

			}

		}

		return mass;

	}


	public void Stop()
	{

		// The drag applies to every Rigidbody2D in the hierarchy, including the root's if it has
		// one.
		Rigidbody2D[] rbs = GetComponentsInChildren<Rigidbody2D>();

		foreach (Rigidbody2D rb in rbs)
		{

			rb.drag = 3.8f;

		}

	}

	public GameObject GetPreview()
	{

		return preview;

	}

}
