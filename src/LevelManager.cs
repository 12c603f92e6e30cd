/*
 * Finish trigger: the first car part to enter stops the camera following, tells BehaviorCamera the
 * map is finished, stops the car and reports completion to UI 0.8 seconds later.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour {
    public static CinemachineVirtualCamera cvcb;
    /// <summary>
    /// Makes sure that only the first of the car's child colliders to enter triggers the finish.
    /// </summary>
    bool completed;

    void Start () {
		
	}
	
	void Update () {
		
	}
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.parent && col.transform.parent.GetComponent<Car>() && !completed)
        {
            cvcb.Follow = null;
            completed = true;
            StartCoroutine(DelayMapComplete());
            BehaviorCamera.Finish();
            col.transform.parent.GetComponent < Car >().Stop();
        }
    }

    IEnumerator DelayMapComplete()
    {
        yield return new WaitForSeconds(.8f);
        UI.MapCompleted();
    }
}
