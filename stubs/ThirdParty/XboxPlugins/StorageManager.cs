// Third-party stand-in: StorageManager, the Xbox storage UI script XBoxManager holds a reference to. Type only.
using UnityEngine;

public class StorageManager : MonoBehaviour { }
