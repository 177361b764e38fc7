using UnityEngine;
using MisaTro.Services;
using System;

namespace MisaTro.Unity
{
#if UNITY_STANDALONE_WIN

#elif UNITY_STANDALONE
        [Strippable(false)]
#endif
    public class LocalizationAdapterNGUI : MonoBehaviour, ILocalization
    {
        public void Init()
        {
            LocalizationCenter.Instance.Adapter = this;
        }

        public string Localize(string key)
        {
            if (IsKey(key))
            {
                return Localization.Get(key);
            }
            else
            {
                return key;
            }
        }

        public string LocalizeNormalized(string key, string[] otherKeys)
        {
            if (IsKey(key))
            {
                return Localization.GetNormalized(key, otherKeys);
            }
            else
            {
                return key;
            }
        }

        public bool IsKey(string input)
        {
            if (input == null)
            {
                return false;
            }
            if (input.Length <= 0)
            {
                return false;
            }
            if (input[0] == '#')
            {
                return true;
            }

            return false;
        }

        public void ChangeLocalization(string languageKey)
        {
            TextAsset textAsset = Resources.Load(languageKey, typeof(TextAsset)) as TextAsset;

            if (textAsset != null)
            {
                Localization.Load(textAsset);
            }
            else
            {
                throw new InvalidOperationException("Localization has not been set." +
                    "Failed to load Resource file named: " + languageKey);
            }
        }
    }
}
