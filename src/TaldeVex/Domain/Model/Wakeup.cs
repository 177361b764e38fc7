/*
 * Holds the content and timing data for one wakeup (message texts, a click target, three image
 * URLs, triggers and time values) as plain get/set properties over private fields. It implements
 * ISerializable by hand: GetObjectData writes each field under a fixed string key, and the
 * (SerializationInfo, StreamingContext) constructor reads the same keys back, so the two lists
 * must change together. The parameterless constructor leaves every field at its default, and no
 * property validates or derives anything, so callers fill the object field by field.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    /// <summary>
    /// With [Serializable] and ISerializable together, the formatter calls GetObjectData on write
    /// and the special constructor on read, instead of copying fields automatically.
    /// </summary>
    [Serializable]
    public class Wakeup : ISerializable
    {
#region Fields
        /// <summary>
        /// Stored as an int in the serialized form, so the numeric values of the WakeupType
        /// members, not their names, decide what previously written data reads back as.
        /// </summary>
        private WakeupType wakeupType;
        private string messageTitle, messageShortDescription, messageLongDescription, clickUrl, clickUrlLabel,
                        imageUrlHighRes, imageUrlMidRes, imageUrlLowRes;

        private Trigger[] triggers;
        private long triggerOffset;
        
        private DateTime startTime;
        private long loadSpreadingOffsetInSec;
#endregion

#region Constructors
        public Wakeup()
        {
        }

       /// <summary>
       /// Each GetValue throws if its key is absent, so data written without any one of these
       /// thirteen keys cannot be read. Null strings and a null triggers array come back as null.
       /// </summary>
       public Wakeup(SerializationInfo info, StreamingContext context)
        {
            // Read as an int and then cast, matching the (int) cast in GetObjectData. An int with
            // no matching WakeupType member still casts without error.
            wakeupType = (WakeupType)(int)info.GetValue("wakeupType", typeof(int));
            messageTitle = (String)info.GetValue("messageTitle", typeof(String));
            messageShortDescription = (String)info.GetValue("messageShortDescription", typeof(String));
            messageLongDescription = (String)info.GetValue("messageLongDescription", typeof(String));
            clickUrl = (String)info.GetValue("clickUrl", typeof(String));
            clickUrlLabel = (String)info.GetValue("clickUrlLabel", typeof(String));
            imageUrlHighRes = (String)info.GetValue("imageUrlHighRes", typeof(String));
            imageUrlMidRes = (String)info.GetValue("imageUrlMidRes", typeof(String));
            imageUrlLowRes = (String)info.GetValue("imageUrlLowRes", typeof(String));
            triggers = (Trigger[])info.GetValue("triggers", typeof(Trigger[]));
            triggerOffset = (long)info.GetValue("triggerOffset", typeof(long));
            startTime = (DateTime)info.GetValue("startTime", typeof(DateTime));
            loadSpreadingOffsetInSec = (long)info.GetValue("loadSpreadingOffsetInSec", typeof(long));
        }

#endregion

#region Properties
        public WakeupType WakeupType
        {
            get { return wakeupType; }
            set { wakeupType = value; }
        }

        public String MessageTitle
        {
            get { return messageTitle; }
            set { messageTitle = value; }
        }

        public String MessageShortDescription
        {
            get { return messageShortDescription; }
            set { messageShortDescription = value; }
        }

        public String MessageLongDescription
        {
            get { return messageLongDescription; }
            set { messageLongDescription = value; }
        }

        public String ClickUrl
        {
            get { return clickUrl; }
            set { clickUrl = value; }
        }

        public String ClickUrlLabel
        {
            get { return clickUrlLabel; }
            set { clickUrlLabel = value; }
        }

        public String ImageUrlHighRes
        {
            get { return imageUrlHighRes; }
            set { imageUrlHighRes = value; }
        }

        public String ImageUrlMidRes
        {
            get { return imageUrlMidRes; }
            set { imageUrlMidRes = value; }
        }

        public String ImageUrlLowRes
        {
            get { return imageUrlLowRes; }
            set { imageUrlLowRes = value; }
        }

        /// <summary>
        /// Returns and stores the array reference itself, so element changes a caller makes are
        /// seen by this Wakeup.
        /// </summary>
        public Trigger[] Triggers
        {
            get { return triggers; }
            set { triggers = value; }
        }

        public long TriggerOffset
        {
            get { return triggerOffset; }
            set { triggerOffset = value; }
        }

        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public long LoadSpreadingOffsetInSec
        {
            get { return loadSpreadingOffsetInSec; }
            set { loadSpreadingOffsetInSec = value; }
        }
#endregion

        /// <summary>
        /// Writes the same thirteen keys the deserialization constructor reads, so a key renamed
        /// here must be renamed there too. The triggers array is handed to the formatter as is, so
        /// each Trigger must be serializable as well.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("wakeupType", (int)wakeupType, typeof(int));
            info.AddValue("messageTitle", messageTitle, typeof(String));
            info.AddValue("messageShortDescription", messageShortDescription, typeof(String));
            info.AddValue("messageLongDescription", messageLongDescription, typeof(String));
            info.AddValue("clickUrl", clickUrl, typeof(String));
            info.AddValue("clickUrlLabel", clickUrlLabel, typeof(String));
            info.AddValue("imageUrlHighRes", imageUrlHighRes, typeof(String));
            info.AddValue("imageUrlMidRes", imageUrlMidRes, typeof(String));
            info.AddValue("imageUrlLowRes", imageUrlLowRes, typeof(String));
            info.AddValue("triggers", triggers, typeof(Trigger[]));
            info.AddValue("triggerOffset", triggerOffset, typeof(long));
            info.AddValue("startTime", startTime, typeof(DateTime));
            info.AddValue("loadSpreadingOffsetInSec", loadSpreadingOffsetInSec, typeof(long));
        }   

        /// <summary>
        /// This is debug text. Triggers prints as the array's type name rather than its contents,
        /// and null strings show as nothing after the equals sign.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                    "[Wakeup: WakeupType={0}, MessageTitle={1}, MessageShortDescription={2}, MessageLongDescription={3}, ClickUrl={4}, ClickUrlLabel={5}, ImageUrlHighRes={6}, ImageUrlMidRes={7}, ImageUrlLowRes={8}, Triggers={9}, TriggerOffset={10}, StartTime={11}, LoadSpreadingOffsetInSec={12}]",
                    this.WakeupType, 
				    this.MessageTitle, 
				    this.MessageShortDescription, 
				    this.MessageLongDescription, 
				    this.ClickUrl, 
				    this.ClickUrlLabel, 
				    this.ImageUrlHighRes, 
				    this.ImageUrlMidRes, 
				    this.ImageUrlLowRes, 
				    this.Triggers, 
				    this.TriggerOffset, 
				    this.StartTime,
				    this.LoadSpreadingOffsetInSec);
        }
    }
}
