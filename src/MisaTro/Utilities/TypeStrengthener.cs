/*
 * Builds an instance of a given type by reflection from a loosely typed tree of dictionaries,
 * lists, strings, numbers and bools. Convert hands the root to ConvertValue, which picks a
 * conversion from the target type and recurses. Dictionaries go to ConvertObject, which creates
 * the object and fills the members that match its keys. Arrays and lists convert each element, and
 * scalars are parsed or changed last. Nothing is cached, so each call reflects afresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace MisaTro.Utilities
{
    /// <summary>
    /// Turns the loosely typed result of MiniJson (dictionaries, lists, strings, numbers, bools) into an
    /// object of the given type: JSON names match public properties and fields ignoring case; nested
    /// objects, lists and arrays, enums, numbers, DateTime and [TypeConverter] types (from strings) are converted.
    /// </summary>
    public static class TypeStrengthener
    {
        public static object Convert(Dictionary<string, object> dictionary, Type type)
        {
            return ConvertValue(dictionary, type);
        }

        private static object ConvertObject(IDictionary<string, object> dictionary, Type type)
        {
            if (type == typeof(object) || typeof(IDictionary<string, object>).IsAssignableFrom(type))
                return dictionary;
            // Passing true lets a type whose only parameterless constructor is non-public be
            // built; a type with no parameterless constructor throws.
            object result = Activator.CreateInstance(type, true);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            foreach (KeyValuePair<string, object> entry in dictionary)
            {
                // A writable property wins over a field of the same name. Indexers are left out
                // because SetValue is given no index arguments.
                PropertyInfo property = type.GetProperty(entry.Key, flags);
                if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(result, ConvertValue(entry.Value, property.PropertyType), null);
                    continue;
                }
                FieldInfo field = type.GetField(entry.Key, flags);
                // Readonly fields are skipped, and keys that match neither a property nor a field
                // are ignored.
                if (field != null && !field.IsInitOnly)
                    field.SetValue(result, ConvertValue(entry.Value, field.FieldType));
            }
            return result;
        }

        private static object ConvertValue(object value, Type type)
        {
            Type nullable = Nullable.GetUnderlyingType(type);
            // Null, or an empty string aimed at a nullable, becomes the default: 0 or false for a
            // plain value type, null otherwise. For example, "" for int? gives null, and null for
            // int gives 0.
            if (value == null || (nullable != null && value is string && ((string)value).Length == 0))
                return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
            if (nullable != null)
                type = nullable;
            if (type.IsInstanceOfType(value) && !(value is IList && type == typeof(object)))
                return value;
            // A dictionary aimed at a list type skips this branch and, through AsList, becomes a
            // one-item list.
            if (value is IDictionary<string, object> && !IsList(type))
                return ConvertObject((IDictionary<string, object>)value, type);
            if (type.IsArray)
            {
                IList items = AsList(value);
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(ConvertValue(items[i], type.GetElementType()), i);
                return array;
            }
            if (IsList(type))
            {
                // List<int> yields int. A non-generic list class looks for a List<T> base, and
                // elements stay object if there is none.
                Type elementType = type.IsGenericType ? type.GetGenericArguments()[0] : FindListElementType(type);
                // An interface target such as IList<T> can't be created, so a List<T> is built in
                // its place.
                IList list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(elementType) : type);
                foreach (object item in AsList(value))
                    list.Add(ConvertValue(item, elementType));
                return list;
            }
            if (type.IsEnum)
            {
                // Names parse ignoring case and outer spaces, so " red " matches a member Red.
                // Numbers pass through Int64 first.
                if (value is string)
                    return Enum.Parse(type, ((string)value).Trim(), true);
                return Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type == typeof(string))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime))
            {
                // Strings parse with RoundtripKind, so a UTC marker gives DateTimeKind.Utc.
                // Numbers count Unix milliseconds and come back as local time.
                if (value is string)
                    return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                return DateTimeOffset.FromUnixTimeMilliseconds(System.Convert.ToInt64(value, CultureInfo.InvariantCulture)).LocalDateTime;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            // A converter is used only when the type itself carries [TypeConverter] and the
            // converter accepts the value's runtime type.
            if (type.GetCustomAttribute<TypeConverterAttribute>() != null && converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            // ChangeType would throw on an empty string for a number, bool or char, so this
            // returns 0, false or the default character instead.
            if (value is string && ((string)value).Length == 0 && (type.IsPrimitive || type == typeof(decimal)))
                return Activator.CreateInstance(type);
            // Remaining cases convert in invariant culture, e.g. "1.5" to double gives 1.5
            // whatever the device locale; values that don't fit throw.
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static bool IsList(Type type)
        {
            // IList<T> is checked apart from IList because the generic interface does not derive
            // from the non-generic one.
            return type != typeof(string) && !type.IsArray && typeof(IList).IsAssignableFrom(type)
                || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>)
                || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static Type FindListElementType(Type type)
        {
            // Walks the base classes, so a class deriving from List<string> yields string.
            for (Type t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    return t.GetGenericArguments()[0];
            return typeof(object);
        }

        // A single object where a list is expected (XML-born replies) counts as a list of one.
        private static IList AsList(object value)
        {
            return value as IList ?? new List<object> { value };
        }
    }
}
