/*
 * Colours an answer button's background, foreground and label for one of five answer states, using
 * colours from a palette. SetState stores the state and applies its colours in one step, so
 * InitPalette can reapply the current state with new colours and Reset returns to the default
 * colours. Missing widgets are skipped.
 */
using UnityEngine;

using Elvator.UI.Shared;

namespace Elvator.UI.Quiz
{
    /// <summary>Colours an answer button (background, foreground, label) for its answer state from the palette's quiz colours.</summary>
    public class AnswerStateManager : MonoBehaviour
    {
        public enum AnswerState { DEFAULT, SELECTED, SELECTED_CORRECT, SELECTED_INCORRECT, CORRECT }

        public UIWidget background;
        public UIWidget foreground;
        public UILabel label;

        /// <summary>
        /// Holds a default palette until InitPalette supplies one; a null argument keeps the
        /// current palette.
        /// </summary>
        ElvatorPalette palette = new ElvatorPalette();

        public AnswerState State { get; private set; }

        public void InitPalette(ElvatorPalette palette)
        {
            if (palette != null) this.palette = palette;
            // Reapplies the current state so a new palette shows at once.
            SetState(State);
        }

        public void Reset()
        {
            SetState(AnswerState.DEFAULT);
        }

        public void SetState(AnswerState state)
        {
            State = state;
            switch (state)
            {
                case AnswerState.SELECTED: Apply(palette.quizSelectedBG, palette.quizSelectedFG, palette.quizSelectedText); break;
                case AnswerState.SELECTED_CORRECT: Apply(palette.quizSelectedCorrectBG, palette.quizSelectedCorrectFG, palette.quizSelectedCorrectText); break;
                case AnswerState.SELECTED_INCORRECT: Apply(palette.quizSelectedIncorrectBG, palette.quizSelectedIncorrectFG, palette.quizSelectedIncorrectText); break;
                case AnswerState.CORRECT: Apply(palette.quizCorrectBG, palette.quizCorrectFG, palette.quizCorrectText); break;
                // DEFAULT and any value not listed above use the default colours.
                default: Apply(palette.quizDefaultBG, palette.quizDefaultFG, palette.quizDefaultText); break;
            }
        }

        void Apply(Color bg, Color fg, Color text)
        {
            if (background != null) background.color = bg;
            if (foreground != null) foreground.color = fg;
            if (label != null) label.color = text;
        }
    }
}
