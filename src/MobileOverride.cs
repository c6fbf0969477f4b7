using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Stores an overridden value (Value) to the specified property (Property) on the specified component type (ComponentType)
/// for the specified platform (classification)
/// </summary>
[Serializable]
public sealed class MobileOverride
{
    /// <summary>
    /// Only Mobile and Tablet overrides are ever applied; Normal entries are ignored.
    /// </summary>
    public MobileDetector.DeviceSizeType classification;
    /// <summary>
    /// Names are resolved by reflection at runtime, so renaming a component or member silently
    /// breaks the match.
    /// </summary>
    public string ComponentType, Property, Value;
}

/// <summary>
/// Searches for a specified override for the current platform, applying it to the first matching component/property
/// found on the gameObject.
/// </summary>
public sealed class MobileOverrideComponent : MonoBehaviour
{
    public List<MobileOverride> Overrides = new List<MobileOverride>();
    /// <summary>
    /// Types that Convert.ChangeType cannot handle; add an entry here for each new one.
    /// </summary>
    private static readonly Dictionary<Type, Func<string, object>> _Converters
        = new Dictionary<Type, Func<string, object>>
        {
            { typeof(Vector3), _ParseVector3 }
        };

    private static object _Parse(string value, Type type)
    {
        if (type.IsEnum)
        {
            // Case-sensitive, and throws if the name is not a member of the enum.
            return Enum.Parse(type, value);
        }

        Func<string, object> converter;
        return _Converters.TryGetValue(type, out converter)
            ? converter(value)
            : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    private static object _ParseVector3(string value)
    {
        string[] values = value.Split(',');
        // Expects exactly three comma-separated floats such as "1,2.5,0"; fewer throws. Parsing
        // takes a point for the decimals whatever the device's language.
        return new Vector3(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture),
            float.Parse(values[2], CultureInfo.InvariantCulture));
    }

    public void Start()
    {
        // Overrides apply only on phones and tablets; desktop keeps the values set in the editor.
        if (MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile
            || MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Tablet)
        {
            foreach (MobileOverride mobileOverride in from a in Overrides
                                                      where a.classification == MobileDetector.DeviceType
                                                      select a)
            {
                // Throws on the next line if no component of that name is on this object.
                Component component = gameObject.GetComponent(mobileOverride.ComponentType);
                Type type = component.GetType();
                // Properties are tried first, then public fields with the same name.
                PropertyInfo property = type.GetProperty(mobileOverride.Property);
                if (property != null)
                {
                    property.SetValue(component, _Parse(mobileOverride.Value, property.PropertyType), null);
                }
                else
                {
                    FieldInfo field = type.GetField(mobileOverride.Property);
                    field.SetValue(component, _Parse(mobileOverride.Value, field.FieldType));
                }
            }
        }
    }
}
