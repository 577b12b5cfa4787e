/*
 * Drives the main camera's short-lived effects and exposes itself through RPGCamera.code. Callers
 * start Shake, ExplosionEffect or FlashbangEffect as coroutines, or call Recoil, to jolt the
 * camera's local rotation, while explosion and flashbang also push screen overlay and vignette
 * values up. LateUpdate then eases those image-effect values back to zero, and Update cuts the far
 * clip plane while the strategy UI is shown.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System.Collections;

public class RPGCamera : MonoBehaviour {
public static RPGCamera code;
private Transform myTransform;
public float xBias ;
public Transform fader;
public bool toBlack;
public ScreenOverlay overlay;
public VignetteAndChromaticAberration vignette;
public Transform weaponCamera;
 public Camera cam;
public virtual void Awake (){
code = this;
myTransform = this.transform;
cam = this.GetComponent(typeof(Camera)) as Camera;
// LateUpdate eases xBias from 2 toward 0 at deltaTime×5 per frame, so at 60 fps one frame takes it
// to about 1.83.
xBias = 2;
StartCoroutine(Initiate());
}
public virtual  IEnumerator Initiate(){
yield return null;
}
public virtual  void ToBlack(){
toBlack = true;
}
public virtual  void ToTransparent(){
toBlack = false;

}
public virtual void OnEnable (){
code = this;
myTransform = this.transform;
StartCoroutine(Initiate());
}
public virtual void CS (){

}
/// <summary>
/// Fifteen frames of jitter: each frame pitch shifts by 0 to -2×shake and yaw by ±shake, then shake
/// drops to 30%, so 10 becomes 3, 0.9, 0.27.
/// </summary>
public virtual  IEnumerator Shake (float _shake){
float shake = _shake;
for(int i = 0;i < 15;i++){
Vector3 tempPoint = myTransform.localEulerAngles;
tempPoint.x = myTransform.localEulerAngles.x + Random.Range(0,(-shake)*2);
myTransform.localEulerAngles = tempPoint;
tempPoint.y = myTransform.localEulerAngles.y +  Random.Range(-shake,shake);
myTransform.localEulerAngles = tempPoint;
shake *= 0.3f;
yield return null;
}

}
public virtual  void Recoil (float amt){
Vector3 tempPoint = myTransform.localEulerAngles;
tempPoint.x = myTransform.localEulerAngles.x + Random.Range(0,(-amt)*2);
myTransform.localEulerAngles = tempPoint;
tempPoint.y = myTransform.localEulerAngles.y +  Random.Range(-amt,amt);
myTransform.localEulerAngles = tempPoint;
}


public virtual  IEnumerator  ExplosionEffect ( float intensity  )    {
// enable the script
overlay.enabled = true;
overlay.intensity = intensity * 1.5f;
vignette.enabled = true;
vignette.chromaticAberration = intensity * 50;
vignette.blur = intensity * 3;
for(int i = 0;i < 2;i++){
	// Two overlapping shakes start 0.05 s apart, the second at half strength: intensity 0.4 gives
	// shakes of 4 and then 2.
	StartCoroutine(Shake((intensity * 10) - i * intensity * 5));
	yield return new WaitForSeconds(0.05f);
	
}
}

public virtual  IEnumerator  FlashbangEffect ( float intensity  )    {
// enable the script
overlay.enabled = true;
overlay.intensity = intensity;
vignette.enabled = true;
vignette.chromaticAberration = intensity * 50;
vignette.blur = intensity * 4;
for(int i = 0;i < 2;i++){
	StartCoroutine(Shake((intensity*12) - i * intensity * 6));
	yield return new WaitForSeconds(0.05f);
	
}

}
public virtual void  Update (){
// A far plane of 0.2 hides nearly all of the 3D scene while the strategy UI is active.
if(UIStrategy.code && UIStrategy.code.gameObject.activeSelf)cam.farClipPlane = 0.2f;
else cam.farClipPlane = 15000;

}
public virtual void  LateUpdate (){
xBias = Mathf.Lerp(xBias, 0, Time.deltaTime * 5);
// Effects fade only while Global and Player exist, no GUI is open and the player's tag is not "D";
// otherwise they hold their current values.
if(Global.code&&!Global.code.onGUI && Player.code && Player.code.gameObject.tag != "D"){
	if(overlay.intensity > 0){
		vignette.chromaticAberration = Mathf.Lerp(vignette.chromaticAberration, 0, Time.deltaTime * 2);
		vignette.blur = Mathf.Lerp(vignette.blur, 0, Time.deltaTime * 2);
		overlay.intensity = Mathf.Lerp(overlay.intensity, 0, Time.deltaTime * 2);
		}else {
		overlay.intensity = 0;
		overlay.enabled = false;
	}
	
}

}
}
