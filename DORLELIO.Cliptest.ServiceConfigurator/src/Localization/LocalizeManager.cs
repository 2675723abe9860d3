/*
 * Provides localized UI strings for the eventing configurator through one lazily created instance
 * derived from LocalizationManager. Each property pairs a DefaultTranslation attribute with a
 * getter that returns GetText(). The attribute carries English fallback text and a group name, so
 * the text shown depends on how the base class resolves that call. Entries are grouped by screen
 * area: devices, capability types, licensing, action links, and the event, action, device and
 * conditions panels.
 */
using DORLELIO.Library.WPF.Localization;
using DORLELIO.Library.WPF.Localization.Attributes;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;

namespace DORLELIO.Cliptest.Service.GUI.Localization;

public partial class LocalizeManager : LocalizationManager
{
    /// <summary>
    /// Backing field for Instance; it stays null until the getter first runs.
    /// </summary>
    private static LocalizeManager _instance;

    /// <summary>
    /// Returns the cached instance, creating it on first access; every later read returns that same
    /// object, so all callers share one manager.
    /// </summary>
    public static LocalizeManager Instance
    {
        // NoInlining stops the JIT from folding this accessor into its callers, so it keeps its
        // own frame on the call stack; every getter below carries the same attribute.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _instance ?? (_instance = new LocalizeManager()); }
    }



    /// <summary>
    /// The first attribute argument is the fallback text and the second names a group; since every
    /// getter body is identical, only the attribute and the property name tell entries apart.
    /// </summary>
    [DefaultTranslation("Devices", "Eventing")]
    public string Text_Eventing_Devices
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    /// <summary>
    /// This entry and the Remove entry below share wording with Text_ActionLink_Add and
    /// Text_ActionLink_Remove, but they sit in the Eventing group, so each pair can be translated
    /// separately.
    /// </summary>
    [DefaultTranslation("Add", "Eventing")]
    public string Text_Eventing_AddDevice
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Remove", "Eventing")]
    public string Text_Eventing_RemoveDevice
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Device not found", "Eventing")]
    public string Text_Eventing_DeviceNotFound
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }





    /// <summary>
    /// Labels for the two capability types, events and actions.
    /// </summary>
    [DefaultTranslation("Events", "Eventing")]
    public string Text_Eventing_CapabilityTypeEvent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Actions", "Eventing")]
    public string Text_Eventing_CapabilityTypeAction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    /// <summary>
    /// Shown when eventing is unlicensed; the text says the configuration stays editable but has no
    /// effect without a license.
    /// </summary>
    [DefaultTranslation("The DORLELIO.Cliptest.Eventing is not licensed. You can configure the eventing, but without a license the configuration has no effect.", "Eventing")]
    public string Text_Eventing_NoLicense
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }



    [DefaultTranslation("Device Configuration", "Eventing")]
    public string Text_Eventing_DeviceConfiguration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Action Configuration", "Eventing")]
    public string Text_Eventing_ActionConfiguration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Event Configuration", "Eventing")]
    public string Text_Eventing_EventConfiguration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Description", "Eventing")]
    public string Text_Eventing_Description
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }




    /// <summary>
    /// These three entries use the DeviceConfiguration group while their names keep the
    /// Text_Eventing_ prefix, so group and name prefix need not match.
    /// </summary>
    [DefaultTranslation("Enabled", "DeviceConfiguration")]
    public string Text_Eventing_DeviceConfiguration_IsEnabled
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Name", "DeviceConfiguration")]
    public string Text_Eventing_DeviceConfiguration_InstanceName
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Type", "DeviceConfiguration")]
    public string Text_Eventing_DeviceConfiguration_FeatureProviderType
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }





    [DefaultTranslation("Attached Actions", "ActionLink")]
    public string Text_ActionLink_Header
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Add", "ActionLink")]
    public string Text_ActionLink_Add
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Remove", "ActionLink")]
    public string Text_ActionLink_Remove
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Enabled", "ActionLink")]
    public string Text_ActionLink_ColumnIsEnabled
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Device", "ActionLink")]
    public string Text_ActionLink_ColumnDevice
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Action", "ActionLink")]
    public string Text_ActionLink_ColumnAction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    /// <summary>
    /// Warns that the chosen action cannot handle the event; the next entry gives the same warning
    /// at device level, when none of the device's actions fits.
    /// </summary>
    [DefaultTranslation("Attention: This action is not able to handle this event.", "ActionLink")]
    public string Text_ActionLink_EventActionTypesIncompatible_
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    [DefaultTranslation("Attention: This device has no action, which is able to handle this event.", "ActionLink")]
    public string Text_ActionLink_DeviceEventActionTypesIncompatible_
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }





    /// <summary>
    /// Placeholder texts for panels with nothing to configure, or for the device list when it is
    /// empty.
    /// </summary>
    [DefaultTranslation("For this Action is no configuration required.", "ActionConfiguration")]
    public string Text_ActionConfiguration_NoConfigurationAvailable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }


    [DefaultTranslation("For this Event is no configuration required.", "EventConfiguration")]
    public string Text_EventConfiguration_NoConfigurationAvailable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }


    [DefaultTranslation("Please add a device.", "DeviceConfiguration")]
    public string Text_DeviceConfiguration_NoDeviceAvailable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }

    /// <summary>
    /// Header for the conditions panel and the only entry in the ConditionsConfiguration group.
    /// </summary>
    [DefaultTranslation("Conditions", "ConditionsConfiguration")]
    public string Text_ConditionsConfiguration_Header
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return GetText(); }
    }
}
