/*
 * Registers announcements by id, date, title and message, defaulting to Normal priority and all
 * platforms, with an optional condition evaluated against an AnnouncementContext. Readers stream
 * all or only unread announcements per platform as async enumerables, check for unread
 * high-priority ones and mark everything read.
 */
using PasswordServer.Client.Services.Implementations;

namespace PasswordServer.Client.Services.Interfaces;

public interface IAnnouncementService
{
    void CreateAnnouncement(Guid id,
        DateOnly date,
        string title,
        string message,
        Announcement.Priority priority = Announcement.Priority.Normal,
        Announcement.Platform platform = Announcement.Platform.All,
        Func<AnnouncementContext, bool>? condition = null);

    IAsyncEnumerable<Announcement> GetAnnouncementsForPlatformAsync(Announcement.Platform platform);
    IAsyncEnumerable<Announcement> GetUnreadAnnouncementsForPlatformAsync(Announcement.Platform platform);
    Task<bool> HasUnreadHighPriorityAnnouncement();
    Announcement.Platform GetPlatform();
    Task MarkAllRead();
}
