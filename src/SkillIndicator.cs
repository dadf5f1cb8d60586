/*
 * Colours a row of skill images from a SkillShowInfo state array and shows the next price as text;
 * both methods are virtual so subclasses can change the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillIndicator : MonoBehaviour {

    public Image[] skillIndicators;
    public Color lockedSkillColor;
    public Color unlockedSkillColor;
    public Color usedSkillColor;
    public Text nextPrice;




    public virtual void SetNextPrice(string text) {
        nextPrice.text = text;
    }

    public virtual void ShowSkill(SkillShowInfo info) {
        // The loop runs over info.skills, not over the images, so skillIndicators needs at least
        // as many entries as info.skills; any extra images keep their previous colour.
        for(int a=0; a < info.skills.Length; a++) {

            switch(info.skills[a]) {
                case SkillIndicatorState.locked:
                    skillIndicators[a].color = lockedSkillColor;
                    break;
                case SkillIndicatorState.unlocked:
                    skillIndicators[a].color = unlockedSkillColor;
                    break;
                case SkillIndicatorState.used:
                    skillIndicators[a].color = usedSkillColor;
                    break;
                // Any state outside the three named ones is shown as locked.
                default:
                    skillIndicators[a].color = lockedSkillColor;
                    break;
            }

        }
    }

}
