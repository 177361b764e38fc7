/*
 * Holds one quiz question with what is needed to run it: text and id, the nested PossibleAnswers,
 * per-phase durations, asset URLs, correct-answer data, pre-page settings, reveal and question
 * start times, a pull delay, and optional pyramid and prize data. There is no logic beyond
 * ToString; start times stay as text and phase durations are ints with no unit fixed here.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class QuestionDef
	{
		public QuestionDef ()
		{
		}

		public string QuestionText {
			get;
			set;
		}

		public long QuestionId {
			get;
			set;
		}

		public PossibleAnswers PossibleAnswers {
			get;
			set;
		}

		public int QuestionSequenceNumber {
			get;
			set;
		}

		public string QuestionType {
			get;
			set;
		}

		public int QuestionDuration {
			get;
			set;
		}

		public int AnswerDuration {
			get;
			set;
		}

		public int CheckingAnswerDuration {
			get;
			set;
		}

		public int CalcAnswerDuration {
			get;
			set;
		}

		public int CheckingSuccessDuration {
			get;
			set;
		}

		public int ResultDuration {
			get;
			set;
		}

		public int ResultConfirmDuration {
			get;
			set;
		}

		public int QuestionGetReadyDuration {
			get;
			set;
		}

		public int PyramidsSummaryPageDuration {
			get;
			set;
		}

		public string QuestionAssetLowUrl {
			get;
			set;
		}

		public string QuestionAssetMidUrl {
			get;
			set;
		}

		public string QuestionAssetHighUrl {
			get;
			set;
		}

		/// <summary>
		/// A string here, while Status.CorrectAnswer is an int, so matching them needs a
		/// conversion; the three per-answer flags below are separate, and nothing here keeps them
		/// consistent with this value.
		/// </summary>
		public string CorrectAnswer {
			get;
			set;
		}

		public bool Answer1Correct {
			get;
			set;
		}

		public bool Answer2Correct {
			get;
			set;
		}

		public bool Answer3Correct {
			get;
			set;
		}

		public bool PrePage {
			get;
			set;
		}

		public string PrePageMessage {
			get;
			set;
		}

		public int PrePageDuration {
			get;
			set;
		}

		public string PreQuestionPageDescription {
			get;
			set;
		}

		public int PreQuestionPageDuration {
			get;
			set;
		}

		public bool Live {
			get;
			set;
		}

		public bool Safe {
			get;
			set;
		}

		/// <summary>
		/// NextPullDelay and QuestionDataPeriod are longs, unlike the int phase durations;
		/// EndgameDef has its own NextPullDelay.
		/// </summary>
		public long NextPullDelay {
			get;
			set;
		}

		public bool HasReveal {
			get;
			set;
		}

		public string RevealStart {
			get;
			set;
		}

		public bool HasQuestion {
			get;
			set;
		}

		public string QuestionStart {
			get;
			set;
		}

		public bool Synchronized {
			get;
			set;
		}

		public long QuestionDataPeriod {
			get;
			set;
		}

		public int PrizeDuration {
			get;
			set;
		}

		public bool PrizeQuestion {
			get;
			set;
		}

		public bool HasPyramid {
			get;
			set;
		}

		/// <summary>
		/// Text here, while GlobalGameConfig.PyramidsCount and EndgameDef.WinningPyramid are ints.
		/// </summary>
		public string PyramidNumber {
			get;
			set;
		}

		public PrizeDef Prize {
			get;
			set;
		}

		public string SimpleAnswer {
			get;
			set;
		}

		public override string ToString ()
		{
			// Some labels differ from property names: PrePage prints as HasPrePage,
			// PreQuestionPageDescription and PreQuestionPageDuration as PreQuestionDescription and
			// PreQuestionDuration, Synchronized as Synced, and PrizeQuestion as HasPrize. Indexes
			// {0} to {40} match the 41 arguments; nested PossibleAnswers and Prize print their own
			// text, or nothing when null.
			return string.Format ("[XMLQuestion: QuestionText={0}, QuestionId={1}, PossibleAnswers={2}, QuestionSequenceNumber={3}," +
				"QuestionType={4}, QuestionDuration={5}, AnswerDuration={6}, CheckingAnswerDuration={7}, CalcAnswerDuration={8}," +
				"CheckingSuccessDuration={9}, ResultDuration={10}, ResultConfirmDuration={11}, QuestionGetReadyDuration={12}," +
				"PyramidsSummaryPageDuration={13}, QuestionAssetLowUrl={14}, QuestionAssetMidUrl={15}, QuestionAssetHighUrl={16}," +
				"CorrectAnswer={17}, Answer1Correct={18}, Answer2Correct={19}, Answer3Correct={20}, HasPrePage={21}, PrePageMessage={22}," +
				"PrePageDuration={23}, PreQuestionDescription={24}, PreQuestionDuration={25}, Live={26}, Safe={27}, NextPullDelay={28}," +
				"HasReveal={29}, RevealStart={30}, HasQuestion={31}, QuestionStart={32}, Synced={33}, QuestionDataPeriod={34}, PrizeDuration={35}," +
				"HasPrize={36}, HasPyramid={37}, PyramidNumber={38}, Prize={39}, SimpleAnswer={40}]",
				QuestionText, QuestionId, PossibleAnswers, QuestionSequenceNumber, QuestionType, QuestionDuration,
				AnswerDuration, CheckingAnswerDuration, CalcAnswerDuration, CheckingSuccessDuration,
				ResultDuration, ResultConfirmDuration, QuestionGetReadyDuration, PyramidsSummaryPageDuration,
				QuestionAssetLowUrl, QuestionAssetMidUrl, QuestionAssetHighUrl, CorrectAnswer, Answer1Correct, Answer2Correct, Answer3Correct,
				PrePage, PrePageMessage, PrePageDuration, PreQuestionPageDescription, PreQuestionPageDuration,
				Live, Safe, NextPullDelay, HasReveal, RevealStart,
				HasQuestion, QuestionStart, Synchronized, QuestionDataPeriod, PrizeDuration,
				PrizeQuestion, HasPyramid, PyramidNumber, Prize, SimpleAnswer);
		}


	}
}
