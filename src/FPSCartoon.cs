/*
 * Shows a frame counter in the top-left corner. Update counts frames, and each time about one
 * second has passed it stores that count in fps, which OnGUI draws as a whole number.
 */
using UnityEngine;

public class FPSCartoon : MonoBehaviour
{
    private float timeleft;
    private float fps;
    private int frames;

    private readonly GUIStyle guiStyleHeader = new GUIStyle();

    private void Awake()
    {
        guiStyleHeader.fontSize = 14;
        guiStyleHeader.normal.textColor = new Color(1f, 1f, 1f);
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 30, 30), "FPS: " + (int)fps, guiStyleHeader);
    }

    private void Update()
    {
        timeleft -= Time.deltaTime;
        frames++;
        // timeleft starts at zero, so the first frame stores fps = 1 and starts the one-second
        // windows.
        if (timeleft <= 0.0)
        {
            fps = frames;
            timeleft = 1.0f;
            frames = 0;
        }
    }
}
