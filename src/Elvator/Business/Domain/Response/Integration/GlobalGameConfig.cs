/*
 * Holds one game's global configuration: ids, pricing and player flags, schedule windows,
 * user-facing messages, URLs, timing margins and the optional endgame settings. Schedule values
 * such as GameStart and JoinGameEnd are kept as text, while margins and durations are longs with
 * no unit fixed here. ToString prints all 35 values and nests the endgame's own text.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class GlobalGameConfig
	{
		public GlobalGameConfig ()
		{
		}

		public long GameGroupId {
			get;
			set;
		}

		public long GameConfigId {
			get;
			set;
		}

		public long GameId {
			get;
			set;
		}

		public string ProductId {
			get;
			set;
		}

		public bool Encrypted {
			get;
			set;
		}

		public long PlayerLimit {
			get;
			set;
		}

		public bool FreeGame {
			get;
			set;
		}

		public string GameStart {
			get;
			set;
		}

		public string GameEnd {
			get;
			set;
		}

		public string JoinGameStart {
			get;
			set;
		}

		public string JoinGameEnd {
			get;
			set;
		}

		public string PayGameStart {
			get;
			set;
		}

		public string PayGameEnd {
			get;
			set;
		}

		public string TooLateToDownloadGame {
			get;
			set;
		}

		public string NoGameScheduledMessage {
			get;
			set;
		}

		public string TooLateToPayMessage {
			get;
			set;
		}

		public string MissedGameMessage {
			get;
			set;
		}

		public string ShopUrl {
			get;
			set;
		}

		public string InfoUrl {
			get;
			set;
		}

		public long PostAnswerExtraTimeAfter {
			get;
			set;
		}

		public long QuestionExtraTimeAfter {
			get;
			set;
		}

		public long PreGameBlackout {
			get;
			set;
		}

		public long PostGameBlackout {
			get;
			set;
		}

		public long PreTimeWindowTolerance {
			get;
			set;
		}

		public string UleAccountMobiSite {
			get;
			set;
		}

		public long JoinGameDuration {
			get;
			set;
		}

		/// <summary>
		/// PyramidsCount is an int while QuestionDef.PyramidNumber is a string, so comparing them
		/// needs a conversion.
		/// </summary>
		public int PyramidsCount {
			get;
			set;
		}

		/// <summary>
		/// HasEndgameSequence and Endgame are set independently; nothing here keeps the flag and
		/// the object in step, so check both.
		/// </summary>
		public bool HasEndgameSequence {
			get;
			set;
		}

		public EndgameDef Endgame {
			get; 
			set;
		}

		public long OndemandGameId {
			get;
			set;
		}

		public string GameType {
			get;
			set;
		}

		public string GameMode {
			get;
			set;
		}

		public string GameCategory {
			get;
			set;
		}

		public bool Symmetric {
			get;
			set;
		}

		public bool AnswerLockingEnabled {
			get;
			set;
		}

		public override string ToString ()
		{
			// Indexes {0} to {34} match the arguments in order; a null Endgame prints as empty
			// text rather than throwing on ToString. Labels here are lower camel case, unlike the
			// property names.
			return string.Format ("[XMLGlobalGameConfig: gameGroupId={0}, gameConfigId={1}, gameId={2}," +
				" productId={3}, encrypted={4}, playerLimit={5},freeGame={6}, gameStart={7}, gameEnd={8}, joinGameStart={9}," +
				" joinGameEnd={10}, payGameStart={11}, payGameEnd={12}, tooLateToDownloadGame={13},noGameScheduledMessage={14}," +
				" tooLateToPayMessage={15}, missedGameMessage={16}, shopUrl={17}, infoUrl={18}, postAnswerExtraTimeAfter={19}," +
				"questionExtraTimeAfter={20}, preGameBlackout={21}, postGameBlackout={22}, preTimeWindowTolerance={23}, uleAccountMobiSite={24}," +
				" joinGameDuration={25},pyramidsCount={26}, hasEndgameSequence={27}, endgame={28}, ondemandGameId={29}, gameType={30}, gameMode={31}," +
				" gameCategory={32}, symmetric={33}, answerLockingEnabled={34}]",
				GameGroupId, GameConfigId, GameId, ProductId, Encrypted, PlayerLimit, FreeGame, GameStart, GameEnd,
				JoinGameStart, JoinGameEnd, PayGameStart, PayGameEnd, TooLateToDownloadGame,
				NoGameScheduledMessage, TooLateToPayMessage, MissedGameMessage, ShopUrl, InfoUrl,
				PostAnswerExtraTimeAfter, QuestionExtraTimeAfter, PreGameBlackout, PostGameBlackout,
				PreTimeWindowTolerance, UleAccountMobiSite, JoinGameDuration, PyramidsCount, HasEndgameSequence,
				(Endgame == null) ? string.Empty: Endgame.ToString(),
				OndemandGameId, GameType, GameMode, GameCategory, Symmetric, AnswerLockingEnabled);
		}
	}
}
