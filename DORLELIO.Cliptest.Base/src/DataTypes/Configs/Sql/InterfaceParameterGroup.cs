/*
 * Groups a list of InterfaceParameter settings under a name, a connection id and a disabled flag,
 * as a serializable settings object built on SettingsBase.
 */
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Sql
{
    /// <summary>
    /// Interface 에서 사용할 Parameter를 그룹핑해서 관리
    /// </summary>
    [Serializable]
    public partial class InterfaceParameterGroup : SettingsBase
    {
        #region Propertys
        [Setting()] 
        public Guid ConnectionId { get; set; } = new Guid();
        [Setting(defaultValue: "")]
        public string Name { get; set; } = string.Empty;
        [Setting(defaultValue: false)]
        public bool Disabled { get; set; } = false;
        [Setting()]
        public List<InterfaceParameter> Parameters { get; set; } = new();
        #endregion

        #region Constructor
        /// <summary>
        /// Runs the name-only constructor first, then replaces the list with the caller's list,
        /// which is stored by reference rather than copied.
        /// </summary>
        public InterfaceParameterGroup(string name, List<InterfaceParameter> parameters) : this(name)
        {
            Parameters = parameters;
        }
        #endregion
    }
}
