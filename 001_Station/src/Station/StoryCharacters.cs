/*
 * Maps story characters between an enum, a display color and a display name, and parses a speaker
 * string back to the enum. Every lookup throws for a value it has no case for, including NONE.
 */
using UnityEngine;
using System;

namespace Station {
    public class StoryCharacters : MonoBehaviour {
        /// <summary>
        /// Byte-backed enum; NONE has no color or name.
        /// </summary>
        public enum StoryCharacter : byte {
            NONE = 0, AIDEN = 1, MILA = 2, SILAS = 3, ELIAS = 4
        }

        public static Color GetCharacterColor(StoryCharacter c) {
            switch (c) {
            case StoryCharacter.AIDEN:
                // Channels are given as 0–255 values divided by 255, e.g. 147/255 ≈ 0.576 for red.
                return new Color(147.0f / 255.0f, 140.0f / 255.0f, 0.0f);
            case StoryCharacter.MILA:
                return new Color(50.0f / 255.0f, 74.0f / 255.0f, 150.0f / 255.0f);
            case StoryCharacter.SILAS:
                return new Color(0.0f, 166.0f / 255.0f, 81.0f / 255.0f);
            case StoryCharacter.ELIAS:
                return Color.red;
            default:
                throw new Exception("You need to setup a color for this character in StoryCharacterData class.");
            }
        }

        public static string GetCharacterName(StoryCharacter c) {
            switch(c) {
            case StoryCharacter.AIDEN:
                return "Aiden";
            case StoryCharacter.MILA:
                return "Mila";
            case StoryCharacter.SILAS:
                return "Silas";
            case StoryCharacter.ELIAS:
                return "Elias";
            default:
                throw new Exception("You need to setup a name for this character in StoryCharacterData class.");
            }
        }

        public static StoryCharacter GetCharacterFromString(string name) {
            // Only the first space-separated word is matched, case-insensitively: "mila reyes"
            // becomes "MILA". A null name throws here.
            switch (name.ToUpper().Split(' ')[0]) {
            case "AIDEN":
                return StoryCharacter.AIDEN;
            case "MILA":
                return StoryCharacter.MILA;
            case "SILAS":
                return StoryCharacter.SILAS;
            case "ELIAS":
            // Both ALEXA and ELIAS map to ELIAS, so the name lookup returns "Elias" for an ALEXA
            // input.
            case "ALEXA":
                return StoryCharacter.ELIAS;
            default:
                throw new Exception("You need to setup a name for this character in StoryCharacterData class.");
            }
        }
    }
}
