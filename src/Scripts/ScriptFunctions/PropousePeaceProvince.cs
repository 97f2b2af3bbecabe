using UnityEngine;

//class used in PeaceTreatyPropose.cs
public class PropousePeaceProvince : MonoBehaviour {

    public UILabel prName;
    public UIButton prButton;
}
