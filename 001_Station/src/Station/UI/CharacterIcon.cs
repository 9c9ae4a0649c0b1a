/*
 * Sets the sprite on the attached Image to one of four character portraits. The choice comes
 * either from a display name, through SetCharIcon, or from a StoryCharacter enum value, through
 * the SetIcon setter. Each call fetches the Image component anew instead of caching it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Station.UI
{
    [RequireComponent(typeof(Image))]
    public class CharacterIcon : MonoBehaviour
    {
        [SerializeField]
        public Sprite aiden;
        [SerializeField]
        public Sprite mila;
        [SerializeField]
        public Sprite silas;
        [SerializeField]
        public Sprite elias;

        static Dictionary<string, int> lv;

        public void SetCharIcon(string charName)
        {

            // Only the first word of the upper-cased name is matched; for example "mila r" becomes
            // "MILA". The later cases map other spellings of the names onto the same four sprites.
            // ToUpper uses the current culture.
            switch (charName.ToUpper().Split(' ')[0])
            {
                case "AIDEN":
                    GetComponent<Image>().sprite = aiden;
                    break;
                case "MILA":
                    GetComponent<Image>().sprite = mila;
                    break;
                case "SILAS":
                    GetComponent<Image>().sprite = silas;
                    break;
                case "ELIAS":
                    GetComponent<Image>().sprite = elias;
                    break;
                case "ELÍAS":
                    GetComponent<Image>().sprite = elias;
                    break;
                case "МИЛА":
                    GetComponent<Image>().sprite = mila;
                    break;
                case "САЙЛАС":
                    GetComponent<Image>().sprite = silas;
                    break;
                case "ЭЙДЕН":
                    GetComponent<Image>().sprite = aiden;
                    break;
                case "ЭЛИАС":
                    GetComponent<Image>().sprite = elias;
                    break;
                default:
                    // An unmatched first word throws instead of leaving the previous sprite in
                    // place.
                    throw new System.Exception("You need to setup a name for this character in StoryCharacterData class.");
            }
        }

        /// <summary>
        /// Write-only property. AIDEN also hides the Image after setting its sprite; a value with
        /// no case leaves the Image unchanged.
        /// </summary>
        public StoryCharacters.StoryCharacter SetIcon
        {
            set
            {

                switch (value)
                {
                    case StoryCharacters.StoryCharacter.AIDEN:
                        GetComponent<Image>().sprite = aiden;
                        GetComponent<Image>().enabled = false;
                        break;
                    case StoryCharacters.StoryCharacter.MILA:
                        GetComponent<Image>().sprite = mila;
                        break;
                    case StoryCharacters.StoryCharacter.SILAS:
                        GetComponent<Image>().sprite = silas;
                        break;
                }
            }
        }
    }

}
