/*
 * Builds the application's shell layout in code: a toolbar with a drawer toggle, the signed-in
 * user and logos; a body area that hosts the routed page either inside a navigation drawer or on
 * its own; a notification popup; and a login window. OnInitializedAsync fills the drawer list
 * once, from licensing and the user's admin role. The layout cascades itself to pages under the
 * name MainLayout, so pages can call ShowError, ShowInfo, ShowMessage and UpdateUi, which go
 * through InvokeAsync onto the renderer. The static HideTitle switch chooses between the
 * toolbar-and-drawer arrangement and the bare body.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using DORLELIO.Library.BlazorComponents.Identity;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using static Telerik.SvgIcons.SvgIcon;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using static Telerik.Blazor.Components.TelerikDrawer<DORLELIO.Cliptest.Web.Shared.MainLayout.DrawerItem>;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Web;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web.Data;
using Login2 = DORLELIO.Library.BlazorComponents.Identity.Login;
using System.IO;

namespace DORLELIO.Cliptest.Web.Shared
{
    /// <summary>
    /// Nests this layout inside TelerikLayout, so everything built here becomes that layout's Body.
    /// </summary>
    [Layout(typeof(TelerikLayout))]
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// CSS emitted as raw markup at the end of every render; body-area subtracts the 55px
        /// toolbar height, so toolbar and body together fill the 100vh container.
        /// </summary>
        private const string LayoutStyle = @"<style>
    .text-loggedInUser {
        margin-left:20px;
    }

    .drawer-container {
        width: 100%;
        height: 100vh;
    }

    .drawer-main {
        height: 100%;
    }

    .drawer-template {
        height: 100%;
    }

    .drawer-container-body {
        margin: 20px 20px;
        height: 100%;
    }

    .k-drawer-container {
        position: relative;
        width: 100%;
    }

    .k-icon {
        font-size: 20px;
    }

    .body-area {
        height: calc(100% - 55px);
    }

    .k-drawer-items {
        height: 100%;
    }

    .custom-toolbar {
        width: 100%;
        height: 55px;
        
        border-bottom: inset;
        border-bottom-width: 1px;
        padding: 3px 8px;
        color: #656565;
    }

    .mail-box {
        margin-left: 20px;
        font-weight: bold;
        font-size: 17px;
    }

    .page ul {
        list-style: none;
        margin: 0;
        padding: 0;
    }

    .page li {
        font-size: 20px;
        background: 0 0;
        border-radius: 0;
        border-width: 0 0 1px;
        border-color: rgba(33, 37, 41, 0.125);
        border-style: solid;
        line-height: 1.5em;
        padding: 1.09em .84em 1.23em .84em;
    }

    .alignVertical {
        display: flex;
        align-items: center; /* Align vertical */
        height: 100%;
    }

    .projectName {
        display: flex;
        align-items: center; /* Align vertical */
        height: 100%;
        font-size: x-large;
        font-weight: 700;
    }

    .page li:last-child {
        border: 0;
    }

    .page li h6 {
        border-bottom: none;
        padding-bottom: 8px;
    }
</style>";

        /// <summary>
        /// Set by the reference capture while the drawer branch renders, so it holds a value only
        /// after that branch has rendered at least once.
        /// </summary>
        public TelerikDrawer<DrawerItem> Drawer { get; set; }
        /// <summary>
        /// Captured during rendering; ShowMessage depends on it, so notifications can be shown only
        /// once the layout has rendered.
        /// </summary>
        public TelerikNotification Notification { get; set; }

        /// <summary>
        /// Static, so one value is shared by every MainLayout instance in the process; when true
        /// the toolbar gets hidden and the page body renders without the drawer.
        /// </summary>
        public static bool HideTitle { get; set; }
        /// <summary>
        /// Assigned only in OnInitializedAsync after the authentication state has been awaited, so
        /// a render that happens before that point passes null as the drawer's Data.
        /// </summary>
        private List<DrawerItem> NavigablePages { get; set; }

        /// <summary>
        /// Supplied by the cascading authentication state and awaited once during initialization to
        /// decide whether the admin entries are listed.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState> authenticationStateTask { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per call site so the diff can match frames between renders.
        /// The two HideTitle branches use distinct numbers (13 versus 14 to 20), so the diff treats
        /// them as different content. Nesting: drawer-container holds the toolbar and body-area,
        /// the notification sits inside body-area, and the login window and style block sit after
        /// the container.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "drawer-container");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "custom-toolbar");
            // Blazor writes a bool attribute only when it is true, so the toolbar carries the
            // hidden attribute exactly while HideTitle is set.
            builder.AddAttribute(4, "hidden", HideTitle);
            builder.OpenComponent<TelerikGridLayout>(5);
            builder.AddAttribute(6, "GridLayoutColumns", (RenderFragment)BuildToolbarColumns);
            builder.AddAttribute(7, "GridLayoutRows", (RenderFragment)BuildToolbarRows);
            builder.AddAttribute(8, "GridLayoutItems", (RenderFragment)BuildToolbarItems);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "body-area");
            builder.OpenComponent<TelerikTooltip>(11);
            // Gives tooltips to the drawer's icon spans that carry a title attribute.
            builder.AddComponentParameter(12, "TargetSelector", ".k-drawer-items span.k-icon[title]");
            builder.CloseComponent();

            // In this branch no drawer is created and Drawer is not captured; the menu button that
            // calls ToggleDrawer is hidden together with the toolbar.
            if (HideTitle)
            {
                builder.AddContent(13, (RenderFragment)BuildCascadedBody);
            }
            else
            {
                builder.OpenComponent<TelerikDrawer<DrawerItem>>(14);
                builder.AddComponentParameter(15, "Data", NavigablePages);
                // MiniMode with Push keeps a narrow icon strip visible when collapsed and pushes
                // the page content aside when expanded.
                builder.AddComponentParameter(16, "MiniMode", true);
                builder.AddComponentParameter(17, "Mode", DrawerMode.Push);
                builder.AddComponentParameter(18, "Class", "drawer-main");
                // The page goes into DrawerContent through BuildCascadedBody, the same fragment
                // used by the other branch, so pages receive the cascaded layout either way.
                builder.AddAttribute(19, "DrawerContent", (RenderFragment)BuildCascadedBody);
                builder.AddComponentReferenceCapture(20, value => Drawer = (TelerikDrawer<DrawerItem>)value);
                builder.CloseComponent();
            }

            builder.OpenComponent<TelerikNotification>(21);
            builder.AddComponentParameter(22, "VerticalPosition", NotificationVerticalPosition.Bottom);
            builder.AddComponentParameter(23, "HorizontalPosition", NotificationHorizontalPosition.Right);
            builder.AddComponentParameter(24, "Class", "demo-notification");
            builder.AddComponentParameter(25, "AnimationType", AnimationType.SlideRight);
            builder.AddComponentParameter(26, "AnimationDuration", 300);
            builder.AddComponentReferenceCapture(27, value => Notification = (TelerikNotification)value);
            builder.CloseComponent();
            // Closes body-area; the following CloseElement closes drawer-container.
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenComponent<TelerikWindow>(28);
            builder.AddComponentParameter(29, "Width", "450px");
            builder.AddComponentParameter(30, "Height", "515px");
            builder.AddComponentParameter(31, "ThemeColor", "primary");
            // Visible is bound both ways to IsLoginVisible: ShowLoginWindow and CloseLoginWindow
            // set it, and VisibleChanged writes it back when the window closes itself.
            builder.AddComponentParameter(32, "Visible", IsLoginVisible);
            // An EventCallback created with this as its receiver re-renders MainLayout after the
            // handler runs, so the new visibility reaches the window.
            builder.AddComponentParameter(33, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { IsLoginVisible = value; }));
            // The inline fragment has its own builder, so its sequence numbering starts again at
            // 0.
            builder.AddAttribute(34, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(0, "<strong>Login</strong>")));
            builder.AddAttribute(35, "WindowContent", (RenderFragment)BuildLoginWindowContent);
            builder.AddAttribute(36, "WindowActions", (RenderFragment)BuildLoginWindowActions);
            builder.CloseComponent();

            // Appended last on each render so the layout's classes are defined on the page.
            builder.AddMarkupContent(37, LayoutStyle);
        }

        /// <summary>
        /// Four columns at 5%, 20%, 50% and 25%, summing to 100% of the toolbar width; in order
        /// they host the menu button, the user area, the project title and the second logo.
        /// </summary>
        private void BuildToolbarColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridLayoutColumn>(0);
            builder.AddComponentParameter(1, "Width", "5%");
            builder.CloseComponent();
            builder.OpenComponent<GridLayoutColumn>(2);
            builder.AddComponentParameter(3, "Width", "20%");
            builder.CloseComponent();
            builder.OpenComponent<GridLayoutColumn>(4);
            builder.AddComponentParameter(5, "Width", "50%");
            builder.CloseComponent();
            builder.OpenComponent<GridLayoutColumn>(6);
            builder.AddComponentParameter(7, "Width", "25%");
            builder.CloseComponent();
        }

        private void BuildToolbarRows(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridLayoutRow>(0);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each item pins its content to row 1 and to one of the four columns from
        /// BuildToolbarColumns, so changing the column count there needs matching Column values
        /// here.
        /// </summary>
        private void BuildToolbarItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridLayoutItem>(0);
            builder.AddComponentParameter(1, "Row", 1);
            builder.AddComponentParameter(2, "Column", 1);
            builder.AddComponentParameter(3, "Class", "gridlayout-row alignVertical");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<TelerikButton>(0);
                // Wrapping the async ToggleDrawer lets the click await the toggle and then
                // re-render the layout.
                menu.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(ToggleDrawer)));
                menu.AddComponentParameter(2, "Icon", Telerik.SvgIcons.SvgIcon.Menu);
                menu.AddComponentParameter(3, "Class", "k-flat");
                menu.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridLayoutItem>(5);
            builder.AddComponentParameter(6, "Row", 1);
            builder.AddComponentParameter(7, "Column", 2);
            builder.AddComponentParameter(8, "Class", "gridlayout-row");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildUserArea);
            builder.CloseComponent();

            builder.OpenComponent<GridLayoutItem>(10);
            builder.AddComponentParameter(11, "Row", 1);
            builder.AddComponentParameter(12, "Column", 3);
            builder.AddComponentParameter(13, "Class", "gridlayout-row");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(project => project.AddMarkupContent(0,
                "<div class=\"row\"><div class=\"col\"><div style=\"text-align:right;\"><img src=\"Images/Project_Logo.png\" asp-append-version=\"true\" height=\"45\"></div></div>" +
                "<div class=\"col\"><div class=\"projectName\"><div style=\"text-align:left;\">DORLELIO.Cliptest.Web</div></div></div></div>")));
            builder.CloseComponent();

            builder.OpenComponent<GridLayoutItem>(15);
            builder.AddComponentParameter(16, "Row", 1);
            builder.AddComponentParameter(17, "Column", 4);
            builder.AddComponentParameter(18, "Class", "gridlayout-row");
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(logo => logo.AddMarkupContent(0,
                "<div style=\"text-align:right;\"><img src=\"Images/BELTEZA_Logo.png\" asp-append-version=\"true\" height=\"45\"></div>")));
            builder.CloseComponent();
        }

        /// <summary>
        /// AuthorizeView picks one of the two fragments from the current authentication state: a
        /// logout button with name and roles, or a login button with the text No user.
        /// </summary>
        private void BuildUserArea(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alignVertical");
            builder.OpenComponent<AuthorizeView>(2);
            builder.AddAttribute(3, "Authorized", (RenderFragment<AuthenticationState>)BuildAuthorizedUser);
            builder.AddAttribute(4, "NotAuthorized", (RenderFragment<AuthenticationState>)BuildNotAuthorizedUser);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows a logout button and a label of the form name (roles); a user in both roles reads
        /// "name (Admin, User)", and a user in neither reads "name ()" because GetRolesText returns
        /// an empty string.
        /// </summary>
        private RenderFragment BuildAuthorizedUser(AuthenticationState context) => builder =>
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddComponentParameter(1, "Class", "login-button");
            builder.AddComponentParameter(2, "Icon", Telerik.SvgIcons.SvgIcon.Logout);
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(DoLogout)));
            builder.AddComponentParameter(4, "FillMode", "flat");
            builder.AddComponentParameter(5, "Rounded", "full");
            builder.CloseComponent();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "text-loggedInUser");
            builder.AddContent(8, context.User.Identity.Name + " (" + GetRolesText(context.User) + ")");
            builder.CloseElement();
        };

        /// <summary>
        /// The button only sets IsLoginVisible; the receiver's re-render then opens the login
        /// window.
        /// </summary>
        private RenderFragment BuildNotAuthorizedUser(AuthenticationState context) => builder =>
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddComponentParameter(1, "Class", "login-button");
            builder.AddComponentParameter(2, "Icon", Telerik.SvgIcons.SvgIcon.User);
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ShowLoginWindow)));
            builder.AddComponentParameter(4, "FillMode", "flat");
            builder.AddComponentParameter(5, "Rounded", "full");
            builder.CloseComponent();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "text-loggedInUser");
            builder.AddContent(8, "No user");
            builder.CloseElement();
        };

        /// <summary>
        /// Cascades this instance under the name MainLayout, so a page can take it as a named
        /// cascading parameter and call the notification and refresh methods below.
        /// </summary>
        private void BuildCascadedBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<MainLayout>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "Name", "MainLayout");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildBodyContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Body is the routed page content that LayoutComponentBase supplies.
        /// </summary>
        private void BuildBodyContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "drawer-container-body");
            builder.AddContent(2, Body);
            builder.CloseElement();
        }

        /// <summary>
        /// Login settings: LDAP use comes from the application configuration, the reset file lies
        /// in the storage subfolder of the configuration folder, and completion goes to
        /// AuthenticationFinished, which only closes the window.
        /// </summary>
        private void BuildLoginWindowContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Login2>(0);
            builder.AddComponentParameter(1, "UseLdap", StaticProcessor.GetInstance().AppConfig.WebUseLdapDomainAuth);
            builder.AddComponentParameter(2, "PathToResetFile", Path.Combine(Constants.ConfigurationFolder, "storage", "resetFile"));
            builder.AddComponentParameter(3, "AuthenticationFinished", EventCallback.Factory.Create<AuthenticationResult>(this, new Func<AuthenticationResult, Task>(AuthenticationFinished)));
            builder.AddComponentParameter(4, "DoNotRedirect", true);
            builder.AddComponentParameter(5, "DomainPreset", "");
            builder.CloseComponent();
        }

        private void BuildLoginWindowActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(0);
            builder.AddComponentParameter(1, "Name", "Minimize");
            builder.CloseComponent();
            builder.OpenComponent<WindowAction>(2);
            builder.AddComponentParameter(3, "Name", "Maximize");
            builder.CloseComponent();
            builder.OpenComponent<WindowAction>(4);
            builder.AddComponentParameter(5, "Name", "Close");
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the drawer list once per layout instance: eight fixed entries, then Reporting and
        /// Eventing when licensed, then three admin entries for an authenticated admin. With no
        /// license information and a non-admin user only the eight fixed entries remain; with
        /// everything granted there are thirteen. Nothing rebuilds the list after a login, so admin
        /// entries appear only when the layout is initialized again, for example after a full page
        /// load.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            LicenseMessage licenses = StaticProcessor.GetInstance().GetLicenseInformation();
            AuthenticationState authState = await authenticationStateTask;
            var user = authState.User;


            NavigablePages = new List<DrawerItem>()
            {
                new DrawerItem() {Text = "Status", Url = "/", Icon = "home"},
                new DrawerItem() {Text = "Logs", Url = "logs", Icon = "align-left"},
                new DrawerItem() {Text = "Tests", Url = "tests", Icon = "eye"},
                new DrawerItem() {Text = "Masterdata", Url = "masterdata", Icon ="data"},
                new DrawerItem() {Text = "Printing", Url = "printing", Icon ="print"},
                new DrawerItem() {Text = "Receiver", Url = "receiver", Icon = "rss"},
                new DrawerItem() {Text = "Counters", Url = "counters", Icon = "decimal-increase"},
                new DrawerItem() {Text = "Clients", Url = "clients", Icon = "window-restore"},
            };

            // A null license result counts as unlicensed for both optional pages.
            if (licenses != null && licenses.IsReportingLicensed)
            {
                NavigablePages.Add(new DrawerItem() { Text = "Reporting", Url = "statistic", Icon = "graph" });
            }

            if (licenses != null && licenses.IsEventingLicensed)
            {
                NavigablePages.Add(new DrawerItem() { Text = "Eventing", Url = "eventing", Icon = "connector" });
            }

            // The null-conditional check lets a missing identity fall through as a non-admin.
            if (user?.Identity != null && user.Identity.IsAuthenticated && user.IsInRole(IdentityInitializer.AdminRoleName))
            {
                NavigablePages.Add(new DrawerItem() {Text = "Administration", Url = "administration", Icon = "user"});
                NavigablePages.Add(new DrawerItem() {Text = "Grid Layout", Url = "gridlayoutview", Icon = "grid-layout"});
                NavigablePages.Add(new DrawerItem() {Text = "Image Layout", Url = "imagelayoutview", Icon = "image"});
            }
        }

        /// <summary>
        /// Relies on Drawer having been captured, which happens only while HideTitle is false and
        /// the drawer has rendered.
        /// </summary>
        public async Task ToggleDrawer()
        {
            await Drawer.ToggleAsync();
        }

        /// <summary>
        /// Shows the message with the error theme colour and also writes it to the trace log;
        /// ShowInfo only shows it.
        /// </summary>
        public void ShowError(string message)
        {
            ShowMessage(message, "error");
            Logger.Log(LogLevels.Error, message, LogDestination.Trace);
        }

        public void ShowInfo(string message)
        {
            ShowMessage(message, "info");
        }

        /// <summary>
        /// color becomes the notification's theme colour and CloseAfter is in milliseconds, so the
        /// default 10 seconds becomes 10000. InvokeAsync runs the call on the renderer's context,
        /// so callers off that context can use it. Its task is not awaited, so this method can
        /// return before the notification appears.
        /// </summary>
        public void ShowMessage(string message, string color, int delaySeconds=10)
        {
            InvokeAsync(() =>
            {
                Notification.Show(new NotificationModel()
                {
                    Text = message,
                    ThemeColor = color,
                    CloseAfter = 1000 * delaySeconds
                });
            });
        }

        /// <summary>
        /// Requests a re-render through InvokeAsync so code running outside the render context can
        /// refresh the layout.
        /// </summary>
        public void UpdateUi()
        {
            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        /// <summary>
        /// Drives the login window's Visible parameter.
        /// </summary>
        private bool IsLoginVisible { get; set; }

        private void ShowLoginWindow()
        {
            IsLoginVisible = true;
        }

        public void CloseLoginWindow()
        {
            IsLoginVisible = false;
        }

        [Inject]
        private NavigationManager NavMgr { get; set; }

        /// <summary>
        /// forceLoad true makes the browser fully load /logout instead of routing inside the app,
        /// which also recreates this layout; any exception from the navigation is caught and
        /// dropped.
        /// </summary>
        private async Task DoLogout()
        {
            try
            {
                NavMgr.NavigateTo("/logout", true);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Closes the window whatever the result contains; the drawer list is not rebuilt here.
        /// </summary>
        private async Task AuthenticationFinished(AuthenticationResult authResult)
        {
            CloseLoginWindow();
        }
        
        /// <summary>
        /// Maps the two known roles to labels in fixed order, Admin before User, joined with ", ",
        /// and ignores any other role. A null user or any exception yields an empty string; an
        /// exception is logged to trace first.
        /// </summary>
        private string GetRolesText(ClaimsPrincipal user)
        {
            try
            {
                if (user == null)
                {
                    return string.Empty;
                }

                var roles = new List<string>();
                if (user.IsInRole(IdentityInitializer.AdminRoleName))
                {
                    roles.Add("Admin");
                }

                if (user.IsInRole(IdentityInitializer.UserRoleName))
                {
                    roles.Add("User");
                }

                return string.Join(", ", roles);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Trace);
                return string.Empty;
            }
        }

        /// <summary>
        /// One drawer entry; the lists in OnInitializedAsync set only Text, Url and Icon, with Url
        /// being the route the entry navigates to.
        /// </summary>
        public class DrawerItem
        {
            public string Text { get; set; }
            public string Url { get; set; }
            public string Icon { get; set; }
            public bool IsSeparator { get; set; }
        }
    }
}
