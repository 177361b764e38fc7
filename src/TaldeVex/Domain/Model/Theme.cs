/*
 * Stores a theme's type, name, minimum version number and expiry time. These are serialized
 * through ISerializable under four keys, which GetObjectData and the deserializing constructor
 * must spell identically.
 */
using System;
using System.Runtime.Serialization;
using MisaTro.Services;

namespace TaldeVex.Domain.Model
{
    [Serializable()]
    public class Theme :ISerializable
    {
        public Theme()
        {

        }

        /// <summary>
        /// The fields are declared after the parameterless constructor. When it is used they start
        /// at the zero enum value, a null name, 0 and DateTime.MinValue.
        /// </summary>
        ThemeType themeType;
        string themeName;
        long minVersion;
        DateTime themeExpiry;

        public Theme(SerializationInfo info, StreamingContext context)
        {
            // Reset the property value using the GetValue method.
            themeType = (ThemeType)(int)info.GetValue("themeType", typeof(int));
            themeName = (string)info.GetValue("themeName", typeof(string));
            minVersion = (long)info.GetValue("minVersion", typeof(long));
            themeExpiry = (DateTime)info.GetValue("themeExpiry", typeof(DateTime));
        }

        public ThemeType ThemeType
        {
            get
            {
                return themeType;
            }
            set
            {
                themeType = value;
            }
        }

        public string ThemeName
        {
            get
            {
                return themeName;
            }
            set
            {
                themeName = value;
            }
        }

        public long MinVersion
        {
            get
            {
                return minVersion;
            }
            set
            {
                minVersion = value;
            }
        }

        public DateTime ThemeExpiry
        {
            get
            {
                return themeExpiry;
            }
            set
            {
                themeExpiry = value;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("themeType", (int)themeType);
            info.AddValue("themeName", themeName);
            info.AddValue("minVersion", minVersion);
            info.AddValue("themeExpiry", themeExpiry);
        }

        public override string ToString()
        {
            // MinVersion is printed from the field while the other values go through properties.
            // Both routes give the same values, because the getters return the fields unchanged.
            return string.Format(@"[Theme: ThemeType={0}, ThemeName={1}, MinVersion={2}, ThemeExpiry={3}]", ThemeType, ThemeName, minVersion, ThemeExpiry);
        }
    }
}
