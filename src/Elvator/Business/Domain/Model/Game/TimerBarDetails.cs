using System.Runtime.Serialization;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    /// <summary>
    /// This class contains the details needed to manage and show an edit timer progress bar.
    /// </summary>
    [System.Serializable]
    public class TimerBarDetails : ITimerBarDetails, ISerializable
    {
        public const int BINARY_SERIALIZATION_VERSION = 1;

        public TimerBarDetails()
        {
        }

        public TimerBarDetails(SerializationInfo info, StreamingContext context)
        {
            int binarySerializationVersion;

            try
            {
                binarySerializationVersion = (int)info.GetValue("binarySerializationVersion", typeof(int));
            }
            catch
            {
                binarySerializationVersion = BINARY_SERIALIZATION_VERSION;
            }

            if (binarySerializationVersion >= 1)
            {
                Position = (Rect)info.GetValue("position", typeof(Rect));
                Visible = (bool)info.GetValue("visible", typeof(bool));
            }
        }

        #region ITimerBarDetails implementation
        /// <summary>
        /// Gets or sets the position where the timer should be rendered.
        /// </summary>
        /// <value>The position.</value>
        public Rect Position { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TimerBarDetails"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible { get; set; }
        #endregion
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));
            info.AddValue("position", Position, typeof(Rect));
            info.AddValue("visible", Visible, typeof(bool));
        }

        public override string ToString()
        {
            return string.Format("[TimerBarDetails: Position={0}, Visible={1}]", Position, Visible);
        }
    }
}
