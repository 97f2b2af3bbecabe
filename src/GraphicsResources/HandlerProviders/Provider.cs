/*
 * Creates an action handler of a requested type by cloning an empty prefab and adding the matching
 * component to it. The switch maps each listed enum value to one handler class.
 */
using UnityEngine;

public class ActionHandlerProvider : MonoBehaviour {

	/// <summary>
	/// Prepares instance of action handler of target type that is allready attached to given empty object.
	/// </summary>
	/// <returns>The action handler.</returns>
	/// <param name="type">Type.</param>
	/// <param name="emptyPrefab">Empty prefab.</param>
	public static ActionHandler GetActionHandler(ActionHandler.Type type, GameObject emptyPrefab) {
        // Each call clones the prefab, so every handler lives on its own GameObject.
        GameObject result = Instantiate(emptyPrefab) as GameObject;
		ActionHandler _handler = null;
		// The type must be one of these cases; otherwise _handler stays null and the name line
		// throws a NullReferenceException.
		switch (type) {
		case ActionHandler.Type.OperationHandlerNeutral: {
				_handler = result.AddComponent<OperationHandlerNeutral> ();
				break;
			}
		case ActionHandler.Type.UnitHandlerPeaceDefault: {
				_handler =	result.AddComponent<UnitHandlerPeaceDefault>();
				break;
			}
		case ActionHandler.Type.UnitHandlerWarDefault: {
				_handler =	result.AddComponent<UnitHandlerWarDefault>();
				break;
			}
		case ActionHandler.Type.WarDeclarationHandler: {
				_handler = result.AddComponent<WarDeclarationHandler>();
				break;
			}
		case ActionHandler.Type.BlockBehaviour:{
				_handler = result.AddComponent<BlockBehavior>();
				break;
			}
		case ActionHandler.Type.PeaceNegotiationsDumbHandler: {
				_handler = result.AddComponent<PeaceNegotiationsDumbHandler>();
				break;
			}
		case ActionHandler.Type.PeaceNegotiationsHandler: {
				_handler = result.AddComponent<PeaceNegotiationsHandler>();
				break;
			}
		case ActionHandler.Type.SpyActionsHandler: {
				_handler = result.AddComponent<SpyActionsHandler>();
				break;
			}
		case ActionHandler.Type.DebtHandler: {
				_handler = result.AddComponent<DebtHandler>();
				break;
			}
		case ActionHandler.Type.ProjectHandler: {
				_handler = result.AddComponent<ProjectHandler>();
				break;
			}
		case ActionHandler.Type.NuclearArsenalHandler: {
				_handler = result.AddComponent<NuclearArsenalHandler>();
				break;
			}
		case ActionHandler.Type.NuclearAttackHandler: {
				_handler = result.AddComponent<NuclearAttackHandler>();
				break;
			}
		case ActionHandler.Type.IndustryProfileHandler: {
				_handler = result.AddComponent<IndustryProfileHandler>();
				break;
			}
		case ActionHandler.Type.StockExchangeHandler: {
				_handler = result.AddComponent<StockExchangeHandler>();
				break;
			}
		case ActionHandler.Type.FundingHandler: {
				_handler = result.AddComponent<FundingHandler>();
				break;
			}
		case ActionHandler.Type.ElectionsHandler: {
				_handler = result.AddComponent<ElectionsHandler>();
				break;
			}
		case ActionHandler.Type.TaxHandler: {
				_handler = result.AddComponent<TaxHandler>();
				break;
			}
		}
		// Setting a component's name renames its GameObject, so the clone shows the handler's name
		// in the hierarchy.
		_handler.name = _handler.HandlerName;
		return _handler;
	}
}
