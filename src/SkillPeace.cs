/*
 * Serializable plain data for one skill entry: id, state, price and a float value.
 */
using UnityEngine;

[System.Serializable]
public class SkillPeace {

    public int id;
    public int state;
    public int price;
    public float value;

}
