/*
 * Holds one player's score for an application and campaign, with every value kept as a string, and
 * serializes the values under fixed names plus a version entry. PlayerHTMLScoreContainer creates
 * these through the default constructor and the property setters, and matches entries on
 * ApplicationId and CampaignId.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [System.Serializable]
    public class PlayerHTMLScore : ISerializable
    {
        #region Constants

		/// <summary>
		/// Written into every stream by GetObjectData. The constructor reads any version of 1 or
		/// more the same way, so adding a field means raising this and reading the new key only
		/// inside a higher version check.
		/// </summary>
		public const int BINARY_SERIALIZATION_VERSION = 1;
		
		#endregion

        #region Members

        String applicationId;
        String campaignId;
        String campaignVersion;
        String score;
        String scoreFormat;
		
        #endregion

        #region Constructors

        public PlayerHTMLScore()
        {
        }

        /// <summary>
        /// The format argument is kept as its ToString() text, so the ScoreFormat property returns
        /// a string, not the typed value.
        /// </summary>
        public PlayerHTMLScore(String newApplicationId, String newCampaignId, String newCampaignVersion, String newScore, ScoreFormat newScoreFormat)
        {
            applicationId = newApplicationId;
            campaignId = newCampaignId;
            campaignVersion = newCampaignVersion;
            score = newScore;
            scoreFormat = newScoreFormat.ToString();
        }

        public PlayerHTMLScore(SerializationInfo info, StreamingContext context)
        {
			int version;
			// A stream without the version key makes GetValue throw, and the catch treats that as
			// version 1.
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
            	applicationId = (String) info.GetValue("applicationId", typeof(String));
            	campaignId = (String) info.GetValue("campaignId", typeof(String));
            	campaignVersion = (String) info.GetValue("campaignVersion", typeof(String));
            	score = (String) info.GetValue("score", typeof(String));
            	scoreFormat = (String) info.GetValue("scoreFormat", typeof(String));
        	}
        }

        #endregion

        #region Properties

        public String ApplicationId
        {
            get { return this.applicationId; }
            set { this.applicationId = value; }
        }

        public String CampaignId
        {
            get { return this.campaignId; }
            set { this.campaignId = value; }
        }

        public String CampaignVersion
        {
            get { return this.campaignVersion; }
            set { this.campaignVersion = value; }
        }

        public String Score
        {
            get { return this.score; }
            set { this.score = value; }
        }

        public String ScoreFormat
        {
            get { return this.scoreFormat; }
            set { this.scoreFormat = value; }
        }

        #endregion

        #region ISerializable implementation

        /// <summary>
        /// Key names must match the ones the deserialization constructor reads; GetValue throws for
        /// a name it cannot find, so renaming one breaks loading of stored data.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
		    info.AddValue("binarySerializationVersion", PlayerHTMLScore.BINARY_SERIALIZATION_VERSION, typeof (int));
            info.AddValue("applicationId", this.applicationId, typeof(String));
            info.AddValue("campaignId", this.campaignId, typeof(String));
            info.AddValue("campaignVersion", this.campaignVersion, typeof(String));
            info.AddValue("score", this.score, typeof(String));
            info.AddValue("scoreFormat", this.scoreFormat, typeof(String));
        }

        #endregion

        #region ToString

        public override String ToString()
        {
            return "PlayerHTMLScore [applicationId=" + this.applicationId + ", campaignId=" 
				+ this.campaignId + ", campaignVersion=" + this.campaignVersion + ", score="
				+ this.score + ", scoreFormat=" + this.scoreFormat + "]";
        }

        #endregion
    }
}
