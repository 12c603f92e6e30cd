/*
 * Runs the level's HUD, pause panel and end-of-level panel, adds the level reward to a coin total
 * saved in PlayerPrefs, and applies tilt torque to the car. Start stores the instance in the
 * static ui field. ShowLevelComplete, GameOver, ShowHud and MapCompleted read that field, so they
 * depend on Start having run. RotateCar starts a coroutine that adds torque every frame, and
 * StopRotate ends it. The kill and damage counts set the reward when the panel opens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    [SerializeField] private GameObject p_LevelComplete = default;
    [SerializeField] private GameObject p_ToSkip = default;
    [SerializeField] private GameObject hud = default;
    [SerializeField] private GameObject p_Pause = default;

    [Space(8)]
    [SerializeField] private Text txtMessage = default;
    [SerializeField] private Text txtCoins = default;
    [SerializeField] private Text txtDownedEnemies = default;
    [SerializeField] private Text txtDamagesDone = default;
    [SerializeField] private Text txtCoinsByDowned = default;
    [SerializeField] private Text txtCoinsByDamage = default;
    [SerializeField] private Text txtEarned = default;

    private Coroutine rotateCoroutine;

    private Car car;

    [Header("Статистика уровня")]
    public int countShotDown;
    public int countDamagedPart;

    public static int earnCoins;
    public static UI ui;

    public static int currentCoins
    {
        get
        {
            // If no coin value has been saved yet, the total is 0.
            if (PlayerPrefs.HasKey("coins"))
            {
                return PlayerPrefs.GetInt("coins");
            }
            return 0;
        }

        set
        {
            // Saving on every set keeps the total on disk even if the game closes right after the
            // level.
            PlayerPrefs.SetInt("coins", value);
            PlayerPrefs.Save();
        }
    }

    private void Start()
    {
        ui = this;
        p_LevelComplete.SetActive(false);
        p_Pause.SetActive(false);

        earnCoins = 0;

        car = FindObjectOfType<Car>();

        // In follow mode, the skip prompt replaces the HUD until Skip or ShowHud is called.
        if (!BehaviorCamera.follow)
        {
            p_ToSkip.SetActive(false);
            hud.SetActive(true);
        }
        else
        {
            p_ToSkip.SetActive(true);
            hud.SetActive(false);

            ui.txtMessage.text = "燃料耗尽";
            GameObject.Find("UI").transform.Find("Panel Level Complete/Btn Garage/Text").GetComponent<Text>().text = "主菜单";
            p_ToSkip.transform.Find("txt Tap to Skip").GetComponent<Text>().text = "点击跳过";
        }
    }

    void Update()
    {
        txtCoins.text = earnCoins.ToString();

        if (Input.GetKeyDown(KeyCode.T))
        {
            // Pressing T pauses the editor player, which helps when debugging.
            Debug.Break();
        }
    }

    public static void ShowLevelComplete()
    {
        // The active-panel check stops a second call from paying the reward twice.
        if (!ui.p_LevelComplete.activeSelf)
        {
            ui.p_LevelComplete.SetActive(true);

            // Each kill is worth 8 coins and each damaged part is worth 1. For example, 3 kills
            // and 20 parts give 24 + 20 = 44.
            int coinsByKills = ui.countShotDown * 8;
            ui.txtDownedEnemies.text = "共击败敌人" + ui.countShotDown;
            ui.txtCoinsByDowned.text = "- " + coinsByKills;
            ui.txtDamagesDone.text = "破坏建筑 ";
            ui.txtCoinsByDamage.text = "- " + ui.countDamagedPart;
            var finalCoins = ui.countDamagedPart + coinsByKills;

            if (Garage.indexCurrentCar == Garage.countCars)
            {
                // Integer division is used here, so the 44 from the example above becomes 4 when
                // the current car index equals countCars.
                finalCoins = finalCoins / 10;
            }
            ui.txtEarned.text = "奖励 - " + finalCoins;
            currentCoins += finalCoins;

            ui.hud.SetActive(false);
            InputController.gas = false;
        }
    }

    public static void GameOver()
    {
        // The message is set before the panel opens. If the panel is already shown, only the text
        // changes.
        ui.txtMessage.text = "你已经死了";
        ShowLevelComplete();
    }

    public void RotateCar(int dir)
    {
        // A rotation still held is stopped first, so that one release stops the torque.
        if (rotateCoroutine != null)
        {
            StopCoroutine(rotateCoroutine);
        }
        rotateCoroutine = StartCoroutine(Rotate(dir));
    }

    public void StopRotate()
    {
        if (rotateCoroutine == null)
        {
            return;
        }
        StopCoroutine(rotateCoroutine);
        // Cutting the remaining spin to a tenth keeps the car from drifting on after the input is
        // released.
        car.GetComponent<Rigidbody2D>().angularVelocity /= 10;
    }

    System.Collections.IEnumerator Rotate(int dir)
    {
        float massCar = car.GetTotalMass();
        var carBody = car.GetComponent<Rigidbody2D>();
        while (true)
        {
            // Torque is added only while the angular speed is below half the total mass. For
            // example, a mass of 40 allows up to 20, with a torque of dir × 2000.
            if (massCar / 2 > Mathf.Abs(car.GetComponent<Rigidbody2D>().angularVelocity))
            {
                float speedForce = dir * 50 * massCar;
                carBody.AddTorque(speedForce);
            }
            yield return null;
        }
    }

    public void Skip()
    {
        p_ToSkip.SetActive(false);
        hud.SetActive(true);
        BehaviorCamera.Skip();

        // The engine-start sound plays only when a CarSound instance exists and it has a
        // startEngine clip.
        if (CarSound.inst && CarSound.inst.soundSet.startEngine)
        {
            CarSound.inst.StartCoroutine(CarSound.inst.StartEngine());
        }
    }

    public void LoadGarage()
    {
        Advertising.ShowAds();
        SceneManager.LoadScene("Garage");
    }

    public void Pause()
    {
        // A tiny timeScale is used instead of zero, and fixedDeltaTime is shrunk to match, so
        // physics steps stay tiny.
        Time.timeScale = 0.001f;
        Time.fixedDeltaTime = 0.000001f;
        p_Pause.SetActive(true);
    }

    public void Resume()
    {
        Time.timeScale = 1;
        // 0.02 is restored here, matching Restart.
        Time.fixedDeltaTime = 0.02f;
        p_Pause.SetActive(false);
    }

    public void Restart()
    {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public static void ShowHud()
    {
        ui.p_ToSkip.SetActive(false);
        ui.hud.SetActive(true);
    }

    public static void MapCompleted()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // The text after the first underscore is parsed, minus one. "Map_3" gives id 2. A
        // non-numeric suffix makes int.Parse throw.
        int id = int.Parse(sceneName.Substring(sceneName.IndexOf("_") + 1)) - 1;
        ui.txtMessage.text = "完成!";
        Maps.Completed(id);
        ShowLevelComplete();
    }
}
