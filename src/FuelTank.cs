/*
 * Sets the fuel tank's scale and the shared car's fuelAmount from an upgrade stage, with fuel
 * rising along a curve keyed from minFuel at stage 0 to maxFuel at countStage.
 */
using UnityEngine;

public class FuelTank : MonoBehaviour {

    [SerializeField]
    AnimationCurve scaleCurve;
    [SerializeField]
    AnimationCurve curveFuelVolume;

	public static Car car;

    [Header("Settings Upgrade")]
    public int price = 50;
    public int countStage = 8;
    [SerializeField]
    private float minFuel = 30f;
    [SerializeField]
    private float maxFuel = 130f;

    private void Awake()
	{
		curveFuelVolume.AddKey(0f, minFuel);
		curveFuelVolume.AddKey(countStage, maxFuel);
    }

    public void SetSettings(int stage) 
	{
		// Inactive tanks are left unchanged.
		if (gameObject.activeInHierarchy) 
		{
			float s = scaleCurve.Evaluate(stage);
			transform.localScale = new Vector3(s, s, s);
			
			car.fuelAmount = curveFuelVolume.Evaluate(stage);
		}
    }

}
