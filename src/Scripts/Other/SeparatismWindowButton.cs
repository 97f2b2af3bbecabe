/*
 * Keeps this button visible only while a separatism manager exists and lists at least one
 * province. On click, it opens the separatism window.
 */
using UnityEngine;

public class SeparatismWindowButton : UiBasicView
{
    #region Methods
    public override void UpdateMe()
    {
		Realpolitiks.Separatism.SeparatismManager separatism = GlobalManager.Instance.Separatism;
		bool isAnyActive = (separatism != null) && (separatism.ProvinceSeparatismList.Count > 0);
		// SetActive is called only when the wanted state differs, which avoids a redundant call on
		// every update.
		if (gameObject.activeSelf != isAnyActive)
		{
			gameObject.SetActive(isAnyActive);
		}
    }

	public void ShowSeparatismWindow()
	{
		UnityUiRoot.Instance.SeparatismWindow.Show();
	}
    #endregion
}
