using System;

/// <summary>
/// Flags to store tile information
/// </summary>
[Flags]
public enum tk2dTileFlags
{
    /// <summary>
    /// No flags are set
    /// </summary>
    None = 0,

    /// <summary>
    /// The tile has been flipped along it's X axis
    /// </summary>
    FlipX = 16777216, // bit 24

    /// <summary>
    /// The tile has been flipped along it's Y axis
    /// </summary>
    FlipY = 33554432, // bit 25

    /// <summary>
    /// The tile has been rotated 90 degrees clockwise
    /// </summary>
    Rot90 = 67108864, // 26,
}
