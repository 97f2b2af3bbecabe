using UnityEngine;
/// <summary>
/// Атрибут отмечающий ефекты, которые можно просчитывать для провинций. 
/// </summary>
public class EffectForProvince : System.Attribute 
{
	
}
