/*
 * Keeps announcements in one static dictionary keyed by id and filters them by platform and by a
 * condition checked against the server version. CreateAnnouncement fills the dictionary.
 * GetAnnouncementsForPlatformAsync builds a context from the stored server version and yields the
 * matches. The unread query drops ids that settings list as read.
 * HasUnreadHighPriorityAnnouncement and MarkAllRead both run the unread query for the platform
 * that GetPlatform reports.
 */
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Services.Implementations;

public class AnnouncementService : IAnnouncementService
{
    /// <summary>
    /// Static, so announcements created through one instance are seen by every instance.
    /// </summary>
    private static readonly Dictionary<Guid, Announcement> Announcements = new();
    private readonly ISettingsProvider _settingsProvider;

    public AnnouncementService(ISettingsProvider settingsProvider)
    {
        _settingsProvider = settingsProvider;
    }

    public void CreateAnnouncement(Guid id, DateOnly date, string title, string message, Announcement.Priority priority = Announcement.Priority.Normal, Announcement.Platform platform = Announcement.Platform.All, Func<AnnouncementContext, bool>? condition = null)
    {
        var newAnnouncement = new Announcement
        {
            Id = id,
            AnnouncementPlatform = platform,
            AnnouncementPriority = priority,
            Title = title,
            Message = message,
            Date = date,
            Condition = condition ?? (_ => true)
        };

        // A repeated id is refused and throws, so each id can be created once while the dictionary
        // holds it.
        if (!Announcements.TryAdd(id, newAnnouncement))
        {
            throw new InvalidOperationException("Could not add announcement");
        }
    }

    public async IAsyncEnumerable<Announcement> GetAnnouncementsForPlatformAsync(Announcement.Platform platform)
    {
        var serverVersion = await _settingsProvider.GetServerVersion();
        
        AnnouncementContext context = new()
        {
            ServerVersion = serverVersion ?? string.Empty
        };
        
        foreach (var announcement in Announcements.Values)
        {
            // HasFlag keeps an announcement only when its platform value contains every flag bit
            // of the requested platform; its condition must then also accept the context.
            if (announcement.AnnouncementPlatform.HasFlag(platform) && announcement.Condition(context))
            {
                yield return announcement;
            }
        }
    }
    
    public async IAsyncEnumerable<Announcement> GetUnreadAnnouncementsForPlatformAsync(Announcement.Platform platform)
    {
        var readAnnouncements = await _settingsProvider.GetReadAnnouncements();
        // The read ids are materialised once, so that sequence is not enumerated again for each
        // announcement.
        var readAnnouncements1 = readAnnouncements.ToList();

        await foreach (var announcement in GetAnnouncementsForPlatformAsync(platform))
        {
            if (readAnnouncements1.Contains(announcement.Id))
            {
                continue;
            }

            yield return announcement;
        }
    }

    public async Task<bool> HasUnreadHighPriorityAnnouncement()
    {
        // The whole unread list is collected before scanning, and true is returned at the first
        // High priority entry.
        var announcements = await AsyncEnumerableExtensions.ToListAsync(GetUnreadAnnouncementsForPlatformAsync(GetPlatform()));

        foreach (var announcement in announcements)
        {
            if (announcement.AnnouncementPriority == Announcement.Priority.High)
            {
                return true;
            }
        }

        return false;
    }

    public Announcement.Platform GetPlatform()
    {
        // Each matching check overwrites the previous one, so the last true check wins; with none
        // true the result stays All.
        Announcement.Platform platform = Announcement.Platform.All;

        if (OperatingSystem.IsAndroid())
        {
            platform = Announcement.Platform.Android;
        }

        if (OperatingSystem.IsIOS())
        {
            platform = Announcement.Platform.Ios;
        }

        if (OperatingSystem.IsMacOS())
        {
            platform = Announcement.Platform.Mac;
        }

        if (OperatingSystem.IsWindows())
        {
            platform = Announcement.Platform.Windows;
        }

        if (OperatingSystem.IsLinux())
        {
            platform = Announcement.Platform.Linux;
        }

        return platform;
    }

    public async Task MarkAllRead()
    {
        // The id of each unread announcement is written to settings one at a time, each write
        // awaited before the next.
        await foreach (var announcement in GetUnreadAnnouncementsForPlatformAsync(GetPlatform()))
        {
            await _settingsProvider.AddReadAnnouncement(announcement.Id);
        }
    }
}
