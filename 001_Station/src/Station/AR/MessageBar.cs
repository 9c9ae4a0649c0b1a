/*
 * Shows a message under a title whose text and colour come from the given story character, using
 * two Text fields assigned in the inspector.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

namespace Station.AR {
    public class MessageBar : MonoBehaviour {
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text message;

        public void SetMessage(String msg, StoryCharacters.StoryCharacter c) {
            title.text = StoryCharacters.GetCharacterName(c);
            title.color = StoryCharacters.GetCharacterColor(c);
            message.text = msg;
        }
    }
}
