/*
 * Looks up localized text by key, including normalized lookups with other keys; also checks
 * whether input is a key and switches language.
 */
using MisaTro.Model;

namespace MisaTro.Services
{
    public interface ILocalization
    {
        string Localize(string key);
        string LocalizeNormalized(string key, string[] otherKeys);
        bool IsKey(string input);
        void ChangeLocalization(string languageKey);
    }
}
