/*
 * Renders one horizontal ul of menu items with a "|" separator between neighbours. Each item takes
 * the first shape that fits: a drop-down when Columns is set, a click-only div when it is
 * authorized without a Page, a link wrapping a clickable div when it is authorized with a Page,
 * and a greyed div otherwise. Drop-downs nest a list per column, and each group there is a header
 * followed by entries. SelectedItem and SelectedGroupItem come from Menu and are matched by
 * reference. Clicks go through ExecuteOnClick to each entry's optional OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;

namespace DORLELIO.Library.BlazorComponents.Menu
{
   public class MenuList: ComponentBase
   {
      [Parameter]
      public List<Menu.MenuItem> Items { get; set; }

      [Parameter]
      public Menu.MenuItem SelectedItem { get; set; }

      [Parameter]
      public Menu.MenuGroupItem SelectedGroupItem { get; set; }

      /// <summary>
      /// Each instance emits this after its list, even when Items is null. .menu-groups starts
      /// hidden with visibility collapse. The .nav-item:hover .nav-submenu rule shows the drop-down
      /// with !important, which also outranks the inline visibility set by CloseAllMenuGroups.
      /// </summary>
      private const string MenuListStyle =
         "<style>\r\n    .menu-icon{\r\n        margin-right: 5px;\r\n    }\r\n\r\n    .menu-list {\r\n        list-style: none;\r\n        margin: 0px 10px;\r\n        padding: 0;\r\n        z-index: 9999;\r\n    }\r\n\r\n    .menu-item {\r\n        display: inline-block;\r\n        position: relative;\r\n        padding: 0;\r\n        margin: 0;\r\n        bottom: 0;\r\n    }\r\n\r\n    .menu-item-selected .menu-item-content {\r\n        border-bottom-color: #FCFCFC;\r\n    }\r\n\r\n    .nav-submenu {\r\n        display: flex;\r\n        opacity: 0;\r\n        max-height: 0;\r\n        overflow: hidden;\r\n        border-bottom-left-radius: 12px;\r\n        border-bottom-right-radius: 12px;\r\n        transition: all 0.3s ease-in-out;\r\n    }\r\n\r\n    .nav-item:hover .nav-submenu {\r\n        visibility: visible !important;\r\n        max-height: 500px;\r\n        opacity: 1;\r\n    }\r\n\r\n    .menu-item-content {\r\n        display: flex;\r\n        align-items: center;\r\n        margin: 0px 5px;\r\n        padding: 10px 0px;\r\n        border-bottom: 3px solid transparent;\r\n        font-weight: bold;\r\n        user-select: none;\r\n    }\r\n\r\n    .menu-item-se\u00ADpa\u00ADrator {\r\n        display: grid;\r\n        margin: 0px 5px;\r\n        padding: 10px 0px 13px 0px;\r\n        opacity: 0.5;\r\n    }\r\n\r\n    .menu-item-content:hover {\r\n        cursor: pointer;\r\n        color: gray;\r\n    }\r\n\r\n    .menu-item:hover .menu-item-content {\r\n        border-bottom-color: #FCFCFC;\r\n        color:gray;\r\n    }\r\n\r\n    .menu-item-disabled {\r\n        opacity: 0.5;\r\n    }\r\n\r\n    .menu-groups {\r\n        position: fixed;\r\n        top: 45px;\r\n        background-color: #1274AC;\r\n        list-style: none;\r\n        padding: 0;\r\n        z-index: 999;\r\n        visibility: collapse;\r\n    }\r\n\r\n    .menu-groups-item {\r\n        display: inline-block;\r\n        position: relative;\r\n        vertical-align: top;\r\n        border-right: 2px solid #455B92;\r\n        cursor: default;\r\n    }\r\n\r\n        .menu-groups-item:last-child {\r\n            border-right: none;\r\n        }\r\n\r\n    .menu-group {\r\n        margin: 10px;\r\n        padding: 0;\r\n        list-style: none;\r\n        cursor: default;\r\n    }\r\n\r\n    .menu-group-header {\r\n        position: relative;\r\n        font-weight: 500;\r\n        margin: 15px 5px 5px 5px;\r\n    }\r\n\r\n        .menu-group-header .menu-group-header_text {\r\n            font-size: 13px;\r\n            font-weight: 500;\r\n            color: #A1A9C8;\r\n            margin-left: 5px;\r\n        }\r\n\r\n    .menu-group-item {\r\n        position: relative;\r\n        margin-top: 2px;\r\n        font-weight: 700;\r\n        font-size: 1.0rem;\r\n        font-family: Arial, Helvetica, sans-serif;\r\n        border-radius: 8px;\r\n        font-size: 14px;\r\n        margin-bottom: 6px;\r\n        cursor: pointer;\r\n    }\r\n\r\n        .menu-group-item .menu-item-link_inner_element {\r\n            display: block;\r\n            width: 100%;\r\n            padding: 5px 35px;\r\n            height: 100%;\r\n        }\r\n\r\n        .menu-group-item:has(a.menu-group-item-linkmenu-group-item-link-selected) {\r\n            background-color: lightsteelblue;\r\n        }\r\n\r\n    a.menu-group-item-linkmenu-group-item-link-selected {\r\n        text-decoration: none !important;\r\n    }\r\n\r\n    .menu-group-item-linkmenu-group-item-link-selected {\r\n        color: unset;\r\n    }\r\n\r\n    .menu-group-item:hover {\r\n        background-color: lightgray;\r\n        color: gray;\r\n    }\r\n\r\n    .menu-group-header + .menu-group-item {\r\n        margin-top: 3px;\r\n    }\r\n\r\n    .menu-item-link {\r\n        text-decoration-line: none;\r\n        color: #FCFCFC;\r\n    }\r\n\r\n    .menu-group-item-link {\r\n        text-decoration-line: none;\r\n        color: #FCFCFC;\r\n        text-decoration: none !important;\r\n    }\r\n\r\n        .menu-group-item-link:hover {\r\n            text-decoration-line: underline;\r\n        }\r\n\r\n    .menu-group-item-link-selected {\r\n        text-decoration-line: underline;\r\n    }\r\n\r\n    .menu-group-item-disabled {\r\n        opacity: 0.5;\r\n    }\r\n\r\n    .menu-instance-selection {\r\n        min-width: 150px;\r\n        z-index: 1;\r\n    }\r\n</style>";

      /// <summary>
      /// Sequence numbers are constants per call site and are reused on every loop pass, so the
      /// diff can line up repeated items; new calls need their own numbers.
      /// </summary>
      protected override void BuildRenderTree(RenderTreeBuilder builder)
      {
         if (Items != null)
         {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "menu-list");

            // Counts rendered items so that a separator goes before every item but the first:
            // three items give two separators.
            int index = 0;
            foreach (var item in Items)
            {
               // A fresh Guid per item and per render joins the item li (MenuItem_) and its
               // drop-down ul (MenuGroup_) by a shared suffix; the ids change on every render.
               var id = Guid.NewGuid();
               if (index++ > 0)
               {
                  // The separator's class string must stay identical to the matching selector in
                  // MenuListStyle.
                  builder.AddMarkupContent(2, "<li class=\"menu-item\"><div class=\"menu-item-se\u00ADpa\u00ADrator\">|</div></li>");
               }

               // Uses reference comparison: SelectedItem must be the very instance held in Items,
               // as Menu's GetItem returns it; an equal copy would not be marked.
               string selectedClass = item == SelectedItem ? " menu-item-selected" : string.Empty;
               builder.OpenElement(3, "li");
               builder.AddAttribute(4, "class", "menu-item" + selectedClass);
               builder.AddAttribute(5, "name", "MenuItem");
               builder.AddAttribute(6, "id", "MenuItem_" + id.ToString());

               // Columns takes precedence over Authorized, Page and OnClick: an item with columns
               // always renders as a drop-down trigger with no link or click handler of its own.
               if (item.Columns != null)
               {
                  builder.OpenElement(7, "div");
                  builder.AddAttribute(8, "class", "nav-item menu-item-content");

                  builder.OpenElement(9, "div");
                  builder.AddContent(10, item.Text);
                  builder.AddContent(11, " ");
                  builder.OpenComponent<TelerikSvgIcon>(12);
                  builder.AddComponentParameter(13, "Icon", SvgIcon.CaretAltDown);
                  builder.AddComponentParameter(14, "Size", "sm");
                  builder.CloseComponent();
                  builder.CloseElement();

                  builder.AddMarkupContent(15, "\r\n                        ");

                  // The drop-down sits inside the nav-item div, so hovering that div reveals it.
                  // Its name, MenuGroup, is what CloseAllMenuGroups looks up.
                  builder.OpenElement(16, "ul");
                  builder.AddAttribute(17, "class", "nav-submenu menu-groups");
                  builder.AddAttribute(18, "name", "MenuGroup");
                  builder.AddAttribute(19, "id", "MenuGroup_" + id.ToString());

                  foreach (var column in item.Columns)
                  {
                     // A column with null Groups emits no li at all. A group with null Items still
                     // gets its header.
                     if (column.Groups != null)
                     {
                        builder.OpenElement(20, "li");
                        builder.AddAttribute(21, "class", "menu-groups-item");
                        builder.OpenElement(22, "ul");
                        builder.AddAttribute(23, "class", "menu-group");

                        foreach (var group in column.Groups)
                        {
                           builder.OpenElement(24, "li");
                           builder.AddAttribute(25, "class", "menu-group-header");
                           builder.OpenElement(26, "i");
                           builder.AddAttribute(27, "style", "color: #E0E4F0; font-size: 24px; opacity: 0.8;");
                           builder.AddAttribute(28, "class", group.Icon);
                           builder.CloseElement();
                           builder.AddContent(29, " ");
                           builder.OpenElement(30, "span");
                           builder.AddAttribute(31, "class", "menu-group-header_text");
                           builder.AddContent(32, group.Header);
                           builder.CloseElement();
                           builder.CloseElement();

                           if (group.Items != null)
                           {
                              foreach (var groupItem in group.Items)
                              {
                                 builder.OpenElement(33, "li");
                                 builder.AddAttribute(34, "class", "menu-group-item");

                                 // An authorized entry becomes a link to "/" + Page whose inner
                                 // div also fires OnClick. An unauthorized entry gets a disabled
                                 // div with neither.
                                 if (groupItem.Authorized)
                                 {
                                    // No space goes before the selected class, so a selected link
                                    // carries the single token
                                    // menu-group-item-linkmenu-group-item-link-selected. The
                                    // stylesheet's selected-entry rules match that token, so keep
                                    // both in step.
                                    string selectedGroupClass = groupItem == SelectedGroupItem ? "menu-group-item-link-selected" : string.Empty;
                                    builder.OpenElement(35, "a");
                                    builder.AddAttribute(36, "class", "menu-group-item-link" + selectedGroupClass + " menu-item-link_inner_element");
                                    builder.AddAttribute(37, "href", "/" + groupItem.Page);
                                    builder.OpenElement(38, "div");
                                    // The lambda captures this pass's groupItem, since foreach
                                    // variables are per iteration. The receiver is this component,
                                    // so MenuList re-renders after the handler. The anchor's href
                                    // still navigates as well.
                                    builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ExecuteOnClick(groupItem)));
                                    if (groupItem.Icon != null)
                                    {
                                       builder.OpenComponent<TelerikSvgIcon>(40);
                                       builder.AddComponentParameter(41, "Icon", groupItem.Icon);
                                       builder.AddComponentParameter(42, "Size", "sm");
                                       builder.AddComponentParameter(43, "Class", "menu-icon");
                                       builder.CloseComponent();
                                    }
                                    builder.OpenElement(44, "span");
                                    builder.AddContent(45, groupItem.Text);
                                    builder.CloseElement();
                                    builder.CloseElement();
                                    builder.CloseElement();
                                 }
                                 else
                                 {
                                    builder.OpenElement(46, "div");
                                    builder.AddAttribute(47, "class", "menu-group-item-disabled menu-item-link_inner_element");
                                    if (groupItem.Icon != null)
                                    {
                                       builder.OpenComponent<TelerikSvgIcon>(48);
                                       builder.AddComponentParameter(49, "Icon", groupItem.Icon);
                                       // Disabled entries use the large icon size; enabled entries
                                       // use the small one.
                                       builder.AddComponentParameter(50, "Size", "lg");
                                       builder.AddComponentParameter(51, "Class", "menu-icon");
                                       builder.CloseComponent();
                                    }
                                    builder.OpenElement(52, "span");
                                    builder.AddContent(53, groupItem.Text);
                                    builder.CloseElement();
                                    builder.CloseElement();
                                 }

                                 builder.CloseElement();
                              }
                           }
                        }

                        // Closes the column's menu-group ul and its menu-groups-item li.
                        builder.CloseElement();
                        builder.CloseElement();
                     }
                  }

                  // Closes the drop-down ul, then the nav-item div that contains it.
                  builder.CloseElement();
                  builder.CloseElement();
               }
               else if (item.Authorized)
               {
                  // Without a Page the item is an action only: OnClick is its sole effect, and a
                  // null OnClick makes a click do nothing.
                  if (item.Page == null)
                  {
                     builder.OpenElement(54, "div");
                     builder.AddAttribute(55, "class", "menu-item-content");
                     builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ExecuteOnClick(item)));
                     if (item.Icon != null)
                     {
                        builder.OpenComponent<TelerikSvgIcon>(57);
                        builder.AddComponentParameter(58, "Icon", item.Icon);
                        builder.AddComponentParameter(59, "Size", "lg");
                        builder.AddComponentParameter(60, "Class", "menu-icon");
                        builder.CloseComponent();
                     }
                     builder.OpenElement(61, "span");
                     builder.AddContent(62, item.Text);
                     builder.CloseElement();
                     builder.CloseElement();
                  }
                  else
                  {
                     // With a Page, the anchor navigates to "/" + Page while the inner div runs
                     // OnClick, so one click can both navigate and call back.
                     builder.OpenElement(63, "a");
                     builder.AddAttribute(64, "class", "menu-item-link");
                     builder.AddAttribute(65, "href", "/" + item.Page);
                     builder.OpenElement(66, "div");
                     builder.AddAttribute(67, "class", "menu-item-content");
                     builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ExecuteOnClick(item)));
                     if (item.Icon != null)
                     {
                        builder.OpenComponent<TelerikSvgIcon>(69);
                        builder.AddComponentParameter(70, "Icon", item.Icon);
                        builder.AddComponentParameter(71, "Size", "lg");
                        builder.AddComponentParameter(72, "Class", "menu-icon");
                        builder.CloseComponent();
                     }
                     builder.OpenElement(73, "span");
                     builder.AddContent(74, item.Text);
                     builder.CloseElement();
                     builder.CloseElement();
                     builder.CloseElement();
                  }
               }
               else
               {
                  // An unauthorized item without columns gets no link or handler, yet it can still
                  // get the selected class when the URI matches its Page.
                  builder.OpenElement(75, "div");
                  builder.AddAttribute(76, "class", "menu-item-content menu-item-disabled");
                  if (item.Icon != null)
                  {
                     builder.OpenComponent<TelerikSvgIcon>(77);
                     builder.AddComponentParameter(78, "Icon", item.Icon);
                     builder.AddComponentParameter(79, "Size", "lg");
                     builder.AddComponentParameter(80, "Class", "menu-icon");
                     builder.CloseComponent();
                  }
                  builder.OpenElement(81, "span");
                  builder.AddContent(82, item.Text);
                  builder.CloseElement();
                  builder.CloseElement();
               }

               // Closes the item li that every item opens, whatever shape it took.
               builder.CloseElement();
            }

            builder.CloseElement();
         }

         builder.AddMarkupContent(83, MenuListStyle);
      }

      /// <summary>
      /// OnClick is a nullable EventCallback, so null means no handler, and the null-conditional
      /// also accepts a null item. Because the call is awaited, MenuList's re-render follows the
      /// handler's completion.
      /// </summary>
      private async Task ExecuteOnClick(Menu.MenuItem item)
      {
         if (item?.OnClick != null)
         {
            await item.OnClick.Value.InvokeAsync();
         }
      }
      /// <summary>
      /// Same rule for drop-down entries; the two overloads differ only in the item type.
      /// </summary>
      private async Task ExecuteOnClick(Menu.MenuGroupItem item)
      {
         if (item?.OnClick != null)
         {
            await item.OnClick.Value.InvokeAsync();
         }
      }
   }
}
