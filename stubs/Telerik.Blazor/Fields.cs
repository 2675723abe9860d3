// Stand-in for Telerik UI for Blazor: reads and writes an item's field by name ("A.B.C" walks nested properties),
// as the grid columns, combo boxes, drawer and tree view do with their Field/TextField/ValueField settings.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Telerik.Blazor.Components
{
    internal static class Fields
    {
        private static MemberInfo Member(Type type, string name) =>
            (MemberInfo)type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance) ?? type.GetField(name, BindingFlags.Public | BindingFlags.Instance);

        public static object Get(object item, string path)
        {
            foreach (var name in (path ?? string.Empty).Split('.'))
            {
                if (item == null) return null;
                item = Member(item.GetType(), name) switch
                {
                    PropertyInfo p => p.GetValue(item),
                    FieldInfo f => f.GetValue(item),
                    _ => null
                };
            }
            return item;
        }

        /// <summary>Type of the field at path on type, or null when there is none.</summary>
        public static Type TypeOf(Type type, string path)
        {
            foreach (var name in (path ?? string.Empty).Split('.'))
            {
                type = Member(type, name) switch { PropertyInfo p => p.PropertyType, FieldInfo f => f.FieldType, _ => null };
                if (type == null) return null;
            }
            return type;
        }

        /// <summary>Sets the field from an editor's value (bool or text), converted to the field's type.</summary>
        public static void Set(object item, string path, object value)
        {
            int dot = path.LastIndexOf('.');
            if (dot > 0) item = Get(item, path.Substring(0, dot));
            var member = item == null ? null : Member(item.GetType(), path.Substring(dot + 1));
            var type = member switch { PropertyInfo p when p.CanWrite => p.PropertyType, FieldInfo f => f.FieldType, _ => null };
            if (type == null) return;
            if (value is string text && type != typeof(string) && type != typeof(object))
            {
                try { value = text.Length == 0 ? null : TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.CurrentCulture, text); }
                catch (Exception) { return; }
            }
            if (member is PropertyInfo property) property.SetValue(item, value); else ((FieldInfo)member).SetValue(item, value);
        }

        /// <summary>A shallow copy made through the parameterless constructor, or the item itself when it has none.</summary>
        public static T Copy<T>(T item)
        {
            var type = item?.GetType();
            if (type?.GetConstructor(Type.EmptyTypes) == null) return item;
            var copy = Activator.CreateInstance(type);
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
                p.SetValue(copy, p.GetValue(item));
            return (T)copy;
        }

        public static string Format(object value, string format) =>
            value == null ? null : string.IsNullOrEmpty(format) ? value.ToString() : string.Format(format, value);
    }
}
