/*
 * Runs a text search and shows the hits grouped by their parent path, and lets the user open a hit
 * or a whole group. SearchCommand turns the data layer's folders and credentials into flat
 * SearchResult rows, groups them by ParentPath and fills SearchResults. The two navigation
 * commands then read those rows: a group's Id or a row's Type and Id decide where the router goes.
 * Each command sets IsBusy for the duration and resets it in a finally block. Each command sends
 * ReAuthenticationRequiredException to re-authentication and only logs other errors.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PasswordServer.Client.DataAccess.Interfaces;
using Prisavo.Client.Authentication;
using System.Diagnostics.CodeAnalysis;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Extensions;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using static PasswordServer.Client.Resources.Enums;

namespace PasswordServer.Client.ViewModels;

public partial class SearchViewModel : IndexedViewModelBase
{
    public override TabIndex Index => TabIndex.Search;

    [ObservableProperty]
    private string _searchText;

    [ObservableProperty]
    private SmartObservableCollection<SearchResultGroup> _searchResults;

    [ObservableProperty]
    private bool _hasSearchedAtLeastOnce;

    private ISearchDataAccess SearchDataAccess { get; }
    private ICredentialDataAccess CredentialDataAccess { get; }

    public async Task NavigateToFolderCommand(SearchResultGroup group)
    {
        try
        {
            // A group holding only folder rows has a null Id (see SearchCommand), so clicking such
            // a group does nothing.
            if(group?.Id == null)
                return;

            IsBusy = true;

            await Router.GoToAsync<FolderViewModel, Guid>(group.Id.Value);
        }
        catch (ReAuthenticationRequiredException ex)
        {
            // Expired authentication is logged only as a warning and triggers a fresh login rather
            // than a plain error report.
            await ex.LogAndReportErrorAsync<SearchViewModel>(logLevel: LogLevel.Warning);
            await ReAuthenticateAsync();
        }
        catch (Exception ex)
        {
            await ex.LogAndReportErrorAsync<SearchViewModel>();
        }
        finally
        {
            // Runs even on the early return above, so IsBusy ends false whichever path is taken.
            IsBusy = false;
        }
    }

    public async Task NavigateToCredentialObjectCommand(SearchResult credObject)
    {
        try
        {
            if(credObject == null)
                return;

            IsBusy = true;
            // Type holds only the literal strings set in SearchCommand; any other value matches
            // neither branch and the command does nothing.
            if(credObject.Type == "Entry")
            {
                // Entries are fetched in full first because CredentialViewModel is given a
                // Credential object, while FolderViewModel only needs the Guid.
                var cred = await CredentialDataAccess.GetCredential(credObject.Id);
                await Router.GoToAsync<CredentialViewModel, Credential>(cred);
            }
            else if(credObject.Type == "Folder")
            {
                await Router.GoToAsync<FolderViewModel, Guid>(credObject.Id);
            }
        }
        catch(ReAuthenticationRequiredException ex)
        {
            await ex.LogAndReportErrorAsync<SearchViewModel>(logLevel: LogLevel.Warning);
            await ReAuthenticateAsync();
        }
        catch(Exception ex)
        {
            await ex.LogAndReportErrorAsync<SearchViewModel>();
        }
        finally
        {
            IsBusy = false;
        }
    }

    public override void Refresh()
    {
        // Refreshing goes back through the router to this same view model type rather than
        // re-running the last search.
        Router.GoTo<SearchViewModel>();
    }

    public SearchViewModel(
        HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountAuthenticationService,
        ISearchDataAccess searchDataAccess,
        ICredentialDataAccess credentialDataAccess,
        IToastService toastService) : base(router, accountAuthenticationService, toastService)
    {
        Title = LocalizableStrings.SearchView_Title;
        IsBusy = false;
        SearchText = "";

        SearchDataAccess = searchDataAccess;
        CredentialDataAccess = credentialDataAccess;
        SearchResults = [];

        HasSearchedAtLeastOnce = false;
    }

    public async Task SearchCommand()
    {
        try
        {
            IsBusy = true;
            // Old results are cleared before the call, so a failed search leaves the list empty.
            SearchResults.Clear();
            var tempResults = new List<SearchResult>();

            var results = await SearchDataAccess.Search(SearchText);
            if(results != null)
            {
                // Folders are added before entries and each batch is sorted by name; within each
                // ParentPath group folders therefore come first, because GroupBy keeps source
                // order.
                tempResults.AddRange(results.Groups.Select(x => new SearchResult
                {
                    Id = x.Id,
                    Name = x.Name,
                    Type = "Folder",
                    Path = x.FullPath ?? "",
                    ParentPath = x.ParentPath ?? ""
                }).OrderBy(x => x.Name));

                // An entry's Path appends its name and a slash, e.g. Path "Work/" with Name "Mail"
                // gives "Work/Mail/", while its ParentPath stays "Work/".
                tempResults.AddRange(results.Credentials.Select(x => new SearchResult
                {
                    Id = x.Id,
                    Name = x.Name,
                    Type = "Entry",
                    Path = x.Path + x.Name + "/",
                    ParentPath = x.Path,
                    ParentId = x.GroupId
                }).OrderBy(x => x.Name));

                // Finally, group these results by path and display
                var grouped = tempResults.GroupBy(x => x.ParentPath).OrderBy(x => x.Key);
                foreach(var group in grouped)
                {
                    var resultGroup = new SearchResultGroup(Router, CredentialDataAccess);
                    resultGroup.Path = group.Key;
                    // Folder rows never set ParentId, so it stays Guid.Empty; the group Id
                    // therefore comes from the first entry's GroupId and is null if the group has
                    // no entries.
                    resultGroup.Id = group.FirstOrDefault(x => x.ParentId != Guid.Empty)?.ParentId;
                    resultGroup.Children.AddRange(group.ToList());
                    SearchResults.Add(resultGroup);
                }
            }
            // The collection is changed in place and the property is not reassigned, so the change
            // is announced explicitly. This also happens when the search returned null.
            OnPropertyChanged(nameof(SearchResults));

            // Set only after a successful search, since an exception jumps past it.
            HasSearchedAtLeastOnce = true;
        }
        catch(ReAuthenticationRequiredException ex)
        {
            await ex.LogAndReportErrorAsync<SearchViewModel>(logLevel: LogLevel.Warning);
            await ReAuthenticateAsync();
        }
        catch(Exception ex)
        {
            await ex.LogAndReportErrorAsync<SearchViewModel>();
        }
        finally
        {
            IsBusy = false;
        }
    }

    public async Task ClearCommand()
    {
        SearchResults.Clear();
        SearchText = "";
        OnPropertyChanged(nameof(SearchResults));
        // Resets the flag so the view is back in its never-searched state.
        HasSearchedAtLeastOnce = false;
    }

    /// <summary>
    /// Rows sharing one ParentPath, with Id set to the folder to open when the group itself is
    /// clicked.
    /// </summary>
    public class SearchResultGroup
    {
        private ICredentialDataAccess CredentialDataAccess { get; }
        private HistoryRouterStack<ViewModelBase> Router { get; }
        public Guid? Id { get; set; }
        public string Path { get; set; } = string.Empty;
        public SmartObservableCollection<SearchResult> Children { get; set; } = [];

        public SearchResultGroup(HistoryRouterStack<ViewModelBase> router, ICredentialDataAccess credentialDataAccess)
        {
            CredentialDataAccess = credentialDataAccess;
            this.Router = router;
        }
    }

    public class SearchResult
    {
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public string Type { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        public string ParentPath { get; set; } = string.Empty;
        public bool IsFolder => Type == "Folder";
        public bool IsEntry => Type == "Entry";
    }
}
