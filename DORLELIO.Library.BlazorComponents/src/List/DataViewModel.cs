/*
 * Base item for the list data, identified by a Guid that DataService.Create assigns.
 */
namespace DORLELIO.Library.BlazorComponents.List;

public class DataViewModel
{
    public Guid Id { get; set; }
}
