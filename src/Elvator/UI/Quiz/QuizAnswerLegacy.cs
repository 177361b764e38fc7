using System;

namespace Elvator.UI.Quiz
{
    /// <summary>The player's pick among the three answers of a legacy quiz question.</summary>
    public class QuizAnswerLegacy
    {
        public bool AnswerASelected;
        public bool AnswerBSelected;
        public bool AnswerCSelected;
        public DateTime StartTime;
        public DateTime EntryTime;

        public int SelectedAnswerCount()
        {
            return (AnswerASelected ? 1 : 0) + (AnswerBSelected ? 1 : 0) + (AnswerCSelected ? 1 : 0);
        }
    }
}
