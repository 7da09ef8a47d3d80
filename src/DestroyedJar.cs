/*
 * Plays a break sound, scatters each jar piece with random impulses, and removes itself after 5
 * seconds.
 */
using UnityEngine;

public class DestroyedJar : MonoBehaviour 
{	
	void Start()
	{
		GameAudioManager.Instance.PlaySoundRange("jara_break", 2);
		
		Rigidbody[] rigidbodies = transform.Find("jar_broke").gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rigidbody in rigidbodies)
		{
			// Integer ranges exclude the maximum: force is -2 to 1 and torque is 5 to 7 per axis.
			rigidbody.AddForce(new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), Random.Range(-2, 2)), ForceMode.Impulse);
			rigidbody.AddTorque(new Vector3(Random.Range(5, 8), Random.Range(5, 8), Random.Range(5, 8)), ForceMode.Impulse);
		}
		
		Destroy(gameObject, 5.0f);
	}
}
