using UnityEngine;

/// <summary>
/// Конечный автомат возможных состояний двери
/// </summary>
enum DoorState:int
{
    /// <summary>
    /// Open is 0, so a default DoorState reads as Open, not Closed.
    /// </summary>
    Open,
    Closed,
    Opening,
    Closing,
    Freezed
}
