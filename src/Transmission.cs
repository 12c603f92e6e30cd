/*
 * Maps an upgrade stage to a car top speed through an animation curve. Awake pins the curve's ends
 * to the two speed settings. SetSettings then reads the curve at the given stage and passes the
 * result to the shared static car.
 */
using UnityEngine;
using UnityEngine.UI;

public class Transmission : MonoBehaviour
{
    [SerializeField] private AnimationCurve curveMaxSpeed = default;

    [Header("Settings Upgrade")]
    public int price = 88;
    public static Car car;
    public int countStage = 5;

    [SerializeField] private float minSpeed = -5000;
    [SerializeField] private float maxSpeed = -8500;

    private void Awake()
    {
        // Existing keys are moved, not added, so stage 0 gives minSpeed and the last stage gives
        // maxSpeed. With the defaults, stage 0 gives -5000 and stage 4 gives -8500.
        if (curveMaxSpeed.length > 0)
        {
            curveMaxSpeed.MoveKey(0, new Keyframe(0, minSpeed));
            curveMaxSpeed.MoveKey(1, new Keyframe(countStage - 1, maxSpeed));
        }
        else
        {
            curveMaxSpeed.AddKey(0, minSpeed);
            curveMaxSpeed.AddKey(countStage - 1, maxSpeed);
        }
    }

    public void SetSettings(int stage)
    {
        // The curve value is truncated to an int. The static car must be assigned before this
        // call.
        car.SetMaxSpeed((int)curveMaxSpeed.Evaluate(stage));
    }

    void Update()
    {
    }
}
