/*
 * A serializable UIPalette that keeps one public Color field per UI role, each defaulting to an
 * ElvatorColors constant. Callers name a role with ePaletteColor, and GetIndex maps that value to
 * its field through a switch. GetIndexDarker and GetIndexLighter look a role up the same way and
 * blend the result toward black or white. Because the fields are public on a serializable class,
 * values stored with a serialized instance replace the initializer defaults.
 */
using System;
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;

namespace Elvator.UI.Shared {
    #region UI helper classes
    /// <summary>
    /// Serializable lets Unity store the public Color and string fields, so the initializers below
    /// apply only where no stored value replaces them.
    /// </summary>
    [Serializable]
    public class ElvatorPalette : UIPalette
    {
        /// <summary>
        /// Every member has its own case in GetIndex. A new member also needs a Color field and a
        /// case there; otherwise looking it up logs an error and returns black.
        /// </summary>
        public enum ePaletteColor {
            KEY_HUE, 
            PRIMARY_COPY, 
            SUPPORTING_COPY, 
            SHALLOW_BACKGROUND, 
            NAVIGATION_BACKGROUND, 
            DEEP_BACKGROUND, 
            ERROR_HUE,
            
            TAB_MENU_BACKGROUND,
            GOODIES_HUE,
            SCAN_HUE,
            MOVIES_HUE,
            CINIMODE_HUE,
            HOME_BUTTONS_TEXT_HUE,
            MIC_ANIM_HUE,
            UNREAD_COUNT_BG_HUE,
            UNREAD_COUNT_TEXT_HUE,
            QUIZ_DEFAULT_BG,
            QUIZ_DEFAULT_FG,
            QUIZ_DEFAULT_TEXT,
            QUIZ_SELECTED_BG,
            QUIZ_SELECTED_FG,
            QUIZ_SELECTED_TEXT,
            QUIZ_SELECTED_CORRECT_BG,
            QUIZ_SELECTED_CORRECT_FG,
            QUIZ_SELECTED_CORRECT_TEXT,
            QUIZ_SELECTED_INCORRECT_BG,
            QUIZ_SELECTED_INCORRECT_FG,
            QUIZ_SELECTED_INCORRECT_TEXT,
            QUIZ_CORRECT_BG,
            QUIZ_CORRECT_FG,
            QUIZ_CORRECT_TEXT,
            DETAIL_BUTTON_BACKGROUND_ACTIVE,
            DETAIL_BUTTON_BACKGROUND_DISABLED,
            DETAIL_BUTTON_BACKGROUND_SELECTED,
            DETAIL_BUTTON_TEXT_ACTIVE,
            DETAIL_BUTTON_TEXT_DISABLED,
            DETAIL_BUTTON_TEXT_SELECTED,
            DETAIL_BUTTON_IMAGE_ACTIVE,
            DETAIL_BUTTON_IMAGE_DISABLED,
            DETAIL_BUTTON_IMAGE_SELECTED,
            WALKTHROUGH_BACKGROUND,
            WALKTHROUGH_COPY
        };

		public string visitSiteLabel;
		public string visitSiteURL;

        /// <summary>
        /// The key hue and most feature accents start as CINICOLOR, text starts as MERCURY or
        /// SILVERCHALICE, and backgrounds start as TUNDORA or MINESHAFT. The field order differs
        /// from the enum order, which GetIndex does not rely on because it matches by member.
        /// </summary>
        public Color keyHue = ElvatorColors.CINICOLOR;
        public Color primaryCopy = ElvatorColors.MERCURY;
        public Color navigationBackground = ElvatorColors.SILVERCHALICE;
        public Color shallowBackground = ElvatorColors.TUNDORA;
        public Color deepBackground = ElvatorColors.MINESHAFT;
        public Color errorHue = ElvatorColors.BUBBLEGUM;
        public Color supportingCopy = ElvatorColors.SILVERCHALICE;
        public Color tabMenuBG = ElvatorColors.CINICOLOR;
        public Color goodiesHue = ElvatorColors.CINICOLOR;
        public Color scanHue = ElvatorColors.CINICOLOR;
        public Color moviesHue = ElvatorColors.CINICOLOR;
        public Color cinimodeHue = ElvatorColors.CINICOLOR;
        public Color homeButtonsTextHue = ElvatorColors.CINICOLOR;
        public Color micAnimHue = ElvatorColors.CINICOLOR;
        public Color unreadCountBGHue = ElvatorColors.BUBBLEGUM;
        public Color unreadCountTextHue = ElvatorColors.SILVERCHALICE;
        /// <summary>
        /// Quiz colors come in background, foreground and text triples for each answer state:
        /// default, selected, selected correct, selected incorrect and correct.
        /// </summary>
        public Color quizDefaultBG = ElvatorColors.TUNDORA;
        public Color quizDefaultFG = ElvatorColors.TUNDORA;
        public Color quizDefaultText = ElvatorColors.MERCURY;
        public Color quizSelectedBG = ElvatorColors.MERCURY;
        public Color quizSelectedFG = ElvatorColors.SILVERCHALICE;
        public Color quizSelectedText = ElvatorColors.MERCURY;
        public Color quizSelectedCorrectBG = ElvatorColors.MERCURY;
        public Color quizSelectedCorrectFG = ElvatorColors.CINICOLOR;
        public Color quizSelectedCorrectText = ElvatorColors.MERCURY;
        public Color quizSelectedIncorrectBG = ElvatorColors.MERCURY;
        public Color quizSelectedIncorrectFG = ElvatorColors.BUBBLEGUM;
        public Color quizSelectedIncorrectText = ElvatorColors.MERCURY;
        public Color quizCorrectBG = ElvatorColors.CINICOLOR;
        public Color quizCorrectFG = ElvatorColors.CINICOLOR;
        public Color quizCorrectText = ElvatorColors.MERCURY;
        /// <summary>
        /// All nine detail-button colors and both walkthrough colors start as TUNDORA, so text and
        /// background stay identical until a palette overrides them.
        /// </summary>
        public Color detailButtonBackgroundActive = ElvatorColors.TUNDORA;
        public Color detailButtonBackgroundDisabled = ElvatorColors.TUNDORA;
        public Color detailButtonBackgroundSelected = ElvatorColors.TUNDORA;
        public Color detailButtonTextActive = ElvatorColors.TUNDORA;
        public Color detailButtonTextDisabled = ElvatorColors.TUNDORA;
        public Color detailButtonTextSelected = ElvatorColors.TUNDORA;
        public Color detailButtonImageActive = ElvatorColors.TUNDORA;
        public Color detailButtonImageDisabled = ElvatorColors.TUNDORA;
        public Color detailButtonImageSelected = ElvatorColors.TUNDORA;
        public Color walkthroughBackground = ElvatorColors.TUNDORA;
        public Color walkthroughCopy = ElvatorColors.TUNDORA;

        /// <summary>
        /// Looks the role up with GetIndex, then blends it toward black by perc; e.g. MERCURY
        /// (≈0.906 per channel) with perc 0.5 gives ≈0.453 per channel.
        /// </summary>
        public Color GetIndexDarker(ePaletteColor col, float perc) {
            return GetDarker( GetIndex( col), perc);
        }
        /// <summary>
        /// Same lookup, blended toward white instead; MERCURY with perc 0.5 gives ≈0.953 per
        /// channel.
        /// </summary>
        public Color GetIndexLighter(ePaletteColor col, float perc) {
            return GetLighter( GetIndex( col), perc);
        }

        /// <summary>
        /// Color.Lerp clamps perc to 0..1, so 0 returns the input unchanged and 1 or more returns
        /// black. Alpha is blended as well, toward black's alpha of 1.
        /// </summary>
        public Color GetDarker(Color startColor, float perc) {
            return Color.Lerp( startColor, Color.black, perc);
        }

        /// <summary>
        /// Clamped the same way as GetDarker: perc 0 keeps the color and 1 or more gives white.
        /// </summary>
        public Color GetLighter(Color startColor, float perc) {
            return Color.Lerp( startColor, Color.white, perc);
        }

        /// <summary>
        /// Returns the field's current value, so changes made to a field after construction show up
        /// on the next lookup.
        /// </summary>
        public Color GetIndex( ePaletteColor col) {
            switch(col) {
            case ePaletteColor.KEY_HUE:  return keyHue;
            case ePaletteColor.PRIMARY_COPY:  return primaryCopy;
            case ePaletteColor.NAVIGATION_BACKGROUND:  return navigationBackground;
            case ePaletteColor.SHALLOW_BACKGROUND:  return shallowBackground;
            case ePaletteColor.DEEP_BACKGROUND:  return deepBackground;
            case ePaletteColor.ERROR_HUE:  return errorHue;
            case ePaletteColor.SUPPORTING_COPY:  return supportingCopy;
            case ePaletteColor.TAB_MENU_BACKGROUND:  return tabMenuBG;
            case ePaletteColor.GOODIES_HUE:  return goodiesHue;
            case ePaletteColor.SCAN_HUE:  return scanHue;
            case ePaletteColor.MOVIES_HUE:  return moviesHue;
            case ePaletteColor.CINIMODE_HUE:  return cinimodeHue;
            case ePaletteColor.HOME_BUTTONS_TEXT_HUE:  return homeButtonsTextHue;
            case ePaletteColor.MIC_ANIM_HUE:  return micAnimHue;
            case ePaletteColor.UNREAD_COUNT_BG_HUE:  return unreadCountBGHue;
            case ePaletteColor.UNREAD_COUNT_TEXT_HUE:  return unreadCountTextHue;
            case ePaletteColor.QUIZ_DEFAULT_BG:  return quizDefaultBG;
            case ePaletteColor.QUIZ_DEFAULT_FG:  return quizDefaultFG;
            case ePaletteColor.QUIZ_DEFAULT_TEXT:  return quizDefaultText;
            case ePaletteColor.QUIZ_SELECTED_BG:  return quizSelectedBG;
            case ePaletteColor.QUIZ_SELECTED_FG:  return quizSelectedFG;
            case ePaletteColor.QUIZ_SELECTED_TEXT:  return quizSelectedText;
            case ePaletteColor.QUIZ_SELECTED_CORRECT_BG:  return quizSelectedCorrectBG;
            case ePaletteColor.QUIZ_SELECTED_CORRECT_FG:  return quizSelectedCorrectFG;
            case ePaletteColor.QUIZ_SELECTED_CORRECT_TEXT:  return quizSelectedCorrectText;
            case ePaletteColor.QUIZ_SELECTED_INCORRECT_BG:  return quizSelectedIncorrectBG;
            case ePaletteColor.QUIZ_SELECTED_INCORRECT_FG:  return quizSelectedIncorrectFG;
            case ePaletteColor.QUIZ_SELECTED_INCORRECT_TEXT:  return quizSelectedIncorrectText;
            case ePaletteColor.QUIZ_CORRECT_BG:  return quizCorrectBG;
            case ePaletteColor.QUIZ_CORRECT_FG:  return quizCorrectFG;
            case ePaletteColor.QUIZ_CORRECT_TEXT:  return quizCorrectText;
            case ePaletteColor.DETAIL_BUTTON_BACKGROUND_ACTIVE:  return detailButtonBackgroundActive;
            case ePaletteColor.DETAIL_BUTTON_BACKGROUND_DISABLED:  return detailButtonBackgroundDisabled;
            case ePaletteColor.DETAIL_BUTTON_BACKGROUND_SELECTED:  return detailButtonBackgroundSelected;
            case ePaletteColor.DETAIL_BUTTON_TEXT_ACTIVE:  return detailButtonTextActive;
            case ePaletteColor.DETAIL_BUTTON_TEXT_DISABLED:  return detailButtonTextDisabled;
            case ePaletteColor.DETAIL_BUTTON_TEXT_SELECTED:  return detailButtonTextSelected;
            case ePaletteColor.DETAIL_BUTTON_IMAGE_ACTIVE:  return detailButtonImageActive;
            case ePaletteColor.DETAIL_BUTTON_IMAGE_DISABLED:  return detailButtonImageDisabled;
            case ePaletteColor.DETAIL_BUTTON_IMAGE_SELECTED:  return detailButtonImageSelected;
            case ePaletteColor.WALKTHROUGH_BACKGROUND:  return walkthroughBackground;
            case ePaletteColor.WALKTHROUGH_COPY:  return walkthroughCopy;
            // Reached only for a value outside the declared members, e.g. an int cast to
            // ePaletteColor. It logs through the MisaTro debug service and falls back to black
            // rather than throwing.
            default:
                MisaTro.Services.Debug.LogError("Unhandled palette index " + col, MisaTro.Services.Debug.LogTag.Untagged);
                return Color.black;
            }
        }


    #endregion
    }
}
