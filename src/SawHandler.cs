using UnityEngine;

public class SawHandler : MonoBehaviour
{
    /// <summary>
    /// The wheel joint on another object whose connected body is this saw.
    /// </summary>
    WheelJoint2D wj2d;
    JointMotor2D jm2d;

    [SerializeField] bool inverse = false;

    [SerializeField] float reducer = 1f;

	void Start () 
	{

        //находим сочленение, которое "связывает" бензопилу с машиной
        foreach (WheelJoint2D wj in FindObjectsOfType<WheelJoint2D>())
        {
            //если прицепленный обьект у сочленения равен тому, от которого идет работа
            if (wj.connectedBody && wj.connectedBody.gameObject == this.gameObject)
            {
                wj2d = wj;
                break;
            }
        }

	}

    /// <summary>
    /// If no joint was found in Start, wj2d is null and this throws every frame.
    /// </summary>
    private void LateUpdate()
    {
        JointMotor2D jm2d = wj2d.motor;

        // Inverse makes the motor speed positive, flipping the spin direction.
        if( inverse ) jm2d.motorSpeed = Mathf.Abs( jm2d.motorSpeed );

        // Runs every frame on the joint's current speed, so with reducer 2 the speed halves each
        // frame unless something resets it.
        jm2d.motorSpeed /= reducer;

        wj2d.motor = jm2d;
    }
}
