/*
 * Builds the regex on every call and matches case-insensitively: dot-separated local atoms, '@',
 * then domain labels ending in one of two or more letters or digits.
 */
using System.Text.RegularExpressions;
using System.Timers;

namespace MisaTro.Utilities
{
    public class EmailValidationUtil
    {
        public static bool IsValidEmail(string email)
        {
            Regex regex = new Regex(
    "^[\\p{L}0-9!$'*+\\-_]+(\\.[\\p{L}0-9!$'*+\\-_]+)*@[a-zA-Z0-9\\-_]+(\\.[a-zA-Z0-9\\-_]+)*(\\.[a-zA-Z0-9]{2,})$",
    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            return regex.IsMatch(email);
        }

    }
}
