/*
 * Backs a Blazor login form that authenticates a user either through IdentityService against a
 * domain or against the ASP.NET Core Identity store. It then stores the outcome in
 * LoginMiddleware.Logins under a fresh GUID and forces a full page load of /login with that key.
 * OnInitializedAsync fills defaults, decides whether the reset option is offered, flags a super
 * user who still has the default password, and prepares the redirect target and completion
 * callback. The reset and change handlers set a new password through a generated reset token and
 * then call StaticStorage.Save. All feedback goes through one Telerik notification with
 * configurable display times.
 */
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using System;
using System.DirectoryServices;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;

namespace DORLELIO.Library.BlazorComponents.Identity;

[AllowAnonymous]
public partial class Login
{
    private string password;
    private string error;
    private bool _busy;
    private Action<AuthenticationResult> callBack;
    private string redirectTo;
    [Inject] IdentityService IdentityService { get; set; } = null;
    [Parameter] public string SuperUserName { get; set; }
    private string resetUserName { get; set; }
    private bool showResetOption { get; set; }
    /// <summary>
    /// If this parameter has a valid path and file
    /// then button 'Reset password' with be available
    /// containing an expiry date; It is only possible to
    /// change the password if the expiry date is not reached yet
    /// </summary>
    [Parameter] public string PathToResetFile { get; set; }
    [Parameter] public bool HideDomainInput { get; set; }
    [Parameter] public string SuperUserDefaultPassword { get; set; }
    [Parameter] public string DomainPreset { get; set; }
    [Parameter] public bool DoNotRedirect { get; set; }
    [Parameter] public bool UseLdap { get; set; }
    [Parameter] public string RedirectTo { get; set; }
    [Parameter] public EventCallback<AuthenticationResult> AuthenticationFinished { get; set; }
    [Inject] ILogger<object> Logger { get; set; } = null;
    [Inject] NavigationManager NavMgr { get; set; } = null;
    [Inject] RoleManager<ApplicationRole> RoleManager { get; set; } = null;
    [Inject] UserManager<ApplicationUser> UserMgr { get; set; } = null;
    [Inject] SignInManager<ApplicationUser> SignInMgr { get; set; } = null;
    public TelerikNotification Notification { get; set; }
    TelerikTextBox TextBoxRefUser { get; set; }
    public string domain { get; set; }
    public string user { get; set; }
    private bool rootSetInitialPassword { get; set; } = false;
    [Parameter] public int ErrorDisplaySeconds { get; set; }
    [Parameter] public int InfoDisplaySeconds { get; set; }
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // An empty SuperUserName falls back to the root user name, so the lookups in
            // OnInitializedAsync and ChangePasswordHandler always get a name.
            if (string.IsNullOrEmpty(SuperUserName)) { SuperUserName = IdentityInitializer.RootUserName; }
            if (!string.IsNullOrEmpty(PathToResetFile))
            {
                // When the reset file names no user, the reset targets the root user instead.
                showResetOption = AccountResetHelper.ResetButtonEnabled(PathToResetFile, out string resetUser, out DateTime expiryDate);
                if (showResetOption)
                {
                    if (string.IsNullOrEmpty(resetUser)) { resetUserName = IdentityInitializer.RootUserName; }
                    else { resetUserName = resetUser; }
                }
            }
            else
            {
                showResetOption = false;
                resetUserName = string.Empty;
            }
            if (string.IsNullOrEmpty(SuperUserDefaultPassword)) { SuperUserDefaultPassword = IdentityInitializer.RootDefaultPassword; }
            if (!string.IsNullOrEmpty(DomainPreset)) { domain = DomainPreset; };
            StaticStorage.GetInstance().Logger = Logger;
            ApplicationUser? usr = await UserMgr.FindByNameAsync(SuperUserName);
            // An unknown super user ends initialization here, so the callback and redirect setup
            // below are skipped too.
            if (usr == null) { return; }
            // The flag stays true while the default password still works, and only a successful
            // ChangePasswordHandler clears it.
            bool setInitalPassword = await UserMgr.CheckPasswordAsync(usr, SuperUserDefaultPassword);
            if (setInitalPassword) { rootSetInitialPassword = true; }
            if (AuthenticationFinished.HasDelegate)
            {
                // InvokeAsync runs the parent's AuthenticationFinished callback on this
                // component's synchronization context, whichever thread invokes the stored
                // delegate.
                callBack = async (authResult) =>
                {
                    await InvokeAsync(async() =>
                    {
                        await AuthenticationFinished.InvokeAsync(authResult);
                    });
                };
            }
            // Redirecting back to the current URI keeps the user on this page; the value is
            // written to both the static LoginMiddleware.RedirectTo and the field copied into
            // LoginInfo.
            if (DoNotRedirect) { LoginMiddleware.RedirectTo = redirectTo = NavMgr.Uri; return; }
            if (!string.IsNullOrEmpty(RedirectTo)) { LoginMiddleware.RedirectTo = redirectTo = RedirectTo; }
        }
        catch (Exception exc) { ShowError($"{exc}"); }
    }
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender && TextBoxRefUser != null)
        {
            // Yields once before focusing the user text box after the first render.
            await Task.Delay(1);
            await TextBoxRefUser?.FocusAsync();
        }
        await base.OnAfterRenderAsync(firstRender);
    }
    private bool isVisible { get; set; } = false;
    #region AccessToDataApi
    /// <summary>
    /// Shows the window
    /// </summary>
    public void ShowWindow()
    {
        isVisible = true;
    }
    /// <summary>
    /// Function to close the window
    /// </summary>
    public void CloseWindow()
    {
        isVisible = false;
    }
    private async Task ResetClicked()
    {
        ShowWindow();
    }
    /// <summary>
    /// Handler for change password event
    /// </summary>
    private async Task ResetPasswordHandler()
    {
        try
        {
            // resetUserName was fixed in OnInitializedAsync from the reset file or the root user
            // name.
            ApplicationUser? usr = await UserMgr.FindByNameAsync(resetUserName);
            if (usr == null) 
            { 
                string msg = $"Error changing password - user '{resetUserName}' not found";
                ShowError(msg);
                Logger?.Log(LogLevel.Error, msg);
                return;
            }
            // The token is generated and spent at once, so no old password is needed; the new one
            // is PasswordModel.ConfirmPassword.
            string resetToken = await UserMgr.GeneratePasswordResetTokenAsync(usr);
            IdentityResult passworduser = await UserMgr.ResetPasswordAsync(usr, resetToken, PasswordModel.ConfirmPassword);
            if (passworduser.Succeeded)
            {
                // The Identity password is already changed at this point, so a failed save is
                // reported but the new password stays in effect.
                if (!StaticStorage.Save(out Exception exc))
                {
                    Logger?.Log(LogLevel.Error, exc, string.Empty);
                    ShowError(exc.ToString());
                }
                else
                {
                    CloseWindow();
                    ShowInfo($"Password for user '{resetUserName}' updated");
                }
            }
            else
            {
                string msg = $"Error changing password {string.Join(", ", passworduser.Errors.Select(er => er.Description))}";
                ShowError(msg);
                Logger?.Log(LogLevel.Error, msg);
            }
        }
        catch (Exception ex)
        {
            Logger?.Log(LogLevel.Error, ex, string.Empty);
        }
    }
    private async Task LoginClicked()
    {
        error = null;
        if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
        { ShowError("Username or password is empty"); return; }
        // A non-empty domain selects domain validation; an empty one falls through to the local
        // Identity store below.
        if (!string.IsNullOrEmpty(domain))
        {
            _busy = true;
            ApplicationUser appUser = null;
            try
            {
                // The outer task waits up to 5000 ms for the inner validation. On a timeout
                // appUser stays null, so the user sees "Login timed out" and then "Login failed".
                await Task.Factory.StartNew(() =>
                {
                    bool inTime = Task.Factory.StartNew(() =>
                    {
                        appUser = IdentityService.ValidateCredentials(domain, user, password ?? string.Empty,
                            UserMgr, UseLdap);
                    }).Wait(5000);
                    if (!inTime) { ShowError("Login timed out"); }
                });
            }
            catch (Exception ex) { ShowError("Login failed. " + ex.Message); }
            _busy = false;
            // StateHasChanged goes through InvokeAsync so the busy state is re-rendered after the
            // background wait.
            if (appUser == null) { ShowError("Login failed"); _ = InvokeAsync(StateHasChanged); return; }
            // The GUID is the only link between this component and LoginMiddleware, and forceLoad
            // true sends it to /login as a real HTTP request instead of client-side routing.
            Guid key = Guid.NewGuid();
            LoginMiddleware.Logins[key] = new LoginInfo { ApplicationUser = appUser, RedirectTo = redirectTo };
            NavMgr.NavigateTo($"/login?key={key}", true);
            return;
        }
        ApplicationUser usr = await UserMgr.FindByNameAsync(user);
        if (usr == null) { ShowError("User not found"); return; }
        if (await SignInMgr.CanSignInAsync(usr))
        {
            // lockoutOnFailure is true, so each wrong password counts towards Identity lockout.
            SignInResult result = await SignInMgr.CheckPasswordSignInAsync(usr, password, true);
            if (result == SignInResult.Success)
            {
                Guid key = Guid.NewGuid();
                // Unlike the domain path, this entry carries the user name, the password and the
                // callback instead of a resolved ApplicationUser.
                LoginMiddleware.Logins[key] = new LoginInfo { User = user, Password = password, CallBack = callBack, RedirectTo = redirectTo };
                NavMgr.NavigateTo($"/login?key={key}", true);
            }
            else { ShowError("Login failed. Check your password."); }
        }
        else { ShowError("Your account is blocked"); }
    }
    private async void DomainAuth()
    {
    }
    public void Enter(KeyboardEventArgs e)
    {
        // LoginClicked is started without awaiting, so its errors only surface through its own
        // ShowError calls.
        if (e.Code == "Enter" || e.Code == "NumpadEnter") { LoginClicked(); }
    }
    private void ShowError(string message)
    {
        // Non-positive settings fall back to defaults: with ErrorDisplaySeconds 0 the message
        // stays 10 s, so CloseAfter is 10000 ms.
        ShowMessage(message, "error", ErrorDisplaySeconds > 0 ? ErrorDisplaySeconds : 10);
    }
    private void ShowInfo(string message)
    {
        ShowMessage(message, "info", InfoDisplaySeconds > 0 ? InfoDisplaySeconds : 5);
    }
    private void ShowMessage(string message, string color, int delaySeconds)
    {
        // Nothing is shown while the notification reference is still unbound.
        Notification?.Show(new NotificationModel
        {
            Text = message,
            ThemeColor = color,
            CloseAfter = delaySeconds * 1000
        });
    }
    /// <summary>
    /// Handler for change password event
    /// </summary>
    private async Task ChangePasswordHandler()
    {
        try
        {
            // The change always targets the super user, unlike ResetPasswordHandler, which uses
            // resetUserName.
            ApplicationUser? usr = await UserMgr.FindByNameAsync(SuperUserName);
            string resetToken = await UserMgr.GeneratePasswordResetTokenAsync(usr);
            IdentityResult passworduser = await UserMgr.ResetPasswordAsync(usr, resetToken, PasswordModel.ConfirmPassword);
            if (passworduser.Succeeded)
            {
                rootSetInitialPassword = false;
                if (!StaticStorage.Save(out Exception exc))
                {
                    Logger?.Log(LogLevel.Error, exc, string.Empty);
                    ShowError(exc.ToString());
                }
                // Re-renders so the cleared rootSetInitialPassword flag takes effect.
                _ = InvokeAsync(StateHasChanged);
            }
            else
            {
                string msg = $"Error changing password {string.Join(", ", passworduser.Errors.Select(er => er.Description))}";
                ShowError(msg);
                Logger?.Log(LogLevel.Error, msg);
            }
        }
        catch (Exception ex)
        {
            Logger?.Log(LogLevel.Critical, ex, string.Empty);
        }
    }
    public AnimationType AnimationType { get; set; } = AnimationType.SlideRight;
    public int AnimationDuration { get; set; } = 300;
    /// <summary>
    /// Both password handlers read ConfirmPassword from this shared model as the new password.
    /// </summary>
    public ChangePassword.ChangePasswordModel PasswordModel { get; set; } = new ChangePassword.ChangePasswordModel();
    #endregion
}
