/*
 * Sets the Text on this object to "Beta Build " followed by the application version when the
 * object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBuildNumber : MonoBehaviour {
    private void Awake()
    {
        GetComponent<Text>().text = string.Format("Beta Build {0}",Application.version);
    }

}
