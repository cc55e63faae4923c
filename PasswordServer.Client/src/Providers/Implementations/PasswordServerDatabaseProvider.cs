/*
 * Supplies the SQLite database for the current context: the file name is built from the user
 * context key, and the tables come from the client's data model types. When the user context
 * changes, the connection of the shared IDatabase service is closed, so the previous user's file
 * is no longer held open.
 */
using System;
using System.IO;
using Microsoft.Extensions.DependencyInjection;
using Prisavo.Client.SQLite;
using PasswordServer.Client.DataAccess.DataModel;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using SQLite;

namespace PasswordServer.Client.Providers.Implementations;

public class PasswordServerDatabaseProvider : SqliteDatabaseProvider
{
    public PasswordServerDatabaseProvider(IApplicationDataProvider applicationDataProvider,
        IUserContextProvider userContextProvider)
    {
        ApplicationDataProvider = applicationDataProvider;
        UserContextProvider = userContextProvider;
        userContextProvider.UserContextChanged += UserContextProviderOnUserContextChanged;
    }

    /// <summary>
    /// Async void because it handles an event. Nothing awaits it, so any failure is caught and
    /// logged here.
    /// </summary>
    async void UserContextProviderOnUserContextChanged(object? sender, EventArgs e)
    {
        try
        {
            await App.Current.Host.Services.GetRequiredService<IDatabase>().CloseConnectionAsync();
        }
        catch (Exception x)
        {
            await x.LogErrorAsync<PasswordServerDatabaseProvider>();
        }
    }

    private IApplicationDataProvider ApplicationDataProvider { get; }
    private IUserContextProvider UserContextProvider { get; }

    /// <summary>
    /// Computed on every read, so it follows the current context. Key a1b2c3d4e5 gives
    /// LocalDatabase-a1b2c3d4e5.db, and a null key gives LocalDatabase-.db.
    /// </summary>
    public override string DbFile =>
        Path.Combine(ApplicationDataProvider.ApplicationDataFolder,
            "LocalDatabase-" + UserContextProvider.GetContextKey()+".db");

    public override void CreateTables(SQLiteConnection connection)
    {
        connection.CreateTable<CredentialGroupData>();
        connection.CreateTable<CredentialData>();
        connection.CreateTable<AttachmentData>();
        connection.CreateTable<CustomFieldData>();
        connection.CreateTable<TagData>();
        connection.CreateTable<CommentPromptData>();
        connection.CreateTable<OfflinePackageData>();
        connection.CreateTable<OfflinePasswordPolicyData>();
        connection.CreateTable<SavedActionData>();
    }
}
