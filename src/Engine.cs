/*
 * Applies an engine upgrade stage to the model and to the shared static car. Awake pins the
 * acceleration curve to minAcceleration at stage 0 and maxAcceleration at stage countStage - 1.
 * SetSettings then scales the model, sets the car's acceleration from that curve and shows part of
 * engineKit.
 */
using UnityEngine;

public class Engine : MonoBehaviour {

    [SerializeField]
    private AnimationCurve curveScale;
    [SerializeField]
    private AnimationCurve curveAcceleration;
    [SerializeField]
    private GameObject[] engineKit;

    public static Car car;

    [Header("Settings Upgrade")]
    public int price = 50;
    public int countStage = 4;
    [SerializeField]
    private float minAcceleration = 800f;
    [SerializeField]
    private float maxAcceleration = 1800;

    

    private void Awake()
    {
        if (curveAcceleration.length > 0)
        {
            curveAcceleration.MoveKey(0, new Keyframe(0f, minAcceleration));
            curveAcceleration.MoveKey(1, new Keyframe(countStage - 1, maxAcceleration));
        }
        else
        {
            curveAcceleration.AddKey(0f, minAcceleration);
            curveAcceleration.AddKey(countStage - 1, maxAcceleration);
        }
    }
    public void SetSettings(int stage)
    {
        this.transform.localScale = new Vector3(curveScale.Evaluate(stage), curveScale.Evaluate(stage), curveScale.Evaluate(stage));
        
		car.SetAcceleration((int)curveAcceleration.Evaluate(stage));
        
        for (int i = 0; i < engineKit.Length; i++)
        {
            engineKit[i].SetActive(false);
        }
        // Stage n turns on the first n - 1 kit pieces, so stage 3 enables indices 0 and 1; all
        // pieces were hidden just before.
        for (int i = 0; i < stage -1; i ++)
        {
            engineKit[i].SetActive(true);
        }
    }
    

    void Update ()
    {
        
	
	}
}
