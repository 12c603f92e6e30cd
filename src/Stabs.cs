/*
 * Holds the suspension upgrade: a curve from upgrade stage to spring frequency, rebuilt in Awake
 * from minFrequency at stage 0 to maxFrequency at stage countStage. SetSettings applies the
 * frequency for a stage to the wheel joints under the same parent.
 */
using UnityEngine;

public class Stabs : MonoBehaviour
{
    [SerializeField] private AnimationCurve curveSuspension;
    public int countStage;
    [Header("Settings Upgrade")] public int price = 60;
    public float minFrequency = 2.18f;
    public float maxFrequency = 6;

    private void Awake()
    {
        if (curveSuspension.length > 0)
        {
            // An existing curve keeps its key count; only keys 0 and 1 are moved onto the two end
            // points.
            curveSuspension.MoveKey(0, new Keyframe(0, minFrequency));
            curveSuspension.MoveKey(1, new Keyframe(countStage, maxFrequency));
        }
        else
        {
            curveSuspension.AddKey(0, minFrequency);
            curveSuspension.AddKey(countStage, maxFrequency);
        }
    }

    private void Start()
    {
        
    }

    public void SetSettings(int stage)
    {
        WheelJoint2D[] wheels = transform.parent.GetComponentsInChildren<WheelJoint2D>();
        foreach (WheelJoint2D item in wheels)
        {
            // Only joints attached to a body on layer 13 change; the suspension struct is copied,
            // edited and assigned back because it is a value type.
            if (item.connectedBody && item.connectedBody.gameObject.layer == 13)
            {
                JointSuspension2D suspension = item.suspension;
                suspension.frequency = curveSuspension.Evaluate(stage);
                item.suspension = suspension;
            }
        }
    }
    private void Update()
    {
       
    }
}
