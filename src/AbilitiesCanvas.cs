using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abilities screen: each property's used level steps up or down, buying locked levels. Progress
/// per level is 0 locked, 1 unlocked, 2 used, and is kept in PlayerPrefs.
/// </summary>
public class AbilitiesCanvas : MonoBehaviour, ICloseEventHandler
{
    public List<AbilityProperty> abilityProperties;
    public string maxPriceText = "MAX";

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    private bool dataLoaded;

    private string GetProgressKey(AbilityProperty property, int level)
    {
        return "ability_" + property.name + "_" + level;
    }

    /// <summary>
    /// Runs once, on the first read of a property or the first opening, so currentUsedValue is
    /// right even while the screen has never been shown.
    /// </summary>
    public void LoadData()
    {
        if (dataLoaded)
        {
            return;
        }
        dataLoaded = true;

        foreach (AbilityProperty property in abilityProperties)
        {
            for (int i = 0; i < property.progress.Length; i++)
            {
                property.progress[i] = PlayerPrefs.GetInt(GetProgressKey(property, i), property.progress[i]);
            }
            UpdateUsedValue(property);
        }
    }

    private void SaveData(AbilityProperty property)
    {
        for (int i = 0; i < property.progress.Length; i++)
        {
            PlayerPrefs.SetInt(GetProgressKey(property, i), property.progress[i]);
        }
        PlayerPrefs.Save();
    }

    public AbilityProperty GetAbilityProperty(string propertyName)
    {
        LoadData();
        return abilityProperties.Find(p => p.name == propertyName);
    }

    /// <summary>
    /// The highest level in use, or -1.
    /// </summary>
    private int GetUsedLevel(AbilityProperty property)
    {
        return System.Array.LastIndexOf(property.progress, 2);
    }

    private void UpdateUsedValue(AbilityProperty property)
    {
        int usedLevel = GetUsedLevel(property);
        if (usedLevel >= 0)
        {
            property.currentUsedValue = property.values[usedLevel];
        }
    }

    /// <summary>
    /// Direction 1 uses the next level, buying it first when it is locked; -1 gives up the used
    /// level, down to the first one.
    /// </summary>
    public void ClickProperty(AbilityProperty property, int direction)
    {
        int usedLevel = GetUsedLevel(property);
        int targetLevel = usedLevel + direction;
        if (targetLevel < 0 || targetLevel >= property.progress.Length)
        {
            return;
        }

        if (direction > 0)
        {
            if (property.progress[targetLevel] == 0)
            {
                GameData gameData = SinglentonMonoBehaviour<GameData>.instance;
                if (gameData.money < property.prices[targetLevel])
                {
                    return;
                }
                gameData.money -= property.prices[targetLevel];
                CanvasManager.instance.inGameCanvasController.UpdateMoneyText();
            }
            property.progress[targetLevel] = 2;
        }
        else
        {
            property.progress[usedLevel] = 1;
        }

        UpdateUsedValue(property);
        SaveData(property);
        DrawProperty(property);
    }

    /// <summary>
    /// The price shown is the next level's while it is locked, nothing once it is bought, and
    /// maxPriceText past the last level.
    /// </summary>
    private void DrawProperty(AbilityProperty property)
    {
        int nextLevel = GetUsedLevel(property) + 1;
        property.propertyDrawer.ShowProgress(property.progress);
        property.propertyDrawer.SetPrice(nextLevel >= property.prices.Length ? maxPriceText
            : property.progress[nextLevel] == 0 ? property.prices[nextLevel] + "$" : string.Empty);
    }

    public void FadeAlpha(bool inOrOut)
    {
        if (inOrOut)
        {
            LoadData();
            abilityProperties.ForEach(DrawProperty);
            KeyEventHandler.instance.SetCloseEventHandler(this);
        }
        else if (KeyEventHandler.instance.currentCloseHandler == (ICloseEventHandler)this)
        {
            KeyEventHandler.instance.SetCloseEventHandler(null);
        }

        UIFader fader = SinglentonMonoBehaviour<UIFader>.instance;
        FadeSettings settings = new FadeSettings();
        settings.fadeGroupRoot = gameObject;
        settings.startAlpha = inOrOut ? 0 : 1;
        settings.endAlpha = inOrOut ? 1 : 0;
        settings.fadeTime = 0.3f;
        settings.fadeExceptions = fadeExceptions;
        settings.activateRoot = inOrOut;
        fader.Fade(settings);
    }

    public void CloseEvent()
    {
        CanvasManager.instance.ActivateAbilitiesCanvas(false);
    }
}
