/*
 * Holds the localization keys used by the United Nations views as inspector-editable strings with
 * defaults, each exposed through a get/set property. The component looks nothing up itself.
 * Callers resolve these keys through LanguageManager and reach this component through the
 * resolutions manager's Localization property. For example, UnitedNationsBaseView resolves the
 * cancel prefix this way.
 */
using UnityEngine;

public class UnitedNationsLocalization : MonoBehaviour {

	/// <summary>
	/// Only stored and exposed here; nothing in this component reads it.
	/// </summary>
	[SerializeField]
	private bool showLocalizationInEditor;

	[SerializeField]
	private string costsDescriptionKey = "UN_RESOLUTION_COST_DESCRIPTION";
	
	[SerializeField]
	private string alreadyProposedKey = "UN_YOUR_PROPOSITION_RUNNING";
	
	[SerializeField]
	private string proposalOnCooldownKey = "UN_PROPOSAL_ON_COOLDOWN";
	
	/// <summary>
	/// Has the same default as the duration key in UnitedNationsBaseView, which keeps its own copy
	/// and does not read this one.
	/// </summary>
	[SerializeField]
	private string daysLeftKey = "DAYS_LEFT";
	
	/// <summary>
	/// Shares its default with the money key in UnitedNationsPropositionDefinitionView, which also
	/// keeps its own copy.
	/// </summary>
	[SerializeField]
	private string costLocalizationKey = "MONEY";

    [SerializeField]
    private string actionPointsCostLocalizationKey = "ACTION_POINTS";
	
	[SerializeField]
	private string cancelPropositionMessageKey = "UN_CANCEL_PROPOSITION_MSG";
	
	/// <summary>
	/// UnitedNationsBaseView reads this once in Awake, so changing it later does not alter prefixes
	/// that were already built.
	/// </summary>
	[SerializeField]
	private string cancelPropositionPrefixKey = "CANCEL";
	
	[SerializeField]
	private string targetSystemKey = "TARGETS_SYSTEM";
	
	[SerializeField]
	private string voterSystemKey = "VOTERS_SYSTEM";
	
	[SerializeField]
	private string relationsWithProposerKey = "RELATIONS_WITH_PROPOSER";
	
	[SerializeField]
	private string relationsWithTargetKey = "RELATIONS_WITH_TARGET";
	
	[SerializeField]
	private string memberOfMyBlockKey = "MEMBER_OF_MY_BLOCK";

	/// <summary>
	/// Holds a key like the other fields, despite the missing Key suffix.
	/// </summary>
	[SerializeField]
	private string lobbyPoints = "UN_LOBBY_POINTS";

	[SerializeField]
	private string iAmATargetKey = "I_AM_TARGET";

	[SerializeField]
	private string activeProjectKey = "RESOLUTION_RATING_ACTIVE_PROJECT";

	/// <summary>
	/// Setters write the serialized fields, so a runtime change affects every later lookup through
	/// this component; values saved in the scene override the defaults above.
	/// </summary>
	public string CostsDescriptionKey
	{
		get
		{
			return costsDescriptionKey;
		}
		set
		{
			costsDescriptionKey = value;
		}
	}

	public string AlreadyProposedKey
	{
		get
		{
			return alreadyProposedKey;
		}
		set
		{
			alreadyProposedKey = value;
		}
	}

	public string ProposalOnCooldownKey
	{
		get
		{
			return proposalOnCooldownKey;
		}
		set
		{
			proposalOnCooldownKey = value;
		}
	}

	public string DaysLeftKey
	{
		get
		{
			return daysLeftKey;
		}
		set
		{
			daysLeftKey = value;
		}
	}

	public string CostLocalizationKey
	{
		get
		{
			return costLocalizationKey;
		}
		set
		{
			costLocalizationKey = value;
		}
	}

    public string ActionPointsCostLocalizationKey
    {
        get
        {
            return actionPointsCostLocalizationKey;
        }
        set
        {
            actionPointsCostLocalizationKey = value;
        }
    }

	public string CancelPropositionMessageKey
	{
		get
		{
			return cancelPropositionMessageKey;
		}
		set
		{
			cancelPropositionMessageKey = value;
		}
	}

	public string CancelPropositionPrefixKey
	{
		get
		{
			return cancelPropositionPrefixKey;
		}
		set
		{
			cancelPropositionPrefixKey = value;
		}
	}

	public string TargetSystemKey
	{
		get
		{
			return targetSystemKey;
		}
		set
		{
			targetSystemKey = value;
		}
	}

	public string VoterSystemKey
	{
		get
		{
			return voterSystemKey;
		}
		set
		{
			voterSystemKey = value;
		}
	}

	public string RelationsWithProposerKey
	{
		get
		{
			return relationsWithProposerKey;
		}
		set
		{
			relationsWithProposerKey = value;
		}
	}

	public string RelationsWithTargetKey
	{
		get
		{
			return relationsWithTargetKey;
		}
		set
		{
			relationsWithTargetKey = value;
		}
	}
	
	public string MemberOfMyBlockKey
	{
		get
		{
			return memberOfMyBlockKey;
		}
		set
		{
			memberOfMyBlockKey = value;
		}
	}

	public string LobbyPoints
	{
		get
		{
			return lobbyPoints;
		}
		set
		{
			lobbyPoints = value;
		}
	}

	public string IAmATargetKey
	{
		get
		{
			return iAmATargetKey;
		}
		set
		{
			iAmATargetKey = value;
		}
	}

	public string ActiveProjectKey
	{
		get
		{
			return activeProjectKey;
		}
		set
		{
			activeProjectKey = value;
		}
	}

    public bool ShowLocalizationInEditor
    {
        get
        {
            return showLocalizationInEditor;
        }
        set
        {
            showLocalizationInEditor = value;
        }
    }
}
