/*
 * Logs whether a canvas position survives conversion to screen coordinates and back through the
 * InputManager singleton, passing when the result lands within 0.01 canvas units of testPosition.
 */
using UnityEngine;

/// <summary>
/// Checks that InputManager's canvas-to-screen conversion round-trips testPosition.
/// </summary>
public class CanvasTester : MonoBehaviour, ICanvasTester
{
    /// <summary>
    /// The default sits in the middle of a 1080 by 1920 canvas.
    /// </summary>
    public Vector2 testPosition = new Vector2(540, 960);

    public void TestCanvas()
    {
        InputManager input = SinglentonMonoBehaviour<InputManager>.instance;
        Vector2 screen = input.GetScreenPositionFromCanvasPosition(testPosition);
        Vector2 canvas = input.GetCanvasPositionFromScreenPosition(screen);
        bool passed = (canvas - testPosition).magnitude < 0.01f;
        Debug.Log("Canvas test " + (passed ? "passed: " : "failed: ") + testPosition + " -> screen " + screen + " -> canvas " + canvas);
    }
}
