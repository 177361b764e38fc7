/*
 * Describes one trigger belonging to a campaign through an id, type, cue id, AR type, owning
 * campaign id, two metadata strings, a sequence number and three integer settings. Serialization
 * is versioned like Campaign's: GetObjectData writes version 3 and all stored fields, and the
 * constructor reads the base fields and then the blocks added at versions 2 and 3. The runtime
 * event in actualEvent is never serialized. Equality matches either on a shared nonzero triggerId
 * or on cue id plus trigger type, which is why GetHashCode is a constant.
 */
using System;
using System.Runtime.Serialization;
using MisaTro.Services;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public class CampaignTrigger:ISerializable
	{
		/// <summary>
		/// Streams written without a version entry are read as version 1; raise this together with
		/// a new constructor block when fields are added.
		/// </summary>
		public const int BINARY_SERIALIZATION_VERSION = 3;

		private long triggerId;

		/// <summary>
		/// UNKNOWN holds for triggers made with the parameterless constructor until TriggerType is
		/// set; deserialization always overwrites it from the stream.
		/// </summary>
		private TriggerType triggerType = TriggerType.UNKNOWN;

		private string triggerCueId;

		private ARType arType;

		private long campaignId;

		private string meta1;

		private string meta2;

		/// <summary>
		/// Marked NonSerialized and left out of GetObjectData, so a deserialized trigger has a null
		/// ActualEvent until it is assigned again.
		/// </summary>
		[NonSerialized]
		private IEvent actualEvent;

		[OptionalField(VersionAdded=2)]
		private int sequenceNumber;

		private int requiredConfidenceLevel;

		private int triggerOffset;

		private int blackOutPeriod;

        public CampaignTrigger()
        {
        }

        /// <summary>
        /// A missing version key makes GetValue throw and is read as version 1. A version 1 stream
        /// leaves sequenceNumber, requiredConfidenceLevel, triggerOffset and blackOutPeriod at 0,
        /// and a version 2 stream leaves only the last three at 0.
        /// </summary>
        public CampaignTrigger(SerializationInfo info, StreamingContext context)
        {
            int version;
            try
            {
                version = (int)info.GetValue("binarySerializationVersion", typeof(int));

            }
            catch
            {
                version = 1;
            }

            if (version >= 1)
            {
                triggerId = (long)info.GetValue("triggerId", typeof(long));
                // TriggerType and ARType are stored as int and cast back, so their numeric values
                // must stay stable for old streams.
                triggerType = (TriggerType)(int)info.GetValue("triggerType", typeof(int));
                triggerCueId = (string)info.GetValue("triggerCueId", typeof(string));
                arType = (ARType)(int)info.GetValue("arType", typeof(int));
                campaignId = (long)info.GetValue("campaignId", typeof(long));
                meta1 = (string)info.GetValue("meta1", typeof(string));
                meta2 = (string)info.GetValue("meta2", typeof(string));
            }

            if (version >= 2)
            {
                sequenceNumber = (int)info.GetValue("sequenceNumber", typeof(int));
            }

            if (version >= 3)
            {
                requiredConfidenceLevel = (int)info.GetValue("requiredConfidenceLevel", typeof(int));
                triggerOffset = (int)info.GetValue("triggerOffset", typeof(int));
                blackOutPeriod = (int)info.GetValue("blackOutPeriod", typeof(int));
            }
        }

		public long TriggerId
		{
			get
			{
				return this.triggerId;
			}
			set
			{
				this.triggerId = value;
			}
		}

		public TriggerType TriggerType
		{
			get
			{
				return this.triggerType;
			}
			set
			{
				this.triggerType = value;
			}
		}

		public string TriggerCueId
		{
			get
			{
				return this.triggerCueId;
			}
			set
			{
				this.triggerCueId = value;
			}
		}

		public long CampaignId
		{
			get
			{
				return this.campaignId;
			}
			set
			{
				this.campaignId = value;
			}
		}

		public string Meta1
		{
			get
			{
				return this.meta1;
			}
			set
			{
				this.meta1 = value;
			}
		}

		public string Meta2
		{
			get
			{
				return this.meta2;
			}
			set
			{
				this.meta2 = value;
			}
		}

		public ARType ArType
		{
			get
			{
				return this.arType;
			}
			set
			{
				this.arType = value;
			}
		}

		public IEvent ActualEvent
		{
			get{ return this.actualEvent;}
			set{ this.actualEvent = value;}
		}

		public int SequenceNumber
		{
			get
			{
				return this.sequenceNumber;
			}
			set
			{
				this.sequenceNumber = value;
			}
		}

		public int RequiredConfidenceLevel
		{
			get
			{
				return this.requiredConfidenceLevel;
			}
			set
			{
				this.requiredConfidenceLevel = value;
			}
		}

		public int TriggerOffset
		{
			get
			{
				return this.triggerOffset;
			}
			set
			{
				this.triggerOffset = value;
			}
		}

		public int BlackOutPeriod
		{
			get
			{
				return this.blackOutPeriod;
			}
			set
			{
				this.blackOutPeriod = value;
			}
		}

		/// <summary>
		/// A nonzero id match returns true at once. Otherwise the cue id and type decide, even when
		/// the ids differ: ids 5 and 7 with cue id "A" and the same type are equal. A trigger with
		/// an id of 0 and a null or empty cue id equals only itself.
		/// </summary>
		public override bool Equals (object obj)
		{
			if (obj == null)
				return false; 

			if (ReferenceEquals(this, obj)) 
				return true; 

			// An exact type match is required, so a subclass instance is never equal to a
			// CampaignTrigger.
			if (obj.GetType() != typeof(CampaignTrigger)) 
				return false; 

			CampaignTrigger t = (CampaignTrigger)obj;

			if (triggerId == t.triggerId && triggerId != 0)
				return true;

 			return (!string.IsNullOrEmpty(triggerCueId) 
			        && triggerCueId.Equals(t.triggerCueId) 
			        && (triggerType == t.triggerType));
		}
		
		public override int GetHashCode ()
		{
			// Equals matches on either a nonzero triggerId or on cue id and type, so no field
			// is shared by every pair of equal triggers; a constant keeps equal triggers in one bucket.
			return 0;
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			//Important: REMEMBER to keep this method up to date with all new attributes.
			//General advice is to never remove any attribute and never change type of any
			//existing attribute.
			info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));
			info.AddValue("triggerId",triggerId, typeof(long));
			info.AddValue("triggerType", (int)triggerType, typeof(int));
			info.AddValue("triggerCueId",triggerCueId, typeof(string));
			info.AddValue("arType", (int)arType, typeof(int));
			info.AddValue("campaignId",campaignId, typeof(long));
			info.AddValue("meta1",meta1, typeof(string));
			info.AddValue("meta2",meta2, typeof(string));
			// These four keys are the ones the constructor reads only for versions 2 and 3; their
			// names must match those reads.
			info.AddValue("sequenceNumber", sequenceNumber, typeof(int));
			info.AddValue("requiredConfidenceLevel", requiredConfidenceLevel, typeof(int));
			info.AddValue("triggerOffset", triggerOffset, typeof(int));
			info.AddValue("blackOutPeriod", blackOutPeriod, typeof(int));
		}

		public override string ToString()
		{
			// Includes actualEvent, which shows whatever event is attached in memory even though
			// it is never serialized.
			return string.Format("[CampaignTrigger: triggerId={0}, triggerType={1}, triggerCueId={2}, campaignId={3}, meta1={4}, meta2={5}, arType={6}, actualEvent={7}, SequenceNumber={8}, requiredConfidenceLevel={9},triggerOffset={10}, blackOutPeriod={11} ]",
								 triggerId,
			                     triggerType,
			                     triggerCueId,
			                     campaignId,
			                     meta1,
			                     meta2,
			                     arType,
			                     actualEvent,
			                     SequenceNumber,
			                     requiredConfidenceLevel,
			                     triggerOffset,
			                     blackOutPeriod);
		}
	}
}
