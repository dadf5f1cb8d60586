/*
 * Serializable data for one ability: parallel per-level progress, price and value arrays, plus a
 * drawer component that must show progress codes and a price string.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityProperty
{
    public string name;
    public int[] progress;
    public int[] prices;
    public float[] values;

    public AbilityPropertyDrawer propertyDrawer;
    public float currentUsedValue;
}


[Serializable]
public abstract class AbilityPropertyDrawer : MonoBehaviour
{
    public abstract void ShowProgress(int[] values);
    public abstract void SetPrice(string text);
}
