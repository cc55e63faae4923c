/*
 * Leaves JSON property names exactly as they are written in the .NET type.
 */
using System.Text.Json;

namespace PasswordServer.Client.DataAccess.Implementations
{
    public class JsonDefaultCaseNamingPolicy : JsonNamingPolicy
    {
        public override string ConvertName(string name) => name;
    }
}
