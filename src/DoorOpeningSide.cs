using UnityEngine;

/// <summary>
/// Определяет сторону от направляющей двери, с которой открывается дверь.
/// </summary>
enum DoorOpeningSide :int
{
    /// <summary>
    /// Explicit values keep stored sides stable if members are reordered.
    /// </summary>
    Positive = 0,
    Negative = 1
}
