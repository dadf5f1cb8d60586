/*
 * One level tile in the menu. It shows locked, unlocked or completed visuals and forwards clicks,
 * with its level ID and type, to its group manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLevelButton : MonoBehaviour
{
    [SerializeField] public GameObject[] completedGroup;
    [SerializeField] public GameObject lockedGroup;
    [SerializeField] public Text levelIDText;

    public MenuLevelButtonsGroup manager;

    public MenuLevelButtonState state;

    public int levelID;
    public int levelType;

    /// <summary>
    /// Only the label changes here; HandleClick sends the separate levelID field.
    /// </summary>
    public void SetLevelID(int id)
    {
        levelIDText.text = id.ToString();
    }

    public void HandleClick()
    {
        manager.HandleButtonClick(levelID, levelType);
    }

    /// <summary>
    /// A state outside the three cases is stored but leaves the visuals as they were.
    /// </summary>
    public void SetState(MenuLevelButtonState _state)
    {
        state = _state;

        switch (_state)
        {
            case MenuLevelButtonState.locked:
                SetLocked();
                break;
            case MenuLevelButtonState.unlocked:
                SetUnlocked();
                break;
            case MenuLevelButtonState.completed:
                SetCompleted();
                break;
        }
    }

    /// <summary>
    /// Each of the three setters writes every completed object and the lock object. The display
    /// therefore depends only on the new state, never on the previous one. Completed shows all
    /// completed objects and hides the lock.
    /// </summary>
    protected void SetCompleted()
    {
        for (int i = 0; i < completedGroup.Length; i++)
            completedGroup[i].SetActive(true);
        lockedGroup.SetActive(false);
    }

    protected void SetUnlocked()
    {
        for (int i = 0; i < completedGroup.Length; i++)
            completedGroup[i].SetActive(false);
        lockedGroup.SetActive(false);
    }

    /// <summary>
    /// Locked hides the completed objects and shows the lock; unlocked hides both.
    /// </summary>
    protected void SetLocked()
    {
        for (int i = 0; i < completedGroup.Length; i++)
            completedGroup[i].SetActive(false);
        lockedGroup.SetActive(true);
    }
}
