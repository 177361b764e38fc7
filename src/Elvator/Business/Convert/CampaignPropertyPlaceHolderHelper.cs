/*
 * Fills placeholder tokens of the form "![{scope.name}]!" inside strings and inside object graphs.
 * ReplacePlaceHolders first substitutes caller-supplied values for enum-keyed tokens, then
 * resolves any remaining "player" or "content" tokens through a PlayerController or by reflection
 * on a Content, blanking everything else. ReplacePlaceHoldersForObject walks an object's readable
 * properties recursively and rewrites every string it reaches, using metadata keys under a given
 * prefix. TrimPlaceHolderKeys strips whitespace just inside the markers so tokens that contain
 * spaces become matchable by the strict generic pattern.
 */
using System.Collections.Generic;

using System.Text.RegularExpressions;
using System;
using MisaTro.Utilities;
using System.Reflection;

using MisaTro.Services;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;
namespace Elvator.Business.Convert
{
    public static class CampaignPropertyPlaceHolderHelper
    {
        private const string PLACE_HOLDER_KEY_CAMPAIGN_SCORE = "CAMPAIGN.SCORE";

        private const string PLACE_HOLDER_PREFIX = "![{";
        private const string PLACE_HOLDER_POSTFIX = "}]!";

        /// <summary>
        /// Lazy non-whitespace parts around a dot, so "![{player.name}]!" matches but "![{
        /// player.name }]!" does not.
        /// </summary>
        private const string PLACE_HOLDER_REGEX = @"!\[\{\S+?\.\S+?}]!";
        /// <summary>
        /// Matching is case-insensitive because the text is upper-cased first, so "campaign.score"
        /// yields CAMPAIGN_SCORE; empty, null or unknown text yields NONE.
        /// </summary>
        public static PlaceHolderKey ParsePlaceHolderKey(string placeHolderKeyText)
        {
            Debug.LogInfo("Parsing PlaceHolder for placeHolderKeyText[" + placeHolderKeyText + "]");

            if (string.IsNullOrEmpty(placeHolderKeyText))
            {
                return PlaceHolderKey.NONE;
            }

            switch (placeHolderKeyText.ToUpper())
            {
                case PLACE_HOLDER_KEY_CAMPAIGN_SCORE:
                    return PlaceHolderKey.CAMPAIGN_SCORE;
                default:
                    return PlaceHolderKey.NONE;
            }
        }

        /// <summary>
        /// Reverse of ParsePlaceHolderKey; null for keys without text, which callers treat as
        /// "skip".
        /// </summary>
        public static string GetPlaceHolderText(PlaceHolderKey placeHolderKey)
        {
            Debug.LogInfo("Trying to get PlaceHolder text for placeHolderKey[" + placeHolderKey + "]");

            switch (placeHolderKey)
            {
                case PlaceHolderKey.CAMPAIGN_SCORE:
                    return PLACE_HOLDER_KEY_CAMPAIGN_SCORE;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Removes whitespace after each "![{" and before each "}]!"; for example "a ![{ X.Y }]! b"
        /// becomes "a ![{X.Y}]! b", and "![{ A.B }]!" becomes "![{A.B}]!".
        /// </summary>
        public static string TrimPlaceHolderKeys(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;

            Debug.LogInfo("Triming placeholder keys in text [" + text + "]");

            // Every piece after the first directly followed a prefix, so its leading whitespace is
            // the inside of a token.
            string[] arrayPrefix = text.Split(new string[] { PLACE_HOLDER_PREFIX }, StringSplitOptions.None);

            string result = arrayPrefix[0];
            for (var i = 1; i < arrayPrefix.Length; i++)
            {
                result += PLACE_HOLDER_PREFIX + arrayPrefix[i].TrimStart();
            }

            // RemoveEmptyEntries drops the empty piece after a trailing "}]!", which is why that
            // marker is re-appended at the end.
            string[] arrayPostfix = result.Split(new string[] { PLACE_HOLDER_POSTFIX }, StringSplitOptions.RemoveEmptyEntries);

            if (text.EndsWith(PLACE_HOLDER_PREFIX))
            {
                result += PLACE_HOLDER_PREFIX;
            }

            // Trailing whitespace is trimmed from every piece except the last, since only those
            // pieces were followed by a "}]!".
            result = arrayPostfix[0].TrimEnd();
            for (var i = 1; i < arrayPostfix.Length - 1; i++)
            {
                result += PLACE_HOLDER_POSTFIX + arrayPostfix[i].TrimEnd();
            }

            // The last piece lies after the final marker and keeps its trailing whitespace
            // untouched.
            if (arrayPostfix.Length > 1)
            {
                result += PLACE_HOLDER_POSTFIX + arrayPostfix[arrayPostfix.Length - 1];
            }
            if (text.EndsWith(PLACE_HOLDER_POSTFIX))
            {
                result += PLACE_HOLDER_POSTFIX;
            }


            return result;
        }

        /// <summary>
        /// Runs in two passes, so fillingMap values win over the generic lookup; if the map lacks
        /// CAMPAIGN_SCORE, "![{CAMPAIGN.SCORE}]!" reaches the second pass, has scope "CAMPAIGN",
        /// and becomes an empty string.
        /// </summary>
        public static string ReplacePlaceHolders(string text, Dictionary<PlaceHolderKey, string> fillingMap, PlayerController playerController, Content content)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            if (!fillingMap.IsNullOrEmpty())
            {
                string placeHolderText;
                foreach (KeyValuePair<PlaceHolderKey, string> entry in fillingMap)
                {
                    placeHolderText = GetPlaceHolderText(entry.Key);
                    if (!string.IsNullOrEmpty(placeHolderText))
                    {
                        // The pattern accepts whitespace inside the markers and any letter case;
                        // "$" is doubled so the value is inserted literally instead of being read
                        // as a group reference.
                        text = Regex.Replace(text, Regex.Escape(PLACE_HOLDER_PREFIX) + @"\s*" + Regex.Escape(placeHolderText) + @"\s*" + Regex.Escape(PLACE_HOLDER_POSTFIX), entry.Value.Replace("$", "$$"), RegexOptions.IgnoreCase);
                    }
                }
            }

            // Unlike the first pass, this pattern tolerates no whitespace inside the markers.
            Regex regex = new Regex(PLACE_HOLDER_REGEX, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            MatchCollection matchCollection = regex.Matches(text);

            string[] array = null;
            string originText = null;
            string replaceText = null;

            foreach (Match match in matchCollection)
            {
                originText = match.Groups[0].Value;

                // Strips the markers and splits on dots; "player.level" gives ["player","level"],
                // and in "a.b.c" only "b" is used as the property name.
                array = originText.Substring(PLACE_HOLDER_PREFIX.Length, originText.Length - PLACE_HOLDER_POSTFIX.Length - PLACE_HOLDER_PREFIX.Length).Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                // Scope matching is case-insensitive; a scope whose source object is null falls to
                // the empty-string case.
                if (array[0].ToLower().Equals("player") && playerController != null)
                {
                    replaceText = playerController.GetPlayerPropertyWithName(array[1]);
                }
                else if (array[0].ToLower().Equals("content") && content != null)
                {
                    replaceText = GetContentPropertyWithName(content, array[1]);
                }
                else
                {
                    replaceText = null;
                }
                replaceText = replaceText == null ? string.Empty : replaceText;
                // Replaces every occurrence of this exact token at once, so later duplicate
                // matches find nothing left to replace.
                text = text.Replace(originText, replaceText);
            }

            return text;
        }

        /// <summary>
        /// Resolves a public instance property by case-insensitive name and returns its ToString();
        /// an unknown name, a null value or any exception from the getter call (logged) gives null.
        /// </summary>
        private static string GetContentPropertyWithName(Content content, string propertyName)
        {
            if (content == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            PropertyInfo propertyInfo = content.GetType().GetProperty(propertyName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            if (propertyInfo == null)
            {
                return null;
            }

            object value = null;
            try
            {
                value = propertyInfo.GetGetMethod().Invoke(content, null);
            }
            catch (Exception e)
            {
                Debug.LogError("GetPropertyWithName: failed with exception = \n" + e);
            }


            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }

        /// <summary>
        /// Converts the value to the property's type with Convert.ChangeType, for example "5" to an
        /// int property, before calling the setter; conversion or setter failures are logged and
        /// otherwise ignored.
        /// </summary>
        private static void SetContentPropertyWithName(Content content, string propertyName, object value)
        {
            if (content == null || string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            PropertyInfo propertyInfo = content.GetType().GetProperty(propertyName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            if (propertyInfo == null)
            {
                return;
            }

            try
            {
                propertyInfo.GetSetMethod().Invoke(content, new object[] { System.Convert.ChangeType(value, propertyInfo.PropertyType) });
            }
            catch (Exception e)
            {
                Debug.LogError("SetContentPropertyWithName: failed with exception = \n" + e);
            }
        }

        /// <summary>
        /// Returns the input unchanged when input, prefix or metadata is missing; strings are
        /// rewritten and returned, value types and enums returned as is, and other objects have
        /// each readable property rewritten in place where it has a setter.
        /// </summary>
        public static object ReplacePlaceHoldersForObject(object input, Dictionary<string, object> metadata, string prefix)
        {
            if (input == null || string.IsNullOrEmpty(prefix) || metadata.IsNullOrEmpty())
            {
                return input;
            }

            Type type = input.GetType();

            // A string also falls through to the property walk below, but its only properties are
            // read-only or an indexer, so it comes back as the rewritten value.
            if (typeof(string) == type)
            {
                string inputText = (string)input;
                input = ReplacePlaceHolderForString(inputText, metadata, prefix);
            }

            if (type.IsPrimitive || type.IsEnum)
            {
                return input;
            }

            PropertyInfo[] properties = type.GetProperties();

            object propValue = null;
            foreach (PropertyInfo prop in properties)
            {
                try
                {
                    // Properties whose getter cannot be invoked without arguments, such as
                    // indexers, throw here and are skipped.
                    propValue = prop.GetGetMethod().Invoke(input, null);
                }
                catch (System.Exception)
                {
                    continue;
                }

                if (prop.GetSetMethod() != null)
                {
                    // The value is recursed into first, so nested objects are rewritten before
                    // being assigned back.
                    prop.SetValue(input, ReplacePlaceHoldersForObject(propValue, metadata, prefix), null);
                }
            }
            return input;
        }

        /// <summary>
        /// Each metadata key is matched as "prefix.key"; with prefix "user" and key "name", "![{
        /// User.Name }]!" is replaced by the value, and a null value becomes an empty string via
        /// Convert.ToString.
        /// </summary>
        private static string ReplacePlaceHolderForString(string input, Dictionary<string, object> metadata, string prefix)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            if (metadata.IsNullOrEmpty())
            {
                return input;
            }

            string placeHolderText;
            foreach (KeyValuePair<string, object> entry in metadata)
            {
                placeHolderText = prefix + "." + entry.Key;
                input = Regex.Replace(input, Regex.Escape(PLACE_HOLDER_PREFIX) + @"\s*" + Regex.Escape(placeHolderText) + @"\s*" + Regex.Escape(PLACE_HOLDER_POSTFIX), System.Convert.ToString(entry.Value).Replace("$", "$$"), RegexOptions.IgnoreCase);
            }

            return input;

        }

        /// <summary>
        /// Same lookup as GetContentPropertyWithName but returns the raw property value instead of
        /// its string form.
        /// </summary>
        private static object GetContentPropertyWithNameNoCasting(Content content, string propertyName)
        {
            if (content == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            PropertyInfo propertyInfo = content.GetType().GetProperty(propertyName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            if (propertyInfo == null)
            {
                return null;
            }

            object value = null;
            try
            {
                value = propertyInfo.GetGetMethod().Invoke(content, null);
            }
            catch (Exception e)
            {
                Debug.LogError("GetPropertyWithName: failed with exception = \n" + e);
            }


            if (value == null)
            {
                return null;
            }

            return value;
        }

    }
}
