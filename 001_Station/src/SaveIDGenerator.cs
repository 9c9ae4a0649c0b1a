/*
 * Inspector fields only: a SaveGameMaster reference and a switch for ID generation.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SaveIDGenerator : MonoBehaviour
{
    public SaveGameMaster saver;
    public bool activateIDGeneration = false;
}
