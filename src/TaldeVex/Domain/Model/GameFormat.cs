/*
 * Describes how a game is run as a fixed combination of game type, game mode and an optional game
 * category. The private constructor builds a small set of static presets, and GetGameFormat maps a
 * category to the preset that carries it. The three properties are read-only, so a format never
 * changes after construction. Deserialization can also rebuild a format from stored integers.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {
    [Serializable]
    public class GameFormat : ISerializable {

        /// <summary>
        /// Default, Revolution and CSLive carry no category, so GetGameFormat never returns them;
        /// callers reach them only through their properties.
        /// </summary>
        private static readonly GameFormat _Default = new GameFormat(GameType.SCHEDULED, GameMode.None, null);
        private static readonly GameFormat _SymmetricPracticeGame = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.SymmetricPracticeGame);
        private static readonly GameFormat _AsymmetricPracticeGame = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.AsymmetricPracticeGame);
        private static readonly GameFormat _Revolution = new GameFormat(GameType.ORCHESTRATED, GameMode.PreRecorded, null);

        /// <summary>
        /// Holds the same values as _Revolution but is a separate object; because Equals is not
        /// overridden, the two compare unequal.
        /// </summary>
        private static readonly GameFormat _CSLive = new GameFormat(GameType.ORCHESTRATED, GameMode.PreRecorded, null);
        private static readonly GameFormat _CSChallenge = new GameFormat(GameType.ONDEMAND, GameMode.Dynamic, Model.GameCategory.CSChallenge);
        private static readonly GameFormat _CSCompetition = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.CSCompetition);
        
        private static readonly GameFormat _ElvatorCompetition = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.ElvatorCompetition);
        private static readonly GameFormat _ElvatorOndemand = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.ElvatorOndemand);

        public static GameFormat Default { get { return GameFormat._Default; } }
        
        public static GameFormat Revolution { get { return GameFormat._Revolution; } }
        public static GameFormat CSLive { get { return GameFormat._CSLive; } }
        public static GameFormat CSChallenge { get { return GameFormat._CSChallenge; } }
		public static GameFormat CSCompetition { get { return GameFormat._CSCompetition; } }
        
        public static GameFormat ElvatorCompetition { get { return GameFormat._ElvatorCompetition; } }
		public static GameFormat ElvatorOndemand { get { return GameFormat._ElvatorOndemand; } }
        
        public static GameFormat SymmetricPracticeGame { get { return GameFormat._SymmetricPracticeGame; } }
        public static GameFormat AsymmetricPracticeGame { get { return GameFormat._AsymmetricPracticeGame; } }

        /// <summary>
        /// Covers six categories, each returning the preset built with that category; any other
        /// value returns null, so callers need a null check. Example: CSCompetition yields the
        /// ONDEMAND, Static preset.
        /// </summary>
        public static GameFormat GetGameFormat(GameCategory gameCategory) {
            switch (gameCategory) {
                case Model.GameCategory.CSChallenge: return GameFormat._CSChallenge;
                case Model.GameCategory.CSCompetition: return GameFormat._CSCompetition;
                case Model.GameCategory.ElvatorOndemand: return GameFormat._ElvatorOndemand;
                case Model.GameCategory.ElvatorCompetition: return GameFormat._ElvatorCompetition;
                case Model.GameCategory.SymmetricPracticeGame: return GameFormat._SymmetricPracticeGame;
                case Model.GameCategory.AsymmetricPracticeGame: return GameFormat._AsymmetricPracticeGame;
                default: return null;
            }
        }

        private GameType gameType;
        private GameMode gameMode;
        private GameCategory? gameCategory;
        
        /// <summary>
        /// Private, so outside code gets formats only from the presets or from deserialization.
        /// </summary>
        private GameFormat(GameType gameType, GameMode gameMode, GameCategory? gameCategory) {
            this.gameType = gameType;
            this.gameMode = gameMode;
            this.gameCategory = gameCategory;
        }

        /// <summary>
        /// Builds a new object instead of returning a preset, so a deserialized format is never
        /// reference-equal to GameFormat.CSChallenge or any other preset.
        /// </summary>
        public GameFormat(SerializationInfo info, StreamingContext context) {
            this.gameType = (GameType) (int) info.GetValue("gameType", typeof(int));
            this.gameMode = (GameMode) (int) info.GetValue("gameMode", typeof(int));
            // Read as object so that a stored null survives as null; any non-null value, such as a
            // boxed enum or int, goes through Convert.ToInt32 back to the category.
            object category = info.GetValue("gameCategory", typeof(object));
            this.gameCategory = category == null ? (GameCategory?) null : (GameCategory) Convert.ToInt32(category);
        }
        
        public GameType GameType {
            get { return this.gameType; }
        }
        
        public GameMode GameMode {
            get { return this.gameMode; }
        }
        
        public GameCategory? GameCategory {
            get { return this.gameCategory; }
        }

        /// <summary>
        /// Writes the three keys the constructor reads; the category is passed as its nullable
        /// value, which the reader's null test depends on.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("gameType", gameType, typeof(int));
            info.AddValue("gameMode", gameMode, typeof(int));
            info.AddValue("gameCategory", gameCategory, typeof(int));
        }
    }
}
