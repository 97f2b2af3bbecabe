/*
 * Info popup that registers itself as the MainMenu's required-program window. The program overload
 * uses the default title key. The localized overload passes both title and description through
 * LanguageManager. ShowInfoPopup sets the icon and description text, then shows the window under
 * the given title.
 */
using UnityEngine;

public class RequiredProgramPopup : PopupWindow 
{
	[SerializeField]
	private UITexture icon;

	[SerializeField]
	private string titleLocalization = "PROGRAM_REQUIRED_TITLE";

	public override void OnSpawn( MainMenu mainMenu ) 
	{
		mainMenu.RequiredProgramWindow = this;
	}

	public void ShowRequiredProgram( Program requiredProgram )
	{
		ShowRequiredProgram( titleLocalization, requiredProgram );
	}

	public void ShowRequiredProgram( string windowTitle, Program requiredProgram )
	{
		// A null program leaves the popup hidden and untouched.
		if ( requiredProgram == null )
		{
			return;
		}
			
		ShowLocalizedInfoPopup( windowTitle, requiredProgram.Name, requiredProgram.Icon );
	}

	public void ShowLocalizedInfoPopup( string windowTitle, string desc, Texture iconToShow )
	{
		LanguageManager localizer = LanguageManager.Instance;

		string localizedWindowTitle = localizer.GetValue( windowTitle );
		string localizedDescription = localizer.GetValue( desc );

		ShowInfoPopup( localizedWindowTitle, localizedDescription, iconToShow );
	}
		
	public void ShowInfoPopup( string windowTitle, string desc, Texture iconToShow )
	{
		string currentTitle = windowTitle;
		icon.mainTexture = iconToShow;
		this.desc.text = desc;	
		Show( currentTitle );
	}
}
