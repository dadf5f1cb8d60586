/*
 * Builds a grid of level buttons under contentRoot and keeps their lock state in step with saved
 * progress. CreateButtons destroys the old children, instantiates buttonsCount prefabs, records
 * their RectTransforms in group.buttons and lays them out. UpdateButtonStates reads that same
 * list, so CreateButtons must have run first. Each button gets a back-reference to this component,
 * and HandleButtonClick passes its clicks on to menuCanvas.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuLevelButtonsGroup : MonoBehaviour
{
    public MenuCanvas menuCanvas;
    public MenuButtonSortingGroup group;
    public Transform buttonPrefab;

    public int buttonsCount;
    public int levelType;
    public Transform contentRoot;

    public void CreateButtons()
    {
        // Every child of contentRoot is destroyed before the list is rebuilt, not only the
        // buttons.
        ClearExistingButtons();
        group.buttons = new List<RectTransform>();
        for (int i = 0; i < buttonsCount; i++)
        {
            Transform levelButton = Instantiate(buttonPrefab, contentRoot);
            var button = levelButton.GetComponent<MenuLevelButton>();
            button.levelType = levelType;
            // levelID is zero-based and matches the progress-key index i in UpdateButtonStates,
            // while SetLevelID gets the one-based number.
            button.levelID = i;
            button.manager = this;
            button.SetLevelID(i + 1);
            group.buttons.Add(levelButton.GetComponent<RectTransform>());
        }

        UpdateButtonsPositions();
    }

    public void HandleButtonClick(int _levelID, int _levelType)
    {
        menuCanvas.HandleButtonClick(_levelID, _levelType);
    }

    public void UpdateButtonStates()
    {
        // Level 0 of both the killer and the parkour type is moved from locked to unlocked, so the
        // first level of each type does not stay locked.
        if (PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(0), 0) == SerializedGameData.lockedLevel)
        {
            PlayerPrefs.SetInt(SerializedGameData.instance.GetKillerFormat(0), SerializedGameData.unlockedLevel);
        }
        if (PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(0), 0) == SerializedGameData.lockedLevel)
        {
            PlayerPrefs.SetInt(SerializedGameData.instance.GetParkourFormat(0), SerializedGameData.unlockedLevel);
        }
        for (int i = 0; i < group.buttons.Count; i++)
        {
            var levelProgressKey =
                levelType == SerializedGameData.parkourLevelType ? SerializedGameData.instance.GetParkourFormat(i) :
                levelType == SerializedGameData.killerLevelType ? SerializedGameData.instance.GetKillerFormat(i) : String.Empty;
            // A stored value that matches none of the three constants leaves the button's state
            // unchanged.
            switch (PlayerPrefs.GetInt(levelProgressKey, 0))
            {
                case SerializedGameData.lockedLevel:
                    group.buttons[i]
                        .GetComponent<MenuLevelButton>()
                        .SetState(MenuLevelButtonState.locked);
                    break;
                case SerializedGameData.unlockedLevel:
                    group.buttons[i]
                        .GetComponent<MenuLevelButton>()
                        .SetState(MenuLevelButtonState.unlocked);
                    break;
                case SerializedGameData.completedLevel:
                    group.buttons[i]
                        .GetComponent<MenuLevelButton>()
                        .SetState(MenuLevelButtonState.completed);
                    break;
            }
        }
        PlayerPrefs.Save();
    }

    public void ClearExistingButtons()
    {
        // Children are copied into a list first because DestroyImmediate detaches them at once,
        // which would shift the indices and skip every other child in a loop over childCount.
        List<GameObject> pool = new List<GameObject> {};
        for (int i = 0; i < contentRoot.childCount; i++)
        {
            pool.Add(contentRoot.GetChild(i).gameObject);
        }
        for (int i = 0; i < pool.Count; i++)
        {
            DestroyImmediate(pool[i]);
        }
    }

    public void UpdateButtonsPositions()
    {
        for (int i = 0; i < group.buttons.Count; i++)
        {
            SetSortedPosition(i, group.buttons[i]);
        }
    }
    
    public void SetSortedPosition(int ind, RectTransform button)
    {
        var g = group;
        // The column is ind % rawLength and the row is ind / rawLength. Each position is the
        // button's centre, with y negated so rows go down from the top. Example: rawLength 4, ind
        // 5, rightOffset 20, gapWidth 10 and buttonWidth 100 give column 1, so x = 20 + 10 + 150 =
        // 180. A rawLength of 0 throws a divide-by-zero.
        Vector2 targetPos = new Vector2(g.rightOffset + g.gapWidth * (ind % g.rawLength) + g.buttonWidth * ((ind % g.rawLength) + .5f), -1 * (g.topOffset + g.gapHeight * (ind / g.rawLength) + g.buttonHeight * ((ind / g.rawLength) + .5f)));
        button.GetComponent<RectTransform>().anchoredPosition = targetPos;
    }
    
}

[Serializable]
public class MenuButtonSortingGroup
{
    public List<RectTransform> buttons;
    /// <summary>
    /// Buttons per row, which must be above zero.
    /// </summary>
    public int rawLength;
    public float topOffset;
    public float rightOffset;
    public float buttonWidth;
    public float buttonHeight;
    public float gapWidth;
    public float gapHeight;
}
