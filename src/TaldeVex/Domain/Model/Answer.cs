/*
 * Records one player's answer to one question of a game instance. It covers several answer styles
 * in one class: a correct flag for each of three options, an eliminator value and a string answer,
 * plus timing, outcome and a posted flag. Custom binary serialization writes a version number
 * first. Streams that carry no version entry are read as version 1, without the string answer and
 * question type.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {
	[Serializable]
	public class Answer : ISerializable {

		/// <summary>
		/// Written with every serialized answer. When a new field is serialized, raise this number
		/// and add a matching version check in the deserializing constructor.
		/// </summary>
		public const int BINARY_SERIALIZATION_VERSION = 2;

		GameInstanceId	gameInstanceId;
		long 			gameGroupId;
		long 			gameConfigId;
		int 			questionSequenceNumber;
		bool 			answer1Correct;
		bool 			answer2Correct;
		bool 			answer3Correct;
		/// <summary>
		/// A new Answer starts at -1 here, while the other long fields start at 0.
		/// </summary>
		long			eliminatorAnswer = -1L;
		long 			timeTaken;
		/// <summary>
		/// Nullable, so three states are stored: true, false, or null, which is the default for a
		/// new Answer.
		/// </summary>
		bool?			success;
		bool			posted = false;
		DateTime		gameStartTime;
		/// <summary>
		/// Marked as added in version 2; the deserializing constructor reads it only when the
		/// stored version is 2 or higher.
		/// </summary>
		[OptionalFieldAttribute(VersionAdded = 2)]
		string			simpleAnswer;
		[OptionalFieldAttribute(VersionAdded = 2)]
		QuestionType	questionType;


		public Answer() {			
		}
		
		/// <summary>
		/// GetValue throws when an entry is absent, so a stream without a version entry lands in
		/// the catch and counts as version 1. Version 1 fields are always read. Version 2 fields
		/// stay null, or the enum's zero value, for older data.
		/// </summary>
		public Answer(SerializationInfo info, StreamingContext context) {
			int version;
			try {
				version = (int)info.GetValue("binarySerializationVersion", typeof(int));
			} catch {
				version = 1;
			}

			if (version >= 1) {
				gameGroupId = (long) info.GetValue("gameGroupId", typeof(long));
				gameConfigId = (long) info.GetValue("gameConfigId", typeof(long));
				gameInstanceId = (GameInstanceId) info.GetValue("gameInstanceId", typeof(GameInstanceId));
				questionSequenceNumber = (int) info.GetValue("questionSequenceNumber", typeof(int));
				answer1Correct = (bool) info.GetValue("answer1Correct", typeof(bool));
				answer2Correct = (bool) info.GetValue("answer2Correct", typeof(bool));
				answer3Correct = (bool) info.GetValue("answer3Correct", typeof(bool));
				eliminatorAnswer = (long) info.GetValue("eliminatorAnswer", typeof(long));
                timeTaken = (long)info.GetValue("timeTaken", typeof(long));
				success = (bool?) info.GetValue("success", typeof(bool?));
				posted = (bool) info.GetValue("posted", typeof(bool));
				gameStartTime = (DateTime) info.GetValue("gameStartTime", typeof(DateTime));
			}
			if (version >= 2) {
				simpleAnswer = (string) info.GetValue("simpleAnswer", typeof(string));
				// Stored as an int, so it is read as an int and cast back to the enum. Renumbering
				// QuestionType members would change the meaning of stored answers.
				questionType = (QuestionType) (int) info.GetValue("questionType", typeof(int));
			}
		}
		
		public GameInstanceId GameInstanceId {
			set { gameInstanceId = value; }
			get { return gameInstanceId; }
		}
		
		public long GameGroupId {
			set { gameGroupId = value; }
			get { return gameGroupId; }
		}
		
		public long GameConfigId {
			set { gameConfigId = value; }
			get { return gameConfigId; }
		}
		
		public int QuestionSequenceNumber {
			set { questionSequenceNumber = value; }
			get { return questionSequenceNumber; }
		}
		
		public bool Answer1Correct {
			set { answer1Correct = value; }
			get { return answer1Correct; }
		}
		
		public bool Answer2Correct {
			set { answer2Correct = value; }
			get { return answer2Correct; }
		}
		
		public bool Answer3Correct {
			set { answer3Correct = value; }
			get { return answer3Correct; }
		}

		public long EliminatorAnswer {
			set { eliminatorAnswer = value; }
			get { return eliminatorAnswer; }
		}

		public bool? Success {
			set { success = value; }
			get { return success; }
		}
		
		public long TimeTaken {
			set { timeTaken = value; }
			get { return timeTaken; }
		}

		public bool Posted {
			set { posted = value; }
			get { return posted; }
		}

		public DateTime GameStartTime {
			set { gameStartTime = value; }
			get { return gameStartTime; }
		}

		public string SimpleAnswer {
			set { simpleAnswer = value; }
			get { return simpleAnswer; }
		}

		public QuestionType QuestionType {
			set { questionType = value; }
			get { return questionType; }
		}

		/// <summary>
		/// Returns the zero-based index of the first option flagged correct, checking options 1, 2
		/// and 3 in that order, or -1 when none is flagged. With options 2 and 3 both flagged, the
		/// result is 1.
		/// </summary>
		public int CorrectAnswerIndex {
			get {
				if (Answer1Correct) return 0;
				if (Answer2Correct) return 1;
				if (Answer3Correct) return 2;
				return -1;
			}
		}

		/// <summary>
		/// Always writes the current version and every field, including the version 2 ones, under
		/// the same names the deserializing constructor reads.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));
			info.AddValue("gameGroupId", gameGroupId, typeof(long));
			info.AddValue("gameConfigId", gameConfigId, typeof(long));
			info.AddValue("gameInstanceId", gameInstanceId, typeof(GameInstanceId));
			info.AddValue("questionSequenceNumber", questionSequenceNumber, typeof(int));
			info.AddValue("answer1Correct", answer1Correct, typeof(bool));
			info.AddValue("answer2Correct", answer2Correct, typeof(bool));
			info.AddValue("answer3Correct", answer3Correct, typeof(bool));
			info.AddValue("eliminatorAnswer", eliminatorAnswer, typeof(long));
            info.AddValue("timeTaken", timeTaken, typeof(long));
			info.AddValue("success", success, typeof(bool?));
			info.AddValue("posted", posted, typeof(bool));
			info.AddValue("gameStartTime", gameStartTime, typeof(DateTime));
			info.AddValue("simpleAnswer", simpleAnswer, typeof(string));
			info.AddValue("questionType", (int) questionType, typeof(int));
		}

		public override String ToString() {
			return string.Format("[Answer: gameInstanceId={0}, gameGroupId={1}, gameConfigId={2}, questionSequenceNumber={3}," +
				"answer1Correct={4}, answer2Correct={5}, answer3Correct={6}, eliminatorAnswer={7}, timeTaken={8}, success={9}," +
				"posted={10}, gameStartTime={11}, simpleAnswer={12}, questionType={13}", 
				gameInstanceId, gameGroupId, gameConfigId, questionSequenceNumber, answer1Correct, answer2Correct, answer3Correct, eliminatorAnswer, timeTaken, 
				success, posted, gameStartTime, simpleAnswer, questionType);
		}
	}
}
