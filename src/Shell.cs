/*
 * Plays a random clip from snds on each collision, with volume set to half the impact's relative
 * speed, so 1.2 m/s gives 0.6.
 */
using UnityEngine;

public class Shell : MonoBehaviour {
public AudioSource audioSource;
public AudioClip[] snds;
public virtual void  Start (){
	audioSource = this.GetComponent(typeof(AudioSource)) as AudioSource;
}
public virtual void  OnCollisionEnter ( Collision col  ){
	if(!audioSource)audioSource = this.GetComponent(typeof(AudioSource)) as AudioSource;
	if(audioSource && snds.Length > 0){
		audioSource.volume	= col.relativeVelocity.magnitude * 0.5f;
		audioSource.PlayOneShot(snds[Random.Range(0,snds.Length)]);
	}
}
}
