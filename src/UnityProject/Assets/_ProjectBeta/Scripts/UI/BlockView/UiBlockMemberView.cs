using UnityEngine;
using UnityEngine.UI;

public class UiBlockMemberView : UiBasicView
{
  [SerializeField]
  private Image flag;
  [SerializeField]
  private Text countryName;
  [SerializeField]
  private Text relationLabel;
  [SerializeField]
  private string valueFormat = "F0";

  private GlobalPlayer Player { get; set; }

  public void LoadGlobalPlayer(GlobalPlayer player, GlobalPlayer blockLeader)
  {
    Player = player;
    
    countryName.text = Player.Country.interialName;
    flag.sprite = Player.Country.flagSprite;

    float relation = GlobalManager.Instance.relations.GetPlayerRelation(Player, blockLeader);
    relationLabel.text = relation.ToString(this.valueFormat);
  }

  /// <summary>
  /// Za pomoca tego zainicjujemy akcję strony ktora ma focus na tej stronie po wybraniu tej stony z listy członków. Sprawimy że camera wskoczy na stolice tego kraju.
  /// Launches action of current country, make current country as focussed object.
  /// </summary>
  public void ClickOnMe()
  {
    if (Player != null && Player.CapialProvince != null && GlobalManager.Instance.camSelector != null)
    {
      GlobalManager.Instance.camSelector.SetTarget(Player.CapialProvince.Pos);
      GlobalManager.Instance.camSelector.SelectProvince(Player.CapialProvince);
    }
  }
}
