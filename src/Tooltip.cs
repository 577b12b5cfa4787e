/*
 * While the pointer is over this object, it shows the descs entry for the current language index,
 * and it hides the tooltip on exit.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class Tooltip : MonoBehaviour {
	
public string[] descs;

public virtual   void  OnPointerExit (){
	UICombat.code.HideTooltip();
}

public virtual   void  OnPointerEnter (){
	
	// Language index 2 needs at least three entries. Otherwise no tooltip is shown.
	if(descs.Length > 0 && descs.Length > UISettings.code.language )
		UICombat.code.AddTooltip(descs[UISettings.code.language]);

}

    public virtual void Main() {}
} // class Tooltip
