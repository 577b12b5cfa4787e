/*
 * Gives an object two markers: a world-space quad (mapIcon) seen by the strategy camera, and a
 * screen-space RawImage (objectIndicator) under UICombat's holder. Start runs SetMapIcon one frame
 * later and starts CS every half second to recreate any marker that is missing. SetMapIcon stores
 * the settings and creates only missing markers. Update places both markers each frame, and
 * OnDestroy removes them because neither is a child of this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class MapIcon : MonoBehaviour {
	public Transform mapIcon;
	public bool showIndicator;
	public Transform objectIndicator;
	private Vector3 indicatorFollowPos;
	private Vector3 indicatorPosBias;
	public Texture2D mapIconTexture;
	public Texture2D indicatorTexture;
	public float indicatorDistance;
	public Color indicatorColor;
	public float indicatorScale;
	private Camera mainCamera;
	public void  Start (){
		StartCoroutine(Initiate());
		InvokeRepeating("CS", 0.5f, 0.5f);
		// A scale of 0 falls back to 0.5; Initiate runs a frame later, so it already sees the
		// fallback.
		if(indicatorScale == 0)
			indicatorScale = 0.5f;
	}
	public void  Update (){
		if(!mainCamera && Camera.main)
			mainCamera = Camera.main;
		if(UIStrategy.code && StrategyCamera.code && StrategyCamera.code.cam && mapIcon && UIStrategy.code.gameObject.activeSelf){
			// The icon grows with the zoom: an orthographic size of 500 gives a scale of 40.
			float iconScale = StrategyCamera.code.cam.orthographicSize * 0.08f;
			mapIcon.localScale = new Vector3(iconScale, iconScale, iconScale);
			mapIcon.position = transform.position;
			Vector3 iconPos = mapIcon.position;
			// The icon floats 60 units above the object.
			iconPos.y = mapIcon.position.y + 60;
			mapIcon.position = iconPos;
		}
		if(UIStrategy.code && indicatorTexture != null){
			showIndicator = true;
			// An indicatorDistance of 0 or less means no distance limit. The indicator is also
			// hidden while the strategy UI is open or when no camera has been found.
			if(indicatorDistance > 0){
				if(mainCamera){
					if(Vector3.Distance(transform.position, Camera.main.transform.position) > indicatorDistance){
						showIndicator = false;
					}
				}
			}
			if(UIStrategy.code.gameObject.activeSelf)
				showIndicator = false;
			if(!mainCamera)
				showIndicator = false;
			if(showIndicator){
				if(objectIndicator){
					// WorldToScreenPoint still returns a screen position for points behind the
					// camera, so only points less than 90° from the view direction are shown.
					if(Vector3.Angle(mainCamera.transform.forward, transform.position - mainCamera.transform.position) < 90){
						((RawImage) objectIndicator.GetComponent (typeof(RawImage))).enabled = true;
						indicatorFollowPos = transform.position;
						indicatorFollowPos += indicatorPosBias;
						objectIndicator.position = mainCamera.WorldToScreenPoint(indicatorFollowPos);
						Vector3 indicatorPos = objectIndicator.position;
						// The projected z is depth, so it is zeroed to keep the indicator flat on
						// the UI.
						indicatorPos.z = 0;
						objectIndicator.position = indicatorPos;
					}
					else
						((RawImage) objectIndicator.GetComponent (typeof(RawImage))).enabled = false;
				}
			}
			else
			if(objectIndicator)
				((RawImage) objectIndicator.GetComponent (typeof(RawImage))).enabled = false;
		}
	}
	/// <summary>
	/// Both checks call the same SetMapIcon, which creates whatever marker is missing.
	/// </summary>
	public void  CS (){
		if(mapIconTexture && !mapIcon){
			SetMapIcon(mapIconTexture, indicatorTexture, indicatorPosBias, indicatorDistance, indicatorColor, indicatorScale);
		}
		if(indicatorTexture && !objectIndicator){
			SetMapIcon(mapIconTexture, indicatorTexture, indicatorPosBias, indicatorDistance, indicatorColor, indicatorScale);
		}
	}
	public void  SetMapIcon (Texture2D _mapIconTexture, Texture2D _indicatorTexture, Vector3 _indicatorPosBias, float _indicatorDistance, Color _indicatorColor, float _indicatorScale){
		// Does nothing until Player.code exists, which is why CS keeps retrying.
		if(Player.code){
			mapIconTexture = _mapIconTexture;
			indicatorTexture = _indicatorTexture;
			indicatorPosBias = _indicatorPosBias;
			indicatorDistance = _indicatorDistance;
			indicatorColor = _indicatorColor;
			indicatorScale = _indicatorScale;
			if(!mapIcon){
				if(Global.code && mapIconTexture != null){
					mapIcon = Utility.Instantiate(RM.code.mapIcon);
					// Unparented, so the icon does not inherit this object's scale; Update moves
					// it each frame.
					mapIcon.SetParent(null);
					mapIcon.rotation = Quaternion.identity;
					mapIcon.position = transform.position;
					Vector3 iconAngles = mapIcon.eulerAngles;
					iconAngles.y = 0;
					mapIcon.eulerAngles = iconAngles;
					((Renderer) mapIcon.GetComponent (typeof(Renderer))).material.mainTexture = mapIconTexture;
					mapIcon.rotation = transform.rotation;
				}
			}
			if(indicatorTexture != null){
				if(!objectIndicator){
					// Created hidden; Update decides when it is visible. Texture, colour and scale
					// are reapplied on every call, including for an existing indicator.
					objectIndicator = Utility.Instantiate(RM.code.objectIndicator);
					objectIndicator.SetParent(UICombat.code.objectIndicatorHolder);
					((RawImage) objectIndicator.GetComponent (typeof(RawImage))).enabled = false;
					showIndicator = false;
				}
				((RawImage) objectIndicator.GetComponent (typeof(RawImage))).texture = indicatorTexture;
				((RawImage) objectIndicator.GetComponent (typeof(RawImage))).color = indicatorColor;
				objectIndicator.transform.localScale = new Vector3(indicatorScale, indicatorScale, indicatorScale);
			}
		}
	}
	public IEnumerator  Initiate (){
		// Waits one frame before the first setup, giving other objects time to set the singletons
		// SetMapIcon checks.
		yield return null;
		SetMapIcon(mapIconTexture, indicatorTexture, indicatorPosBias, indicatorDistance, indicatorColor, indicatorScale);
	}
	public void  OnDestroy (){
		if(mapIcon)
			Destroy(mapIcon.gameObject);
		if(objectIndicator)
			Destroy(objectIndicator.gameObject);
	}
}
