/*
 * Copies Time.timeScale each frame and draws it in a box at the screen's top-left.
 */
using UnityEngine;

public class timeScaleCounter : MonoBehaviour
{
    public float currentTimeScale;

    void Update()
    {
        currentTimeScale = Time.timeScale;
    }

    void OnGUI()
    {
        GUI.Box(new Rect(5, 5, 150, 25), "Current timeScale: " + currentTimeScale);
    }
}
