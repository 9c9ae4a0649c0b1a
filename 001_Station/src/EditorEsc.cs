/*
 * Quits the running application when Escape is pressed.
 */
using UnityEngine;

public class EditorEsc : MonoBehaviour {

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
