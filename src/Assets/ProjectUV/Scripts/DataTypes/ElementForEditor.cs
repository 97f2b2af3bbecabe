/*
 * Base for editor-managed data entries: each carries a string id and a hidden visibility flag,
 * Setup does nothing by default, and CheckIfIsSetupCorect logs when id is null or empty.
 */
using UnityEngine;


public class ElementForEditor
{
		public string id;
		[HideInInspector]
		public bool editorVis = true;

		public virtual void Setup (WorldDataProvider dataProvider)
		{
				//no implementation, add this for better polymorphism :)
		}

		public virtual void CheckIfIsSetupCorect ()
		{
				if (string.IsNullOrEmpty(id)) {
						Debug.Log ("Element have empty Id");
				}
		}
}
