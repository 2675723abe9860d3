/*
 * Describes one database parameter as a settings object, with its name, value, position,
 * direction, SQL type, size and format; InterfaceParameterGroup keeps these in a list.
 */
using DORLELIO.Library.Settings;
using System;
using System.Data;

namespace DORLELIO.Cliptest.Interface.Nortavel
{
    [Serializable]
    public class InterfaceParameter : SettingsBase
    {
        [Setting(0)]
        public int Index { get; set; }
        [Setting()]
        public string Name { get; set; }
        [Setting()]
        public string Value { get; set; }
        /// <summary>
        /// The enum defaults are given to the attribute as their int values.
        /// </summary>
        [Setting((int)ParameterDirection.Input)]
        public ParameterDirection Direction { get; set; }
        [Setting((int)System.Data.SqlDbType.NVarChar)]
        public SqlDbType Type { get; set; }
        [Setting(255)]
        public int ParameterSize { get; set; }
        [Setting("")]
        public string Format { get; set; }

        public InterfaceParameter() : base() { }
        public InterfaceParameter(int index, string name, string value) : this()
        {
            Index = index;
            Name = name;
            Value = value;

            // Repeats the Setting attribute arguments, so an object built here matches them:
            // Input, NVarChar, size 255 and empty format.
            Direction = ParameterDirection.Input;
            Type = SqlDbType.NVarChar;
            ParameterSize = 255;
            Format = string.Empty;
        }

        /// <summary>
        /// Chains to the three-argument constructor for Index, Name and Value, then replaces its
        /// direction, type and size; Format stays empty.
        /// </summary>
        public InterfaceParameter(int index, string name, string value, ParameterDirection direction, SqlDbType type, int parameterSize) : this(index, name, value)
        {
            Direction = direction;
            Type = type;
            ParameterSize = parameterSize;
            Format = string.Empty;
        }
    }
}
