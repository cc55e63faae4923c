/*
 * Creates the folder view and loads its layout on construction.
 */
namespace PasswordServer.Client.Views;

public partial class FolderView : PrisavoView
{
    public FolderView()
    {
        InitializeComponent();
    }
}
