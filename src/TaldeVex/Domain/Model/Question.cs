/*
 * Carries everything about one quiz question as a flat, mutable record: identifiers, the question
 * text and three answer texts, a run of per-phase int durations, media URLs, optional pre-page,
 * reveal, prize and pyramid data, and state flags. Every property is a plain pass-through with no
 * checks, so pairs such as HasPrize and Prize, or HasReveal and RevealStart, can disagree unless
 * callers keep them in line. GetObjectData writes each of the 45 fields under a string key, and
 * the deserializing constructor reads the same keys back, converting the enum and the nullable
 * dates on the way.
 */
using System;
using System.Runtime.Serialization;
using MisaTro.Tools;
using MisaTro.Services;
using MisaTro.Model;

namespace TaldeVex.Domain.Model
{
    [Serializable()]
    public class Question :ISerializable
    {
        private string questionText;

        private long questionId;

        private long gameGroupId;

        private long gameConfigId;

        /// <summary>
        /// GameInstanceId is held by reference and handed to the formatter as a whole object, so
        /// that type must itself be serializable for GetObjectData to succeed.
        /// </summary>
        private GameInstanceId gameInstanceId;

        private string answer1Text;

        private string answer2Text;

        private string answer3Text;

        private int questionSequenceNumber;

        /// <summary>
        /// Kept as the enum in memory but written as its int value, so the numeric values of the
        /// QuestionType members are the persisted form. Renumbering or reordering those members
        /// would change how stored questions read back.
        /// </summary>
        private QuestionType questionType;

        /// <summary>
        /// The int durations from here down to pyramidsSummaryPageDuration are stored exactly as
        /// assigned. Nothing in this class checks their range or sign or adds them together, so a
        /// zero or negative value passes straight through to serialization.
        /// </summary>
        private int questionDuration;

        private int answerDuration;

        private int checkingAnswerDuration;

        private int calcAnswerDuration;

        private int checkingSuccessDuration;

        private int resultDuration;

        private int resultConfirmDuration;

        private int questionGetReadyDuration;

        private int pyramidsSummaryPageDuration;

        /// <summary>
        /// The three URL variants of the question asset are held independently. None is derived
        /// from another, and any of them may be null.
        /// </summary>
        private string questionAssetLowUrl;

        private string questionAssetMidUrl;

        private string questionAssetHighUrl;

        /// <summary>
        /// CorrectAnswer is an Answer object, not an index into the three answer texts. This class
        /// does not link the two, so whoever fills the question must keep them consistent.
        /// </summary>
        private Answer correctAnswer;

        /// <summary>
        /// hasPrePage is separate from prePageMessage and prePageDuration. Setting the flag neither
        /// requires nor clears the message, so a true flag with a null message can be stored and
        /// serialized.
        /// </summary>
        private bool hasPrePage;

        private string prePageMessage;

        private int prePageDuration;

        private string preQuestionDescription;

        private int preQuestionDuration;

        /// <summary>
        /// live and safe are plain flags copied through serialization; no logic in this class reads
        /// them.
        /// </summary>
        private bool live;

        private bool safe;

        /// <summary>
        /// nextPullDelay and questionDataPeriod are longs kept exactly as given, with no default,
        /// conversion or bound applied here.
        /// </summary>
        private long nextPullDelay;

        private bool hasReveal;

        /// <summary>
        /// Null means no reveal start was set. The pairing with hasReveal is not enforced, so test
        /// the nullable value itself before using it.
        /// </summary>
        private DateTime? revealStart;

        private bool hasQuestion;

        /// <summary>
        /// As with revealStart, a true hasQuestion does not guarantee this value is non-null.
        /// </summary>
        private DateTime? questionStart;

        /// <summary>
        /// synced only carries whatever value a caller assigns, and that value survives a
        /// serialization round trip. No member here sets it.
        /// </summary>
        private bool synced;

        private long questionDataPeriod;
		
		/// <summary>
		/// prize may be null while hasPrize is true, and the reverse. A non-null Prize is
		/// serialized through its own GetObjectData and its own key set, nested under the "prize"
		/// key.
		/// </summary>
		private int prizeDuration;
		
		private bool hasPrize;
		
		private Prize prize;

        /// <summary>
        /// hasPyramid does not gate pyramidNumber. The number is stored and serialized even when
        /// the flag is false.
        /// </summary>
        private bool hasPyramid;

        private int pyramidNumber;

        /// <summary>
        /// answersCorrectCount is only set from outside. Nothing in this class counts answers to
        /// produce it.
        /// </summary>
        private int answersCorrectCount;

        /// <summary>
        /// questionImage is an Asset object held alongside the three URL strings, and the class
        /// does not fill either one from the other.
        /// </summary>
        private Asset questionImage;

        /// <summary>
        /// encrypted is only a marker. No member of this class encrypts or decrypts questionText or
        /// the answer texts, so they hold whatever was assigned whether the flag is true or false.
        /// </summary>
        private bool encrypted;

        /// <summary>
        /// Leaves every reference field null, numbers at zero, flags false, both nullable dates
        /// null and questionType at its zero value. Callers then populate the question through the
        /// properties.
        /// </summary>
        public Question()
        {

        }
		
		/// <summary>
		/// Run by the formatter during deserialization. Each GetValue call throws
		/// SerializationException if its key is absent, so once a read for a new field is added
		/// here, data written before that field existed can no longer be read.
		/// </summary>
		public Question(SerializationInfo info, StreamingContext context)
        {
            // Reset the property value using the GetValue method.
            questionText = (string)info.GetValue("questionText", typeof(string));
            questionId = (long)info.GetValue("questionId", typeof(long));
            gameGroupId = (long)info.GetValue("gameGroupId", typeof(long));
            gameConfigId = (long)info.GetValue("gameConfigId", typeof(long));
            gameInstanceId = (GameInstanceId)info.GetValue("gameInstanceId", typeof(GameInstanceId));
            answer1Text = (string)info.GetValue("answer1Text", typeof(string));
            answer2Text = (string)info.GetValue("answer2Text", typeof(string));
            answer3Text = (string)info.GetValue("answer3Text", typeof(string));
            questionSequenceNumber = (int)info.GetValue("questionSequenceNumber", typeof(int));
            // Read as an int and cast to the enum, mirroring the int written by GetObjectData. An
            // int with no matching QuestionType member is accepted without error and gives an
            // undefined enum value.
            questionType = (QuestionType)(int)info.GetValue("questionType", typeof(int));
            questionDuration = (int)info.GetValue("questionDuration", typeof(int));
            answerDuration = (int)info.GetValue("answerDuration", typeof(int));
            checkingAnswerDuration = (int)info.GetValue("checkingAnswerDuration", typeof(int));
            calcAnswerDuration = (int)info.GetValue("calcAnswerDuration", typeof(int));
            checkingSuccessDuration = (int)info.GetValue("checkingSuccessDuration", typeof(int));
            resultDuration = (int)info.GetValue("resultDuration", typeof(int));
            resultConfirmDuration = (int)info.GetValue("resultConfirmDuration", typeof(int));
            questionGetReadyDuration = (int)info.GetValue("questionGetReadyDuration", typeof(int));
            pyramidsSummaryPageDuration = (int)info.GetValue("pyramidsSummaryPageDuration", typeof(int));
            questionAssetLowUrl = (string)info.GetValue("questionAssetLowUrl", typeof(string));
            questionAssetMidUrl = (string)info.GetValue("questionAssetMidUrl", typeof(string));
            questionAssetHighUrl = (string)info.GetValue("questionAssetHighUrl", typeof(string));
            correctAnswer = (Answer)info.GetValue("correctAnswer", typeof(Answer));
            hasPrePage = (bool)info.GetValue("hasPrePage", typeof(bool));
            prePageMessage = (string)info.GetValue("prePageMessage", typeof(string));
            prePageDuration = (int)info.GetValue("prePageDuration", typeof(int));
            preQuestionDescription = (string)info.GetValue("preQuestionDescription", typeof(string));
            preQuestionDuration = (int)info.GetValue("preQuestionDuration", typeof(int));
            live = (bool)info.GetValue("live", typeof(bool));
            safe = (bool)info.GetValue("safe", typeof(bool));
            nextPullDelay = (long)info.GetValue("nextPullDelay", typeof(long));
            hasReveal = (bool)info.GetValue("hasReveal", typeof(bool));
            // Casting the boxed result to DateTime? covers both cases: a stored null comes back as
            // null, and a stored DateTime becomes a nullable that holds a value.
            revealStart = (DateTime?)info.GetValue("revealStart", typeof(DateTime?));
            hasQuestion = (bool)info.GetValue("hasQuestion", typeof(bool));
            questionStart = (DateTime?)info.GetValue("questionStart", typeof(DateTime?));
            synced = (bool)info.GetValue("synced", typeof(bool));
            questionDataPeriod = (long)info.GetValue("questionDataPeriod", typeof(long));
			prizeDuration = (int)info.GetValue("prizeDuration", typeof(int));
			hasPrize = (bool)info.GetValue("hasPrize", typeof(bool));
			// Prize implements ISerializable, so the formatter rebuilds it through its own
			// deserializing constructor. A prize written as null is read back as null.
			prize = (Prize)info.GetValue("prize", typeof(Prize));
            hasPyramid = (bool)info.GetValue("hasPyramid", typeof(bool));
            pyramidNumber = (int)info.GetValue("pyramidNumber", typeof(int));
            answersCorrectCount = (int)info.GetValue("answersCorrectCount", typeof(int));
			questionImage = (Asset)info.GetValue("questionImage", typeof(Asset));
            encrypted = (bool)info.GetValue("encrypted", typeof(bool));
        }

        public int AnswersCorrectCount { 
            get { return answersCorrectCount; }
            set { answersCorrectCount = value; }
        }

		public Asset QuestionImage {
			get {
				return questionImage;
			}
			set {
				questionImage = value;
			}
		}
		
        public string QuestionText
        {
            get
            {
                return questionText;
            }
            set
            {
                questionText = value;
            }
        }

        public long QuestionId
        {
            get
            {
                return questionId;
            }
            set
            {
                questionId = value;
            }
        }


        public long GameGroupId
        {
            get
            {
                return gameGroupId;
            }
            set
            {
                gameGroupId = value;
            }
        }

        public long GameConfigId
        {
            get
            {
                return gameConfigId;
            }
            set
            {
                gameConfigId = value;
            }
        }

        public GameInstanceId GameInstanceId
        {
            get
            {
                return gameInstanceId;
            }
            set
            {
                gameInstanceId = value;
            }
        }

        public string Answer1Text
        {
            get
            {
                return answer1Text;
            }
            set
            {
                answer1Text = value;
            }
        }

        public string Answer2Text
        {
            get
            {
                return answer2Text;
            }
            set
            {
                answer2Text = value;
            }
        }

        public string Answer3Text
        {
            get
            {
                return answer3Text;
            }
            set
            {
                answer3Text = value;
            }
        }

        public int QuestionSequenceNumber
        {
            get
            {
                return questionSequenceNumber;
            }
            set
            {
                questionSequenceNumber = value;
            }
        }

        /// <summary>
        /// Setting a value outside the defined members is not rejected here, and GetObjectData
        /// later writes it out as its raw int.
        /// </summary>
        public QuestionType QuestionType
        {
            get
            {
                return questionType;
            }
            set
            {
                questionType = value;
            }
        }

        public int QuestionDuration
        {
            get
            {
                return questionDuration;
            }
            set
            {
                questionDuration = value;
            }
        }

        public int AnswerDuration
        {
            get
            {
                return answerDuration;
            }
            set
            {
                answerDuration = value;
            }
        }

        public int CheckingAnswerDuration
        {
            get
            {
                return checkingAnswerDuration;
            }
            set
            {
                checkingAnswerDuration = value;
            }
        }

        public int CalcAnswerDuration
        {
            get
            {
                return calcAnswerDuration;
            }
            set
            {
                calcAnswerDuration = value;
            }
        }

        public int CheckingSuccessDuration
        {
            get
            {
                return checkingSuccessDuration;
            }
            set
            {
                checkingSuccessDuration = value;
            }
        }

        public int ResultDuration
        {
            get
            {
                return resultDuration;
            }
            set
            {
                resultDuration = value;
            }
        }

        public int ResultConfirmDuration
        {
            get
            {
                return resultConfirmDuration;
            }
            set
            {
                resultConfirmDuration = value;
            }
        }

        public int QuestionGetReadyDuration
        {
            get
            {
                return questionGetReadyDuration;
            }
            set
            {
                questionGetReadyDuration = value;
            }
        }

        public int PyramidsSummaryPageDuration
        {
            get
            {
                return pyramidsSummaryPageDuration;
            }
            set
            {
                pyramidsSummaryPageDuration = value;
            }
        }

        public string QuestionAssetLowUrl
        {
            get
            {
                return questionAssetLowUrl;
            }
            set
            {
                questionAssetLowUrl = value;
            }
        }

        public string QuestionAssetMidUrl
        {
            get
            {
                return questionAssetMidUrl;
            }
            set
            {
                questionAssetMidUrl = value;
            }
        }

        public string QuestionAssetHighUrl
        {
            get
            {
                return questionAssetHighUrl;
            }
            set
            {
                questionAssetHighUrl = value;
            }
        }

        public Answer CorrectAnswer
        {
            get
            {
                return correctAnswer;
            }
            set
            {
                correctAnswer = value;
            }
        }

        public bool HasPrePage
        {
            get
            {
                return hasPrePage;
            }
            set
            {
                hasPrePage = value;
            }
        }

        public string PrePageMessage
        {
            get
            {
                return prePageMessage;
            }
            set
            {
                prePageMessage = value;
            }
        }

        public int PrePageDuration
        {
            get
            {
                return prePageDuration;
            }
            set
            {
                prePageDuration = value;
            }
        }

        public string PreQuestionDescription
        {
            get
            {
                return preQuestionDescription;
            }
            set
            {
                preQuestionDescription = value;
            }
        }

        public int PreQuestionDuration
        {
            get
            {
                return preQuestionDuration;
            }
            set
            {
                preQuestionDuration = value;
            }
        }

        public bool Live
        {
            get
            {
                return live;
            }
            set
            {
                live = value;
            }
        }

        public bool Safe
        {
            get
            {
                return safe;
            }
            set
            {
                safe = value;
            }
        }

        public long NextPullDelay
        {
            get
            {
                return nextPullDelay;
            }
            set
            {
                nextPullDelay = value;
            }
        }

        public bool HasReveal
        {
            get
            {
                return hasReveal;
            }
            set
            {
                hasReveal = value;
            }
        }

        public DateTime? RevealStart
        {
            get
            {
                return revealStart;
            }
            set
            {
                revealStart = value;
            }
        }

        public bool HasQuestion
        {
            get
            {
                return hasQuestion;
            }
            set
            {
                hasQuestion = value;
            }
        }

        public DateTime? QuestionStart
        {
            get
            {
                return questionStart;
            }
            set
            {
                questionStart = value;
            }
        }

        public bool Synced
        {
            get
            {
                return synced;
            }
            set
            {
                synced = value;
            }
        }

        public long QuestionDataPeriod
        {
            get
            {
                return questionDataPeriod;
            }
            set
            {
                questionDataPeriod = value;
            }
        }
		
		public int PrizeDuration
		{
			get
			{
				return prizeDuration;
			}
			set
			{
				prizeDuration = value;
			}
		} 
		
		public bool HasPrize
		{
			get
			{
				return hasPrize;
			}
			set
			{
				hasPrize = value;
			}
		} 
		
		/// <summary>
		/// Returns the same Prize instance that was assigned, so changes made through it are seen
		/// by every holder of that instance.
		/// </summary>
		public Prize Prize
		{
			get
			{
				return prize;
			}
			set
			{
				prize = value;
			}
		} 

        public bool HasPyramid
        {
            get
            {
                return hasPyramid;
            }
            set
            {
                hasPyramid = value;
            }
        }

        public int PyramidNumber
        {
            get
            {
                return pyramidNumber;
            }
            set
            {
                pyramidNumber = value;
            }
        }

        public bool Encrypted
        {
            get
            {
                return encrypted;
            }
            set
            {
                encrypted = value;
            }
        }

        /// <summary>
        /// Writes all 45 fields under keys that match the deserializing constructor one for one.
        /// The two nullable dates are added with an explicit DateTime? type, so each entry carries
        /// that type whether or not it holds a value.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("questionText", questionText);
            info.AddValue("questionId", questionId);
            info.AddValue("gameGroupId", gameGroupId);
            info.AddValue("gameConfigId", gameConfigId);
            info.AddValue("gameInstanceId", gameInstanceId);
            info.AddValue("answer1Text", answer1Text);
            info.AddValue("answer2Text", answer2Text);
            info.AddValue("answer3Text", answer3Text);
            info.AddValue("questionSequenceNumber", questionSequenceNumber);
            // Must stay an int to match the typeof(int) read in the constructor.
            info.AddValue("questionType", (int)questionType);
            info.AddValue("questionDuration", questionDuration);
            info.AddValue("answerDuration", answerDuration);
            info.AddValue("checkingAnswerDuration", checkingAnswerDuration);
            info.AddValue("calcAnswerDuration", calcAnswerDuration);
            info.AddValue("checkingSuccessDuration", checkingSuccessDuration);
            info.AddValue("resultDuration", resultDuration);
            info.AddValue("resultConfirmDuration", resultConfirmDuration);
            info.AddValue("questionGetReadyDuration", questionGetReadyDuration);
            info.AddValue("pyramidsSummaryPageDuration", pyramidsSummaryPageDuration);
            info.AddValue("questionAssetLowUrl", questionAssetLowUrl);
            info.AddValue("questionAssetMidUrl", questionAssetMidUrl);
            info.AddValue("questionAssetHighUrl", questionAssetHighUrl);
            info.AddValue("correctAnswer", correctAnswer);
            info.AddValue("hasPrePage", hasPrePage);
            info.AddValue("prePageMessage", prePageMessage);
            info.AddValue("prePageDuration", prePageDuration);
            info.AddValue("preQuestionDescription", preQuestionDescription);
            info.AddValue("preQuestionDuration", preQuestionDuration);
            info.AddValue("live", live);
            info.AddValue("safe", safe);
            info.AddValue("nextPullDelay", nextPullDelay);
            info.AddValue("hasReveal", hasReveal);
            info.AddValue("revealStart", revealStart, typeof(DateTime?));
            info.AddValue("hasQuestion", hasQuestion);
            info.AddValue("questionStart", questionStart, typeof(DateTime?));
            info.AddValue("synced", synced);
            info.AddValue("questionDataPeriod", questionDataPeriod);
			info.AddValue("prizeDuration", prizeDuration);
			info.AddValue("hasPrize", hasPrize);
			// A null prize is written as a null entry. A non-null one serializes through
			// Prize.GetObjectData.
			info.AddValue("prize", prize);
            info.AddValue("hasPyramid", hasPyramid);
            info.AddValue("pyramidNumber", pyramidNumber);
            info.AddValue("answersCorrectCount", answersCorrectCount);
			info.AddValue("questionImage", questionImage);
            info.AddValue("encrypted", encrypted);
        }

        /// <summary>
        /// Prints all 45 fields by their private names, and placeholders {0} to {44} line up with
        /// the argument list in the same order. A new field needs a placeholder and an argument in
        /// matching positions. Null values such as an unset prize print as empty text, and nested
        /// objects print through their own ToString, so a set Prize shows its bracketed form.
        /// </summary>
        public override string ToString()
        {
            return string.Format(@"[Question: questionText={0}, questionId={1}, gameGroupId={2}, gameConfigId={3}, gameInstanceId={4}, answer1Text={5}, answer2Text={6}, answer3Text={7}, questionSequenceNumber={8}, questionType={9}, questionDuration={10}, answerDuration={11}, checkingAnswerDuration={12}, calcAnswerDuration={13}, checkingSuccessDuration={14}, resultDuration={15}, resultConfirmDuration={16}, questionGetReadyDuration={17}, pyramidsSummaryPageDuration={18}, questionAssetLowUrl={19}, questionAssetMidUrl={20}, questionAssetHighUrl={21}, correctAnswer={22}, hasPrePage={23}, prePageMessage={24}, prePageDuration={25}, preQuestionDescription={26}, preQuestionDuration={27}, live={28}, safe={29}, nextPullDelay={30}, hasReveal={31}, revealStart={32}, hasQuestion={33}, questionStart={34}, synced={35}, questionDataPeriod={36}, prizeDuration={37}, hasPrize={38}, prize={39}, hasPyramid={40}, pyramidNumber={41}, answersCorrectCount={42}, questionImage={43}, encrypted={44}]", questionText, questionId, gameGroupId, gameConfigId, gameInstanceId, answer1Text, answer2Text, answer3Text, questionSequenceNumber, questionType, questionDuration, answerDuration, checkingAnswerDuration, calcAnswerDuration, checkingSuccessDuration, resultDuration, resultConfirmDuration, questionGetReadyDuration, pyramidsSummaryPageDuration, questionAssetLowUrl, questionAssetMidUrl, questionAssetHighUrl, correctAnswer, hasPrePage, prePageMessage, prePageDuration, preQuestionDescription, preQuestionDuration, live, safe, nextPullDelay, hasReveal, revealStart, hasQuestion, questionStart, synced, questionDataPeriod, prizeDuration, hasPrize, prize, hasPyramid, pyramidNumber, answersCorrectCount, questionImage, encrypted);
        }
    }
}
