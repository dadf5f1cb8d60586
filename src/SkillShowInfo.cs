/*
 * Holds per-skill indicator states, which SkillIndicator.ShowSkill maps to colours by index.
 */
using UnityEngine;

public class SkillShowInfo {

    public SkillIndicatorState[] skills;

}
