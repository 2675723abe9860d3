/*
 * Renders the /logout page as a heading followed by the shared library logout form, which gets no
 * parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LogoutForm = DORLELIO.Library.BlazorComponents.Identity.Logout;

namespace DORLELIO.Cliptest.Web.Pages;

[Route("/logout")]
public class Logout : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h1>Logout</h1>\r\n\r\n");
        builder.OpenComponent<LogoutForm>(1);
        builder.CloseComponent();
    }
}
