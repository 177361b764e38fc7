/*
 * Keeps a player's score entries, one per application and campaign pair, and persists them through
 * ISerializable under a version key. AddOrReplacePlayerScore is the write path: it creates the
 * list on first use, updates a matching entry in place, or appends a new PlayerHTMLScore.
 * GetObjectData writes the version and the list, and the deserialization constructor reads them
 * back. ToString flattens the entries for logging.
 */
using System;
using System.Runtime.Serialization;

using MisaTro.Tools;

using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Model
{
    [System.Serializable]
    public class PlayerHTMLScoreContainer : ISerializable
    {
        #region Constants

		public const int BINARY_SERIALIZATION_VERSION = 1;
		
		#endregion

        #region Members

        /// <summary>
        /// Null until loaded from a stream that held a list or until the first
        /// AddOrReplacePlayerScore call; PlayerScores can return null, and ToString allows for it.
        /// </summary>
        SerializableList<PlayerHTMLScore> _playerScores;
		
        #endregion

        #region Constructors

		public PlayerHTMLScoreContainer ()
		{
		}
		
		/// <summary>
		/// Deserialization constructor: a stream without the version entry makes GetValue throw,
		/// and the catch reads that as version 1, so every stream loads the list from the key
		/// 'playerScores'.
		/// </summary>
		public PlayerHTMLScoreContainer (SerializationInfo info, StreamingContext context)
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
			
			if (version >= 1)
			{
				_playerScores = (SerializableList<PlayerHTMLScore>)info.GetValue("playerScores",  typeof(SerializableList<PlayerHTMLScore>));
			}
		}
		
		#endregion

        #region Properties

        public SerializableList<PlayerHTMLScore> PlayerScores
        {
            get { return this._playerScores; }
            set { this._playerScores = value; }
        }

        #endregion
        
		#region Methods

        /// <summary>
        /// Upsert keyed on ApplicationId and CampaignId, both compared with string ==. Calling
        /// twice with app A and campaign C leaves one entry that holds the second call's version,
        /// score and format. Only the first matching entry is updated, and the method returns as
        /// soon as it is.
        /// </summary>
        public void AddOrReplacePlayerScore(String applicationId, String campaignId, String campaignVersion, String score, String scoreFormat)
        {
            if(this._playerScores == null)
                this._playerScores = new SerializableList<PlayerHTMLScore>();

            foreach (PlayerHTMLScore existingScore in this._playerScores)
            {
                if (existingScore.ApplicationId == applicationId && existingScore.CampaignId == campaignId)
                {
                    existingScore.CampaignVersion = campaignVersion;
                    existingScore.Score = score;
                    existingScore.ScoreFormat = scoreFormat;
                    return;
                }
            }

            PlayerHTMLScore playerScore = new PlayerHTMLScore();
            playerScore.ApplicationId = applicationId;
            playerScore.CampaignId = campaignId;
            playerScore.CampaignVersion = campaignVersion;
            playerScore.Score = score;
            playerScore.ScoreFormat = scoreFormat;

            this._playerScores.Add(playerScore);
        }

        #endregion

        #region ISerializable implementation
		
		/// <summary>
		/// Writes the same two keys the deserialization constructor reads, and writes the list even
		/// when it is null.
		/// </summary>
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue ("binarySerializationVersion", PlayerHTMLScoreContainer.BINARY_SERIALIZATION_VERSION, typeof (int));
            info.AddValue("playerScores", _playerScores, typeof(SerializableList<PlayerHTMLScore>));
		}
		
		#endregion

        #region ToString

        /// <summary>
        /// Each score goes after a blank line, inside brackets; a null list yields only the prefix.
        /// </summary>
        public override string ToString()
        {
            string result = "PlayerHTMLScoreContainer ";

            if (this._playerScores == null)
                return result;

            foreach(PlayerHTMLScore playerScore in this._playerScores)
            {
                result = result + "\n" + "\n" + "[" + playerScore.ToString() + "]";
            }

            return result;
        }

        #endregion
    }
}
