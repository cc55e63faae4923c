/*
 * Runs searches from the search tab of a signed-in session and checks how the results are grouped.
 * Each result group has a Path and Children; a credential, or a folder itself, is listed under its
 * parent's path. The test then opens one hit and finishes with a search that finds nothing.
 */
using Avalonia.Headless.XUnit;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Tests;

public class SearchTests
{
    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_search_lists_matches_under_their_folder_and_opens_one()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);

        try
        {
            AppSession.Main.TabChanged(1);
            var search = await AppSession.WaitFor(() => AppSession.Main.SearchContent as SearchViewModel, "the search tab");
            // Upper case on purpose: the matching names use lower-case "server", so this checks
            // that matching ignores case.
            search.SearchText = "SERVER";
            await search.SearchCommand();

            // Two credentials' names hold the word; the folder "Servers" does too.
            var group = Assert.Single(search.SearchResults, g => g.Path == "Root/Servers/");
            // Compared without sorting, so the group must list its hits in name order.
            Assert.Equal(["Backup server", "Mail server"], group.Children.Select(c => c.Name));
            Assert.Contains(search.SearchResults, g => g.Path == "Root/" && g.Children.Any(c => c is { Name: "Servers", IsFolder: true }));

            await search.NavigateToCredentialObjectCommand(group.Children.Single(c => c.Name == "Mail server"));
            await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as CredentialViewModel is { Title: "Mail server" } c ? c : null, "the credential");

            // Opening the credential left the search tab, so the tab is selected again and its
            // view awaited afresh.
            AppSession.Main.TabChanged(1);
            search = await AppSession.WaitFor(() => AppSession.Main.SearchContent as SearchViewModel, "the search tab");
            search.SearchText = "no such thing";
            await search.SearchCommand();
            // Separates "searched, nothing found" from a search view that has never searched.
            Assert.True(search.HasSearchedAtLeastOnce);
            Assert.Empty(search.SearchResults);
        }
        finally
        {
            AppSession.Main.TabChanged(0);
            await AppSession.SignOutAsync();
        }
    }
}
