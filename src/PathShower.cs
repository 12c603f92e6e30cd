/*
 * Drives a UI slider as a progress bar: its maximum is the straight-line distance from the car to
 * the finish at start, and each frame its value is how much closer the car has come since then.
 */
using UnityEngine;
using UnityEngine.UI;

public class PathShower : MonoBehaviour
{
    private Slider slider;
    private Transform car;
    private Transform finish;
    private float totalDistance;

    private void Start()
    {
        slider = GetComponent<Slider>();
        finish = FindObjectOfType<LevelManager>().transform;
        car = FindObjectOfType<Car>().transform;
        totalDistance = Vector2.Distance(car.position, finish.position);
        slider.maxValue = totalDistance;
    }

    private void Update()
    {
        slider.value = totalDistance - Vector2.Distance(car.position, finish.position);
    }
}
