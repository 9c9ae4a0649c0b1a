/*
 * Holds a rebindable map from action name to KeyCode, shows each binding on a Text label, and lets
 * a clicked button capture the next key press. ChangeKey arms the capture and OnGUI completes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class KeyBind : MonoBehaviour {
    public Text up, left, down, right, jump;

    GameObject currentKey;

    Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>();

    // Use this for initialization
    void Start () {
        keys.Add("Up", KeyCode.W);
        keys.Add("Down", KeyCode.S);
        keys.Add("Left", KeyCode.A);
        keys.Add("Right", KeyCode.D);
        keys.Add("Jump", KeyCode.Space);
        up.text = keys["Up"].ToString();
        down.text = keys["Down"].ToString();
        left.text = keys["Left"].ToString();
        right.text = keys["Right"].ToString();
        jump.text = keys["Jump"].ToString();
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown (keys["Up"]))
        {
        }
        if (Input.GetKeyDown(keys["Down"]))
        {
        }
        if (Input.GetKeyDown(keys["Left"]))
        {
        }
        if (Input.GetKeyDown(keys["Right"]))
        {
        }
        if (Input.GetKeyDown(keys["Jump"]))
        {
        }
    }

    void OnGUI()
    {
        if (currentKey != null)
        {
            Event e = Event.current;
            if (e.isKey)
            {
                // The clicked object's name is the dictionary key, so it must match "Up", "Down",
                // "Left", "Right" or "Jump"; any other name adds a new entry. The label updated is
                // the first child's Text, not the public fields.
                keys[currentKey.name] = e.keyCode;
                currentKey.transform.GetChild(0).GetComponent<Text>().text = e.keyCode.ToString();
                currentKey = null;
            }
        }
    }

    public void ChangeKey (GameObject clicked)
    {
        currentKey = clicked;
    }
}
