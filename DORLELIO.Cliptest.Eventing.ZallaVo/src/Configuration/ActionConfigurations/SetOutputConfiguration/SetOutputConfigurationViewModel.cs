/*
 * Holds the node channel entries of one output action as an observable list a view can bind to.
 * The list is filled from a stored configuration and turned back into a new configuration on save.
 */
using System.Collections.ObjectModel;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration;

/// <summary>
/// Level an action sets on a channel; Toggle flips the level written last.
/// </summary>
public enum ChannelStates
{
    Low,
    High,
    Toggle
}

public class SetOutputConfigurationViewModel : ConfigurationViewModelBase
{
    public Guid Id { get; }

    public ObservableCollection<NodeChannelConfiguration> NodeChannelInfoConfigurations { get; } = new();

    public SetOutputConfigurationViewModel(SetOutputConfiguration configuration, Guid id)
    {
        Id = id;
        Update(configuration);
    }

    /// <summary>
    /// Builds a new list each time, but it holds the same entry objects. Editing an entry after
    /// Save therefore changes the saved configuration too.
    /// </summary>
    public SetOutputConfiguration Save() => new() { NodeChannelInfoConfigurations = NodeChannelInfoConfigurations.ToList() };

    public void Update(SetOutputConfiguration configuration)
    {
        // Clearing first makes Update a replace rather than an append. A null configuration or a
        // null entry list leaves the collection empty.
        NodeChannelInfoConfigurations.Clear();
        foreach (var c in configuration?.NodeChannelInfoConfigurations ?? new List<NodeChannelConfiguration>())
            NodeChannelInfoConfigurations.Add(c);
    }
}
