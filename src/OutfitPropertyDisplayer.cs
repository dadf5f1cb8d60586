/*
 * Base component for UI elements that show one named outfit property as a float, toggled through
 * ShowProperty.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class OutfitPropertyDisplayer : MonoBehaviour
{
    public abstract string PropertyName();
    public abstract void ShowProperty(bool show);
    public abstract void SetPropertyValue(float value);
}
