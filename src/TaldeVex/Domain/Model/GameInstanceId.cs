/*
 * Identifies a game by its numeric id together with its game type, and serializes both as a long
 * and an int. Equality looks at the id alone, and the hash code is a fixed constant, so a
 * hash-based collection keyed by these ids puts every entry in one bucket and finds them through
 * Equals.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {
    [Serializable]
    public class GameInstanceId : ISerializable {
        
       	private long gameId;
        private GameType gameType;
        
        /// <summary>
        /// Leaves gameType at the enum's zero value.
        /// </summary>
        public GameInstanceId(long gameId) {
            this.gameId = gameId;
        }
        
        public GameInstanceId(long gameId, GameType gameType) {
            this.gameId = gameId;
            this.gameType = gameType;
        }

        public GameInstanceId(SerializationInfo info, StreamingContext context) {
            this.gameId = (long) info.GetValue("gameId", typeof(long));
            this.gameType = (GameType) (int) info.GetValue("gameType", typeof(int));
        }
        
        public long GameId {
            get { return this.gameId; }
            set { this.gameId = value; }
        }
        
        public GameType GameType {
            get { return this.gameType; }
            set { this.gameType = value; }
        }
       
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("gameId", gameId, typeof(long));
            info.AddValue("gameType", (int) gameType, typeof(int));
        }

        /// <summary>
        /// Requires the exact GameInstanceId runtime type, so a subclass instance is never equal;
        /// two ids with the same number but different game types are equal.
        /// </summary>
        public override bool Equals(object obj){
 
            if (obj == null) {
                return false;
            }
            if (Object.ReferenceEquals(this, obj)) {
                return true;
            }
            //Compare run-time types.
            if (obj.GetType() != typeof(GameInstanceId)) {
                return false;
            }
            
            GameInstanceId p = (GameInstanceId) obj;
            return (gameId == p.gameId);
        }

        /// <summary>
        /// Stays consistent with Equals, since equal ids always share this value.
        /// </summary>
        public override int GetHashCode() {
            return 1; // constant hash code to use linear search instead of tree search, as there will be usually one orchestrated game
        }

        public override string ToString() {
            return string.Format("[GameInstanceId: gameId={0}, gameType={1}]", gameId, gameType);
        }
    }
}
