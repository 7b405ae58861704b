namespace MelveVia.Framework;

/// <summary>
/// The time the program works with: UTC, the basis of Unix timestamps.
/// </summary>
public static class Clock
{
    public static DateTime Now => DateTime.UtcNow;
}
