// Stand-in for the network time server that the project's NetworkTime asks (TimeServer, global
// namespace), written for this project: a plain local stand-in, not a vendor's code. It answers
// this machine's clock (UTC), moved by offset; null when a test makes it unreachable.
using System;

public static class TimeServer
{
    /// <summary>Test switch: the server cannot be reached, so Now() answers null.</summary>
    public static bool unreachable;
    /// <summary>Added to the machine's clock (tests move time, e.g. to a new day).</summary>
    public static TimeSpan offset = TimeSpan.Zero;

    public static DateTime? Now()
    {
        if (unreachable) return null;
        return DateTime.UtcNow + offset;
    }
}
