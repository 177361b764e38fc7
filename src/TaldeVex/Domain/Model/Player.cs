/*
 * Holds the client's state for one player: game and configuration ids, server time offset,
 * answers, account and profile data, client-update state, and many settings kept only in memory.
 * Custom ISerializable code persists a fixed subset under string keys together with a version
 * number. GetObjectData writes every key, and the deserialization constructor reads keys grouped
 * by the version that added them, so data written at version 1 still loads at version 2. Fields
 * marked [NonSerialized] are never written and come back at their type defaults after loading, so
 * callers must set them again.
 */
using System;
using System.Runtime.Serialization;

using MisaTro.Tools;
using MisaTro.Utilities;

namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public class Player : ISerializable
	{
        /// <summary>
        /// Stored as its int value under 'gender', so these explicit numbers must stay the same for
        /// saved data to keep its meaning.
        /// </summary>
        public enum GenderChoice
        {
            UNSET = -1,
            FEMALE = 0,
            MALE = 1,
            SKIPPED = 2
        }

		#region Constants

		/// <summary>
		/// Written as 'binarySerializationVersion'. The constructor reads 'gender' only when the
		/// stored version is 2 or more.
		/// </summary>
		public const int BINARY_SERIALIZATION_VERSION = 2;
		
		#endregion

        #region Members

		/// <summary>
		/// The field initializer also runs in the deserialization constructor, so data saved at
		/// version 1 leaves the gender as UNSET.
		/// </summary>
		[OptionalField(VersionAdded = 2)]
        GenderChoice _gender = GenderChoice.UNSET;

		
		DateTime blackoutEnd;
		long gameConfigId;
		long currentGameId;
		long serverOffset;
		string emailAddress;
		bool activated;
		bool dataMigrated;
		string migrationData;

		ClientUpdateState gameClientUpdated;
		string gameClientUrl;
		string gameClientUpdateMessage;

		/// <summary>
		/// Every [NonSerialized] field from here on is skipped by GetObjectData and never set by
		/// the deserialization constructor. After loading, each holds 0, false, null or
		/// DateTime.MinValue until it is set again.
		/// </summary>
		[NonSerialized]
		long gameGroupId;
		[NonSerialized]
		ApplicationIds applicationIds;
		[NonSerialized]
		int balance;
		[NonSerialized]
		bool registeredForFreeGame;
		[NonSerialized]
		string smsShortCode;
		[NonSerialized]
		string smsKeyword;
		[NonSerialized]
		string smsMessageBody;
		[NonSerialized]
		string smsIOSMessageBody;
		[NonSerialized]
		bool nextGameAvailable;
		[NonSerialized]
		bool timeSyncRequired;
		[NonSerialized]
		int syncHttpTimeoutInMillis;
		[NonSerialized]
		int maxNetworkLatencyInMillis;
		[NonSerialized]
		string applicationUrl;
		[NonSerialized]
		int checkSuccessPercent;
		[NonSerialized]
		int postAnswerPercent;
		[NonSerialized]
		decimal randomValue;
		[NonSerialized]
		bool inSample;
		[NonSerialized]
		DateTime joinGameEnd;
		[NonSerialized]
		bool syncWithServer;
		[NonSerialized]
		string regionVersion;
        
		/// <summary>
		/// Replaced as a whole by the deserialized dictionary; the initializer only gives new
		/// Player instances an empty one.
		/// </summary>
		ConcurrentDictionary<string, Answer> playerAnswers = new ConcurrentDictionary<string, Answer>();

        //NOTE: when you add anything here, also increment Player.BINARY_SERIALIZATION_VERSION
        
		int age = -1;
		/// <summary>
		/// Like age above, dob and newPlayer start at DateTime.MinValue and true for new instances,
		/// and stored values overwrite them on load.
		/// </summary>
		DateTime dob = DateTime.MinValue;
        bool newPlayer = true;
		
        #endregion
        
		#region Constructors
		
		public Player ()
		{
		}
		
		/// <summary>
		/// Deserialization constructor. A missing version key makes GetValue throw, and the catch
		/// maps that to version 1.
		/// </summary>
		public Player (SerializationInfo info, StreamingContext context)
		{
			int version;
			try
			{
			    version = (int) info.GetValue("binarySerializationVersion", typeof(int));
			}
			catch
			{
				version = 1;
			}
			
			
			// Keys present since version 1. GetValue throws for a missing key, so a later field
			// must be read only under a higher version check, as gender is below.
			if (version >= 1)
			{
				blackoutEnd = (DateTime) info.GetValue("blackoutEnd", typeof(DateTime));
				gameConfigId = (long) info.GetValue("gameConfigId", typeof(long));
				currentGameId = (long) info.GetValue("currentGameId", typeof(long));
				serverOffset = (long) info.GetValue ("serverOffset", typeof(long));
				playerAnswers = (ConcurrentDictionary<string, Answer>) info.GetValue("playerAnswers",  typeof(ConcurrentDictionary<string, Answer>));
				emailAddress = (string) info.GetValue("emailAddress", typeof(string));
				activated = (bool) info.GetValue("activated", typeof(bool));
				age = (int) info.GetValue("age", typeof(int));
				dob = (DateTime) info.GetValue("dob", typeof(DateTime));
				dataMigrated = (bool) info.GetValue("dataMigrated", typeof(bool));
				migrationData = (string) info.GetValue("migrationData", typeof(string));
				newPlayer = (bool)info.GetValue("newPlayer", typeof(bool));

				// Stored as an int by GetObjectData and cast back here, so the numeric values of
				// ClientUpdateState must stay stable for saved data to keep its meaning.
				gameClientUpdated = (ClientUpdateState) ((int) info.GetValue("gameClientUpdated", typeof(int)));
				gameClientUpdateMessage = (string) info.GetValue("gameClientUpdateMessage", typeof(string));
				gameClientUrl = (string) info.GetValue("gameClientUrl", typeof(string));
			}

            if (version >= 2)
            {
                _gender = (GenderChoice)((int)info.GetValue("gender", typeof(int)));
            }
		}
		
		#endregion
		
		#region Properties

		public long GameGroupId {
			get {
				return this.gameGroupId;
			}
			set {
				gameGroupId = value;
			}
		}
		
		public ApplicationIds ApplicationIds {
			get {
				return this.applicationIds;
			}
			set {
				applicationIds = value;
			}
		}

		public bool Activated {
			get {
				return this.activated;
			}

			set {
				activated = value;
			}
		}
		
		public DateTime BlackoutEnd {
			get {
				return this.blackoutEnd;
			}
			set {
				blackoutEnd = value;
			}
		}
		
		public long ServerOffset {
			get {
				return this.serverOffset;
			}
			set {
				serverOffset = value;
			}
		}
		
		public long GameConfigId {
			get {
				return this.gameConfigId;
			}
			set {
				gameConfigId = value;
			}
		}

		public long CurrentGameId {
			get {
				return this.currentGameId;
			}
			set {
				currentGameId = value;
			}
		}

		/// <summary>
		/// Backed by a [NonSerialized] field, like most of the properties that follow, so its value
		/// does not survive a save and load.
		/// </summary>
		public int Balance {
			get {
				return this.balance;
			}
			set {
				balance = value;
			}
		}

		public bool RegisteredForFreeGame {
			get {
				return this.registeredForFreeGame;
			}
			set {
				registeredForFreeGame = value;
			}
		}

		public string SmsShortCode {
			get {
				return this.smsShortCode;
			}
			set {
				smsShortCode = value;
			}
		}
		
		public string SmsKeyword {
			get {
				return this.smsKeyword;
			}
			set {
				smsKeyword = value;
			}
		}
		
		public string SmsMessageBody {
			get {
				return this.smsMessageBody;
			}
			set {
				smsMessageBody = value;
			}
		}
		
		public bool NextGameAvailable {
			get {
				return this.nextGameAvailable;
			}
			set {
				nextGameAvailable = value;
			}
		}
		
		public bool TimeSyncRequired {
			get {
				return this.timeSyncRequired;
			}
			set {
				timeSyncRequired = value;
			}
		}

		public int SyncHttpTimeoutInMillis {
			get {
				return this.syncHttpTimeoutInMillis;
			}
			set {
				syncHttpTimeoutInMillis = value;
			}
		}

		public int MaxNetworkLatencyInMillis {
			get {
				return this.maxNetworkLatencyInMillis;
			}
			set {
				maxNetworkLatencyInMillis = value;
			}
		}
		
		public ClientUpdateState GameClientUpdated {
			get {
				return this.gameClientUpdated;
			}
			set {
				gameClientUpdated = value;
			}
		}

		public string GameClientUrl {
			get {
				return this.gameClientUrl;
			}
			set {
				gameClientUrl = value;
			}
		}
		
		public string GameClientUpdateMessage {
			get {
				return this.gameClientUpdateMessage;
			}
			set {
				gameClientUpdateMessage = value;
			}
		}


		public string ApplicationUrl
		{
			get { return this.applicationUrl; }
		    set { applicationUrl = value; }
		}

		public int CheckSuccessPercent
		{
			get { return this.checkSuccessPercent; }
		    set { checkSuccessPercent = value; }
		}

		public int PostAnswerPercent
		{
			get { return this.postAnswerPercent; }
		    set { postAnswerPercent = value; }
		}

		public decimal RandomValue
		{
			get { return this.randomValue; }
		    set { randomValue = value; }
		}

		public bool InSample
		{
			get { return this.inSample; }
		    set { inSample = value; }
		}

		public DateTime JoinGameEnd
		{
			get { return this.joinGameEnd; }
		    set { joinGameEnd = value; }
		}

		public bool SyncWithServer
		{
			get { return this.syncWithServer; }
		    set { syncWithServer = value; }
		}

		public string RegionVersion
		{
			get { return this.regionVersion; }
		    set { regionVersion = value; }
		}

		public string SmsIOSMessageBody {
			get {
				return this.smsIOSMessageBody;
			}
			set {
				smsIOSMessageBody = value;
			}
		}

		public ConcurrentDictionary<string, Answer> PlayerAnswers {
			//NOTE: This dictionary is concurrent because theis method is called from
			//      multiple threads, thus potentially causing a dictionary index offset outofrange exception 
			get {
				return playerAnswers;
			}

			set {
				playerAnswers = value;
			}
		}
        
		public string EmailAddress {
			get {
				return this.emailAddress;
			}
			set {
				emailAddress = value;
			}
		}

		public int Age {
			get {
				return this.age;
			}
			set {
				age = value;
			}
		}

		public DateTime Dob {
			get {
				return this.dob;
			}
			set {
				dob = value;
			}
		}

		public bool DataMigrated {
			get {
				return this.dataMigrated;
			}
			set {
				dataMigrated = value;
			}
		}

		public string MigrationData {
			get {
				return this.migrationData;
			}
			set {
				migrationData = value;
			}
		}

        public bool NewPlayer {
            get {
				return this.newPlayer;
			}
			set {
				newPlayer = value;
			}
        }

	    public GenderChoice Gender
	    {
	        get { return _gender;  }
	        set { _gender = value; }
	    }
        
		/// <summary>
		/// Derived rather than stored. It is null until ApplicationIds is set, and it is null after
		/// deserialization because that field is not persisted.
		/// </summary>
		public string ApplicationId {
		    get { return applicationIds == null ? null : applicationIds.ApplicationId; }
		}

		#endregion
		
		#region ISerializable implementation
		
		/// <summary>
		/// Writes every key unconditionally at the current version. Each name must match the one
		/// the constructor reads, and the gender is written as its int number.
		/// </summary>
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			//Remember to bump up the BINARY_SERIALIZATION_VERSION if new members are added ot removed
			//Remember to also update Player.ToString()

			// BINARY_SERIALIZATION_VERSION 1			
			info.AddValue ("binarySerializationVersion", Player.BINARY_SERIALIZATION_VERSION, typeof(int));
			info.AddValue ("blackoutEnd", blackoutEnd, typeof(DateTime));
			info.AddValue ("gameConfigId", gameConfigId, typeof(long));
			info.AddValue ("currentGameId", currentGameId, typeof(long));
			info.AddValue ("serverOffset", serverOffset, typeof(long));
			info.AddValue ("playerAnswers", playerAnswers, typeof(ConcurrentDictionary<string, Answer>));
			info.AddValue ("emailAddress", emailAddress, typeof(string));
			info.AddValue ("activated", activated, typeof(bool));
			info.AddValue ("age", age, typeof(int));
			info.AddValue ("dob", dob, typeof(DateTime));
			info.AddValue ("dataMigrated", dataMigrated, typeof(bool));
			info.AddValue ("migrationData", migrationData, typeof(string));
			info.AddValue ("newPlayer", newPlayer, typeof(bool));
			info.AddValue ("gameClientUpdated", (int) gameClientUpdated, typeof(int));
			info.AddValue ("gameClientUpdateMessage", gameClientUpdateMessage, typeof(string));
			info.AddValue ("gameClientUrl", gameClientUrl, typeof(string));

		    // BINARY_SERIALIZATION_VERSION 2
		    info.AddValue("gender", (int) _gender, typeof (int));
		}
		
		#endregion

        #region ToString
		
		/// <summary>
		/// Covers the in-memory settings as well as the persisted fields, but leaves out age, dob,
		/// randomValue and playerAnswers.
		/// </summary>
		public override string ToString ()
		{
			return "Player [gameConfigId=" + gameConfigId + ", currentGameId=" + currentGameId + ", serverOffset="
					+ serverOffset
                    + ", gameGroupId=" + gameGroupId
                    + ", activated=" + activated + ", gender=" + _gender + ", balance=" + balance + ", applicationIds=" + applicationIds.GetStringValue()
                    + ", registeredForFreeGame=" + registeredForFreeGame + ", smsShortCode=" + smsShortCode.GetStringValue() + ", smsKeyword="
                    + smsKeyword.GetStringValue() + ", smsMessageBody=" + smsMessageBody.GetStringValue() + ", smsIOSMessageBody="
                    + smsIOSMessageBody.GetStringValue() + ", nextGameAvailable=" + nextGameAvailable + ", timeSyncRequired=" + timeSyncRequired
                    + ", syncHttpTimeoutInMillis=" + syncHttpTimeoutInMillis + ", maxNetworkLatencyInMillis=" + maxNetworkLatencyInMillis
                    + ", gameClientUpdated=" + gameClientUpdated.GetStringValue() + ", gameClientUrl=" + gameClientUrl.GetStringValue() + ", gameClientUpdateMessage=" + gameClientUpdateMessage.GetStringValue()
                    + ", applicationUrl=" + applicationUrl.GetStringValue() + ", checkSuccessPercent=" + checkSuccessPercent + ", postAnswerPercent=" + postAnswerPercent
                    + ", joinGameEnd=" + joinGameEnd.GetStringValue() + ", blackoutEnd=" + blackoutEnd.GetStringValue() + ", syncWithServer=" + syncWithServer
                    +", regioVersion=" + regionVersion + ", emailAddress=" + emailAddress + ", dataMigrated="
					+ dataMigrated + ", migrationData=" + migrationData + ", newPlayer=" + newPlayer
					+ ", inSample=" + inSample + "]";
		}
		
		#endregion
	}
}
