/// <summary>
/// Always targets the local player from GlobalManager, and ignores assignments to PlayerToSelect.
/// </summary>
public class UiHumanPlayerSelector : UiCountrySelectorButton
{
	public override GlobalPlayer PlayerToSelect
	{
		get
		{
			return GlobalManager.Instance.Player;
		}
		set
		{
		}
	}
}
