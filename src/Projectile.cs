using UnityEngine;
using System.Collections;

/// <summary>
/// A physics bullet. It deals damage on collision, loses 90% of its damage per hit, and has a
/// lifetime of 3 seconds.
/// </summary>
[System.Serializable]
public class Projectile : MonoBehaviour
{
	private Rigidbody rigid;
	public GameObject rend;
	public float damage;
	public bool canDamage;
	
	// Link to component of the object
	public virtual void Start()
	{
		rigid = GetComponent<Rigidbody>();
		// Layer 19 is set before the collider is turned on.
		gameObject.layer = 19;
		GetComponent<Collider>().enabled = false;
		if (rend)
			rend.gameObject.SetActive(false);

		canDamage = true;

		StartCoroutine(Enable());
		StartCoroutine(Destroy());
	}

	// Turn on object
	public virtual IEnumerator Enable()
	{
		// Enable turns the collider back on in the same frame, before its first yield. Only the
		// visual waits one frame.
		if (GetComponent<Collider>())
			GetComponent<Collider>().enabled = true;

		// Wait a frame
		yield return null;
		
		if (rend)
			rend.gameObject.SetActive(true);
	}
	// Self destroy after a certain amount of time 
	public virtual IEnumerator Destroy()
	{
		yield return new WaitForSeconds(3);
		Destroy(gameObject);
	}

	// Orient forward to its flying direction per frame
	public virtual void LateUpdate()
	{

		if(GetComponent<Rigidbody>().velocity != Vector3.zero)
			transform.forward = GetComponent<Rigidbody>().velocity;
		// Damage is turned back on every frame, so turning it off after a hit lasts only until the
		// next LateUpdate.
		canDamage = true;

	}

	// on hit sth
	public virtual void OnCollisionEnter(Collision col)
	{
		if (canDamage)                      // If it still got  damage 
		{
		    float velocity = GetComponent<Rigidbody>().velocity.magnitude;	// Velocity

            Health health = col.collider.GetComponent<Health>();

			if (health)                                 // If the target got health system
			{
				health.SprayBlood(col.contacts[0].point, col.contacts[0].normal);	// Spray blood 

				// Damage is always credited to the player, whoever fired the bullet.
				Damage tmpDamage = new Damage(damage, 0, Player.code.transform);	// New damage

				// Adds an extra damage chance
				if (Random.Range(0.0f, 1.0f) < 0.1f)
					tmpDamage.pd *= 2;

				health.TakeDamage(tmpDamage);		// Take damage
													// give a hit indicator if a body part has bought damage from projectile with a flash red on screen
				if (health.bodyPart != BodyParts.none)
				{
					int alpha = 1;
					Color tmpColor = UICombat.code.hitIndicator.color;
					// Sets the indicator alpha to full. Fading it out is left to other code.
					tmpColor.a = alpha;
					UICombat.code.hitIndicator.color  = tmpColor;

				}

			}

			damage *= 0.1f;

			// About 60% of hits destroy the bullet at once. Survivors slower than 20 are also
			// destroyed.
			if (Random.Range(0.0f, 1.0f) < 0.6f)				// Random process destroy
				Destroy(gameObject);
			else if (velocity < 20)					// Too slow to keep flying
				Destroy(gameObject);      // Destroy the projectile
			else if (velocity < 200 && transform.childCount > 0)	// Slowed down
				transform.GetChild(0).gameObject.SetActive(false); 		// Deactive the first child

			if (Random.Range(0.0f, 1.0f) < 0.75f)
				canDamage = false;  // Set canDamage to false        
		}
	}
}
