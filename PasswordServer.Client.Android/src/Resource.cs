namespace PasswordServer.Client.Android;

/// <summary>
/// Exposes the generated Android resource constants under this namespace.
/// </summary>
public partial class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
{
}
