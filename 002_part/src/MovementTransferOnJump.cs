/*
 * Lists four modes for how movement carries over into a jump.
 */
using UnityEngine;

public enum MovementTransferOnJump
{
    None = 0,
    InitTransfer = 1,
    PermaTransfer = 2,
    PermaLocked = 3,
}
