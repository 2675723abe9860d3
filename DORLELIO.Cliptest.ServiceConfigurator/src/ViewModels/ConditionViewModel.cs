/*
 * Wraps a ConditionBase for binding, passing through its Name and Description and raising a change
 * notification only when a different condition is assigned.
 */
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Eventing;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels;

public class ConditionViewModel : ViewModelBase
{
    #region fields & properties

    private ConditionBase _condition;
    /// <summary>
    /// Read from Condition on each access rather than stored.
    /// </summary>
    public string Name => Condition.Name;
    public string Description => Condition.Description;

    public ConditionBase Condition
    {
        get => _condition;
        set
        {
            if (value == _condition) return;
            _condition = value;
            RaisePropertyChanged(nameof(Condition));
        }
    }

    #endregion fields & properties
}
