/*
 * Holds one announcement: title, message, date, priority, the platforms it targets as combinable
 * bit flags, and a predicate that decides from an AnnouncementContext (carrying the server
 * version) whether it applies.
 */
using System;

namespace PasswordServer.Client.Services.Implementations;

public class AnnouncementContext
{
    public string ServerVersion { get; set; } = string.Empty;
}

public class Announcement
{
    public Guid Id { get; set; }

    public string Title { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;

    [Flags]
    public enum Platform
    {
        Ios = 1 << 0,
        Android = 1 << 1,
        Windows = 1 << 2,
        Linux = 1 << 3,
        Mac = 1 << 4,
        /// <summary>
        /// Each platform owns one bit, so values combine with |; All sets all five bits, giving 31.
        /// </summary>
        All = Ios | Android | Windows | Linux | Mac
    }

    public enum Priority { Normal, High }

    public Platform AnnouncementPlatform { get; set; }
    public Priority AnnouncementPriority { get; set; }
    public DateOnly Date { get; set; }
    public Func<AnnouncementContext, bool> Condition { get; set; }
}
