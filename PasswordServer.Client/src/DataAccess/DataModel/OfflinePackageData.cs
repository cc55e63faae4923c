/*
 * Builds the stored offline package for a user from the API model. The whole root folder tree is
 * converted in one call, and every credential password and TOTP secret found in it is returned
 * through new dictionaries keyed by credential id, separate from the rows to be saved.
 */
using System;
using System.Collections.Generic;
using Prisavo.Client.SQLite;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace PasswordServer.Client.DataAccess.DataModel;

[Table("OfflinePackage")]
public class OfflinePackageData : DataModelBase
{
    public string Username { get; set; } = string.Empty;

    [OneToOne(CascadeOperations = CascadeOperation.All)]
    public CredentialGroupData Root { get; set; }

    [Obsolete]
    public DateTimeOffset Expiry { get; set; }

    public static OfflinePackageData FromApiModel(string username, Api.Data.OfflinePackage model, out Dictionary<Guid, string> passwordStore, out Dictionary<Guid, string> totpSecretStore)
    {
        passwordStore = new Dictionary<Guid, string>();
        totpSecretStore = new Dictionary<Guid, string>();
        return new OfflinePackageData
        {
            Username = username,
            Root = CredentialGroupData.FromApiModel(model.Root, passwordStore, totpSecretStore),
            Expiry = model.Expiry
        };
    }
}
