/*
 * When the player enters this trigger, reports fieldName to each platform manager that exists. On
 * Xbox it is sent as an achievement or as rich presence, on PS4 as a trophy, and for a few ids
 * also as a Steam achievement. currentLocation is static, so every helper shares it, and it
 * remembers the last presence value set.
 */
using UnityEngine;

public class XboxRichPresenceHelper : MonoBehaviour
{
    //choose a field here for loading
    public string fieldName;
    private string masterString = "explosion";
    public static string currentLocation;


    public bool isAchievement;

    private void OnTriggerEnter(Collider collide)
    {
        // Skips the report when fieldName is already the current location. Once currentLocation
        // equals masterString, no helper reports anything.
        if (collide.CompareTag("Player") && string.Compare(currentLocation, fieldName) != 0 && string.Compare(currentLocation, masterString) != 0)
        {
            if (XBoxManager.instance != null)
            {
                if (isAchievement == true)
                {
                    XBoxManager.instance.SetAchievement(fieldName);
                }
                else
                {
                    XBoxManager.instance.SetPresence(fieldName);
                    // Only presence updates change the shared location. Achievements leave it
                    // unchanged, so entering an achievement trigger again reports it again.
                    currentLocation = fieldName;

                }
            }

            if (PS4Mananger.instance != null)
            {
                if (isAchievement == true)
                {
                    PS4Mananger.instance.UnlockTrophy(fieldName);
                }
            }

            // Runs regardless of isAchievement and of which console managers exist. Ids not listed
            // here do nothing.
            switch (fieldName)
            {
                case "3":
                    SteamAchievements.IntoTheUnknownAchievemnet();
                    break;
                case "5":
                    SteamAchievements.MasterMechanic2Achievemnet();
                    break;
                case "9":
                    SteamAchievements.SuspectMilaAchievemnet();
                    break;
                case "4":
                    SteamAchievements.MasterMechanic1Achievemnet();
                    break;
                case "8":
                    SteamAchievements.SuspectAidenAchievemnet();
                    break;
            }
        }

    }

  


}
