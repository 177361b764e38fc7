/*
 * Carries what the client holds about one game: identifiers, pricing and join flags, start, end,
 * join and pay time windows, user messages and links, timing tolerances, round settings, the
 * endgame, wakeups, themes and questions. Most members are a property over a field with no checks.
 * Persistent fields go to binary serialization under a version number, and reading treats data
 * without that number as version 1, reading the version 2 key only when present. Three runtime
 * fields are left out of serialization, so they return to their defaults after a save and load.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {

    [Serializable]
    public class GameInstance : ISerializable {
        /// <summary>
        /// GetObjectData writes this first and the constructor checks it; keys added after version
        /// 1, here only answerLockingEnabled, are read behind a version test.
        /// </summary>
        public const int BINARY_SERIALIZATION_VERSION = 2;

        // GameGroup fields
        private long gameGroupId;
        
        // Game config fields
        private bool symmetric = true;

        // Game fields
        private long gameConfigId;
        private long gameId;
        private string productId;
        private bool encrypted;
        private long playerLimit;
        private bool freeGame;
        /// <summary>
        /// The game, join and pay windows are independent start and end pairs; this class stores
        /// them as given and does not relate one to another.
        /// </summary>
        private DateTime gameStartTime;
        private DateTime gameEndTime;
        private DateTime joinGameStartTime;
        private DateTime joinGameEndTime;
        private DateTime payGameStartTime;
        private DateTime payGameEndTime;
        /// <summary>
        /// The message strings and the two URLs are stored and serialized as given, and may be
        /// null.
        /// </summary>
        private string tooLateToDownloadGame;
        private string noGameScheduledMessage;
        private string tooLateToPayMessage;
        private string missedGameMessage;
        private string shopUrl;
        private string infoUrl;
        private long postAnswerExtraTimeAfter;
        private long questionExtraTimeAfter;
        private long preGameBlackout;
        private long postGameBlackout;
        private long preTimeWindowTolerance;
        private string uleAccountMobiSite;

        // Additional Revolution config
        private long joinGameDuration;
        private int pyramidsCount;
        private bool hasEndgameSequence;
        private string themeUrl;

        /// <summary>
        /// Serialized through Endgame's own GetObjectData when non-null; a null value is written
        /// and read back as null.
        /// </summary>
        private Endgame endgame;
        /// <summary>
        /// Arrays are written and read whole and may be null; GetQuestion and GetQuestionsCount
        /// treat a null questions array as empty.
        /// </summary>
        private Wakeup[] wakeups;
        private Theme[] themes;
        private Question[] questions;
        
        /// <summary>
        /// Runtime only: GetObjectData does not write it and the constructor does not read it, so
        /// it is null after deserialization. The attribute alone would not exclude it, because
        /// ISerializable makes GetObjectData decide what is stored.
        /// </summary>
        [NonSerialized]
        private long? ondemandGameId;
        /// <summary>
        /// These three enums travel as their integer values and are cast back on read, so
        /// renumbering or reordering an enum changes what stored data means.
        /// </summary>
        private GameType gameType;
		private GameMode gameMode;
		private GameCategory gameCategory;

        /// <summary>
        /// Rebuilt through GameInstanceId's own serialization; id equality there compares only the
        /// game number.
        /// </summary>
        private GameInstanceId gameInstanceId;
        /// <summary>
        /// Like symmetric, the initializer makes this true for new instances, and the
        /// deserialization constructor then overwrites it with the stored value.
        /// </summary>
        private bool timeSyncRequired = true;

        /// <summary>
        /// Runtime only: false after every save and load, since neither serialization method
        /// handles it.
        /// </summary>
        [NonSerialized]
        private bool gameJoined;

        /// <summary>
        /// Runtime only as well: null after deserialization until set again.
        /// </summary>
        [NonSerialized]
        private String serverAddress;

        private bool joiningRequired; //Denotes whether game requires joining

        private DateTime gameStartTimeForDecryption;

        /// <summary>
        /// Version 2 addition; data read as version 1 leaves it false.
        /// </summary>
        [OptionalField(VersionAdded=2)]
        private bool answerLockingEnabled;

        /// <summary>
        /// Leaves every field at its initializer or default, so symmetric and timeSyncRequired
        /// start true and everything else is zero, false or null.
        /// </summary>
        public GameInstance() {}

        /// <summary>
        /// Every version 1 key is read unconditionally, so data lacking any of them fails with an
        /// exception rather than falling back to a default.
        /// </summary>
        public GameInstance(SerializationInfo info, StreamingContext context) {
            int binSerVersion;
            try {
                // Any exception here, including a missing key, is taken to mean data written
                // before the version key existed.
                binSerVersion = (int) info.GetValue("binarySerializationVersion", typeof(int));
            } catch { // Before BINARY_SERIALIZATION_VERSION was introduced
                binSerVersion = 1;
            }
            // Holds the version 1 key set; data written by this class passes the test, since
            // GetObjectData stores version 2.
            if (binSerVersion >= 1) {
                this.gameGroupId = (long) info.GetValue("gameGroupId", typeof(long));
                this.gameConfigId = (long) info.GetValue("gameConfigId", typeof(long));
                this.gameId = (long) info.GetValue("gameId", typeof(long));
                this.productId = (string) info.GetValue("productId", typeof(string));
                this.encrypted = (bool) info.GetValue("encrypted", typeof(bool));
                this.playerLimit = (long) info.GetValue("playerLimit", typeof(long));
                this.freeGame = (bool) info.GetValue("freeGame", typeof(bool));
                this.gameStartTime = (DateTime) info.GetValue("gameStartTime", typeof(DateTime));
                this.gameEndTime = (DateTime) info.GetValue("gameEndTime", typeof(DateTime));
                this.joinGameStartTime = (DateTime) info.GetValue("joinGameStartTime", typeof(DateTime));
                this.joinGameEndTime = (DateTime) info.GetValue("joinGameEndTime", typeof(DateTime));
                this.payGameStartTime = (DateTime) info.GetValue("payGameStartTime", typeof(DateTime));
                this.payGameEndTime = (DateTime) info.GetValue("payGameEndTime", typeof(DateTime));
                this.tooLateToDownloadGame = (string) info.GetValue("tooLateToDownloadGame", typeof(string));
                this.noGameScheduledMessage = (string) info.GetValue("noGameScheduledMessage", typeof(string));
                this.tooLateToPayMessage = (string) info.GetValue("tooLateToPayMessage", typeof(string));
                this.missedGameMessage = (string) info.GetValue("missedGameMessage", typeof(string));
                this.shopUrl = (string) info.GetValue("shopUrl", typeof(string));
                this.infoUrl = (string) info.GetValue("infoUrl", typeof(string));
                this.postAnswerExtraTimeAfter = (long) info.GetValue("postAnswerExtraTimeAfter", typeof(long));
                this.questionExtraTimeAfter = (long) info.GetValue("questionExtraTimeAfter", typeof(long));
                this.preGameBlackout = (long) info.GetValue("preGameBlackout", typeof(long));
                this.postGameBlackout = (long) info.GetValue("postGameBlackout", typeof(long));
                this.preTimeWindowTolerance = (long) info.GetValue("preTimeWindowTolerance", typeof(long));
                this.uleAccountMobiSite = (string) info.GetValue("uleAccountMobiSite", typeof(string));
                this.joinGameDuration = (long) info.GetValue("joinGameDuration", typeof(long));
                this.pyramidsCount = (int) info.GetValue("pyramidsCount", typeof(int));
                this.hasEndgameSequence = (bool) info.GetValue("hasEndgameSequence", typeof(bool));
                this.themeUrl = (string) info.GetValue("themeUrl", typeof(string));
                // A non-null Endgame is rebuilt through its own serialization constructor, which
                // needs all six of its keys.
                this.endgame = (Endgame) info.GetValue("endgame", typeof(Endgame));
                this.wakeups = (Wakeup[]) info.GetValue("wakeups", typeof(Wakeup[]));
                this.themes = (Theme[]) info.GetValue("themes", typeof(Theme[]));
                this.questions = (Question[]) info.GetValue("questions", typeof(Question[]));
                this.timeSyncRequired = (bool) info.GetValue("timeSyncRequired", typeof(bool));
                // The double cast unboxes the stored int and converts it to the enum.
                this.gameType = (GameType) (int) info.GetValue("gameType", typeof(int));
                this.gameMode = (GameMode) (int) info.GetValue("gameMode", typeof(int));
                this.gameCategory = (GameCategory) (int) info.GetValue("gameCategory", typeof(int));
                this.symmetric = (bool) info.GetValue("symmetric", typeof(bool));
                this.gameInstanceId = (GameInstanceId) info.GetValue("gameInstanceId", typeof(GameInstanceId));
                this.joiningRequired = (bool) info.GetValue("joiningRequired", typeof(bool));
                this.gameStartTimeForDecryption = (DateTime) info.GetValue("gameStartTimeForDecryption", typeof(DateTime));
            }
            // Only data written at version 2 or later has this key; earlier data keeps the default
            // false.
            if (binSerVersion >= 2) {
                this.answerLockingEnabled = (bool) info.GetValue("answerLockingEnabled", typeof(bool));
            }
        }

        /// <summary>
        /// These accessors store and return their fields with no checks; nulls, negative numbers
        /// and empty strings pass through unchanged.
        /// </summary>
        public long GameGroupId {
            get { return this.gameGroupId; }
            set { this.gameGroupId = value; }
        }
        public long GameConfigId {
            get { return this.gameConfigId; }
            set { this.gameConfigId = value; }
        }
        public long GameId {
            get { return this.gameId; }
            set { this.gameId = value; }
        }
        public string ProductId {
            get { return this.productId; }
            set { this.productId = value; }
        }
        public bool Encrypted {
            get { return this.encrypted; }
            set { this.encrypted = value; }
        }
        public long PlayerLimit {
            get { return this.playerLimit; }
            set { this.playerLimit = value; }
        }
        public bool FreeGame {
            get { return this.freeGame; }
            set { this.freeGame = value; }
        }
        public DateTime GameStartTime {
            get { return this.gameStartTime; }
            set { this.gameStartTime = value; }
        }
        public DateTime GameEndTime {
            get { return this.gameEndTime; }
            set { this.gameEndTime = value; }
        }
        public DateTime JoinGameStartTime {
            get { return this.joinGameStartTime; }
            set { this.joinGameStartTime = value; }
        }
        public DateTime JoinGameEndTime {
            get { return this.joinGameEndTime; }
            set { this.joinGameEndTime = value; }
        }
        public DateTime PayGameStartTime {
            get { return this.payGameStartTime; }
            set { this.payGameStartTime = value; }
        }
        public DateTime PayGameEndTime {
            get { return this.payGameEndTime; }
            set { this.payGameEndTime = value; }
        }
        public String TooLateToDownloadGame {
            get { return this.tooLateToDownloadGame; }
            set { this.tooLateToDownloadGame = value; }
        }
        public String NoGameScheduledMessage {
            get { return this.noGameScheduledMessage; }
            set { this.noGameScheduledMessage = value; }
        }
        public String TooLateToPayMessage {
            get { return this.tooLateToPayMessage; }
            set { this.tooLateToPayMessage = value; }
        }
        public String MissedGameMessage {
            get { return this.missedGameMessage; }
            set { this.missedGameMessage = value; }
        }
        public String ShopUrl {
            get { return this.shopUrl; }
            set { this.shopUrl = value; }
        }
        public String InfoUrl {
            get { return this.infoUrl; }
            set { this.infoUrl = value; }
        }
        public long PostAnswerExtraTimeAfter {
            get { return this.postAnswerExtraTimeAfter; }
            set { this.postAnswerExtraTimeAfter = value; }
        }
        public long QuestionExtraTimeAfter {
            get { return this.questionExtraTimeAfter; }
            set { this.questionExtraTimeAfter = value; }
        }
        public long PreGameBlackout {
            get { return this.preGameBlackout; }
            set { this.preGameBlackout = value; }
        }
        public long PostGameBlackout {
            get { return this.postGameBlackout; }
            set { this.postGameBlackout = value; }
        }
        public long PreTimeWindowTolerance {
            get { return this.preTimeWindowTolerance; }
            set { this.preTimeWindowTolerance = value; }
        }
        public string UleAccountMobiSite {
            get { return this.uleAccountMobiSite; }
            set { this.uleAccountMobiSite = value; }
        }
        public long JoinGameDuration {
            get { return this.joinGameDuration; }
            set { this.joinGameDuration = value; }
        }
        public int PyramidsCount {
            get { return this.pyramidsCount; }
            set { this.pyramidsCount = value; }
        }
        public bool HasEndgameSequence {
            get { return this.hasEndgameSequence; }
            set { this.hasEndgameSequence = value; }
        }
        public string ThemeUrl {
            get { return this.themeUrl; }
            set { this.themeUrl = value; }
        }
        public Endgame Endgame {
            get { return this.endgame; }
            set { this.endgame = value; }
        }
        public Wakeup[] Wakeups {
            get { return this.wakeups; }
            set { this.wakeups = value; }
        }
        public Theme[] Themes {
            get { return this.themes; }
            set { this.themes = value; }
        }
        public Question[] Questions {
            get { return this.questions; }
            set { this.questions = value; }
        }

        /// <summary>
        /// True unless a caller sets it otherwise or a stored false is read.
        /// </summary>
        public bool TimeSyncRequired {
            get { return timeSyncRequired; }
            set { timeSyncRequired = value; }
        }

        /// <summary>
        /// Takes a zero-based position and returns null when there are no questions or the position
        /// is past the end. Example: with three questions, 2 returns the last one and 3 returns
        /// null.
        /// </summary>
        public Question GetQuestion(int questionSequenceNumber) {
            if (this.questions!=null && this.questions.Length > questionSequenceNumber) {
                return this.questions[questionSequenceNumber];
            }
            return null;
        }

        /// <summary>
        /// Counts a null questions array as zero, so callers can loop up to it without a null
        /// check.
        /// </summary>
        public int GetQuestionsCount() {
            return this.questions != null ? this.questions.Length : 0;
        }

        /// <summary>
        /// Not serialized; null after a save and load until set again.
        /// </summary>
        public long? OndemandGameId {
            get { return this.ondemandGameId; }
            set { this.ondemandGameId = value; }
        }

        public GameType GameType {
            get { return this.gameType; }
            set { this.gameType = value; }
        }
        
        public GameMode GameMode {
            get { return this.gameMode; }
            set { this.gameMode = value; }
        }
        
        public GameCategory GameCategory {
            get { return this.gameCategory; }
            set { this.gameCategory = value; }
        }

        public bool Symmetric {
            get { return this.symmetric; }
            set { this.symmetric = value; }
        }

        /// <summary>
        /// May be null; the constructor restores whatever was written, including null.
        /// </summary>
        public GameInstanceId GameInstanceId {
            get { return this.gameInstanceId; }
            set { this.gameInstanceId = value; }
        }
        
        /// <summary>
        /// Reset to false by every save and load, since the field is not serialized.
        /// </summary>
        public bool GameJoined {
            get { return this.gameJoined; }
            set { this.gameJoined = value; }
        }
        
        /// <summary>
        /// Not serialized; null after deserialization until set again.
        /// </summary>
        public string ServerAddress {
            get { return this.serverAddress; }
            set { this.serverAddress = value; }
        }
        
        public bool JoiningRequired {
            get { return this.joiningRequired; }
            set { this.joiningRequired = value; }
        }

        public DateTime GameStartTimeForDecryption {
            get { return gameStartTimeForDecryption; }
            set { gameStartTimeForDecryption = value; }
        }

        /// <summary>
        /// False for any instance read from version 1 data.
        /// </summary>
        public bool AnswerLockingEnabled {
            get { return answerLockingEnabled; }
            set { answerLockingEnabled = value; }
        }

        /// <summary>
        /// Writes the version number first, then each persistent field under the key the
        /// constructor reads; ondemandGameId, gameJoined and serverAddress are left out. A key
        /// added here needs a matching read behind a version test, as answerLockingEnabled has, so
        /// older data still loads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));
            info.AddValue("gameGroupId", gameGroupId, typeof(long));
            info.AddValue("gameConfigId", gameConfigId, typeof(long));
            info.AddValue("gameId", gameId, typeof(long));
            info.AddValue("productId", productId, typeof(string));
            info.AddValue("encrypted", encrypted, typeof(bool));
            info.AddValue("playerLimit", playerLimit, typeof(long));
            info.AddValue("freeGame", freeGame, typeof(bool));
            info.AddValue("gameStartTime", gameStartTime, typeof(DateTime));
            info.AddValue("gameEndTime", gameEndTime, typeof(DateTime));
            info.AddValue("joinGameStartTime", joinGameStartTime, typeof(DateTime));
            info.AddValue("joinGameEndTime", joinGameEndTime, typeof(DateTime));
            info.AddValue("payGameStartTime", payGameStartTime, typeof(DateTime));
            info.AddValue("payGameEndTime", payGameEndTime, typeof(DateTime));
            info.AddValue("tooLateToDownloadGame", tooLateToDownloadGame, typeof(string));
            info.AddValue("noGameScheduledMessage", noGameScheduledMessage, typeof(string));
            info.AddValue("tooLateToPayMessage", tooLateToPayMessage, typeof(string));
            info.AddValue("missedGameMessage", missedGameMessage, typeof(string));
            info.AddValue("shopUrl", shopUrl, typeof(string));
            info.AddValue("infoUrl", infoUrl, typeof(string));
            info.AddValue("postAnswerExtraTimeAfter", postAnswerExtraTimeAfter, typeof(long));
            info.AddValue("questionExtraTimeAfter", questionExtraTimeAfter, typeof(long));
            info.AddValue("preGameBlackout", preGameBlackout, typeof(long));
            info.AddValue("postGameBlackout", postGameBlackout, typeof(long));
            info.AddValue("preTimeWindowTolerance", preTimeWindowTolerance, typeof(long));
            info.AddValue("uleAccountMobiSite", uleAccountMobiSite, typeof(string));
            info.AddValue("joinGameDuration", joinGameDuration, typeof(long));
            info.AddValue("pyramidsCount", pyramidsCount, typeof(int));
            info.AddValue("hasEndgameSequence", hasEndgameSequence, typeof(bool));
            info.AddValue("themeUrl", themeUrl, typeof(string));
            info.AddValue("endgame", endgame, typeof(Endgame));
            info.AddValue("wakeups", wakeups, typeof(Wakeup[]));
            info.AddValue("themes", themes, typeof(Theme[]));
            info.AddValue("questions", questions, typeof(Question[]));
            info.AddValue("timeSyncRequired", timeSyncRequired, typeof(bool));
            // Enums are written as int casts, matching the int casts the constructor uses to read
            // them back.
            info.AddValue("gameType", (int) gameType, typeof(int));
            info.AddValue("gameMode", (int) gameMode, typeof(int));
            info.AddValue("gameCategory", (int) gameCategory, typeof(int));
            info.AddValue("symmetric", symmetric, typeof(bool));
            info.AddValue("gameInstanceId", gameInstanceId, typeof(GameInstanceId));
            info.AddValue("joiningRequired", joiningRequired, typeof(bool));
            info.AddValue("gameStartTimeForDecryption", gameStartTimeForDecryption, typeof(DateTime));
            // Written on every save, while the constructor reads it only when the stored version
            // is 2 or more.
            info.AddValue("answerLockingEnabled", answerLockingEnabled, typeof(bool));
        }

        /// <summary>
        /// Also lists the runtime-only fields, so the text can show state that a save and load
        /// would not keep. Nested objects print through their own ToString, and the arrays print
        /// only their type name.
        /// </summary>
        public override string ToString() {
            return string.Format("[GameInstance: gameGroupId={0}, gameConfigId={1}, gameId={2}, productId={3}, encrypted={4}, playerLimit={5}, freeGame={6}, gameStartTime={7}, gameEndTime={8}, joinGameStartTime={9}, joinGameEndTime={10}, payGameStartTime={11}, payGameEndTime={12}, tooLateToDownloadGame={13}, noGameScheduledMessage={14}, tooLateToPayMessage={15}, missedGameMessage={16}, shopUrl={17}, infoUrl={18}, postAnswerExtraTimeAfter={19}, questionExtraTimeAfter={20}, preGameBlackout={21}, postGameBlackout={22}, preTimeWindowTolerance={23}, uleAccountMobiSite={24}, joinGameDuration={25}, pyramidsCount={26}, hasEndgameSequence={27}, themeUrl={28}, endgame={29}, wakeups={30}, themes={31}, questions={32}, ondemandGameId={33}, gameType={34}, gameMode={35}, gameCategory={36}, symmetric={37}, gameInstanceId={38}, timeSyncRequired={39}, gameJoined={40}, serverAddress={41}, joiningRequired{42}, gameStartTimeForDecryption={43}, answerLockingEnabled={44}]", gameGroupId, gameConfigId, gameId, productId, encrypted, playerLimit, freeGame, gameStartTime, gameEndTime, joinGameStartTime, joinGameEndTime, payGameStartTime, payGameEndTime, tooLateToDownloadGame, noGameScheduledMessage, tooLateToPayMessage, missedGameMessage, shopUrl, infoUrl, postAnswerExtraTimeAfter, questionExtraTimeAfter, preGameBlackout, postGameBlackout, preTimeWindowTolerance, uleAccountMobiSite, joinGameDuration, pyramidsCount, hasEndgameSequence, themeUrl, endgame, wakeups, themes, questions, ondemandGameId, gameType, gameMode, gameCategory, symmetric, gameInstanceId, timeSyncRequired, gameJoined, serverAddress, joiningRequired, gameStartTimeForDecryption, answerLockingEnabled);
        }
    }
}
