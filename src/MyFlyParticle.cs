/*
 * Flies a particle effect toward a target point and then ends it, choosing each frame's behaviour
 * from the flyType string in Update. StartHintSystem and StartItemFoundSystem set the mode and
 * destination and start the particles. In "hint" mode the object moves until it is within 80
 * units, then switches to "hintRotate" and orbits the target for 6 seconds. In "itemfound" mode it
 * moves until it is within 1 unit. Both paths finish by setting flyType to "none", stopping the
 * particles and handing the object to ObjectManager's pool with 4f.
 */
using UnityEngine;

public class MyFlyParticle : MonoBehaviour
{

	public ParticleSystem particleSys;
	public string flyType = "hint";
	public Vector3 destPosition = Vector3.zero;
	/// <summary>
	/// Units per second; at 60 frames per second each step is about 700 / 60 ≈ 11.7 units.
	/// </summary>
	float speed = 700.0f;
	float rotateStartTime;

	// Use this for initialization
	void Start()
	{
		if (particleSys == null) {
			particleSys = GetComponent<ParticleSystem>();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (flyType == "hint") {
			ProcessHintSystem();
		} else if (flyType == "hintRotate") {
			ProcessHintRotateSystem();
		} else if (flyType == "itemfound") {
			ProcessItemFoundSystem();
		}
	}

	public void StartHintSystem(Vector3 destination)
	{
		flyType = "hint";
		destPosition = destination;
		if (particleSys == null) {
			particleSys = GetComponent<ParticleSystem>();
		}
		particleSys.Play();
	}

	public void StartItemFoundSystem(Vector3 destination)
	{
		flyType = "itemfound";
		destPosition = destination;
		if (particleSys == null) {
			particleSys = GetComponent<ParticleSystem>();
		}
		particleSys.Play();
	}

	public void ProcessHintSystem()
	{
		float step = speed * Time.deltaTime; // calculate distance to move
		transform.position = Vector3.MoveTowards(transform.position, destPosition, step);
        
		// The squared distance is compared with 80 * 80 = 6400, so no square root is needed.
		if ((transform.position - destPosition).sqrMagnitude < 80.0f * 80.0f) {
			flyType = "hintRotate";
			rotateStartTime = Time.time;
		}
	}

	public void ProcessHintRotateSystem()
	{
		//FlyParticle follow HintArrow
		float rotateSpeed = -200.0f * Time.deltaTime; // calculate angle to rotate
		// This orbits the destination around the Z axis at 200 degrees per second, which also
		// turns the object.
		transform.RotateAround(destPosition, Vector3.forward, rotateSpeed);
		if (Time.time - rotateStartTime >= 6.0f) {
			flyType = "none";
			// Resets the orientation that RotateAround changed, so a pooled object starts its next
			// flight with this rotation.
			transform.eulerAngles = new Vector3(-90, 0, 0);
			if (particleSys == null) {
				particleSys = GetComponent<ParticleSystem>();
			}
			particleSys.Stop();

			UnitySingletonPersistent<ObjectManager>.Instance.PushObjectToPool(gameObject, 4f);
		}
	}

	public void ProcessItemFoundSystem()
	{
		float step = speed * Time.deltaTime; // calculate distance to move
		transform.position = Vector3.MoveTowards(transform.position, destPosition, step);
        
		// A squared distance under 1 means the object is within 1 unit of the destination.
		if ((transform.position - destPosition).sqrMagnitude < 1.0f) {
			flyType = "none";
			if (particleSys == null) {
				particleSys = GetComponent<ParticleSystem>();
			}
			particleSys.Stop();
			UnitySingletonPersistent<ObjectManager>.Instance.PushObjectToPool(gameObject, 4f);
		}
	}
}
