/*
 * Fills a prisoner list button from the prisoner's NPCGen, showing the name, the icon and a
 * compliance value clamped to 0–100. The mask covers the button when no attempts remain, and the
 * selection box shows when UIPrisoners has this prisoner selected. A click passes the prisoner on
 * only while the UIPrisoners panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PrisonerButton : MonoBehaviour {
	
	public Text nameText;
	public RawImage profile;
	public Text moraleText;
	
	public Transform prisoner;
	public GameObject selectionBox;
	public GameObject mask;
	
	//Initiate the button
	public virtual void Initiate(Transform _prisoner){
		
		if(_prisoner){
			
			prisoner = _prisoner;
			var gen = prisoner.GetComponent(typeof(NPCGen)) as NPCGen;
			
			nameText.text = prisoner.name;
			profile.texture = gen.icon;
			
			// The clamp writes back into NPCGen, so the stored will itself changes, not just the
			// shown text.
			if(gen.will < 0)
				gen.will = 0;
			
			if(gen.will > 100)
				gen.will = 100;
			
			moraleText.text = "Compliance:" + Mathf.Floor((float)gen.will);
			
			if(gen.attempts <= 0){
				
				mask.SetActive(true);
				
			}else{
				
				mask.SetActive(false);
				
			}
			
			//Check
			Refresh();
			
		}
		
	}
	
	//Show prisoner
	public virtual void Clicked(){
		
		if(UIPrisoners.code.gameObject.activeSelf)
			UIPrisoners.code.ButtonSelectPrisoner(prisoner);
			
	}

	//Refresh
	public virtual void Refresh(){
		
		if(UIPrisoners.code)
			if(UIPrisoners.code.gen && prisoner)
				if(UIPrisoners.code.gen.transform == prisoner)
					selectionBox.SetActive(true);
				else
					selectionBox.SetActive(false);
			else
				selectionBox.SetActive(false);
		
	}
}
