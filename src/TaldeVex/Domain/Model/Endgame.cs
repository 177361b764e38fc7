/*
 * Plain serializable record of endgame timing and outcome: a pull delay, a flag, a start time, a
 * winning pyramid number and two durations. Each value is a property over a field. The same fixed
 * key names are used by both ISerializable methods, and GameInstance stores one of these as a
 * nested value.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class Endgame : ISerializable {
        private long nextPullDelay;
        private bool hasEndgame;
        private DateTime endgameStartTime;
        private int winningPyramid;
        private long endgameFinalPageDuration;
        private long endgameDuration;

        public Endgame() {}

        /// <summary>
        /// Reads all six keys unconditionally with no version key to branch on, so data lacking any
        /// one of them fails to deserialize. The key names here and in GetObjectData have to stay
        /// identical.
        /// </summary>
        public Endgame(SerializationInfo info, StreamingContext context) {
            this.nextPullDelay = (long) info.GetValue("nextPullDelay", typeof(long));
            this.hasEndgame = (bool) info.GetValue("hasEndgame", typeof(bool));
            this.endgameStartTime = (DateTime) info.GetValue("endgameStartTime", typeof(DateTime));
            this.winningPyramid = (int) info.GetValue("winningPyramid", typeof(int));
            this.endgameFinalPageDuration = (long) info.GetValue("endgameFinalPageDuration", typeof(long));
            this.endgameDuration = (long) info.GetValue("endgameDuration", typeof(long));
        }
        
        public long NextPullDelay {
            get { return this.nextPullDelay; }
            set { this.nextPullDelay = value; }
        }
        public bool HasEndgame {
            get { return this.hasEndgame; }
            set { this.hasEndgame = value; }
        }
        public DateTime EndgameStartTime {
            get { return this.endgameStartTime; }
            set { this.endgameStartTime = value; }
        }
        public int WinningPyramid {
            get { return this.winningPyramid; }
            set { this.winningPyramid = value; }
        }
        public long EndgameFinalPageDuration {
            get { return this.endgameFinalPageDuration; }
            set { this.endgameFinalPageDuration = value; }
        }
        public long EndgameDuration {
            get { return this.endgameDuration; }
            set { this.endgameDuration = value; }
        }

        /// <summary>
        /// Writes the same six keys the constructor reads, each with its declared type; changing a
        /// type here without the matching cast in the constructor breaks a save and load.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("nextPullDelay", nextPullDelay, typeof(long));
            info.AddValue("hasEndgame", hasEndgame, typeof(bool));
            info.AddValue("endgameStartTime", endgameStartTime, typeof(DateTime));
            info.AddValue("winningPyramid", winningPyramid, typeof(int));
            info.AddValue("endgameFinalPageDuration", endgameFinalPageDuration, typeof(long));
            info.AddValue("endgameDuration", endgameDuration, typeof(long));
        }

        /// <summary>
        /// Goes through the properties, and since every getter only returns its field, formatting
        /// has no side effects.
        /// </summary>
        public override string ToString() {
            return string.Format("[Endgame: NextPullDelay={0}, HasEndgame={1}, EndgameStartTime={2}, WinningPyramid={3}, EndgameFinalPageDuration={4}, EndgameDuration={5}]", NextPullDelay, HasEndgame, EndgameStartTime, WinningPyramid, EndgameFinalPageDuration, EndgameDuration);
        }
    }
}
