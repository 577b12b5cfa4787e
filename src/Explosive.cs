/*
 * Blows up an explosive: Explode damages every Health found inside a sphere of the given radius,
 * scaling the damage down linearly with distance, and spawns the effect prefab. It then starts
 * ApplyForce, which waits briefly, pushes nearby rigidbodies outward and destroys the object and
 * destroyObj. Sharpenel is a separate coroutine that fires one random ray and damages whatever
 * Health it hits.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Explosive : MonoBehaviour {
	public Transform owner;
	public GameObject destroyObj;
	public bool triggerOnStart = false;
	public float radius = 55;
	public Damage damage;
	public Transform explotionFx;
	public int sharpenelNum = 0;	// effet sharpenels aléatoire
	public float stunLength;
	public float force;

	public void Start ()
	{
		// A zero force defaults to ten times damage.pd, so a pd of 40 gives a force of 400.
		if(force == 0)
			force = damage.pd * 10;
		if(triggerOnStart)
			Explode();
	}

	public void Explode ()
	{
		// The explosive's own collider is disabled first, so it stops colliding and is not
		// returned by the sphere query below.
		if(gameObject.GetComponent<Collider>())
			gameObject.GetComponent<Collider>().enabled = false;
		
		if(gameObject.GetComponent<Rigidbody>())
			gameObject.GetComponent<Rigidbody>().isKinematic = true;
		Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
		if(explotionFx)
		{
			Transform fx = Instantiate( explotionFx, transform.position, Quaternion.identity );
			Vector3 fxPosition = fx.position;
			// The effect is raised one unit above the explosion point.
			fxPosition.y += 1;
			fx.position = fxPosition;
		}
		for(int p = 0; p < colliders.Length; p++)
		{
			Health health = colliders[p].GetComponent<Collider>().GetComponent<Health>();
			Character character = colliders[p].GetComponent<Collider>().GetComponent<Character>();
			if(health && health.bodyPart != BodyParts.head)
			{
				if(!owner) 
					owner = transform;
				float dist = Vector3.Distance(colliders[p].GetComponent<Collider>().transform.position, transform.position);
				Damage _damage = new Damage( damage.pd, damage.piercing, owner );
				_damage.pd = damage.pd;

				// The player takes only 30 percent, whether the Player component sits on the hit
				// collider or on its root.
				if(health.GetComponent<Player>() || health.root.GetComponent<Player>())
					_damage.pd *= .3f;
		
				// calcul degat explosion selon distance du player avec l'ennemi
				_damage.pd *= Mathf.Max(0, radius - dist) / radius;
				// For example, with radius 55, a distance of 11 and pd 100 on a non-player, the
				// damage is 100 × 44 / 55 = 80. Targets outside the radius are clamped to zero.
				health.TakeDamage( _damage );
				_damage = null;
			}
		}
		float distPlayer = Vector3.Distance(Player.code.transform.position, transform.position);
		float dmg = damage.pd - distPlayer;
		dmg *= 0.001f;
		// launch explotion physics
		StartCoroutine(ApplyForce());
	}

	public IEnumerator Sharpenel()
	{
		int layerMask = 1 << 11; // Terrain
		layerMask |= 1 << 2;  // Player
		layerMask |= 1 << 1;  // TransparentFX
		layerMask |= 1 << 14;  // Ragdoll
		// Inverting the mask makes the ray hit every layer except these four.
		layerMask = ~layerMask;
		Vector3 dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		RaycastHit hit;
		if (Physics.Raycast(transform.position, dir, out hit, 200, layerMask))
		{
			float dist = Vector3.Distance(hit.point, transform.position);
			// A hit closer than 0.5 units restarts with a new random direction. Otherwise the
			// damage lands after 0.01 s per unit of distance, so a hit at 30 units lands after 0.3
			// s.
			if(dist > 0.5f)
			{
				Health _Health = hit.collider.GetComponent<Health>();
				yield return new WaitForSeconds(dist * 0.01f);
				if(_Health)
				{
					Damage _damage = new Damage(damage.pd, damage.piercing, transform);
					_damage.pd = damage.pd;
					_damage.piercing = damage.piercing;
					// Splinters deal only 2.5 percent of their damage to the player.
					if(_Health.GetComponent<Player>()) _damage.pd *= .025f;
					_Health.SprayBlood(hit.point, hit.normal);
					_Health.TakeDamage(_damage);
					_damage = null;
				}
			}
			else
			{
				StartCoroutine(Sharpenel());
			}
		}
	}

	public IEnumerator ApplyForce ()
	{
		// Force comes 0.05 s after the damage that Explode applied without waiting.
		yield return new WaitForSeconds(.05f);
		if(gameObject.GetComponent<Collider>())
			gameObject.GetComponent<Collider>().enabled = false;
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider hit in colliders)
		{
			// Bodies are pushed with an upward modifier of 0, and the push weakens with distance
			// out to the radius.
			if(hit.GetComponent<Rigidbody>())
			{
				float distance = Vector3.Distance(hit.GetComponent<Collider>().transform.position, transform.position);
				float _damage = damage.pd;
				_damage *= (radius - distance) / radius;
				// apply force
				hit.GetComponent<Rigidbody>().AddExplosionForce(force, explosionPos, radius, 0);
			}
		}
		if(destroyObj)
			Destroy(destroyObj);
		// The object is destroyed only after the push, which also ends this coroutine.
		Destroy(gameObject);
	}

	/// <summary>
	/// The health value is ignored, so any call to this method explodes.
	/// </summary>
	public void CheckHealth ( float _health ){
		Explode();
	}
}
