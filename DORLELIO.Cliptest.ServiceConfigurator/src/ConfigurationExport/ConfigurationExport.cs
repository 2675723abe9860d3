/*
 * Defines export shapes for an eventing configuration. EventingConfigurationExport derives from
 * SettingsBase and marks two lists as settings: one of feature-provider entries and one of
 * event-action link entries. The provider entry adds a Settings string to its base type, and the
 * link entry adds nothing.
 */
using DORLELIO.Library.Settings;
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.GUI.ConfigurationExport;

public class EventActionLinkConfigurationExport : EventActionLinkConfiguration
{

}

public class FeatureProviderConfigurationExport : FeatureProviderConfiguration
{
    [Setting]
    public string Settings { get; set; }
}

public class EventingConfigurationExport : SettingsBase
{
    [Setting]
    public List<FeatureProviderConfigurationExport> FeatureProviderConfigurations { get; set; }

    [Setting]
    public List<EventActionLinkConfigurationExport> EventActionLinkConfigurations { get; set; }
}
