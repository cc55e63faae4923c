/*
 * Runs a dialog that asks for a password, optionally with a confirmation, and checks it against an
 * offline password policy. InitializeAsync copies PasswordPromptSettings into bindable properties
 * and loads the policy when enforcement is on, so it must run before OK is handled. On OK,
 * confirmation is checked before policy; a failure sets ErrorMessage and cancels the press, and
 * success copies Password into Result. Cancel sets Result to an empty string.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DialogHostAvalonia;
using Microsoft.Extensions.Logging;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PasswordServer.Client.ViewModels.Dialogs;

public partial class PasswordPromptDialogViewModel : ViewModelBase, IDialogViewModel<PasswordPromptSettings, string>
{
    [ObservableProperty]
    private string _description;

    [ObservableProperty]
    private string _password;

    [ObservableProperty]
    private string _placeholder;

    [ObservableProperty]
    private string _confirmPassword;

    [ObservableProperty]
    private bool _requireConfirmation;

    [ObservableProperty]
    private bool _revealPassword;

    [ObservableProperty]
    private string _errorMessage;

    /// <summary>
    /// Stays null when enforcement is off or the load throws; ValidatePasswordPolicy then fails
    /// every OK press with the unable-to-load message.
    /// </summary>
    [ObservableProperty]
    private OfflinePasswordPolicy _policy;

    [ObservableProperty]
    private bool _enforcePolicy;

    private IOfflineSyncDataAccess OfflineSyncDataAccess { get; }
    public string Result { get; set; }

    public PasswordPromptDialogViewModel(HistoryRouterStack<ViewModelBase> router,
                                         IOfflineAccountAuthenticationService accountAuthenticationService,
                                         IOfflineSyncDataAccess offlineSyncDataAccess,
                                         IToastService toastService)
                                         : base(router, accountAuthenticationService, toastService)
    {
        OfflineSyncDataAccess = offlineSyncDataAccess;
    }

    public Task OnOkButtonPressedAsync(DialogEventArgs args)
    {
        // Confirmation is checked first, so a mismatched pair is reported alone, without policy
        // errors.
        if (RequireConfirmation && Password != ConfirmPassword)
        {
            ErrorMessage = LocalizableStrings.PasswordPromptDialog_ConfirmPasswordMismatchMessage;
            args.Cancel = true;
            return Task.CompletedTask;
        }

        if (EnforcePolicy && !ValidatePasswordPolicy(out var error))
        {
            ErrorMessage = $"{LocalizableStrings.PasswordPromptDialog_PolicyValidationError}\n{error}";
            args.Cancel = true;
            return Task.CompletedTask;
        }

        // Result is set only after both checks pass, so a cancelled press leaves any earlier value
        // in place.
        Result = Password;

        return Task.CompletedTask;
    }

    public void OnCancelButtonPressed(DialogEventArgs args)
    {
        // The caller receives an empty string, not null, when the dialog is cancelled.
        Result = string.Empty;
    }

    public async Task InitializeAsync(PasswordPromptSettings settings)
    {
        try
        {
            IsBusy = true;

            // Missing text falls back: no title becomes empty, and the description and placeholder
            // use localized defaults.
            Title = settings.Title ?? string.Empty;
            Description = settings.Description ?? LocalizableStrings.PasswordPromptDialog_PasswordPrompt;
            Placeholder = settings.Placeholder ?? LocalizableStrings.PasswordPromptDialog_PasswordPlaceholder;
            RequireConfirmation = settings.RequireConfirmation;
            EnforcePolicy = settings.EnforcePasswordPolicy;
            RevealPassword = settings.RevealPassword;

            // The policy is fetched only when enforcing; otherwise it stays null and is never
            // consulted, because OK skips validation.
            if (EnforcePolicy)
            {
                var policy = await OfflineSyncDataAccess.GetOfflinePasswordPolicyAsync();
                Policy = policy;
            }
        }
        catch (ReAuthenticationRequiredException ex)
        {
            // Only this exception closes the dialog, and it does so before the error is reported
            // and re-authentication begins.
            DialogHost.Close(null);
            await ex.LogAndReportErrorAsync<PasswordPromptDialogViewModel>();
            await ReAuthenticateAsync();
        }
        catch (Exception ex)
        {
            // Any other failure is logged and reported without closing the dialog, and if the
            // policy load failed, Policy stays null.
            await ex.LogAndReportErrorAsync<PasswordPromptDialogViewModel>();
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Every rule is checked and each failure appends one line, so all failures are reported
    /// together and the result is true only when nothing was written.
    /// </summary>
    private bool ValidatePasswordPolicy(out string error)
    {
        var sb = new StringBuilder();

        if (Policy == null)
        {
            sb.AppendLine(LocalizableStrings.PasswordPromptDialog_UnableToLoadPolicy);
            error = sb.ToString();
            return false;
        }

        // Lengths are measured in UTF-8 bytes, not characters. For example, "é" counts as 2 toward
        // both the minimum and the maximum. Nothing typed counts as empty.
        var passwordBytes = Encoding.UTF8.GetBytes(Password ?? string.Empty);
        var varietyCount = 0;

        // Too few bytes fail: a minimum of 8 rejects "abcdefg" at 7 bytes but accepts "abcdéfg" at
        // 8.
        if (passwordBytes.Length < Policy.PasswordMinLength)
        {
            sb.AppendLine(string.Format(LocalizableStrings.PasswordPromptDialog_PasswordTooShort, _policy.PasswordMinLength));
        }

        if (Policy.PasswordMaxLength != null && passwordBytes.Length > Policy.PasswordMaxLength)
        {
            sb.AppendLine(string.Format(LocalizableStrings.PasswordPromptDialog_PasswordTooLong, Policy.PasswordMaxLength));
        }

        // Counts bytes in the ASCII a–z range; multibyte UTF-8 characters use only bytes of 128
        // and above, so non-ASCII letters never count toward any class.
        if (passwordBytes.Count(x => x is >= 97 and <= 122) < Policy.PasswordMinLower)
        {
            sb.AppendLine(string.Format(LocalizableStrings.PasswordPromptDialog_InsufficientLowercase, Policy.PasswordMinLower));
        }
        else
        {
            // A passing class adds one even when its minimum is zero, so with all four minimums at
            // 0 the count is 4 whatever the password holds.
            varietyCount++;
        }

        if (passwordBytes.Count(x => x is >= 65 and <= 90) < Policy.PasswordMinUpper)
        {
            sb.AppendLine(string.Format(LocalizableStrings.PasswordPromptDialog_InsufficientUppercase, Policy.PasswordMinUpper));
        }
        else
        {
            varietyCount++;
        }

        if (passwordBytes.Count(x => x is >= 48 and <= 57) < Policy.PasswordMinDigits)
        {
            sb.AppendLine(string.Format(LocalizableStrings.PasswordPromptDialog_InsufficientDigits, Policy.PasswordMinDigits));
        }
        else
        {
            varietyCount++;
        }

        // Special characters are the ASCII ranges '!' through '/', ':' through '@', and '['
        // through '`'.
        if (passwordBytes.Count(x => x is >= 33 and <= 47) + passwordBytes.Count(x => x is >= 58 and <= 64) + passwordBytes.Count(x => x is >= 91 and <= 96) < Policy.PasswordMinSpecial)
        {
            sb.AppendLine(string.Format(LocalizableStrings.PasswordPromptDialog_InsufficientSpecial, Policy.PasswordMinSpecial));
        }
        else
        {
            varietyCount++;
        }

        // Variety is how many of the four class checks passed; passing only lowercase and digits
        // gives 2, which fails a minimum variety of 3.
        if (varietyCount < Policy.PasswordMinVariety)
        {
            sb.AppendLine(string.Format(LocalizableStrings.PasswordPromptDialog_InsufficientVariety, Policy.PasswordMinVariety));
        }

        error = sb.ToString();
        return string.IsNullOrEmpty(error);
    }
}

public class PasswordPromptSettings
{
    public string Title { get; set; }

    public string Description { get; set; }

    public string Placeholder { get; set; }

    public bool RequireConfirmation { get; set; }

    public bool RevealPassword { get; set; }
    /// <summary>
    /// Enforcement is on unless a caller turns it off, which also skips the policy load.
    /// </summary>
    public bool EnforcePasswordPolicy { get; set; } = true;
}
