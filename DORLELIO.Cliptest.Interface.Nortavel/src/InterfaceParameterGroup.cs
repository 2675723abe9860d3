/*
 * Collects InterfaceParameter settings into one list under a name and a connection Guid.
 */
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Interface.Nortavel
{
    [Serializable]
    public class InterfaceParameterGroup : SettingsBase
    {
        [Setting()]
        public Guid ConnectionId { get; set; }
        [Setting()]
        public string Name { get; set; }
        [Setting()]
        public List<InterfaceParameter> Parameters { get; set; }

        public InterfaceParameterGroup()
        {
            // Starts with an empty list, so Parameters is not null after the parameterless or
            // name-only constructor.
            Parameters = new List<InterfaceParameter>();
        }
        public InterfaceParameterGroup(string name) : this()
        {
            Name = name;
        }
        public InterfaceParameterGroup(string name, List<InterfaceParameter> parameters) : this(name)
        {
            // Stores the caller's list itself, not a copy, so later changes through either
            // reference are shared; a null argument leaves Parameters null.
            Parameters = parameters;
        }
    }
}
