/*
 * Holds an optional game start time and a server address as a plain mutable pair. A null
 * GameStartTime means no time has been set, and ToString formats it through GetStringValue.
 */
using System;

using MisaTro.Utilities;

namespace TaldeVex.Domain.Model
{
	public class JoinGameData
	{
		private DateTime? gameStartTime;
		private string serverAddress;

		public JoinGameData ()
		{
		}

		public DateTime? GameStartTime {
			get {
				return this.gameStartTime;
			}
			set {
				gameStartTime = value;
			}
		}

		public string ServerAddress {
			get {
				return this.serverAddress;
			}
			set {
				serverAddress = value;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[JoinGameData: gameStartTime={0}, serverAddress={1}]", this.gameStartTime.GetStringValue(), this.serverAddress);
		}


	}
}
