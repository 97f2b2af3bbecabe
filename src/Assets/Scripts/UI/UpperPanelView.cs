/*
 * Each frame copies score, money and action points from BasicController.Instance into the three
 * widgets through their int overloads.
 */
using UnityEngine;

public class UpperPanelView : MonoBehaviour {
	
	public BasicWidget scoreLabel;
	public BasicWidget moneyLabel;
	public BasicWidget apLabel;

	void Start () {

		
	}
	
	void Update () {

		scoreLabel.SetValue(BasicController.Instance.GetPlayerScore());
        moneyLabel.SetValue(BasicController.Instance.GetPlayerMoney());
        apLabel.SetValue(BasicController.Instance.GetPlayerAP());
	}
}
