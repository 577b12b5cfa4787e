/*
 * Lays out GUI rectangles with a moving cursor. Each getRect places a Rect at the current x and y
 * plus a column offset, then can advance the cursor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class gui_class
	{
		public List<float> column;
		public float y;
		public float x;
		
		
		public gui_class (int columns)
		{
			column=new List<float>();
			for (int ix=0;ix<columns;ix++)
				column.Add(0);
		}

		/// <summary>
		/// For example, with column[0]=10, x=5 and y=20, getRect(0,100,18,true,false) returns
		/// Rect(15,20,100,18) and moves x to 105.
		/// </summary>
		public virtual Rect getRect(int column_index,float width,float y1 ,bool add_width ,bool add_height)
		{		
			float backup_x=x;
			float backup_y=y;
			if (add_width)x+=width;
			if (add_height)y+=y1;
			
			return new Rect(column[column_index]+backup_x,backup_y,width,y1);
			
		}
		/// <summary>
		/// x1 works as a left gap: it is added both to the returned x and to the cursor advance.
		/// </summary>
		public virtual Rect getRect(int column_index,float x1 ,float width,float y1 ,bool add_width ,bool add_height)
		{		
			float backup_x=x;
			float backup_y=y;
			if (add_width)x+=width+x1;
			if (add_height)y+=y1;
			
			return new Rect(column[column_index]+backup_x+x1,backup_y,width,y1);
			
		}
		
	}
