/*
 * Holds a campaign's quiz layout: its orientation, timer bar, game-wide answer-button colour rules
 * and one formatting per question. The IGameFormatting members expose the same data through
 * interface types. GetAssets passes the asset loader on to each question in list order, and does
 * nothing when there are no questions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MisaTro.Model;

namespace Elvator.Business.Domain.Model.Game
{
    /// <summary>
    /// Layout of a flexible quiz game of a campaign, as the server defines it (filled by TypeStrengthener).
    /// </summary>
    [Serializable]
    public class GameFormatting : IGameFormatting
    {
        public long CampaignId { get; set; }
        public ScreenOrientation Orientation { get; set; }
        public TimerBarDetails TimerBarDetails { get; set; }
        public List<AnswerButtonRule> AnswerButtonRules { get; set; }
        public List<QuestionFormatting> QuestionFormattings { get; set; }

        #region IGameFormatting implementation
        public ITimerBarDetails ITimerBarDetails { get { return TimerBarDetails; } }
        /// <summary>
        /// Each read builds a fresh list, so adding to or removing from the returned list leaves
        /// AnswerButtonRules unchanged; a null list stays null.
        /// </summary>
        public List<IAnswerButtonRule> IAnswerButtonRules { get { return AnswerButtonRules == null ? null : AnswerButtonRules.Cast<IAnswerButtonRule>().ToList(); } }
        public List<IQuestionFormatting> IQuestionFormattings { get { return QuestionFormattings == null ? null : QuestionFormattings.Cast<IQuestionFormatting>().ToList(); } }

        public void GetAssets(Func<Asset, AssetType, Asset> loader)
        {
            if (QuestionFormattings != null)
            {
                QuestionFormattings.ForEach(q => q.GetAssets(loader));
            }
        }
        #endregion

        public override string ToString()
        {
            return string.Format("[GameFormatting: CampaignId={0}, Orientation={1}, TimerBarDetails={2}, QuestionFormattings={3}]", CampaignId, Orientation, TimerBarDetails, QuestionFormattings == null ? 0 : QuestionFormattings.Count);
        }
    }
}
