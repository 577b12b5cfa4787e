/*
 * Damages, once per second, every character with a Health component inside a sphere of radius
 * range around this object. The damage is credited to owner, or to the zone itself when owner is
 * unset.
 */
using UnityEngine;

[System.Serializable]
public class KillZone : MonoBehaviour
{
    public Transform owner;
    public float range;
    public Damage damage;

    public KillZone ()
    {
        range = 5f;
    }

    public virtual void Start ()
    {
        // The first pulse comes one second after Start, then one pulse every second.
        InvokeRepeating("CS", 1, 1);
    }

    public virtual void Initiate ()
    {
    }

    public virtual void CS ()
    {
        // Each pulse turns off this object's own collider and makes its rigidbody kinematic, so
        // physics no longer moves it and only the sphere test below decides who is hit.
        if ((bool)((Collider)GetComponent(typeof(Collider))))
        {
            ((Collider)GetComponent(typeof(Collider))).enabled = false;
        }
        if ((bool)((Rigidbody)GetComponent(typeof(Rigidbody))))
        {
            ((Rigidbody)GetComponent(typeof(Rigidbody))).isKinematic = true;
        }
        Collider[] COLLIDERS = Physics.OverlapSphere(this.transform.position, range);
        int index = 0;
        Collider[] collection = COLLIDERS;
        int length = collection.Length;
        while (index < length)
        {
            Health HEALTH = (Health)((Collider)collection[index].GetComponent(typeof(Collider))).GetComponent(typeof(Health));
            // Health and Character must both sit on the hit collider's own object. A character
            // with several colliders in range takes damage once for each of them.
            if ((bool)HEALTH && (bool)((Character)collection[index].GetComponent(typeof(Character))))
            {
                if (!(bool)owner)
                {
                    owner = this.transform;
                }
                // Each target gets a fresh Damage built from the template's pd and piercing
                // values.
                Damage DAMAGE = new Damage(damage.pd, damage.piercing, owner);
                DAMAGE.pd = damage.pd;
                DAMAGE.piercing = damage.piercing;
                HEALTH.TakeDamage(DAMAGE);
                DAMAGE = null;
            }
            index++;
        }
    }

    public virtual void OnDrawGizmos ()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(this.transform.position, range);
    }

    public virtual void Main ()
    {
    }
}
