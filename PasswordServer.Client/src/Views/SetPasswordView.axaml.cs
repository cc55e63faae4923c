/*
 * A password view whose click handler toggles a text box between masked and plain text.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace PasswordServer.Client.Views
{
    public partial class SetPasswordView : PrisavoView
    {
        public SetPasswordView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Finds the TextBox as the sender itself or as the templated parent of a control inside
        /// its template; otherwise nothing happens.
        /// </summary>
        private void ShowPassword_Click(object? sender, RoutedEventArgs e)
        {
            // password show logic

            if ((sender as TextBox ?? (sender as StyledElement)?.TemplatedParent) is TextBox textBox)
            {
                // A PasswordChar of '\0' shows plain text; any other value becomes '*'.
                textBox.PasswordChar = textBox.PasswordChar == '*' ? '\0' : '*';
            }


        }
    }
}
