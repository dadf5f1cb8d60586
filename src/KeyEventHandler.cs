/*
 * Self-creating, persistent handler that calls CloseEvent on the single registered close handler
 * when Escape is pressed, then clears it. Registering replaces any earlier handler, and each
 * registration serves one Escape press.
 */
using UnityEngine;

public class KeyEventHandler : MonoBehaviour
{
    private static KeyEventHandler _instance;
    public static KeyEventHandler instance 
    { 
        get
        {
            // Unity's null check also treats a destroyed instance as missing, so a new object is
            // created in that case.
            if(!_instance)
            {
                GameObject g  = new GameObject("KeyEventsHandler");
                _instance     = g.AddComponent<KeyEventHandler>();
                DontDestroyOnLoad(g);
            }
            return _instance;
        }
    }

    public ICloseEventHandler currentCloseHandler;
    
    public void SetCloseEventHandler(ICloseEventHandler handler)
    {
        currentCloseHandler = handler;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
            FireCloseEvent();
    }

    private void FireCloseEvent()
    {
        if(currentCloseHandler != null)
        {
            currentCloseHandler.CloseEvent();
            // Cleared after the call, so a second Escape does nothing until a handler is
            // registered again.
            currentCloseHandler = null;
        }
    }

}
