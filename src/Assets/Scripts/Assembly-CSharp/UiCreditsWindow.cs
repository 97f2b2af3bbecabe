/*
 * Credits window that, before it is shown, builds one widget per record held by the Credits
 * singleton, then scrolls the list from value 1 down to 0 in a loop, pausing at each end and while
 * the left mouse button is held. Two stacked images cross-fade all the time, and each cycle the
 * hidden one gets a new texture. Update and the coroutines ScrollStart and ScrollStop share
 * canScroll and scrollPos.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiCreditsWindow : UiBaseWindow
{
	[SerializeField]
	private GameObject membersRoot;

	[SerializeField]
	private UiCreditsMember membersPrefab;

	[SerializeField]
	private UiCreditsMember companyPrefab;

	[SerializeField]
	private string openWindowSound;

	[SerializeField]
	private string closeWindowSound;

	[SerializeField]
	private float scrollSpeed = 0.1f;

	[SerializeField]
	private float waitBeforeScroll = 1f;

	[SerializeField]
	private float waitAfterScroll = 1f;

	[SerializeField]
	private Scrollbar scroll;

	[SerializeField]
	private RawImage graphic1;

	[SerializeField]
	private CanvasGroup canvas1;

	[SerializeField]
	private RawImage graphic2;

	[SerializeField]
	private CanvasGroup canvas2;

	[SerializeField]
	private Texture[] imagesList;

	[SerializeField]
	private float switchTime = 1f;

	private bool canScroll;

	private float scrollPos = 1f;

	private float switchPos;

	private bool increaseStep = true;

	private int imageIndex;

	private System.Collections.Generic.List<UiCreditsMember> members = new System.Collections.Generic.List<UiCreditsMember>();

	protected override void OnStart()
	{
		RectTransform component = GetComponent<RectTransform>();
		if ((bool)component)
		{
			// A zero sizeDelta makes the rect exactly the size of its anchor area.
			component.sizeDelta = Vector2.zero;
		}
	}

	private void Update()
	{
		ScrollUpdate();
		FadeUpdate();
	}

	private void ScrollUpdate()
	{
		// Holding the left mouse button pauses the automatic scroll.
		if (canScroll && mainPanel.gameObject.activeSelf && !Input.GetKey(KeyCode.Mouse0))
		{
			scrollPos -= scrollSpeed * Time.deltaTime;
			// StartCoroutine runs ScrollStop up to its first yield at once, so canScroll turns
			// false this frame and only one stop coroutine is started. At the default speed of 0.1
			// per second, one pass takes ten seconds.
			if (scrollPos < 0f)
			{
				StartCoroutine(ScrollStop());
			}
			else
			{
				scroll.value = scrollPos;
			}
		}
	}

	private IEnumerator ScrollStart()
	{
		scroll.value = 1f;
		canScroll = false;
		yield return new WaitForSeconds(waitBeforeScroll);
		canScroll = true;
	}

	private IEnumerator ScrollStop()
	{
		canScroll = false;
		yield return new WaitForSeconds(waitAfterScroll);
		scroll.value = 1f;
		scrollPos = 1f;
		yield return new WaitForSeconds(waitBeforeScroll);
		canScroll = true;
	}

	/// <summary>
	/// Each cycle lasts switchTime + 1 seconds: in a rising cycle num goes from 0 to 1 over the
	/// first second and then holds at 1, and in a falling cycle it goes from 1 to 0. The texture is
	/// swapped on whichever image is at alpha 0 when the cycle restarts. For example, with
	/// switchTime 1 the cycle is 2 s, and with 3 textures imageIndex runs 2, 1, 0.
	/// </summary>
	private void FadeUpdate()
	{
		switchPos += Time.deltaTime;
		float num = 0f;
		if (increaseStep)
		{
			num = ((!(switchPos < 1f)) ? 1f : switchPos);
		}
		else if (switchPos < 1f)
		{
			num = 1f - switchPos;
		}
		if (switchPos > switchTime + 1f)
		{
			switchPos = 0f;
			increaseStep = !increaseStep;
			imageIndex += 2;
			imageIndex %= imagesList.Length;
			if (increaseStep)
			{
				graphic1.texture = imagesList[imageIndex];
			}
			else
			{
				graphic2.texture = imagesList[imageIndex];
			}
		}
		canvas1.alpha = num;
		canvas2.alpha = 1f - num;
	}

	protected override void OnBeforeShowWindow()
	{
		// With no Credits instance the method returns before the scroll starts.
		if (!Credits.Instance)
		{
			return;
		}
		System.Collections.Generic.List<Credits.CreditsMemeber> members = Credits.Instance.Members;
		// Widgets are built only when there are fewer of them than records, so on later openings
		// of the window only the scroll restarts.
		if (this.members.Count < members.Count)
		{
			for (int i = 0; i < members.Count; i++)
			{
				UiCreditsMember uiCreditsMember = null;
				if (members[i].MemberType == Credits.CreditsMemeber.Type.Member)
				{
					uiCreditsMember = AddMemeber(membersPrefab);
				}
				else if (members[i].MemberType == Credits.CreditsMemeber.Type.Company)
				{
					uiCreditsMember = AddMemeber(companyPrefab);
				}
				// A record of any other type gets no widget.
				if ((bool)uiCreditsMember)
				{
					uiCreditsMember.UpdateMember(members[i]);
				}
			}
		}
		StartCoroutine(ScrollStart());
	}

	protected override void ShowWindowSound()
	{
		if ((bool)CurrentSoundsManager)
		{
			CurrentSoundsManager.PlaySound(openWindowSound);
		}
	}

	protected override void HideWindowSound()
	{
		if ((bool)CurrentSoundsManager)
		{
			CurrentSoundsManager.PlaySound(closeWindowSound);
		}
	}

	private UiCreditsMember AddMemeber(UiCreditsMember prefab)
	{
		UiCreditsMember uiCreditsMember = Object.Instantiate(prefab);
		uiCreditsMember.transform.SetParent(membersRoot.transform);
		uiCreditsMember.transform.localScale = Vector3.one;
		// The widget is kept in members so that the count check in OnBeforeShowWindow sees it.
		members.Add(uiCreditsMember);
		return uiCreditsMember;
	}
}
