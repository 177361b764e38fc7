/*
 * A static logger that filters messages and forwards them to a pluggable adapter. Every public Log
 * call goes through LogMessage. Normal messages are dropped unless their tag is enabled in
 * LOG_TAGS and their calling type is in LogTypes. The message then gets bracketed prefixes and a
 * stack trace appended before it reaches the adapter. LogError also goes through ReportError,
 * which skips an immediate repeat of the last error, stamps a fresh GUID on it and sends it to the
 * adapter and to analytics. BuildStringForObject renders nested dictionaries and lists as indented
 * text.
 */
#define LOG_INFO

using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using TaldeVex.Core.Controller;

namespace MisaTro.Services
{
	// Mask over your unity debug logging.

	// You can also filter out certain toggles

	// Adding the #define constant at the beginning of a file such as screenname(#define LOG_INFO) will force all
	// LogInfo calls in that file (and only those) to log.

	public static class Debug
	{
		/// <summary>
		/// Holds the exact types whose normal-level messages pass when LOG_ALL_TYPES is false; the
		/// lookup is by type equality, so a subclass is not matched unless it is listed itself.
		/// </summary>
		private static HashSet<System.Type> LogTypes;
		/// <summary>
		/// Only used as the bracketed label text; filtering and the adapter channel depend on
		/// StandardLogLevel instead.
		/// </summary>
		public enum LogLevel
		{
			Debug,
			Info,
			Warning,
			Error
		};

		// Any new tag should be added in this order
		public enum LogTag
		{
			None = 0,
			Untagged = 1 << 0,
			FrontEnd = 1 << 1,
			VisualScripts = 1 << 2,
			Temp = 1 << 3,
			Unlock = 1 << 4,
			PathFollowing = 1 << 5,
			Unused2 = 1 << 6,
			Unused3 = 1 << 7,

			/// <summary>
			/// Shifting -1 left by 8 leaves 0 in the low eight bits, and the complement gives 255,
			/// covering all eight flags above.
			/// </summary>
			All = ~(-1 << 8)
		};

		/// <summary>
		/// Passed to the adapter. Only NORMAL is filtered by tag and type, so warnings and errors
		/// always reach a set adapter.
		/// </summary>
		public enum StandardLogLevel
		{
			NORMAL,
			WARNING,
			ERROR
		}
		
		public static IDebugAdapter		Adapter			// Sets adapter for the Debug class
		{
			set;
			get;
		}
		
		public static bool DebugMode
		{
			set;
			get;
		}
		/// <summary>
		/// Static field initializers run before this body, so LOG_ALL_TYPES and the other flags
		/// already hold their values when it is read here.
		/// </summary>
		static Debug()
		{
			// Must specify objects or classes that will be logged, Debug is always logged do not clear it
			LogTypes = new HashSet<Type>
			{
				typeof(Elvator.Core.AppController),
				typeof(Elvator.UI.Quiz.QuizViewController),
				typeof(Debug),
			};
			
			if (LOG_ALL_TYPES)
			{
				LogInfo( "Debug", "LOGGING ALL TYPES" );
			}
			else
			{
				string str = "LOGGING TYPES: \n";
				foreach (System.Type type in LogTypes)
				{
					str += type.Name + "\n";
				}
				LogInfo( str, LogTag.Untagged );
			}
		}
		
		// Toggles for conditionalized and debug message modification methods
		
		// Specify what the log tags we do want to be logged
		private static readonly LogTag LOG_TAGS		=	LogTag.All;

		// Shows messages dependant on object types rather than the log tags
		private static readonly bool LOG_ALL_TYPES 			= 	false;
		/// <summary>
		/// Each flag switches one decoration in LogMessage; the tag, timestamp and type prefixes
		/// and the trace are always added to reported errors regardless of these flags.
		/// </summary>
		private static readonly bool SHOW_LEVEL_IN_LOG 		= 	true;
		private static readonly bool SHOW_TAG_IN_LOG 		= 	false;
		private static readonly bool SHOW_TYPE_IN_LOG 		= 	true;
		private static readonly bool SHOW_TIME_IN_LOG 		= 	false;
		private static readonly bool SHOW_SECONDARY_TRACE	=	true;
		
		public static bool NO_CAMPAIGN_ASSET_DOWNLOADING = false;
		public static bool NO_BASKET_ASSET_DOWNLOADING = false;
		public static bool SKIP_PATH_FOLLOWING_GAME = false;
		
		/// <summary>
		/// Frame 0 is this method, 1 is LogMessage, 2 is the public Log method and 3 is its caller.
		/// traceExpand skips further frames so a wrapper can attribute the message to its own
		/// caller.
		/// </summary>
		private static bool ShouldLogType(int traceExpand, Type typeOverride)
		{
			Type typeToLog;
			if (typeOverride == null)
			{
				StackTrace trace = new StackTrace();
				typeToLog = trace.GetFrame(3 + traceExpand).GetMethod().ReflectedType;
			}
			else
			{
				typeToLog = typeOverride;
			}

		    return LogTypes.Contains(typeToLog);
		}

		/// <summary>
		/// Returns silently when no adapter is set, so logging before startup assigns one produces
		/// no output and no exception.
		/// </summary>
		private static void LogMessage(string message, LogLevel logLevel, StandardLogLevel standardLevel, int traceExpand, LogTag tag, Type typeOverride = null)
		{
			if (Adapter == null) 
			{
				return;
			}
			
			// Only normal logging goes through the tag and type filters
			if (standardLevel == StandardLogLevel.NORMAL) 
			{
				// Every bit of tag must be enabled. With LOG_TAGS at All (255), any defined tag
				// passes, and None (0) passes under any mask.
				if ((LOG_TAGS & tag) != tag)
				{
					return;
				}
				
				// An explicit typeOverride skips the stack walk and is checked against LogTypes
				// directly.
				if (!LOG_ALL_TYPES && !ShouldLogType(traceExpand, typeOverride)) 
				{
					return;
				}	
			}
			
			// Prepending
			if (SHOW_TIME_IN_LOG)																								// Timestamp
			{
				// Each prepend adds to the front, so the last one applied appears first. With the
				// current flags a message reads "[Info] [QuizViewController] text" followed by the
				// trace.
				message = PrependTimestamp( message );
			}
			
			if (SHOW_TYPE_IN_LOG)																								// Object Type
			{
				message = PrependType( message, typeOverride, traceExpand );	
			}
			
			if (SHOW_TAG_IN_LOG)																								// Tag
			{
				message = PrependTag( message, tag );
			}
			
			if (SHOW_LEVEL_IN_LOG)																								// LogLevel
			{
				message = PrependLevel( message, logLevel );
			}
			
			// Appending
			if (SHOW_SECONDARY_TRACE)
			{
				// Added after the prefixes, so the trace always ends the message.
				message = AppendSecondaryTrace( message, traceExpand );
			}
			
			Adapter.Log ( message, standardLevel);
		}

		/// <summary>
		/// Remembers the raw text of the last reported error, before any prefixes, so the changing
		/// timestamp and id cannot make a repeat look new.
		/// </summary>
		private static string lastError = string.Empty;
		
		/// <summary>
		/// Returns the generated id, or an empty string when no adapter is set yet or the message was
		/// empty or identical to the previous one. In those cases nothing is sent to the adapter or to analytics.
		/// </summary>
		private static string ReportError(string message, int traceExpand, LogTag tag, Type typeOverride = null)
		{
			if( Adapter == null || string.IsNullOrEmpty( message ) )
			{
				return string.Empty;
			}

			// Only consecutive repeats are suppressed. For example, A, A, B, A reports A, B, A.
			if( message == lastError )
			{
				return string.Empty;
			}
			lastError = message;

			message = PrependTimestamp( message );
			message = PrependType( message, typeOverride, traceExpand );
			message = PrependTag( message, tag );
			message = AppendSecondaryTrace( message, traceExpand );
			// The id is put at the very front of the message and also returned, so the caller can
			// show it and it can be matched against the analytics entry.
			string id = Guid.NewGuid().ToString();
			message = PrependIdentifier( message, id );

			Adapter.Report ( message );
			// Sent as non-fatal after the adapter report, so analytics receives the same
			// id-prefixed text.
			ControllerRepository.GetAnalyticsControllerInstance().SendException( message, false /*fatal*/);

			return id;
		}

		private static string PrependTimestamp(string message)
		{
			return "[" + DateTime.Now.ToString() + "] " + message;
		}
		
		/// <summary>
		/// The stack path prints the short Name. An override prints Type.ToString(), which includes
		/// the namespace, so the same class can show up in two forms.
		/// </summary>
		private static string PrependType(string message, Type typeOverride, int traceExpand)
		{
			if (typeOverride == null)
			{
				StackTrace trace = new StackTrace();
				return "[" + trace.GetFrame(3 + traceExpand).GetMethod().ReflectedType.Name + "] " + message;
			}
			else
			{
				return "[" + typeOverride + "] " + message;
			}
		}
		
		private static string PrependTag(string message, LogTag tag)
		{
			return "[" + tag.ToString() + "] " + message;
		}
		
		private static string PrependLevel(string message, LogLevel logLevel)
		{
			return "[" + logLevel.ToString() + "] " + message;
		}
		
		/// <summary>
		/// Skipping 2 + traceExpand frames drops this method and LogMessage or ReportError, so the
		/// trace starts at the public Log method.
		/// </summary>
		private static string AppendSecondaryTrace(string message, int traceExpand)
		{	
			return message += "\n" + new StackTrace(2+traceExpand);
		}
		
		private static string PrependIdentifier(string message, string id)
		{
			return "[" + id + "] " + message; 
		}
		
		// You ain't gotta use it i just made it
		public static string CollectionToString(ICollection collection)
		{
			// Writes the runtime type name on the first line, then each element's ToString on its
			// own indented line.
			StringBuilder str = new StringBuilder();
			
			str.Append( "Collection type = " + collection.GetType().Name );
			
			foreach (Object obj in collection)
			{
				str.Append("\n    ");
				str.Append(obj == null ? "null" : obj.ToString());	
			}
			
			return str.ToString();
		}
		
		// ==========================================
		// Standard logs
		[Conditional("LOG_DEBUG")]
		public static void LogDebug(string message, [Optional, DefaultParameterValue(LogTag.Untagged)] LogTag tag)
		{
			LogMessage(message, LogLevel.Debug, StandardLogLevel.NORMAL, 0, tag);
		}
		
		/// <summary>
		/// Conditional calls are compiled out at the call site unless the calling file defines the
		/// symbol. That is how the #define at the top of a file enables these calls for that file
		/// only.
		/// </summary>
		[Conditional("LOG_DEBUG")]
		public static void LogDebug(string message, int traceExpand, [Optional, DefaultParameterValue(LogTag.Untagged)] LogTag tag)
		{
			LogMessage(message, LogLevel.Debug, StandardLogLevel.NORMAL, traceExpand, tag);
		}
		
		[Conditional("LOG_DEBUG")]
		public static void LogDebug(object thisObject, string message)
		{
			LogMessage(message, LogLevel.Debug, StandardLogLevel.NORMAL, 0, LogTag.Untagged, thisObject.GetType());
		}
		
		[Conditional("LOG_DEBUG")]
		public static void LogDebug(object thisObject, string message, Exception exception)
		{
			// The exception's full ToString, including its stack trace, is appended to the message
			// text, so the duplicate check in ReportError compares that whole text.
			message = message + " Exception: " + exception.ToString();
			LogMessage(message, LogLevel.Debug, StandardLogLevel.NORMAL, 0, LogTag.Untagged, thisObject.GetType());
		}
		
		[Conditional("LOG_INFO")]
		public static void LogInfo(string message, [Optional, DefaultParameterValue(LogTag.Untagged)] LogTag tag)
		{
			LogMessage(message, LogLevel.Info, StandardLogLevel.NORMAL, 0, tag);
		}
		
		[Conditional("LOG_INFO")]
		public static void LogInfo(string message, int traceExpand, [Optional, DefaultParameterValue(LogTag.Untagged)] LogTag tag)
		{
			LogMessage(message, LogLevel.Info, StandardLogLevel.NORMAL, traceExpand, tag);
		}
		
		[Conditional("LOG_INFO")]
		public static void LogInfo(object thisObject, string message)
		{
			LogMessage(message, LogLevel.Info, StandardLogLevel.NORMAL, 0, LogTag.Untagged, thisObject.GetType());
		}
		
		[Conditional("LOG_INFO")]
		public static void LogInfo(object thisObject, string message, Exception exception)
		{
			message = message + " Exception: " + exception.ToString();
			LogMessage(message, LogLevel.Info, StandardLogLevel.NORMAL, 0, LogTag.Untagged, thisObject.GetType());
		}
		
		[Conditional("LOG_WARNING")]
		public static void LogWarning(string message, [Optional, DefaultParameterValue(LogTag.Untagged)] LogTag tag)
		{
			LogMessage(message, LogLevel.Warning, StandardLogLevel.WARNING, 0, tag);
		}
		
		[Conditional("LOG_WARNING")]
		public static void LogWarning(string message, int traceExpand, [Optional, DefaultParameterValue(LogTag.Untagged)] LogTag tag)
		{
			LogMessage(message, LogLevel.Warning, StandardLogLevel.WARNING, traceExpand, tag);
		}
		
		[Conditional("LOG_WARNING")]
		public static void LogWarning(object thisObject, string message)
		{
			LogMessage(message, LogLevel.Warning, StandardLogLevel.WARNING, 0, LogTag.Untagged, thisObject.GetType());
		}
		
		[Conditional("LOG_WARNING")]
		public static void LogWarning(object thisObject, string message, Exception exception)
		{
			message = message + " Exception: " + exception.ToString();
			LogMessage(message, LogLevel.Warning, StandardLogLevel.WARNING, 0, LogTag.Untagged, thisObject.GetType());
		}
		
		/// <summary>
		/// Not conditional, so it is always compiled in. It writes to the adapter's error channel
		/// and then reports the error.
		/// </summary>
		public static string /*generatedIdentifier*/ LogError(string message, [Optional, DefaultParameterValue(LogTag.Untagged)] LogTag tag)
		{
			LogMessage(message, LogLevel.Error, StandardLogLevel.ERROR, 0, tag);
			return ReportError(message, 0, tag);
		}
		
		public static string /*generatedIdentifier*/ LogError(string message, int traceExpand, [Optional, DefaultParameterValue(LogTag.Untagged)] LogTag tag)
		{
			LogMessage(message, LogLevel.Error, StandardLogLevel.ERROR, traceExpand, tag);
			return ReportError(message, traceExpand, tag);
		}
		
		public static string /*generatedIdentifier*/ LogError(object thisObject, string message)
		{
			LogMessage(message, LogLevel.Error, StandardLogLevel.ERROR, 0, LogTag.Untagged, thisObject.GetType());
			return ReportError(message, 0, LogTag.Untagged, thisObject.GetType());
		}
		
		public static string /*generatedIdentifier*/ LogError(object thisObject, string message, Exception exception)
		{
			message = message + " Exception: " + exception.ToString();
			LogMessage(message, LogLevel.Error, StandardLogLevel.ERROR, 0, LogTag.Untagged, thisObject.GetType());
			return ReportError(message, 0, LogTag.Untagged, thisObject.GetType());
		}
		
		// =============================================

		public static string BuildStringForObject(System.Object obj)
		{
			// The indent counter starts at 0 and is shared by ref through the recursion, so each
			// nested container goes one level, two spaces, deeper.
			StringBuilder sb = new StringBuilder();
			int indent = 0;
			return BuildStringForObject(obj, sb, ref indent).ToString();
		}

		/// <summary>
		/// The "is" checks match only string-keyed object dictionaries and object lists, or their
		/// subclasses. Any other collection falls through to its own ToString.
		/// </summary>
		private static StringBuilder BuildStringForObject(System.Object subject, StringBuilder sb, ref int indent)
		{
			if (subject == null)
			{
				sb.Append("null");
				return sb;
			}
			else if (subject is Dictionary<string, System.Object>)
			{
				return BuildStringForDictionary((Dictionary<string, System.Object>)subject, sb, ref indent);
			}
			else if (subject is List<System.Object>)
			{
				return BuildStringForList((List<System.Object>)subject, sb, ref indent);
			}
			else
			{
				sb.Append(subject.ToString());
				return sb;
			}
		}

		private static StringBuilder BuildStringForDictionary(IDictionary<string, System.Object> dict, StringBuilder sb, ref int indent)
		{
			sb.Append("{");
			indent++;
			sb.Append("\n");
			for (int j = 0; j < indent; j++)
			{
				sb.Append("  ");			
			}
			foreach (KeyValuePair<string, System.Object> element in dict)
			{
				sb.Append(element.Key + (" = "));
				sb = BuildStringForObject(element.Value, sb, ref indent);
				sb.Append("\n");
				for (int j = 0; j < indent; j++)
				{
					sb.Append("  ");			
				}
			}
			indent--;
			// Entries leave a trailing newline plus indent at the inner level, and this removes
			// two characters three from the end. For one nesting level, a tail of newline and four
			// spaces becomes newline and two spaces, so "}" lines up with the parent's entries.
			sb.Remove(sb.Length-3, 2);
			sb.Append("}");
			return sb;
		}

		private static StringBuilder BuildStringForList(IList<System.Object> list, StringBuilder sb, ref int indent)
		{
			sb.Append("[");
			indent++;
			sb.Append("\n");
			for (int  j = 0; j < indent; j++)
			{
				sb.Append("  ");
			}
			foreach (System.Object element in list)
			{
				sb = BuildStringForObject(element, sb, ref indent);
				sb.Append("\n");
				for (int j = 0; j < indent; j++)
				{
					sb.Append("  ");
				}
			}
			indent--;
			// Same trimming as for dictionaries, so a nested "]" lines up with the enclosing
			// level.
			sb.Remove(sb.Length-3, 2);
			sb.Append("]");
			return sb;
		}
	}
}
