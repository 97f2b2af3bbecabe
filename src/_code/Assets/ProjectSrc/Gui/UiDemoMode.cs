/*
 * Shows demo or version text on start. It reveals the Android demo object only for mobile demo
 * runs on Android or in the Windows editor. ClickOnLink opens the configured urlLink.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiDemoMode : UiBasicView
{
	[SerializeField]
	private string urlLink;

	[SerializeField]
	private Text demoVersionText;

	[SerializeField]
	private GameObject androidDemoObject;

	private void Start()
	{
		if (demoVersionText != null)
		{
			if (GlobalManager.Instance.DemoOptions.IsDemoMode)
			{
				demoVersionText.text = LoadingManager.Instance.DemoText;
			}
			else
			{
				demoVersionText.text = LoadingManager.Instance.VersionText;
			}
		}
		if (androidDemoObject != null)
		{
			// Hidden first, so that it stays off whenever the condition below fails.
			androidDemoObject.gameObject.SetActive(value: false);
		}
		if (GlobalManager.Instance.IsRunningOnMobile() && GlobalManager.Instance.DemoOptions.IsDemoMode && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && androidDemoObject != null)
		{
			androidDemoObject.gameObject.SetActive(value: true);
		}
	}

	public void ClickOnLink()
	{
		Application.OpenURL(urlLink);
	}
}
