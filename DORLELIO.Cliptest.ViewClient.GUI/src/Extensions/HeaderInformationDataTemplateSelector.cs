/*
 * Picks the WPF DataTemplate for a header information item. The item must be a
 * HeaderInformationViewModel, and its Type value decides which resource is looked up from the
 * container. Each enum case maps to its own resource key, produced by a lookup call with a fixed
 * number. The resource is found through TryFindResource on the container, so it resolves through
 * that element's resource scope as WPF defines it. A missing container, item, model or resource
 * yields null rather than an exception.
 */
using AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Extensions
{
  public class HeaderInformationDataTemplateSelector : DataTemplateSelector
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      // TryFindResource belongs to FrameworkElement, so a container of any other type cannot be
      // searched.
      FrameworkElement element = container as FrameworkElement;
      // A null container or item selects no template instead of throwing.
      if (element == null || item == null)
        return (DataTemplate) null;
      HeaderInformationViewModel model = item as HeaderInformationViewModel;
      // Items of any other type get no template from this selector.
      if (model == null)
        return (DataTemplate) null;
      DataTemplate template;
      // Example: a model whose Type is Date looks for the resource under the key returned for
      // 82222 and returns it only if it is a DataTemplate.
      switch (model.Type)
      {
        case HeaderInformationType.Data:
          // The as cast gives null both when the key is not found and when the resource found is
          // not a DataTemplate.
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82174)) as DataTemplate;
          break;
        case HeaderInformationType.Date:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82222)) as DataTemplate;
          break;
        case HeaderInformationType.Time:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82258)) as DataTemplate;
          break;
        case HeaderInformationType.Operator:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82372)) as DataTemplate;
          break;
        case HeaderInformationType.Counter:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82306)) as DataTemplate;
          break;
        case HeaderInformationType.SourceInformation:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82440)) as DataTemplate;
          break;
        case HeaderInformationType.ClipOperation:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82484)) as DataTemplate;
          break;
        case HeaderInformationType.Machine:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82532)) as DataTemplate;
          break;
        case HeaderInformationType.Order:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82574)) as DataTemplate;
          break;
        case HeaderInformationType.Location:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82616)) as DataTemplate;
          break;
        case HeaderInformationType.Article:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82666)) as DataTemplate;
          break;
        case HeaderInformationType.Custom:
          template = element.TryFindResource((object) LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(82710)) as DataTemplate;
          break;
        // Any HeaderInformationType value not listed above falls through to null.
        default:
          template = (DataTemplate) null;
          break;
      }
      return template;
    }
  }
}
