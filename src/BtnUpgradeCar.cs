/*
 * Binds an upgrade button to one part of the current car and shows that part's stage icons and
 * next price. Initialize takes the car from Garage, or from any Car in the scene, and reads the
 * part's stage count, base price and sprite. It then destroys the old stage icons, spawns new ones
 * and, one frame later, colours the bought stages through UpdateViewStages. A click spends the
 * current price and hands the button to Garage.SelectUpgradablePart. Reaching the last stage sets
 * max, which blocks further purchases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BtnUpgradeCar : MonoBehaviour {

    public enum PartName
    {
        Engine,
        Stabs,
        Transmission,
        FuelTank,
        Armor,
        Weapon,
        Wheel
    }
    /// <summary>
    /// Selects which car part this button upgrades. The field hides the inherited object name
    /// inside this class.
    /// </summary>
    public PartName name;

    [SerializeField]
    private Transform holderStages;
    [SerializeField]
    private Text txtPrice;
    [SerializeField]
    private Color32 colorUpgraded;
    [SerializeField]
    private GameObject iconStage;
    [Space(5)]
    [SerializeField]
    private AudioClip sound;
    [HideInInspector]
    public int countStage;

    private Car car;
    private int originPrice;
    [SerializeField]
    private float priceMultiplier=1.3f;
    /// <summary>
    /// Price of the next stage. It stays 0 until UpdateViewStages first runs.
    /// </summary>
    private int finalPrice;
    private bool max;

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Can run again after Awake. Each call reloads the car and rebuilds the stage icons.
    /// </summary>
    public void Initialize()
    {
        car = Garage.GetCurrentCar();
        if (!car)
        {
            car = FindObjectOfType<Car>();
        }
        max = false;
        // Without a car, the stage count, price and icons keep their earlier values.
        if (!car)
        {
            return;
        }
        if (name == PartName.Engine)
        {
            countStage = car.engine.GetComponent<Engine>().countStage;
            originPrice = car.engine.GetComponent<Engine>().price;
            // The fill is delayed by one frame because the Destroy calls below only take effect at
            // the end of the frame. Until then, the old icons would still shift the child indices
            // that UpdateViewStages relies on.
            StartCoroutine(DelayFillStages(car.stageEngine));
            transform.GetChild(0).GetComponent<Image>().sprite = car.engine.GetComponent<SpriteRenderer>().sprite;
        }
        if (name == PartName.Stabs)
        {
            countStage = car.stabs.GetComponent<Stabs>().countStage;
            originPrice = car.stabs.GetComponent<Stabs>().price;
            StartCoroutine(DelayFillStages(car.stageStabs));
            transform.GetChild(0).GetComponent<Image>().sprite = car.stabs.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
        }
        if (name == PartName.Transmission)
        {
            countStage = car.transmission.GetComponent<Transmission>().countStage;
            originPrice = car.transmission.GetComponent<Transmission>().price;
            StartCoroutine(DelayFillStages(car.stageTransmission));
            transform.GetChild(0).GetComponent<Image>().sprite = car.transmission.GetComponent<SpriteRenderer>().sprite;
        }
        if (name == PartName.FuelTank)
        {
            countStage = car.fuelTank.GetComponent<FuelTank>().countStage;
            originPrice = car.fuelTank.GetComponent<FuelTank>().price;
            StartCoroutine(DelayFillStages(car.stageFuel));
            transform.GetChild(0).GetComponent<Image>().sprite = car.fuelTank.GetComponent<SpriteRenderer>().sprite;
        }
        if (name == PartName.Armor)
        {
            // Armor and weapon use the array lengths as stage counts. The armor sprite comes from
            // armors[1], so that array needs at least two entries.
            countStage = car.armors.Length;
            originPrice = car.priceArmor;
            StartCoroutine(DelayFillStages(car.stageArmor));
            transform.GetChild(0).GetComponent<Image>().sprite = car.armors[1].GetComponent<SpriteRenderer>().sprite;
        }
        if (name == PartName.Weapon)
        {
            countStage = car.weapons.Length;
            originPrice = car.priceWeapon;
            StartCoroutine(DelayFillStages(car.stageWeapon));
            transform.GetChild(0).GetComponent<Image>().sprite = car.weapons[0].GetComponent<SpriteRenderer>().sprite;
        }
        if (name == PartName.Wheel)
        {
            // Wheels have one stage fewer than they have sprites.
            countStage = car.GetComponentInChildren<Wheel>().wheelSprites.Length - 1;
            originPrice = car.GetComponentInChildren<Wheel>().price;
            StartCoroutine(DelayFillStages(car.stageWheels));
            transform.GetChild(0).GetComponent<Image>().sprite = car.GetComponentInChildren<Wheel>().GetComponent<SpriteRenderer>().sprite;
        }
        for(int i = 0; i < holderStages.childCount; i++)
        {
            Destroy(holderStages.GetChild(i).gameObject);
        }
        // Spawns exactly countStage icons, which UpdateViewStages later indexes from the end.
        for(int i = 0; i < countStage; i++)
        {
            Instantiate(iconStage, holderStages);
        }
    }

    IEnumerator DelayFillStages(int currentStages)
    {
        yield return null;
        UpdateViewStages(currentStages);
    }

    // Use this for initialization
    void Start () {
		
	}
    public void OnClick(int indexUpgradablePart)
    {
        // A purchase needs enough coins and a part that is not yet at max.
        if (UI.currentCoins >= finalPrice && !max)
        {
            UI.currentCoins -= finalPrice;
            Garage.SelectUpgradablePart(indexUpgradablePart, this);
            if(SoundsManager.enabled)
            {
                SoundsManager.CreateSound(car.transform, sound).priority = 1;
            }
        }
    }

    public void UpdateViewStages(int currentStage)
    {
        for ( int i =0; i < currentStage; i++)
        {
            // Colours icons from the last child backwards. With countStage 5 and currentStage 2,
            // children 4 and 3 turn colorUpgraded. A currentStage above countStage would ask for a
            // negative index.
            holderStages.GetChild(countStage - 1  - i).GetComponent<Image>().color = colorUpgraded;
        }
        if (currentStage < countStage)
        {
            // Truncates before multiplying by the base price. With a multiplier of 1.3 and a base
            // price of 100, stage 0 costs (int)1.3*100 = 100, stage 1 costs (int)2.6*100 = 200 and
            // stage 2 costs (int)3.9*100 = 300.
            finalPrice = ((int)((currentStage + 1)*priceMultiplier)) * (originPrice);
            txtPrice.text = finalPrice.ToString();
        }else
        {
            // At the last stage the price text becomes a fixed label, max blocks OnClick, and
            // Garage is asked to re-check the car's upgrade level.
            txtPrice.text = "最大";
            max = true;
            Garage.CheckLevelUpgradeCar();
        }
    }
    public bool GetMax()
    {
        return max;
    }
}
