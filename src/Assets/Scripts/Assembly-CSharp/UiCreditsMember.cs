/*
 * Builds one credits entry: the header shows the role name, and the hidden line template is cloned
 * once per person under this view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiCreditsMember : UiBasicView
{
	[SerializeField]
	private Text header;

	[SerializeField]
	private Text lineTemplate;

	private List<Text> membersLines = new List<Text>();

	public void UpdateMember(Credits.CreditsMemeber memberInfo)
	{
		header.text = memberInfo.FunctionsName;
		// Adds nothing once there are at least as many lines as names, or when there is no
		// template; the header above is still updated.
		if (membersLines.Count >= memberInfo.PeoplesNames.Count || !(bool)lineTemplate)
		{
			return;
		}
		foreach (string peoplesName in memberInfo.PeoplesNames)
		{
			Text text = AddMember();
			text.text = peoplesName;
			membersLines.Add(text);
		}
	}

	private Text AddMember()
	{
		Text text = Object.Instantiate(lineTemplate);
		text.transform.SetParent(base.transform);
		text.transform.localScale = Vector3.one;
		text.gameObject.SetActive(true);
		return text;
	}
}
