/*
 * Renders the /login page as a heading followed by the shared library login form, passing it the
 * application's info and error message display durations.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using DORLELIO.Cliptest.Web.Data;
using LoginForm = DORLELIO.Library.BlazorComponents.Identity.Login;

namespace DORLELIO.Cliptest.Web.Pages;

[Route("/login")]
public class Login : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h1>Login</h1>\r\n\r\n");
        builder.OpenComponent<LoginForm>(1);
        builder.AddComponentParameter(2, "InfoDisplaySeconds", Constants.UiMessageInfoDuration);
        builder.AddComponentParameter(3, "ErrorDisplaySeconds", Constants.UiMessageErrorDuration);
        builder.CloseComponent();
    }
}
