/*
 * Response carrying a client's status as plain settable properties: balance, activation, game ids,
 * timing values, update links, SMS settings and sampling values. Nothing here checks or converts
 * them, so ranges and units are up to the code that fills and reads the object.
 */
using System;

namespace Elvator.Business.Domain.Response
{
	public class GetClientStatusResponse : BaseResponse
	{
		public GetClientStatusResponse ()
		{
		}

		public int Balance {
			get;
			set;
		}
		
		public bool Activated {
			get;
			set;
		}
		
		public string ApplicationUrl {
			get;
			set;
		}
		
		/// <summary>
		/// CheckSuccessPercent and PostAnswerPercent are plain ints with no range check here.
		/// </summary>
		public int CheckSuccessPercent {
			get;
			set;
		}

		/// <summary>
		/// CurrentGameId and GameConfigId are long, unlike the int counts and percents, and are 0
		/// until set.
		/// </summary>
		public long CurrentGameId {
			get;
			set;
		}
		
		public bool GameClientUpdated {
			get;
			set;
		}
		
		public string GameClientUpdateMessage {
			get;
			set;
		}
		
		public string GameClientUrl {
			get;
			set;
		}
		
		public long GameConfigId {
			get;
			set;
		}

		public bool InSample {
			get;
			set;
		}
		
		/// <summary>
		/// DateTime is a struct, so this is never null; until it is set it holds DateTime.MinValue.
		/// </summary>
		public DateTime JoinGameEnd {
			get;
			set;
		}
		
		public int MaxNetworkLatencyInMillis {
			get;
			set;
		}
		
		public bool NextGameAvailable {
			get;
			set;
		}
		
		public int PostAnswerPercent {
			get;
			set;
		}
		
		public decimal RandomValue {
			get;
			set;
		}
		
		public bool RegisteredForFreeGame {
			get;
			set;
		}
		
		public string SmsKeyword {
			get;
			set;
		}
		
		public string SmsMessageBody {
			get;
			set;
		}
		
		public string SmsIOSMessageBody {
			get;
			set;
		}

		public string SmsShortCode {
			get;
			set;
		}
		
		public int SyncHttpTimeoutInMillis {
			get;
			set;
		}
		
		public bool TimeSyncRequired {
			get;
			set;
		}
		
		public int Age{
			get;
			set;
		}

		/// <summary>
		/// Prints every property except SmsIOSMessageBody, in its own order rather than the order
		/// of declaration; null strings print as empty.
		/// </summary>
		public override string ToString()
		{
			return "GetClientStatusResponse [balance=" + Balance + ", registeredForFreeGame=" + RegisteredForFreeGame + ", activated=" + Activated + ", smsShortCode=" + SmsShortCode + ", smsKeyword=" + SmsKeyword + ", smsMessageBody=" + SmsMessageBody + ", nextGameAvailable=" + NextGameAvailable + ", age=" + Age + ", gameConfigId=" + GameConfigId + ", currentGameId=" + CurrentGameId + ", timeSyncRequired=" + TimeSyncRequired + ", syncHttpTimeoutInMillis=" + SyncHttpTimeoutInMillis + ", maxNetworkLatencyInMillis=" + MaxNetworkLatencyInMillis + ", gameClientUpdated=" + GameClientUpdated + ", gameClientUrl=" + GameClientUrl + ", gameClientUpdateMessage=" + GameClientUpdateMessage + ", applicationUrl=" + ApplicationUrl + ", checkSuccessPercent=" + CheckSuccessPercent + ", postAnswerPercent=" + PostAnswerPercent + ", randomValue=" + RandomValue + ", inSample=" + InSample + ", joinGameEnd=" + JoinGameEnd + "]";
		}
	}
}
