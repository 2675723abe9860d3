/*
 * Base for capability settings, giving each configuration a Guid Id and a Name that starts as
 * empty rather than null.
 */
using System;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.Interfaces;

public abstract class CapabilityConfigurationBase : SettingsBase, ICapabilityConfiguration
{
    [Setting]
    public Guid Id { get; set; }

    [Setting("", false, null, null, false)]
    public string Name { get; set; } = "";
}
