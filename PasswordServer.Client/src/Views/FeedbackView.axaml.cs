/*
 * Creates the feedback view and loads its layout on construction.
 */
namespace PasswordServer.Client.Views;

public partial class FeedbackView : PrisavoView
{
    public FeedbackView()
    {
        InitializeComponent();
    }
}
