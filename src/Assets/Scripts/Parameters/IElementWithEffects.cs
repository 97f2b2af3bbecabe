/// <summary>
/// Source of effects (program, event, funding...), named in effect logs.
/// </summary>
public interface IElementWithEffects
{
    string ElementTypeName { get; }
    string ElementName { get; }
}
