/*
 * Finds feature provider factories by scanning the program folder for matching DLLs and composing
 * them with MEF. Each UpdateSettings call tears down the previous providers and links and rebuilds
 * them from configuration. Providers are created through their factory, subscribed to the
 * processor's events and started last, once all links are wired. A link binds an event of one
 * provider to an action of another; when the event fires, Execute runs the action only if the link
 * is enabled and every resolved condition holds. Failures are logged to the eventing log and
 * skipped, so one failing provider or link leaves the rest working.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Loads the feature provider factories from the program folder via MEF, creates the configured provider
/// instances and runs the linked actions when their events occur and all their conditions hold.
/// </summary>
public class EventManager : IDisposable
{
    private readonly List<FeatureProviderBase> _featureProviders = new List<FeatureProviderBase>();
    private readonly List<EventActionLink> _eventActionLinks = new List<EventActionLink>();

    /// <summary>
    /// Filled by ComposeParts in the constructor; stays an empty array when composition fails.
    /// </summary>
    [ImportMany(typeof(IFeatureProviderFactory))]
    private IEnumerable<IFeatureProviderFactory> FeatureProviderFactories { get; set; } = Array.Empty<IFeatureProviderFactory>();

    public EventManager()
    {
        try
        {
            var catalog = new AggregateCatalog();
            // Only assemblies that sit beside this one and whose names match the pattern are
            // scanned.
            foreach (string file in Directory.EnumerateFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, @"DORLELIO.Cliptest.*.dll"))
            {
                try
                {
                    // A file that cannot be loaded is logged and skipped; an assembly without MEF
                    // parts is not added to the catalog.
                    var assemblyCatalog = new AssemblyCatalog(file);
                    if (assemblyCatalog.Parts.Any())
                        catalog.Catalogs.Add(assemblyCatalog);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Warn, ex, LogDestination.Eventing);
                }
            }
            // When composition fails, the error is logged and the factory list stays empty, so
            // UpdateSettings then finds no factory.
            new CompositionContainer(catalog).ComposeParts(this);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.Eventing);
        }
    }

    public void ApplicationStartupFinished()
    {
        foreach (var provider in _featureProviders)
            provider.HandleApplicationStatupFinished();
    }

    public void UpdateMasterdata(MasterData masterData)
    {
        foreach (var provider in _featureProviders)
            provider.UpdateMasterData(masterData);
    }

    public IEnumerable<IFeatureProviderFactory> GetFeatureProviderFactories() => FeatureProviderFactories;

    public IEnumerable<FeatureProviderBase> GetFeatureProviders() => _featureProviders;

    public IEnumerable<EventActionLink> GetEventActionLinks() => _eventActionLinks;

    /// <summary>
    /// Replaces the providers and links by the configured ones and starts the providers.
    /// </summary>
    public void UpdateSettings(IEnumerable<FeatureProviderConfiguration> featureProviderConfigurations, IEnumerable<EventActionLinkConfiguration> eventActionLinkConfigurations)
    {
        // Old providers are unsubscribed, stopped and disposed before any new one is created.
        Clear();
        foreach (var configuration in featureProviderConfigurations ?? Enumerable.Empty<FeatureProviderConfiguration>())
        {
            // The first factory with the configured id is used. A configuration with no matching
            // factory is logged and skipped, and links that refer to it then fail to resolve.
            var factory = FeatureProviderFactories.FirstOrDefault(f => f.FeatureProviderId == configuration.FeatureProviderId);
            if (factory == null)
            {
                Logger.Log(LogLevels.Warn, $"No feature provider {configuration.FeatureProviderId} for {configuration.InstanceName}", LogDestination.Eventing);
                continue;
            }
            try
            {
                var provider = factory.CreateInstance(configuration.InstanceId, configuration.InstanceName);
                _featureProviders.Add(provider);
                // A failed event subscription still keeps the provider in the list; only a failed
                // CreateInstance drops it.
                try
                {
                    StaticProcessor.GetInstance().SubscribeForEvents(provider);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Warn, ex, LogDestination.Eventing);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Eventing);
            }
        }

        foreach (var configuration in eventActionLinkConfigurations ?? Enumerable.Empty<EventActionLinkConfiguration>())
        {
            var link = new EventActionLink
            {
                EventProviderId = configuration.EventProviderId,
                ActionProviderId = configuration.ActionProviderId,
                Event = FindCapability<EventBase>(configuration.EventProviderId, configuration.EventId),
                Action = FindCapability<ActionBase>(configuration.ActionProviderId, configuration.ActionId),
                IsEnabled = configuration.IsEnabled,
                Conditions = (configuration.Conditions ?? new List<ConditionConfiguration>())
                    .Select(c => _featureProviders.FirstOrDefault(p => p.InstanceId == c.ProviderId)?.Conditions.FirstOrDefault(con => con.Id == c.ConditionId))
                    .Where(c => c != null).ToList()
            };
            // A link is kept only when both its event and its action resolve; otherwise it is
            // logged and left out.
            if (link.Event == null || link.Action == null)
            {
                Logger.Log(LogLevels.Warn, $"Event {configuration.EventId} or action {configuration.ActionId} of a link not found", LogDestination.Eventing);
                continue;
            }
            // Each link attaches its own handler, so two links on the same event both run.
            link.Event.Occurred += (sender, args) => Execute(link, args);
            _eventActionLinks.Add(link);
        }

        // Providers start only after every link is attached, so events they raise while starting
        // already reach their actions.
        foreach (var provider in _featureProviders)
        {
            try
            {
                provider.Start();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Eventing);
            }
        }
    }

    private T FindCapability<T>(Guid instanceId, Guid capabilityId) where T : CapabilityBase
    {
        // Returns null when the provider instance is missing or it has no capability of type T
        // with that id.
        return _featureProviders.FirstOrDefault(p => p.InstanceId == instanceId)?.Capabilities.OfType<T>().FirstOrDefault(c => c.Id == capabilityId);
    }

    private void Execute(EventActionLink link, FeatureProviderEventArgs args)
    {
        try
        {
            // A disabled link, or one with a condition that fails, does nothing; anything a
            // condition or action throws is logged and not passed back to the event raiser.
            if (!link.IsEnabled || !link.Conditions.All(c => c.Check(args)))
                return;
            // The count and time are updated before Execute, so they also count runs that throw.
            link.Action.ExecuteCount++;
            link.Action.LastExecutedAt = DateTime.Now;
            link.Action.Execute(args);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.Eventing);
        }
    }

    private void Clear()
    {
        _eventActionLinks.Clear();
        foreach (var provider in _featureProviders)
        {
            try
            {
                // Per provider the order is unsubscribe, stop, dispose; an exception skips the
                // remaining steps for that provider only.
                StaticProcessor.GetInstance().UnsubscribeForEvents(provider);
                provider.Stop();
                provider.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Eventing);
            }
        }
        // The list is emptied even when some teardown failed.
        _featureProviders.Clear();
    }

    public void Dispose()
    {
        Clear();
    }
}
