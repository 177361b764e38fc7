using System.Reflection;

namespace TaldeVex.Utilities
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// Value of the public instance property of that name (case ignored), or default when there is none.
        /// </summary>
        public static TResult GetPropertyWithName<TObj, TResult>(TObj obj, string name)
        {
            if (obj == null || string.IsNullOrEmpty(name))
                return default(TResult);
            PropertyInfo property = obj.GetType().GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !property.CanRead)
                return default(TResult);
            object value = property.GetValue(obj, null);
            return value is TResult ? (TResult)value : default(TResult);
        }
    }
}
