/*
 * A float OutfitProperty whose name and value are set at construction and returned unchanged by
 * its getters.
 */
using System;
using UnityEngine;

[Serializable]
public class OutfitSerializableFloatProperty : OutfitProperty<float>
{
    /// <summary>
    /// These protected fields are serialized because of SerializeField, so values set in the
    /// Inspector are kept.
    /// </summary>
    [SerializeField] protected string name;
    [SerializeField] protected float value;

    public OutfitSerializableFloatProperty(string _name, float _value)
    {
        name = _name;
        value = _value;
    }

    public override float GetValue()
    {
       return value;
    }

    public override string GetPropertyName()
    {
        return name;
    }
}
