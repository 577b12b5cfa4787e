/*
 * Layers four looping tracks from one random music set and crossfades them by tension. The tension
 * counters are public, and CS lowers them once a second: high first, and medium only after high
 * reaches zero. Update fades ambient in when no player exists, and otherwise picks the high,
 * medium or low layers by the counters.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MusicPlayer : MonoBehaviour
{
 [System.NonSerialized]
 public static MusicPlayer code;
 public AudioSource ambient;
 public AudioSource low;
 public AudioSource med;
 public AudioSource high;
 public int mediumTensionInt;
 public int highTensionInt;
 public int curMusicSetIndex;
 public virtual void Awake()
 {
  // The first instance becomes the shared code reference, and later ones leave it unchanged.
  if(!code)code = this;
 }
 public virtual void Start()
 {
  low.volume = 0;
  med.volume = 0;
  high.volume = 0;
  PlayAmbient();
  InvokeRepeating("CS",1f,1f);
}
 public virtual void CS()
 {
   if(mediumTensionInt > 0 && highTensionInt <= 0){mediumTensionInt--;}
   if(highTensionInt > 0){highTensionInt--;}
  
 }
 public virtual void PlayAmbient()
 {
  curMusicSetIndex = Random.Range(0, RM.code.musicSets.Length);
  ambient.clip = RM.code.musicSets[curMusicSetIndex].ambient;
  low.clip = RM.code.musicSets[curMusicSetIndex].low;
  med.clip = RM.code.musicSets[curMusicSetIndex].med;
  high.clip = RM.code.musicSets[curMusicSetIndex].high;
  // All four start together, so the layers stay in step while only their volumes change.
  ambient.Play();
  low.Play();
  med.Play();
  high.Play();
 }
 public virtual void Update()
 {
  if(!Player.code){
  
   ambient.enabled = true;
   // Each Lerp closes about deltaTime of the gap per frame, which is roughly 1.7 percent at 60
   // fps.
   ambient.volume = Mathf.Lerp(ambient.volume, UISettings.code.musicVolume, Time.deltaTime * 1);
   low.volume = Mathf.Lerp(low.volume, 0, Time.deltaTime * 1);
   med.volume = Mathf.Lerp(med.volume, 0, Time.deltaTime * 1);
   high.volume = Mathf.Lerp(high.volume, 0, Time.deltaTime * 1);
   // Sources are disabled once faded below 0.1 and are enabled again when their layer is needed.
   if(low.volume < .1)low.enabled = false;
   if(med.volume < .1)med.enabled = false;
   if(high.volume < .1)high.enabled = false;
   
  }else{
   
   ambient.volume = Mathf.Lerp(ambient.volume, 0, Time.deltaTime * 1);
   if(ambient.volume < .1)ambient.enabled = false;
   
   if(highTensionInt != 0){
   
    high.enabled = true;
    med.enabled = true;
    // High tension plays high at 1.5 times and med at 1.3 times the music volume.
    high.volume = Mathf.Lerp(high.volume, UISettings.code.musicVolume * 1.5f, Time.deltaTime * 1);
    med.volume = Mathf.Lerp(med.volume, UISettings.code.musicVolume * 1.3f, Time.deltaTime * 1f);
    low.volume = Mathf.Lerp(low.volume, 0, Time.deltaTime * 1);
    if(low.volume < .1)low.enabled = false;
   }else{
    
    if(mediumTensionInt != 0){
    
     med.enabled = true;
     med.volume = Mathf.Lerp(med.volume, UISettings.code.musicVolume, Time.deltaTime * 1);
     low.volume = Mathf.Lerp(low.volume, 0, Time.deltaTime * 1);
     if(low.volume < .1)low.enabled = false;
    }else{
     if(med.volume < .1)med.enabled = false;
     med.volume = Mathf.Lerp(med.volume, 0, Time.deltaTime * 1);
     low.volume = Mathf.Lerp(low.volume, UISettings.code.musicVolume, Time.deltaTime * 1);
     low.enabled = true;
    }
    
    high.volume = Mathf.Lerp(high.volume, 0, Time.deltaTime * 1);
    if(high.volume < .1)high.enabled = false;
   }
  }
 }
}
