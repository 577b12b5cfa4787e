/*
 * A town dialog button. Click sends the method named in message to UITown with item as its
 * argument, and it is ignored if nothing receives it. On hover, a Construction item gets a corner
 * hint with its non-zero bonuses, garrison squad, storage and cost, and a Squad item gets a
 * tooltip with its name and cost. Exit hides both.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TownDialogButton : MonoBehaviour {
    public Transform item;
    public string message;

    public virtual void Click() {
        UITown.code.SendMessage(message, item, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void PointerEnter() {
        if (this.item) {
            if (((Construction)(this.item.GetComponent(typeof(Construction))))) {
                // text starts as null, and in C# adding a string to null gives that string, so the
                // first += works. The empty else branches add nothing. Example: prosperity 2,
                // security 0, loyalty 1 gives "  Prosperity+2  Relationship+1".
                string text = null;
                if (((Construction)(this.item.GetComponent(typeof(Construction)))).prosperity != 0) {
                    text += "  Prosperity+" + ((Construction)(this.item.GetComponent(typeof(Construction)))).prosperity;
                } else {
                    text += "";
                }

                if (((Construction)(this.item.GetComponent(typeof(Construction)))).security != 0) {
                    text += "  Security+" + ((Construction)(this.item.GetComponent(typeof(Construction)))).security;
                } else {
                    text += "";
                }

                if (((Construction)(this.item.GetComponent(typeof(Construction)))).loyalty != 0) {
                    // The loyalty value is shown with the label Relationship.
                    text += "  Relationship+" + ((Construction)(this.item.GetComponent(typeof(Construction)))).loyalty;
                } else {
                    text += "";
                }

                if (((Construction)(this.item.GetComponent(typeof(Construction)))).squad) {
                    text += (" Deploy 1 " + ((Construction)(this.item.GetComponent(typeof(Construction)))).squad.name + " to the garrison, maxium 1 squad at the time.");
                } else {
                    text += "";
                }

                if (((Construction)(this.item.GetComponent(typeof(Construction)))).storage != 0) {
                    text += (" Gives you " + ((Construction)(this.item.GetComponent(typeof(Construction)))).storage + " extra storage space in the town.");
                } else {
                    text += "";
                }

                // The item name is joined directly before the built text. If every bonus is zero,
                // text stays null and the hint is just name plus " Cost " and the cost.
                UICombat.code.AddCornerHint(this.item.name + text + " Cost " + ((Construction)(this.item.GetComponent(typeof(Construction)))).GetCost(), 0);
            } else if (((Squad)(this.item.GetComponent(typeof(Squad))))) {
                UICombat.code.AddTooltip(((Squad)(this.item.GetComponent(typeof(Squad)))).GetName() + " (Cost: $" + ((Squad)(this.item.GetComponent(typeof(Squad)))).GetCost() + ")");
            }
        }
    }

    /// <summary>
    /// Hides both the corner hint and the tooltip, whichever one was shown.
    /// </summary>
    public virtual void PointerExit() {
        UICombat.code.HideCornerHint();
        UICombat.code.HideTooltip();
    }

    public virtual void Main() {}
} // class TownDialogButton
