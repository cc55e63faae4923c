/*
 * Lists announcements for the platform reported by the announcement service, then marks every
 * announcement as read once the list has loaded.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PasswordServer.Client.Extensions;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Implementations;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;

namespace PasswordServer.Client.ViewModels;

public partial class AnnouncementsViewModel : IndexedViewModelBase
{
    /// <summary>
    /// The toolkit generates an Announcements property from this field that raises change
    /// notifications when assigned.
    /// </summary>
    [ObservableProperty]
    SmartObservableCollection<Announcement> _announcements;

    private readonly IAnnouncementService _announcementService;

    public override TabIndex Index => TabIndex.Replace;

    public AnnouncementsViewModel(
        HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountProvider,
        IToastService toastService,
        IAnnouncementService announcementService)
        : base(router, accountProvider, toastService)
    {
        _announcementService = announcementService;
    }

    public override async void OnLoad(bool reload)
    {
        // The whole async stream is collected before any item is shown, so the view updates in one
        // step.
        var announcements = await AsyncEnumerableExtensions.ToListAsync(_announcementService.GetAnnouncementsForPlatformAsync(_announcementService.GetPlatform()));
        Announcements = new SmartObservableCollection<Announcement>(announcements);

        // Runs only after the list is assigned.
        await _announcementService.MarkAllRead();
    }
}
