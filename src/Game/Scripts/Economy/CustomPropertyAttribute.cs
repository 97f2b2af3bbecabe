using System;

/// <summary>
/// Kind of value an effect sets through a parameter's property.
/// </summary>
public enum CustomPropertyType
{
    FLOAT_PROPERTY,
    FLOAT_PROPERTY_WITH_TARGET
}

/// <summary>
/// Marks a parameter's property that effects set, with the kind of value it takes.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class CustomPropertyAttribute : Attribute
{
    public CustomPropertyAttribute(CustomPropertyType propertyType)
    {
        PropertyType = propertyType;
    }

    public CustomPropertyType PropertyType { get; private set; }
}
