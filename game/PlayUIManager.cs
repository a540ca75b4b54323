/*
 * Singleton that owns the play-screen popups: one ring each for 2, 3 or 4 buttons, one action
 * window and one class info box, all instantiated from Resources prefabs. Awake creates the window
 * and the info box hidden and registers OnTap, so a tap closes all popups unless it was consumed
 * while a popup was just shown. GetActionWindow tracks which Unit owns the UI; when a different
 * unit asks, the old owner's controls or the delayed buttons are removed and everything is closed
 * before the window is handed over. Sprites for the popups are loaded on demand and cached by file
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayUIManager : Singleton<PlayUIManager>
{
    /// <summary>
    /// These three arrays share one index, ring size minus two: index 0 holds the 2-button ring,
    /// index 2 the 4-button ring.
    /// </summary>
    private GameObject[] rings;
    private Transform[] ringTransforms;
    private ButtonRing[] buttonRings;
    private ActionWindow actionWindow;
    private BoxClassInfo boxClassInfo;

    private Dictionary<string, Sprite> sprites;
    /// <summary>
    /// The Unit that last took the action window; null until some unit calls GetActionWindow.
    /// </summary>
    private Unit uiParent;

    private bool windowJustShown;

    internal bool IsVisible()
    {
        // Visible when the action window is active, or otherwise when any created ring object is
        // active.
        if (actionWindow == null || !actionWindow.IsActive)
        {
            for (int i = 0; i < buttonRings.Length; ++i)
            {
                if (rings[i] != null && rings[i].activeSelf)
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }

    void Awake()
    {
        sprites = new Dictionary<string, Sprite>(20);
        rings = new GameObject[3];
        ringTransforms = new Transform[3];
        buttonRings = new ButtonRing[3];

        InputManager.Instance.AddTapOtherHandler(OnTap);

        windowJustShown = true;

        GameObject win = (GameObject)Instantiate(Resources.Load("Prefabs/PlayUI/ActionWindow"));
        actionWindow = win.GetComponent<ActionWindow>();
        win.SetActive(false);

        win = (GameObject)Instantiate(Resources.Load("Prefabs/PlayUI/BoxClassInfo"));
        boxClassInfo = win.GetComponent<BoxClassInfo>();
        win.SetActive(false);
    }

    public Sprite GetSprite(string filename)
    {
        Sprite sprite = null;
        // Only found sprites are cached, so a missing name is reloaded on every call and returns
        // null each time.
        if (!sprites.TryGetValue(filename, out sprite))
        {
            sprite = Resources.Load<Sprite>("Sprites/PlayUI/" + filename);
            if (sprite != null)
            {
                sprites.Add(filename, sprite);
            }
        }
        return sprite;
    }

    internal ButtonRing ShowButtonRing(int n, Transform t)
    {
        ButtonRing res = null;

        // Any other count returns null and leaves open popups untouched.
        if (n >= 2 && n <= 4)
        {
            CloseAllButtonRings();

            // For example n = 3 uses index 1 and the prefab ButtonRing3; a ring is instantiated
            // once and reused afterwards.
            int i = n - 2;
            if (buttonRings[i] == null)
            {
                rings[i] = (GameObject)Instantiate(Resources.Load("Prefabs/PlayUI/ButtonRings/ButtonRing" + n));
                ringTransforms[i] = rings[i].GetComponent<Transform>();
                buttonRings[i] = rings[i].GetComponent<ButtonRing>();
            }

            res = buttonRings[i];

            rings[i].SetActive(false);


            // The ring sits 0.43 right and 0.50 up from the target's world position; a target at
            // (1, 2, 0) puts it at (1.43, 2.5, 0).
            Vector3 pos = t.position;
            pos.x += 0.43f;
            pos.y += 0.50f;

            ringTransforms[i].position = pos;
            // The two-argument Vector3 constructor sets z to 0.
            ringTransforms[i].localScale = new Vector3(1.0f, 1.0f);

            rings[i].SetActive(true);

            windowJustShown = true;
        }

        return res;
    }

    internal ActionWindow GetActionWindow(Unit caller)
    {
        // Cleanup and closing run only when ownership changes; the same caller gets the window
        // back as it is.
        if (uiParent != caller)
        {
            if (uiParent != null)
            {
                // An existing owner cleans up through its own RemoveUIControl; with no owner,
                // delayed buttons for sizes 2 to 4 on the window and on each created ring are
                // removed here instead.
                uiParent.RemoveUIControl();
            }
            else
            {
                if (actionWindow != null)
                {
                    for (int i = 2; i <= 4; ++i)
                    {
                        actionWindow.RemoveDelayButtons(i);
                    }
                }

                for (int i = 0; i < buttonRings.Length; ++i)
                {
                    if (buttonRings[i] != null)
                    {
                        buttonRings[i].RemoveDelayButtons();
                    }
                }
            }

            CloseAllPlayUI();

            uiParent = caller;
        }

        // Unity's null check is also true for a destroyed object, so a destroyed window is
        // recreated, and unlike in Awake it is left active.
        if (actionWindow == null)
        {
            GameObject win = (GameObject)Instantiate(Resources.Load("Prefabs/PlayUI/ActionWindow"));
            actionWindow = win.GetComponent<ActionWindow>();
        }

        windowJustShown = true;

        return actionWindow;
    }

    internal BoxClassInfo GetBoxClassInfo()
    {
        // The box is hidden before being returned, so the caller starts from a hidden state.
        boxClassInfo.Visible = false;
        return boxClassInfo;
    }

    internal void CloseBoxClassInfo()
    {
        // A box flagged JustShown stays open through this call.
        if (boxClassInfo.Visible && !boxClassInfo.JustShown)
        {
            boxClassInfo.Visible = false;
        }
    }

    internal void CloseAllPlayUI()
    {
        CloseAllButtonRings();

        if (actionWindow != null)
        {
            actionWindow.gameObject.SetActive(false);
        }

        CloseBoxClassInfo();
    }

    private void CloseAllButtonRings()
    {
        for (int i = 0; i < rings.Length; ++i)
        {
            if (rings[i] != null && rings[i].activeSelf)
            {
                rings[i].SetActive(false);
            }
        }
    }

    private void OnTap(TouchEvent ev)
    {
        // Closes everything for any unconsumed tap, and for consumed taps as well once
        // windowJustShown is false.
        if (!ev.Consumed || !windowJustShown)
        {
            CloseAllPlayUI();
        }
    }
}
