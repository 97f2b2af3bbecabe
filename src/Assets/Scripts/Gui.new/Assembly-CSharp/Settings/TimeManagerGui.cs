/*
 * Spawnable GUI element whose OnSpawn is empty, so spawning it registers nothing on MainMenu.
 */
using UnityEngine;

public class TimeManagerGui : BaseGuiSpawnElement {


	#region implemented abstract members of BaseGuiSpawnElement
	public override void OnSpawn (MainMenu mainMenu)
	{
	}
	#endregion






}
