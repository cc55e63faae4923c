/*
 * Code-behind view whose constructor only loads its paired AXAML layout.
 */
namespace PasswordServer.Client.Views;

public partial class FolderEditView : PrisavoView
{
    public FolderEditView()
    {
        this.InitializeComponent();
    }
}
