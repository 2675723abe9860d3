/*
 * Holds one parameter's settings (position, name, value, direction, SQL type, size and format) as
 * a serializable SettingsBase object, filled either one property at a time or through the
 * six-argument constructor.
 */
using DORLELIO.Library.Settings;
using System;
using System.Data;
using System.Net;


namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Sql
{
    /// <summary>
    /// Interface에서 사용하는 Parameter 정보 
    /// 
    /// Parameter 클래스로 치환.
    /// </summary>
    [Serializable]
    public class InterfaceParameter : SettingsBase
    {
        /// <summary>
        /// Keeps the format text exactly as it was set; only the getter decodes it, so storing
        /// "&amp;amp;" reads back as "&amp;".
        /// </summary>
        private string _Format;

        #region Propertys
        [SettingAttribute(defaultValue: 0)]
        public int Index { get; set; } = new();

        [SettingAttribute(defaultValue: "")]
        public string Name { get; set; } = string.Empty;

        [SettingAttribute(defaultValue: "")]
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// 방향
        /// Input만 가능 
        /// </summary>
        [SettingAttribute(defaultValue: 1)]
        public ParameterDirection Direction { get; set; } = new();

        [SettingAttribute(defaultValue: 12)]
        public SqlDbType Type { get; set; } = new();

        /// <summary>
        /// The initializer and the attribute hold different values: a new instance starts at 0,
        /// while the attribute records 255.
        /// </summary>
        [SettingAttribute(defaultValue: 255)]
        public int ParameterSize { get; set; } = 0;

        [SettingAttribute(defaultValue: "")]
        public string Format
        {
            get => WebUtility.HtmlDecode(_Format);
            set => _Format = value;
        }
        #endregion

        public InterfaceParameter() { }

        // the form 033's default parameter lists are written in
        public InterfaceParameter(int parameterId, string name, string value, ParameterDirection parameterDirection, SqlDbType sqlDbType, int size)
        {
            // Format is not assigned here, so its backing field keeps its unset value.
            Index = parameterId;
            Name = name;
            Value = value;
            Direction = parameterDirection;
            Type = sqlDbType;
            ParameterSize = size;
        }
    }
}
