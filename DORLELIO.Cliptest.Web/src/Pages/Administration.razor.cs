/*
 * Page at /administration that renders a heading and the identity library's Administration
 * component. The component is named by its full namespace because this page class has the same
 * name, and no parameters are passed to it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DORLELIO.Cliptest.Web.Pages
{
    [Route("/administration")]
    public class Administration : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Administration</h1>");
            builder.OpenComponent<DORLELIO.Library.BlazorComponents.Identity.Administration>(1);
            builder.CloseComponent();
        }
    }
}
