/*
 * Keeps one process-wide, in-memory list of DataViewModel items behind async create, read, update
 * and delete methods. Every caller shares the same collection, and Read hands out that collection
 * itself, so later changes show up through any reference it returned.
 */
using System.Collections.ObjectModel;

namespace DORLELIO.Library.BlazorComponents.List;

static public class DataService
{
    static ObservableCollection<DataViewModel> _data { get; set; } = new ObservableCollection<DataViewModel>();

    static public async Task Create(DataViewModel itemToInsert)
    {
        itemToInsert.Id = Guid.NewGuid();
        // New items go to index 0, so the newest item appears first.
        _data.Insert(0, itemToInsert);
    }
    static public async Task<ObservableCollection<DataViewModel>> Read()
    {
        return await Task.FromResult(_data);
    }

    static public async Task Update(DataViewModel itemToUpdate)
    {
        // IndexOf uses DataViewModel's equality, which is reference equality because the class
        // defines no Equals, so only an instance already in the list is replaced.
        var index = _data.IndexOf(itemToUpdate);

        if (index != -1)
        {
            _data[index] = itemToUpdate;
        }
    }

    static public async Task Delete(DataViewModel itemToDelete)
    {
        _data.Remove(itemToDelete);
    }
    static public async Task SeedData(ICollection<DataViewModel> data)
    {
        _data.Clear();
        // Refills the same collection, so references already returned by Read see the new items.
        foreach (var item in data)
        {
            _data.Add(item);
        }
    }
}
