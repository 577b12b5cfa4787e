/*
 * Holds serializable state for one editable text field: its text, default text, edit flags and
 * rectangle.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

		[System.Serializable]
public class edit_class
	{
		public string text;
		public string default_text;
		public bool edit;
		public bool disable_edit;
		public Rect rect;
		
		public edit_class ()
		{
			text=string.Empty;
			default_text=string.Empty;

		}
		
	}
