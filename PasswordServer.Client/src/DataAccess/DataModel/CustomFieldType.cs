/*
 * Classifies a custom field as one of two kinds, User or Application.
 */
using SQLite;

namespace PasswordServer.Client.DataAccess.DataModel;

public enum CustomFieldType
{
    User,
    Application
}
