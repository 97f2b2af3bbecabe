using System;


/// <summary>
/// This class is used in the starting definitions of the integrators
/// </summary>
[Serializable]
public class ParameterDefinition {
    public ParameterDefinition() {
    }
}
