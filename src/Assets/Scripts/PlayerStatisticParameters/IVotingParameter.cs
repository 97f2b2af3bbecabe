using System.Collections.Generic;

/// <summary>
/// Player parameter changed by elections (economy control, personal control, militarism).
/// </summary>
public interface IVotingParameter
{
    int ParameterValue { get; }
    int TargetValue { get; }
    List<ParameterModifier> StaticModificator { get; }
    int GetParameterChangeInNextElection();
}
