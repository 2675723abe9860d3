/*
 * Renders a top navigation bar with a logo that links home, then one flex row holding the left
 * item list, the title and the right item list. On each render, GetItem matches the current
 * base-relative URI against both item trees. The matching top-level item, and the nested group
 * item when the match is nested, go to MenuList, which marks them selected. The nested classes
 * form that tree: an item is a link, a click target or a drop-down of columns of groups of
 * entries. A script and the bar's stylesheet follow the markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.SvgIcons;

namespace DORLELIO.Library.BlazorComponents.Menu
{
   public class Menu : ComponentBase
   {
      [Parameter]
      public List<MenuItem> LeftItems { get; set; }

      [Parameter]
      public List<MenuItem> RightItems { get; set; }

      [Parameter]
      public string IconPath { get; set; }

      [Parameter]
      public short? IconHeight { get; set; } = 40;

      [Parameter]
      public string Title { get; set; }

      [Inject]
      private NavigationManager NavigationManager { get; set; } = null;

      /// <summary>
      /// Defines the browser function named in the row's onmouseleave attribute. It sets an inline
      /// visibility of collapse on every element named MenuGroup, which are the drop-down lists
      /// that MenuList renders.
      /// </summary>
      private const string CloseMenuGroupsScript =
         "<script>\r\n    function CloseAllMenuGroups() {\r\n        var elements = document.getElementsByName(\"MenuGroup\");\r\n        elements.forEach(function (element, index) {\r\n            element.style.visibility = \"collapse\";\r\n        })\r\n    }\r\n</script>\r\n";

      private const string MenuStyle =
         "<style>\r\n    :root {\r\n        --border-color: #1274AC;\r\n        --border-color-40: #40568D40;\r\n        --border-color-20: #40568D20;\r\n        --border-color-10: #40568D10;\r\n        --kendo-color-primary: #1274AC;\r\n        --kendo-color-info: var(--kendo-color-primary);\r\n        --kendo-color-tertiary: #D9E0F8;\r\n    }\r\n\r\n    .menu {\r\n        background-color: #1274AC;        \r\n    }\r\n\r\n    .menuIcon {\r\n        float: left;\r\n        margin:2px 20px 0px 0px;\r\n    }\r\n\r\n    .menuTitle {\r\n        color: #FCFCFC;\r\n        float: left;\r\n        align-content:center;\r\n        font-family: 'Segoe UI';\r\n        font-size: 25px;\r\n        margin: 20px, 0px;\r\n        font-weight:700;\r\n    }\r\n\r\n    .menuItems {\r\n        margin: 0;\r\n        padding: 0;\r\n        font-family: 'Segoe UI';\r\n        font-size: 14px;\r\n        color: #FCFCFC;\r\n        display: flex;\r\n        justify-content: space-between;\r\n    }\r\n</style>";

      /// <summary>
      /// Sequence numbers are constants tied to each call site so the Blazor diff can match frames
      /// between renders; give any new call its own fixed number.
      /// </summary>
      protected override void BuildRenderTree(RenderTreeBuilder builder)
      {
         builder.OpenElement(0, "div");
         builder.AddAttribute(1, "class", "menu");

         builder.OpenElement(2, "div");
         builder.AddAttribute(3, "class", "menuIcon");
         builder.OpenElement(4, "a");
         builder.AddAttribute(5, "href", "/");
         builder.OpenElement(6, "img");
         builder.AddAttribute(7, "src", IconPath);
         builder.AddAttribute(8, "height", IconHeight);
         builder.CloseElement();
         builder.CloseElement();
         builder.CloseElement();

         builder.AddMarkupContent(9, "\r\n\r\n    ");

         builder.OpenElement(10, "div");
         builder.AddAttribute(11, "class", "menuItems");
         // This is a plain string attribute, not a .NET handler: the browser runs
         // CloseAllMenuGroups when the pointer leaves the item row.
         builder.AddAttribute(12, "onmouseleave", "CloseAllMenuGroups()");

         if (LeftItems != null)
         {
            var leftSelected = GetItem(LeftItems, NavigationManager.ToBaseRelativePath(NavigationManager.Uri), out var leftSelectedGroupItem);
            builder.OpenComponent<MenuList>(13);
            builder.AddComponentParameter(14, "Items", LeftItems);
            builder.AddComponentParameter(15, "SelectedItem", leftSelected);
            builder.AddComponentParameter(16, "SelectedGroupItem", leftSelectedGroupItem);
            builder.CloseComponent();
         }

         builder.OpenElement(17, "div");
         builder.AddAttribute(18, "class", "menuTitle");
         builder.OpenElement(19, "span");
         builder.AddContent(20, Title);
         builder.CloseElement();
         builder.CloseElement();

         if (RightItems != null)
         {
            var rightSelected = GetItem(RightItems, NavigationManager.ToBaseRelativePath(NavigationManager.Uri), out var rightSelectedGroupItem);
            builder.OpenComponent<MenuList>(21);
            builder.AddComponentParameter(22, "Items", RightItems);
            builder.AddComponentParameter(23, "SelectedItem", rightSelected);
            builder.AddComponentParameter(24, "SelectedGroupItem", rightSelectedGroupItem);
            builder.CloseComponent();
         }

         builder.CloseElement();
         builder.CloseElement();

         builder.AddMarkupContent(25, "\r\n\r\n\r\n");
         builder.AddMarkupContent(26, CloseMenuGroupsScript);
         builder.AddMarkupContent(27, MenuStyle);
      }

      /// <summary>
      /// Searches depth-first in list order and checks each top-level Page before that item's
      /// nested entries. The first case-insensitive match wins, so a page listed twice selects the
      /// earlier entry. It returns the owning top-level item and sets menuGroupItem only for a
      /// nested match. A null list or no match gives null for both, and a null Page never matches.
      /// Example: "orders" matches the entry Page "Orders" under item Sales, so it returns Sales
      /// and that entry.
      /// </summary>
      private MenuItem GetItem(List<MenuItem> items, string page, out MenuGroupItem menuGroupItem)
      {
         if (items != null)
         {
            foreach (var item in items) 
            {
               if (item.Page != null && item.Page.Equals(page, StringComparison.InvariantCultureIgnoreCase))
               {
                  menuGroupItem = null;
                  return item;
               }
               if (item.Columns != null)
               {
                  foreach (var col in item.Columns)
                  {
                     if (col.Groups != null)
                     {
                        foreach (var group in col.Groups)
                        {
                           if (group.Items != null)
                           {
                              foreach (var groupitem in group.Items)
                              {
                                 if (groupitem.Page != null && groupitem.Page.Equals(page, StringComparison.InvariantCultureIgnoreCase))
                                 {
                                    menuGroupItem = groupitem;
                                    return item;
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
         }

         menuGroupItem = null;
         return null;
      }

      /// <summary>
      /// MenuList draws this as a drop-down when Columns is non-null, otherwise as a link or click
      /// target, and greys it out when Authorized is false.
      /// </summary>
      public class MenuItem
      {
         public string Text { get; set; }

         public ISvgIcon Icon { get; set; }
         public string Page { get; set; }

         public EventCallback? OnClick { get; set; }

         public List<MenuColumn> Columns { get; set; }
         public bool Authorized { get; set; }
      }
      public class MenuColumn
      {
         public List<MenuGroup> Groups { get; set; }
      }
      public class MenuGroup
      {
         public List<MenuGroupItem> Items { get; set; }
         public string Header { get; set; }
         /// <summary>
         /// Used as the CSS class of the group header's i element, not as an SVG icon.
         /// </summary>
         public string Icon { get; set; }
      }
      public class MenuGroupItem
      {
         public string Page { get; set; }
         public string Text { get; set; }

         public EventCallback? OnClick { get; set; }
         public ISvgIcon Icon { get; set; }
         public bool Authorized { get; set; }
      }
   }
}
