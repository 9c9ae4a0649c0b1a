// Third-party stand-in: the ScreenSpaceReflection2 camera effect, a component the game only switches on and off. Nothing is drawn.
using UnityEngine;

public class ScreenSpaceReflection2 : MonoBehaviour { }
