using System;
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using TaldeVex.Backend.Com;
using Elvator.Services;
using Elvator.UI.Master;

namespace Elvator.UI.Shared
{
    /// <summary>
    /// The palettes the app skins with: one for each theme id (themePalettes[i] for themeIds[i]; the
    /// default one for any other id), and the cinemode one used while UIMasterController.CinemodeActive.
    /// A theme change reskins with the palette that applies.
    /// </summary>
    public class ElvatorPaletteLibrary : MonoBehaviour, IPaletteLibrary
    {
        public ElvatorPalette defaultPalette = new ElvatorPalette();
        public ElvatorPalette cinemodePalette = new ElvatorPalette();
        public string[] themeIds = new string[0];
        public ElvatorPalette[] themePalettes = new ElvatorPalette[0];

        public UIPaletteController Controller { get; private set; }

        // the app starts in the theme kept from the last launch
        public UIPalette DefaultPalette { get { return GetPalette(ComRepository.GetAppThemeCOMInstance().GetAppTheme()); } }

        public void InitWithController(UIPaletteController controller)
        {
            Controller = controller;
            NotificationCenter.AddObserver(OnAppThemeChanged, typeof(ElvatorNotification.AppThemeChanged));
        }

        void OnDestroy()
        {
            NotificationCenter.RemoveObserver(OnAppThemeChanged, typeof(ElvatorNotification.AppThemeChanged));
        }

        public ElvatorPalette GetPalette(string themeId)
        {
            int i = Array.IndexOf(themeIds, themeId);
            return i >= 0 && i < themePalettes.Length ? themePalettes[i] : defaultPalette;
        }

        void OnAppThemeChanged(Notification note)
        {
            bool cinemode = UIMasterController.Instance != null && UIMasterController.Instance.CinemodeActive;
            Controller.Reskin(cinemode ? cinemodePalette : GetPalette(((ElvatorNotification.AppThemeChanged)note).themeId));
        }
    }
}
