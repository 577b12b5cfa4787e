/*
 * When enabled, clears the shared instruction panel and fills it with one Text per instruction
 * string in the current language.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class InstructionGroup : MonoBehaviour{
	public string[] instructionsEN;
	public string[] instructionsCN;
	
	public void OnEnable() {
		if(UIInstruction.code)
			UIInstruction.code.ResetInstructions();

		Transform ins=null;
		string text=null;
		if(UISettings.code){
			// Only language 0 (the EN list) and 1 (the CN list) are handled; any other value
			// leaves the panel empty.
			if(UISettings.code.language==0){
				foreach(string item in instructionsEN){
					text=item;
					ins=Instantiate(UIInstruction.code.textPrefab, transform.position, Quaternion.identity) as Transform;
					ins.parent=UIInstruction.code.holder;
					// Scale is reset to one after parenting so each text takes the holder's scale.
					ins.localScale=Vector3.one;
					((Text)ins.GetComponent(typeof(Text))).text=text;
				}
			}
			else if(UISettings.code.language==1){
				
				foreach(string item in instructionsCN){
					text=item;
					ins=Instantiate(UIInstruction.code.textPrefab, transform.position, Quaternion.identity) as Transform;
					ins.parent=UIInstruction.code.holder;
					ins.localScale=Vector3.one;
					((Text)ins.GetComponent(typeof(Text))).text=text;
				}
			}
		}
	}
}
