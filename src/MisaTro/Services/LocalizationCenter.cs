/*
 * Holds one shared LocalizationCenter whose settable ILocalization adapter receives every
 * localization call; the static methods forward to it and throw InvalidOperationException until
 * Adapter is assigned, so the adapter must be set before any text is localized.
 */
using System;
namespace MisaTro.Services
{
	public class LocalizationCenter
	{
		public LocalizationCenter ()
		{
		}

		private static LocalizationCenter _sharedInstance = null;
		private static Object _LOCK = new Object();

		/// <summary>
		/// Created lazily under _LOCK, so threads reading this at the same time get the same
		/// object; the public constructor still allows other instances, which the static methods
		/// never use.
		/// </summary>
		public static LocalizationCenter Instance {
			get {
				lock (_LOCK) {
					if(_sharedInstance == null) {
						_sharedInstance = new LocalizationCenter();
					}
					return _sharedInstance;
				}
			}
		}

		public ILocalization Adapter { get; set; }

		public static string Localize(string key) {
			if(Instance.Adapter == null) {
				throw new InvalidOperationException("Cannot use localization service yet. Adapter has not been set. Race condition?");
			}

			return Instance.Adapter.Localize(key); 
 		}

		public static string LocalizeNormalized(string key, params string[] otherKeys) { 
			if(Instance.Adapter == null) {
				throw new InvalidOperationException("Cannot use localization service yet. Adapter has not been set. Race condition?");
			}

			return Instance.Adapter.LocalizeNormalized(key, otherKeys);
		}

		public static void ChangeLocalization(string languageKey) {
			if(Instance.Adapter == null) {
				throw new InvalidOperationException("Cannot use localization service yet. Adapter has not been set. Race condition?");
			}

			Instance.Adapter.ChangeLocalization(languageKey);
		}
	}
}
