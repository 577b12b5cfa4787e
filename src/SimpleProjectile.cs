/*
 * Flies a projectile along its forward axis each frame, losing one percent of speed per frame and
 * tilting its pitch a bit more each frame, until its lifetime runs out and it destroys itself.
 */
using UnityEngine;

// Basically what Projectile does
[System.Serializable]
public class SimpleProjectile : MonoBehaviour
{
	public float speed;
	public float lifeTime;
	private float spawnTime;
	private Transform tr;

	public float drag;
	public Damage damage;
	private Damage _damage;

	public AudioSource aud;

	public float enableTime;

	public SimpleProjectile()
	{
		speed = 10;
		lifeTime = 0.5f;
	}
	public virtual void Start()
	{
		if (lifeTime == 0)
			lifeTime = 1.5f;

		aud = GetComponent<AudioSource>();
	}
	public virtual void OnEnable()
	{
		// Spawn time resets on every enable, so a re-enabled projectile gets its full lifetime
		// again.
		tr = transform;
		spawnTime = Time.time;
	}
	public virtual void Update()
	{
		tr.position += tr.forward * speed * Time.deltaTime;
		speed *= 0.99f;
		drag += 0.002f; // small simulation of gravity
		tr.localEulerAngles = new Vector3(tr.localEulerAngles.x + drag, tr.localEulerAngles.y, tr.localEulerAngles.z);
		if (Time.time > spawnTime + lifeTime) Destroy(gameObject); // Self Destruct

	}
}
