using System.Runtime.Serialization;

/// <summary>
/// Element of a list that writes itself into its owner's SerializationInfo under its index.
/// </summary>
public interface ICustomSerializable
{
    void SerializeMe(int index, SerializationInfo info);
    void DeserializeMe(int index, SerializationInfo info);
}
