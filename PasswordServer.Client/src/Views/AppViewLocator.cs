/*
 * Maps view model objects to the Avalonia controls that display them, acting as a data template
 * that accepts any ViewModelBase. Build first checks a process-wide cache keyed by the view
 * model's runtime type. On a miss it creates the view through a type switch and stores it. On a
 * hit it reuses the same control with its DataContext replaced. As a result there is at most one
 * view instance per view model type, shared by every locator instance.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;
using PasswordServer.Client.Views.Dialogs;

namespace PasswordServer.Client.Views;

public class AppViewLocator : IDataTemplate
{
    /// <summary>
    /// Static, so one cache serves all AppViewLocator instances for the life of the process, and no
    /// code here ever removes an entry.
    /// </summary>
    private static Dictionary<Type, Control> _viewCache = new();

    public Control Build(object? viewModel)
    {
        ArgumentNullException.ThrowIfNull(viewModel);

        var type = viewModel.GetType();

        // Example: building for two different SettingsViewModel objects in turn returns the same
        // SettingsView, bound first to one and then to the other.
        if (_viewCache.TryGetValue(type, out var cachedView))
        {
            cachedView.DataContext = viewModel;
            // Raising Loaded by hand reruns any Loaded handlers on the reused view, so it can
            // react to the view model it now holds.
            cachedView.RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Control.LoadedEvent, this));
            return cachedView;
        }

        // If InitView throws for an unknown type, nothing is cached, so every later call with that
        // type throws again.
        var newView = InitView(viewModel);
        _viewCache.Add(type, newView);
        return newView;
    }

    private Control InitView(object viewModel)
    {
        var isTwoPane = OperatingSystem.IsAndroid() || OperatingSystem.IsIOS();

        // Arms are tested top to bottom and the first matching type wins, so an arm for a derived
        // type placed below its base type would never be reached.
        return viewModel switch
        {
            AboutViewModel about => new AboutView { DataContext = about },
            AnnouncementsViewModel announcements => new AnnouncementsView { DataContext = announcements },

            CredentialEditViewModel credentialEdit => new CredentialEditView { DataContext = credentialEdit },
            CredentialViewModel credential => new CredentialView { DataContext = credential },

            FeedbackViewModel feedback => new FeedbackView { DataContext = feedback },

            FolderEditViewModel folderEdit => new FolderEditView { DataContext = folderEdit },
            FolderViewModel folder => new FolderView { DataContext = folder },

            PasswordGeneratorDialogViewModel passwordGeneratorDialogViewModel => new PasswordGeneratorDialog { DataContext = passwordGeneratorDialogViewModel },

            GeneratorViewModel generator => new GeneratorView { DataContext = generator },

            SearchViewModel search => new SearchView { DataContext = search },

            SetPasswordViewModel setPassword => new SetPasswordView { DataContext = setPassword },

            SettingsViewModel settings => new SettingsView { DataContext = settings },

            SignInViewModel signIn => new SignInAuthCodeView { DataContext = signIn },

            PrisavoDialogViewModel prisavoDialogViewModel => new PrisavoDialog { DataContext = prisavoDialogViewModel },

            AttachmentListDialogViewModel attachmentListDialogViewModel => new AttachmentListDialog { DataContext = attachmentListDialogViewModel },
            
            OfflineConfirmationDialogViewModel offlineConfirmationDialogViewModel => new OfflineConfirmationDialog { DataContext = offlineConfirmationDialogViewModel },

            PasswordPromptDialogViewModel passwordPromptDialogViewModel => new PasswordPromptDialog { DataContext = passwordPromptDialogViewModel },

            OfflineSignInDialogViewModel offlineSignInDialogViewModel => new OfflineSignInDialog { DataContext = offlineSignInDialogViewModel },

            MessageBoxViewModel messageBoxViewModel => new MessageBoxDialog { DataContext = messageBoxViewModel },

            CustomFieldDialogViewModel customFieldDialogViewModel => new CustomFieldDialog { DataContext = customFieldDialogViewModel },

            DeleteFolderDialogViewModel deleteFolderDialogViewModel => new DeleteFolderDialog { DataContext = deleteFolderDialogViewModel },

            SetupWorkspaceDialogViewModel setupWorkspaceDialogViewModel => new SetupWorkspaceDialog { DataContext = setupWorkspaceDialogViewModel },

            UnlockWorkspaceDialogViewModel unlockWorkspaceDialogViewModel => new UnlockWorkspaceDialog { DataContext = unlockWorkspaceDialogViewModel },

            UntrustedCertificateDialogViewModel untrustedCertificateDialogViewModel => new UntrustedCertificateDialog { DataContext = untrustedCertificateDialogViewModel },

            ErrorReportingDialogViewModel errorReportingDialogViewModel => new ErrorReportingDialog { DataContext = errorReportingDialogViewModel },
            
            _ => throw new ArgumentOutOfRangeException(nameof(viewModel))
        };
    }

    /// <summary>
    /// Any ViewModelBase passes here, including types InitView has no arm for, which then reach its
    /// throwing fallback.
    /// </summary>
    public bool Match(object? data)
    {
        return data is ViewModelBase;
    }
}
