/*
 * A clickable icon for one military unit type that shows its texture and name, and opens the
 * player's army unit window for it unless Lock(true) has shown the lock sprite.
 */
using UnityEngine;

public class MilitaryUnitIcon : BaseGuiSpawnElement {

	public UITexture icon;
	public UILabel nameLb;
	public UILabel numberLb;
	public UIButton infoBtn;
	public GameObject lockSprite;

	public MilitaryUnit mUnit;

	void Start () {
        SetupFonts(transform);
    }
	
	public void LoadUnit (MilitaryUnit munit)
	{
		icon.mainTexture = munit.icon;
		nameLb.text = munit.interialName;
		numberLb.text = "0";
		mUnit = munit;
	}
	
	public void Lock(bool lockUnit)
	{
		lockSprite.gameObject.SetActive(lockUnit);
	}
	
	public void ButtonAction()
	{
		GlobalManager glo = GlobalManager.Instance;
		// The lock sprite's active state doubles as the lock flag, so a locked icon ignores
		// clicks.
		if (!lockSprite.activeSelf) {
            glo.Player.Army.ShowUnitWindow(mUnit);
		}
		
	}
}
