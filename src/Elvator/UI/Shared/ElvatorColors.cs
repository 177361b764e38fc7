/*
 * Six fixed colors plus static helpers that push a color into a button's four state colors
 * (default, hover, pressed, disabled) and, in some overloads, into a label, sprite or texture.
 * Most overloads funnel into TintButton, which derives the pressed color with BrighterByFive.
 * TintButtonToTheSameColor and TintButtonWithoutBrighterByFive instead put one color into all four
 * states.
 */
using UnityEngine;
namespace Elvator.UI.Shared { 
	public static class ElvatorColors
	{
        /// <summary>
        /// Each channel is a 0–255 byte value divided by 255 to fit Unity's 0–1 range; alpha is
        /// left at its default of 1.
        /// </summary>
        public static readonly Color CINICOLOR = new Color(0, 225f/255f, 244f/255f);
        public static readonly Color MERCURY = new Color(231f/255f, 231f/255f, 231f/255f);
        public static readonly Color SILVERCHALICE = new Color(161f/255f, 161f/255f, 161f/255f);
        public static readonly Color TUNDORA = new Color(65f/255f, 65f/255f, 65f/255f);
        public static readonly Color MINESHAFT = new Color(37f/255f, 37f/255f, 37f/255f);
        public static readonly Color BUBBLEGUM = new Color(230f/255f, 50f/255f, 100f/255f);

		/// <summary>
		/// Adds 0.195 (about 50/255) to r, g and b and builds a new Color whose alpha is 1, so the
		/// input's alpha is dropped; e.g. TUNDORA at 65/255 ≈ 0.255 per channel becomes ≈ 0.450.
		/// </summary>
		public static Color BrighterByFive(Color color) {
			return new Color(color.r + 0.195f, color.g + 0.195f, color.b + 0.195f);
		}
		
		public static void TintButton(UIButton button, Color color) {
			TintButton(button, color, color);
		}
		
		/// <summary>
		/// A null button is ignored; hover matches the default color and only pressed gets the
		/// brightened shade.
		/// </summary>
		public static void TintButton(UIButton button, Color color, Color disabledColor) {
			if (button != null) {
				button.defaultColor = color;
				button.hover = color;
				button.pressed = BrighterByFive(color);
				button.disabledColor = disabledColor;
			}
		}
        public static void TintButtonToTheSameColor(UIButton button, Color color){
			if (button != null) {
				button.defaultColor = color;
				button.hover = color;
				button.pressed = color;
				button.disabledColor = color;
			}
		}
		public static void TintLabelledButton(UIButton button, Color color, UILabel label, Color labelColor) {
			TintLabelledButton(button, color, color, label, labelColor);
		}
		
		public static void TintLabelledButton(UIButton button, Color color, Color disabledColor, UILabel label, Color labelColor) {
			TintButton(button, color, disabledColor);
			
			label.color = labelColor;
		}
		
		/// <summary>
		/// Forwards to the sprite overload with the disabled color equal to the button color.
		/// </summary>
		public static void TintLabelledButton(UIButton button, Color color, UILabel label, Color labelColor, UISprite sprite, Color spriteColor) {
			TintLabelledButton(button, color, color, label, labelColor, sprite, spriteColor);
		}
		
		/// <summary>
		/// Button, label and texture are each skipped when null, so callers may pass any subset.
		/// </summary>
		public static void TintLabelledButton(UIButton button, Color color, UILabel label, Color labelColor, UITexture tex, Color spriteColor) {
			if (button != null) {
				TintButton(button, color, color);
			}

			if (label != null) {
				label.color = labelColor;
			}
			if (tex != null) {
				tex.color = spriteColor;
			}
		}

		
		public static void TintLabelledButton(UIButton button, Color color, Color disabledColor, UILabel label, Color labelColor, UISprite sprite, Color spriteColor) {
			if (button != null) {
				TintButton(button, color, disabledColor);
			}
			
			if (label != null) {
				label.color = labelColor;
			}
			
			if (sprite != null) {
				sprite.color = spriteColor;
			}
		}
				
		public static void TintButtonWithoutBrighterByFive(UIButton button, Color color) {
			if (button != null) {
				button.defaultColor = color;
				button.hover = color;
				button.pressed = color;
				button.disabledColor = color;
			}
		}
	}
}
