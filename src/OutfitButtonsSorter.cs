/*
 * Places outfit item buttons in grids, with one grid layout per group. SetSortedPosition finds the
 * button's group through GetGroup, which rescans each group's root. It then computes the same
 * column-and-row centre position as the level menu grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OutfitButtonsSorter : MonoBehaviour
{
    public List<OutfitButtonSortingGroup> groups;

    public void SetSortedPosition(int ind, OutfitItemButton button)
    {
        // A button under no group's root gives null here, and the next line then throws.
        OutfitButtonSortingGroup g = GetGroup(button);
        Vector2 targetPos = new Vector2(g.rightOffset + g.gapWidth * (ind % g.rawLength) + g.buttonWidth * ((ind % g.rawLength) + .5f), -1 * (g.topOffset + g.gapHeight * (ind / g.rawLength) + g.buttonHeight * ((ind / g.rawLength) + .5f)));
        button.GetComponent<RectTransform>().anchoredPosition = targetPos;
    }

    /// <summary>
    /// Rebuilds each group's button list from its root, then returns the first group whose buttons
    /// hold b. Returns null when none matches.
    /// </summary>
    public OutfitButtonSortingGroup GetGroup(OutfitItemButton b)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            // GetComponentsInChildren without includeInactive skips inactive buttons, and the
            // serialized list is overwritten on each call.
            groups[i].buttons = new List<OutfitItemButton>(groups[i].root.GetComponentsInChildren<OutfitItemButton>());
            for (int j = 0; j < groups[i].buttons.Count; j++)
            {
                if (groups[i].buttons[j] == b)
                { return groups[i]; }
            }
        }
        return null;
    }
}

[Serializable]
public class OutfitButtonSortingGroup
{
    public GameObject root;
    public List<OutfitItemButton> buttons;
    public int rawLength;
    public float topOffset;
    public float rightOffset;
    public float buttonWidth;
    public float buttonHeight;
    public float gapWidth;
    public float gapHeight;
}
