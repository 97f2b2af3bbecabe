/*
 * Unity component holding localization keys for hint and popup texts. Each key is editable in the
 * inspector and read through a read-only property of matching name. The string literals are only
 * defaults: values serialized on the component in the scene replace them.
 */
using UnityEngine;

public class HintsLocalization : MonoBehaviour 
{
#region FIELDS

	[SerializeField]
	private string newUnit = "HINT_NEW_UNIT";

	[SerializeField]
	private string industryChange = "HINT_INDUSTRY_CHANGE";
	
	[SerializeField]
	private string newWar = "HINT_WAR_BETWEEN";
	
	[SerializeField]
	private string newPeace = "HINT_PEACE_BETWEEN";
	
	[SerializeField]
	private string endOfPeace = "HINT_PEACE_END";
	
	[SerializeField]
	private string addCountryToBlock = "HINT_BLOCK_NEW_COUNTRY";
	
	[SerializeField]
	private string removeCountryFromBlock = "HINT_BLOCK_REMOVE_COUNTRY";
	
	[SerializeField]
	private string newTask = "HINT_NEW_TASK";
	
	[SerializeField]
	private string programSuccess = "HINT_PROGRAM_SUCCESS";
	
	[SerializeField]
	private string programFailure = "HINT_PROGRAM_FAILURE";
	
	[SerializeField]
	private string unitDied = "HINT_UNIT_DIED";
		
	[SerializeField]
	private string loanTaken = "HINT_LOAN";
	
	[SerializeField]
	private string addingToBlockFailed = "HINT_ADD_TO_BLOCK_FAILED";

	[SerializeField]
	private string creatingBlockFailed = "HINT_CREATING_BLOCK_FAILED";

    [SerializeField]
    private string failedSpyOperation = "SPY_OPERATION_FAIL";

    [SerializeField]
    private string successWithSpyOperation = "SPY_OPERATION_SUCCESS";

    [SerializeField]
    private string failedSpyOperationAgainstHuman = "SPY_OPERATION_AGAINST_HUMAN_FAIL";

    [SerializeField]
    private string successWithSpyOperationAgainstHuman = "SPY_OPERATION_AGAINST_HUMAN_SUCCESS";

    [SerializeField]
    private string successWithHumanSpyOperation = "SPY_OPERATION_HUMAN_SUCCESS";

    [SerializeField]
    private string playerInvitedUsToStockExchange = "HINT_INVITED_TO_STOCK_EXCHANGE";

    [SerializeField]
    private string peaceEndPopupTitle = "PEACE_END_POPUP_TITLE";

    [SerializeField]
    private string peaceEndPopupText = "PEACE_END_POPUP_TEXT";

#endregion

#region PROPERTIES

    /// <summary>
    /// Each getter returns its serialized field as it is, so an empty inspector value is passed on
    /// unchanged.
    /// </summary>
    public string NewUnit
	{
		get{ return newUnit; }
	}

	public string IndustryChange
	{
		get{ return industryChange; }
	}
	
	public string NewWar
	{
		get{ return newWar; }
	}
	
	public string NewPeace
	{
		get{ return newPeace; }
	}
	
	public string EndOfPeace
	{
		get{ return endOfPeace; }
	}
	
	public string AddCountryToBlock
	{
		get{ return addCountryToBlock; }
	}
	
	public string RemoveCountryFromBlock
	{
		get{ return removeCountryFromBlock; }
	}
	
	public string NewTask
	{
		get{ return newTask; }
	}
	
	public string ProgramSuccess
	{
		get{ return programSuccess; }
	}
	
	public string ProgramFailure
	{
		get{ return programFailure; }
	}
	
	public string UnitDied
	{
		get{ return unitDied; }
	}
	
	public string LoanTaken
	{
		get { return loanTaken; }
	}
	
	public string AddingToBlockFailed
	{
		get { return addingToBlockFailed; }
	}

	public string CreatingBlockFailed
	{
		get { return creatingBlockFailed; }
	}

    public string FailedSpyOperation
    {
        get { return failedSpyOperation; }
    }

    public string SuccessWithSpyOperation
    {
        get { return successWithSpyOperation; }
    }

    public string FailedSpyOperationAgainstHuman
    {
        get { return failedSpyOperationAgainstHuman; }
    }

    public string SuccessWithSpyOperationAgainstHuman
    {
        get { return successWithSpyOperationAgainstHuman; }
    }

    public string SuccessWithHumanSpyOperation
    {
        get 
        { return successWithHumanSpyOperation; }
    }

    public string PlayerInvitedUsToStockExchange
    {
        get { return playerInvitedUsToStockExchange; }
    }

    public string PeaceEndPopupTitle
    {
        get{ return peaceEndPopupTitle; }
    }

    public string PeaceEndPopupText
    {
        get { return peaceEndPopupText; }
    }
#endregion
}
