/*
 * Renders an access-denied card as a Blazor component: a wrapper div holding an icon, a heading, a
 * message paragraph and a link to the site root, followed by an inline style block. During
 * initialization, any of the three text parameters that is null or empty gets an English default.
 * BuildRenderTree then writes them into the card as text content.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DORLELIO.Library.BlazorComponents.Error;

public class AccessDenied : ComponentBase
{
    private const string IconMarkup =
        "<div class=\"icon-circle\"><span class=\"emoji\">🚫</span></div>\r\n    ";

    /// <summary>
    /// The style block's selectors target the class names used in IconMarkup and BuildRenderTree,
    /// so renaming a class in one place needs the same rename in the other.
    /// </summary>
    private const string StyleMarkup =
        "<style type=\"text/css\">\r\n" +
        "    .denied-wrapper {\r\n" +
        "        max-width: 500px;\r\n" +
        "        margin: 100px auto;\r\n" +
        "        text-align: center;\r\n" +
        "        font-family: 'Segoe UI', Tahoma, Geneva, Verdana, sans-serif;\r\n" +
        "        padding: 2rem;\r\n" +
        "        background-color: #fff3f3;\r\n" +
        "        border: 1px solid #ffc9c9;\r\n" +
        "        border-radius: 16px;\r\n" +
        "        box-shadow: 0 10px 30px rgba(0,0,0,0.1);\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .icon-circle {\r\n" +
        "        background-color: #ffcccc;\r\n" +
        "        width: 100px;\r\n" +
        "        height: 100px;\r\n" +
        "        border-radius: 50%;\r\n" +
        "        display: flex;\r\n" +
        "        justify-content: center;\r\n" +
        "        align-items: center;\r\n" +
        "        margin: 0 auto 20px auto;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .emoji {\r\n" +
        "        font-size: 48px;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .denied-wrapper h1 {\r\n" +
        "        color: #cc0000;\r\n" +
        "        font-size: 2.2rem;\r\n" +
        "        margin-bottom: 12px;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .denied-wrapper p {\r\n" +
        "        font-size: 1.1rem;\r\n" +
        "        color: #555;\r\n" +
        "        margin-bottom: 24px;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .btn-home {\r\n" +
        "        display: inline-block;\r\n" +
        "        padding: 12px 24px;\r\n" +
        "        background-color: #cc0000;\r\n" +
        "        color: white;\r\n" +
        "        border-radius: 8px;\r\n" +
        "        text-decoration: none;\r\n" +
        "        font-weight: bold;\r\n" +
        "        transition: background-color 0.3s ease;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "        .btn-home:hover {\r\n" +
        "            background-color: #a00000;\r\n" +
        "        }\r\n" +
        "</style>";

    private const string LineBreak = "\r\n    ";

    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public string Text { get; set; }
    [Parameter]
    public string Text_Button_Return { get; set; }

    /// <summary>
    /// Each builder call carries its own literal sequence number, rising from 0 to 14 in source
    /// order; Blazor's diffing matches frames between renders by these numbers, so an added element
    /// needs a new unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "denied-wrapper");
        builder.AddMarkupContent(2, IconMarkup);

        builder.OpenElement(3, "h1");
        // AddContent writes plain text, so any HTML inside Title is escaped, unlike the
        // AddMarkupContent calls, which insert raw markup.
        builder.AddContent(4, Title);
        builder.CloseElement();
        builder.AddMarkupContent(5, LineBreak);

        builder.OpenElement(6, "p");
        builder.AddContent(7, Text);
        builder.CloseElement();
        builder.AddMarkupContent(8, LineBreak);

        builder.OpenElement(9, "a");
        // The link always targets the site root, whatever label Text_Button_Return supplies.
        builder.AddAttribute(10, "href", "/");
        builder.AddAttribute(11, "class", "btn-home");
        builder.AddContent(12, Text_Button_Return);
        builder.CloseElement();

        // This closes the wrapper div opened at sequence 0, so the style block written next sits
        // outside the card as a sibling.
        builder.CloseElement();

        builder.AddMarkupContent(13, "\r\n\r\n\r\n");
        builder.AddMarkupContent(14, StyleMarkup);
    }

    /// <summary>
    /// This runs before the first render, so the defaults are already set when BuildRenderTree
    /// reads them; for example, Title="" renders as "Access Denied". It runs once per component
    /// instance, so a later parent render that sets a parameter to null or empty is not given the
    /// default again.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (string.IsNullOrEmpty(Title)) Title = "Access Denied";
        if (string.IsNullOrEmpty(Text)) Text = "You do not have permission to access this page.";
        if (string.IsNullOrEmpty(Text_Button_Return)) Text_Button_Return = "Return to Home Page";
    }
}
