/*
 * Declares a MonoBehaviour with no fields or methods, so attaching it to a GameObject adds no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Station.Level;
using Station.Interaction;

public class SonyPS4SavedGames : MonoBehaviour
{
   
}
