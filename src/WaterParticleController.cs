/*
 * Destroys the water particle object once its particle system stops being alive.
 */
using UnityEngine;

public class WaterParticleController : MonoBehaviour {

	ParticleSystem waterPs;

	void Start ()
	{
		waterPs = GetComponent<ParticleSystem> ();
	}
	
	void Update ()
	{
		if (!waterPs.IsAlive ()) {
			Destroy (this.gameObject);
		}
	}
}
