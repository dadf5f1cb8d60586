/*
 * Places one RectTransform at another's anchored position on start, calls TestCanvas through an
 * InterfaceEntity, and fades a set of Graphics in or out on mouse clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPositioningTest : MonoBehaviour
{
    public RectTransform objectRect;
    public RectTransform startPosRect;
    public RectTransform targetPosRect;
    public Vector2 testPos1;
    public Vector2 targetPosRectStartPosition;


    public Graphic[] graphics;

    public InterfaceEntity<ICanvasTester> canvasTester;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(startPosRect.rect.x + " " + startPosRect.rect.position.y);

        objectRect.anchoredPosition = startPosRect.anchoredPosition;

        canvasTester.GetInterface().TestCanvas();
    }

    // Update is called once per frame
    void Update()
    {
        testPos1.x = startPosRect.anchoredPosition.x;
        // rect.position is the rect's corner relative to its pivot, so a 100-high rect with pivot
        // 0.5 gives -50.
        testPos1.y = startPosRect.rect.position.y;

        if(Input.GetMouseButtonDown(0))
        {
            SetGraphicsAlpha(1, 0.5f, true);
        }

        if (Input.GetMouseButtonDown(1))
        {
            SetGraphicsAlpha(0, 0.5f, true);
        }
    }


    public void SetGraphicsAlpha(float alphaValue, float duration, bool ignoreTimeScale)
    {
        for (int i = 0; i < graphics.Length; i++)
        {
            // CrossFadeAlpha tweens each graphic's rendered alpha; with ignoreTimeScale true it
            // still runs when timeScale is 0.
            graphics[i].CrossFadeAlpha(alphaValue, duration, ignoreTimeScale);
        }
    }
}
