using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks the spark prefab.
/// </summary>
public class SparkParticle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
