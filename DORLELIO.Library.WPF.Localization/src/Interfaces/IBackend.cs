/*
 * Contract for a pluggable backend that supplies the Application holding languages and
 * translations for an application name and caller type.
 */
using System;
using DORLELIO.Library.WPF.Localization.Model;

namespace DORLELIO.Library.WPF.Localization.Interfaces
{
    public interface IBackend
    {
        string Name { get; }

        string Description { get; }

        Application GetApplication(string applicationName, Type callerType);
    }
}
