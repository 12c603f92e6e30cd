/*
 * Runs the garage scene: it spawns the selected car or keeps one already present, slides cars and
 * previews on and off a platform when switching, applies upgrade stages, toggles sound and blood
 * colour, and loads the chosen map. Which cars are unlocked is a bool array stored in PlayerPrefs
 * as a semicolon-separated string, sized and loaded in Awake. Static members (car, inst,
 * unlockCars) let other classes such as BtnUpgradeCar reach the garage without a reference, so
 * Start must have run before SelectUpgradablePart or CheckLevelUpgradeCar is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Garage : MonoBehaviour
{
    [SerializeField] private GameObject[] cars;
    /// <summary>
    /// Shown in the extra slot past the last car, at index cars.Length.
    /// </summary>
    [SerializeField] private GameObject textox;
    [SerializeField] private Sprite []iconsBlood;
    [SerializeField, Space(8)] Transform pointSpawnCar;
    [SerializeField, Space(8)] Text txtCoins;
    [SerializeField] GameObject p_Upgrade, p_Maps, iconUnlock;
    [SerializeField] GameObject [] btnsSwithcCar;
    [SerializeField] Image iconBtnMaps, iconBlood, soundCrossOut;

    /// <summary>
    /// Handle of the latest slide-in, stopped if the player switches again before it ends.
    /// </summary>
    Coroutine cororo;
    GameObject carObject;
    BtnMap[] btnsMap;
    /// <summary>
    /// Slot now on the platform, from 0 to cars.Length, where cars.Length is the textox slot.
    /// </summary>
    int currentSwitchableCar;
    static Garage inst;
    static Car car;
    /// <summary>
    /// Static, so the intro slide plays only on the first Start in the run, not on later loads of
    /// the scene.
    /// </summary>
    static bool firstStart = true;

    public static bool[] unlockCars;
    public static int countCars;

    /// <summary>
    /// Stored selected car slot, or 0 when nothing has been saved.
    /// </summary>
    public static int indexCurrentCar
    {
        get
        {
            if (PlayerPrefs.HasKey("curCar"))
            {
                return PlayerPrefs.GetInt("curCar");
            }
            else
            {
                return 0;
            }
        }
        set
        {
            PlayerPrefs.SetInt("curCar", value);
            PlayerPrefs.Save();
        }
    }

    void Awake()
    {
        // Only car 0 starts unlocked. Load then overwrites entries from saved data, so it has to
        // come after the array is sized.
        unlockCars = new bool[cars.Length];
        unlockCars[0] = true;
        Load();
        countCars = cars.Length;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        Application.targetFrameRate = 60;
        GameObject.Find("UI").transform.Find("Button Level/txt Level").gameObject.GetComponent<Text>().text = "关卡";
    }

    IEnumerator Start()
    {
        btnsSwithcCar[0].SetActive(false);
        btnsSwithcCar[1].SetActive(false);
        btnsMap = FindObjectsOfType<BtnMap>();

        if (!FindObjectOfType<Car>())
        {
            // The stored index can equal countCars, which is the textox slot and not a real car,
            // so car 0 is spawned instead.
            int toCar = indexCurrentCar != countCars ? indexCurrentCar : 0;
            car = Instantiate(cars[toCar], pointSpawnCar.position, Quaternion.identity).GetComponent<Car>();
            foreach (var item in FindObjectsOfType<BtnUpgradeCar>())
            {
                item.Initialize();
            }
        }
        else
        {
            car = FindObjectOfType<Car>();
        }

        inst = this;
        UpdateViewBtnMaps();
        currentSwitchableCar = indexCurrentCar;
        p_Upgrade.SetActive(true);
        iconUnlock.SetActive(false);
        p_Maps.SetActive(false);

        if (firstStart)
        {
            // Intro: the car is parked at x = -17 with physics off. Previews of the cars after the
            // current one then slide from -17 to +17, 0.3 s apart, last car first, and finally the
            // car slides to the centre. Example: with 5 cars and current 1, the loop runs i = 0..2
            // and shows cars 4, 3, 2.
            SetSimulationPhysics(car.gameObject, false);
            car.transform.position = new Vector3(-17, 1.5f);
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < cars.Length - indexCurrentCar - 1; i++)
            {
                if (cars[cars.Length - 1 - i].GetComponent<Car>().GetPreview())
                {
                    var pref = Instantiate(cars[cars.Length - 1 - i].GetComponent<Car>().GetPreview(), new Vector3(-17, 1.3f), Quaternion.identity);
                    SetSimulationPhysics(pref, false);
                    StartCoroutine(Move(pref, new Vector2(17, car.transform.position.y)));
                    yield return new WaitForSeconds(0.3f);
                }
            }

            StartCoroutine(Move(car.gameObject, new Vector2(0, car.transform.position.y)));
            firstStart = false;
        }
        iconBlood.sprite = iconsBlood[Blood.currentColor];
        soundCrossOut.enabled = !SoundsManager.enabled;
        // The switch buttons, hidden at the top of Start, are shown only here, after the intro.
        btnsSwithcCar[0].SetActive(true);
        btnsSwithcCar[1].SetActive(true);
    }

    /// <summary>
    /// Slides the platform object out to x = -17·dir and a new one in from 17·dir. If a real Car is
    /// on the platform, counting restarts from the stored indexCurrentCar. Unlocked slots spawn the
    /// car, locked slots spawn its preview, and the last slot spawns textox. Example: with 3 cars
    /// and stored index 2, dir 1 gives slot 3 (textox), and another +1 clamps to 3 again.
    /// </summary>
    public void SwitchCar(int dir)
    {
        if (CarSound.inst)
        {
            Destroy(CarSound.inst.gameObject);
        }

        var t = GameObject.Find("Car Platform").GetComponent<Animator>();

        // Stops the earlier slide-in so it cannot keep pulling that object to the centre while it
        // is sent off.
        if (cororo != null)
        {
            StopCoroutine(cororo);
        }

        if (!carObject)
        {
            carObject = FindObjectOfType<Car>().gameObject;
        }

        if (carObject.GetComponent<Car>())
        {
            currentSwitchableCar = indexCurrentCar;
        }

        GameObject c = carObject;

        SetSimulationPhysics(c, false);
        StartCoroutine(Move(c, new Vector2(-17 * dir, c.transform.position.y)));
        currentSwitchableCar += dir;
        currentSwitchableCar = Mathf.Clamp(currentSwitchableCar, 0, cars.Length);

        GameObject prefab;
        if (currentSwitchableCar == cars.Length)
        {
            prefab = textox;
        }
        else if (unlockCars[currentSwitchableCar])
        {
            prefab = cars[currentSwitchableCar];
        }
        else
        {
            prefab = cars[currentSwitchableCar].GetComponent<Car>().GetPreview();
        }

        var pref = Instantiate(prefab, new Vector3(17 * dir, 1.98f, 0), Quaternion.identity);
        SetSimulationPhysics(pref, false);
        cororo = StartCoroutine(Move(pref, new Vector2(0, pref.transform.position.y)));
        carObject = pref;
        // car is null while a preview or textox is on the platform.
        car = pref.GetComponent<Car>();

        if (pref.GetComponent<Car>())
        {
            foreach (var item in FindObjectsOfType<BtnUpgradeCar>())
            {
                item.Initialize();
            }
        }
    }

    /// <summary>
    /// Eases the object toward target with SmoothDamp (0.18 s smoothing), one step per frame until
    /// it is within 0.03 units, then turns its physics back on.
    /// </summary>
    IEnumerator Move(GameObject c, Vector2 target)
    {
        Vector2 velic = Vector2.zero;
        Transform t = c.transform;
        while (Vector2.Distance(target, (Vector2)c.transform.position) > 0.03f)
        {
            t.position = Vector2.SmoothDamp(t.position, target, ref velic, 0.18f);
            yield return null;
        }
        SetSimulationPhysics(c);
    }

    /// <summary>
    /// Sets the root body, then every body returned by GetComponentsInChildren (which includes the
    /// root's own body) unless it carries DontTouchPhysics.
    /// </summary>
    void SetSimulationPhysics(GameObject c, bool simaleted = true)
    {
        c.GetComponent<Rigidbody2D>().simulated = simaleted;
        if (c.transform.childCount > 0)
        {
            foreach (var item in c.GetComponentsInChildren<Rigidbody2D>())
            {
                if (item.GetComponent<DontTouchPhysics>() == null)
                {
                    item.simulated = simaleted;
                }
            }
        }

    }

    public void GOOO()
    {
        // Scene names count from 1 while Maps.currentMap counts from 0, e.g. map 0 loads "Map_1".
        SceneManager.LoadScene("Map_" + (Maps.currentMap + 1));
    }

    public void OpenGarage()
    {
        UpdateViewBtnMaps();
        p_Maps.SetActive(false);
        p_Upgrade.SetActive(true);
    }

    public void OpenMaps()
    {
        p_Maps.SetActive(true);
        p_Upgrade.SetActive(false);
    }

    public void SwitchColorBlood()
    {
        Blood.currentColor = 0;
        iconBlood.sprite = iconsBlood[Blood.currentColor];
    }

    public void SoundEnableSwitch()
    {
        // After flipping the flag, every AudioSource found is enabled or disabled to match, and
        // each enabled one is restarted with Play.
        if (SoundsManager.enabled)
        {
            SoundsManager.enabled = false;
        }
        else
        {
            SoundsManager.enabled = true;
        }

        soundCrossOut.enabled = !SoundsManager.enabled;
        foreach (var item in FindObjectsOfType<AudioSource>())
        {
            item.enabled = SoundsManager.enabled;
            if (item.enabled)
            {
                item.Play();
            }
        }
    }

    void UpdateViewBtnMaps()
    {
        for (int i = 0; i < btnsMap.Length; i++)
        {
            // The button whose sibling position equals Maps.currentMap supplies the icon, so the
            // buttons' order under their parent has to match the map numbering.
            if (btnsMap[i].transform.GetSiblingIndex() == Maps.currentMap)
            {
                iconBtnMaps.sprite = btnsMap[i].iconMap.sprite;
            }
        }
    }

    /// <summary>
    /// Raises one part's stage by one unless it has reached the button's countStage, applies it to
    /// the shown car and refreshes the button either way. Indexes 0 to 6 select engine, stabs,
    /// transmission, fuel, armor, weapon and wheels; any other value changes nothing. It uses the
    /// static car, so a Car has to be on the platform.
    /// </summary>
    public static void SelectUpgradablePart(int indexUpgradablePart, BtnUpgradeCar buc)
    {
        switch (indexUpgradablePart)
        {
            case 0:

                if (car.stageEngine < buc.countStage)
                {
                    car.stageEngine++;
                    car.SetEngine();
                }
                buc.UpdateViewStages(car.stageEngine);

                break;

            case 1:
                if (car.stageStabs < buc.countStage)
                {
                    car.stageStabs++;
                    car.SetStabs();
                }
                buc.UpdateViewStages(car.stageStabs);

                break;

            case 2:
                if (car.stageTransmission < buc.countStage)
                {
                    car.stageTransmission++;
                    car.SetTransmission();
                }
                buc.UpdateViewStages(car.stageTransmission);

                break;
            case 3:
                if (car.stageFuel < buc.countStage)
                {
                    car.stageFuel++;
                    car.SetFuelTank();
                }
                buc.UpdateViewStages(car.stageFuel);
                break;
            case 4:
                if (car.stageArmor < buc.countStage)
                {
                    car.stageArmor++;
                    car.SetArmor();
                }
                buc.UpdateViewStages(car.stageArmor);
                break;
            case 5:
                if (car.stageWeapon < buc.countStage)
                {
                    car.stageWeapon++;
                    car.SetWeapon();
                }
                buc.UpdateViewStages(car.stageWeapon);
                break;
            case 6:
                if (car.stageWheels < buc.countStage)
                {
                    car.stageWheels++;
                    car.SetWheels();
                }
                buc.UpdateViewStages(car.stageWheels);
                break;
        }

        // When a Texto object is present, it is given a reply to show, in Chinese or, with
        // Language.rus, in Russian.
        if (FindObjectOfType<Texto>())
        {
            string getText = "你是认真的吗?你对文字进行改进吗?我觉得很奇怪，你怎么想象文字的升级呢?";
            if (Language.rus)
            {
                getText = "Ты серьезно? Ты делаешь улучшение для надписи? Мне кажется это очень странным, как ты себе представляешь апгрейд надписи?";
            }
            FindObjectOfType<Texto>().StartCoroutine(FindObjectOfType<Texto>().SwitchToUpgradeText(getText));
        }
    }

    /// <summary>
    /// Writes each flag as its bool text plus ';', e.g. [true, false] becomes "True;False;".
    /// </summary>
    public static void Save()
    {
        string score = string.Empty;
        for (int i = 0; i < unlockCars.Length; i++)
        {
            score += string.Format("{0};", unlockCars[i]);
        }

        PlayerPrefs.SetString("cars", score);
        PlayerPrefs.Save();
    }

    public static void Load()
    {
        if (!PlayerPrefs.HasKey("cars"))
            return;

        // RemoveEmptyEntries drops the empty piece after the trailing ';'. Cars past the saved
        // entries keep the values set in Awake.
        string[] t = PlayerPrefs.GetString("cars").Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < t.Length; i++)
        {
            unlockCars[i] = bool.Parse(t[i]);
        }
    }
    
    /// <summary>
    /// Unlocks the next car only when every BtnUpgradeCar in the scene reports GetMax. The index is
    /// clamped, so on the last car it marks the last car again. The unlock icon appears only if
    /// that entry was still locked.
    /// </summary>
    public static void CheckLevelUpgradeCar()
    {
        foreach (var item in FindObjectsOfType<BtnUpgradeCar>())
        {
            if (!item.GetMax())
            {
                return;
            }
        }
        print("index cur car " + indexCurrentCar);
        if (!unlockCars[Mathf.Clamp(indexCurrentCar + 1, 0, unlockCars.Length - 1)])
        {
            inst.iconUnlock.SetActive(true);
        }
        unlockCars[Mathf.Clamp(indexCurrentCar + 1, 0, unlockCars.Length - 1)] = true;
        Save();
    }

    public static Car GetCurrentCar()
    {
        return car;
    }

    void Update()
    {
        // Keys: P adds 1800 coins, and the arrow keys switch cars like the on-screen buttons.
        if (Input.GetKeyDown(KeyCode.P))
        {
            UI.currentCoins += 1800;
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SwitchCar(-1);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SwitchCar(1);
        }
        txtCoins.text = "" + UI.currentCoins;
        // Random.Range(0, 1800) < 3 holds 3 times in 1800, so after 3 seconds the platform effect
        // plays on average once every 600 frames, about 10 s at the 60 fps set in Awake.
        if (Time.time > 3 && Random.Range(0, 1800) < 3)
        {
            GameObject.Find("Car Platform").GetComponent<Animator>().Play("Car Switch Effect");
        }
    }

}
