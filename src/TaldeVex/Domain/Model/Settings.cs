/*
 * Three boolean switches that default to on, with a copy method, value equality over all three,
 * and ISerializable persistence under one key per switch.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
	/// <summary>
	/// User configurable settings that are persisted to client 
	/// device
	/// </summary>
	[Serializable]
	public class Settings :ISerializable
	{
		/// <summary>
		/// The true initializers also run before the deserializing constructor, but its reads
		/// overwrite them, so the stored values win.
		/// </summary>
		bool soundOn = true;
		bool vibrateOn = true;
		bool appWakeupOn = true;

        public Settings()
		{
		}

        public Settings(SerializationInfo info, StreamingContext context)
        {
            // Reset the property value using the GetValue method.
            soundOn = (bool)info.GetValue("soundOn", typeof(bool));
            vibrateOn = (bool)info.GetValue("vibrateOn", typeof(bool));
            appWakeupOn = (bool)info.GetValue("appWakeupOn", typeof(bool));
        }

        public bool SoundOn
		{
			get
			{
				return soundOn;
			}
			set 
			{
				soundOn = value;
			}
		}
		
		public bool VibrateOn
		{
			get
			{
				return vibrateOn;
			}
			set 
			{
				vibrateOn = value;
			}
		}
		
		public bool AppWakeupOn
		{
			get
			{
				return appWakeupOn;
			}
			set 
			{
				appWakeupOn = value;
			}
		}

		/// <summary>
		/// Copies the three flags into a new instance, so changing the clone leaves this one
		/// untouched, and Equals reports the two as equal until either changes.
		/// </summary>
		public Settings Clone ()
		{
			return new Settings () {
				soundOn = soundOn,
				vibrateOn = vibrateOn,
				appWakeupOn = appWakeupOn
			};
		}
		        
		public override bool Equals(object obj)
		{

			//Check for null and compare run-time types.
			if (obj == null)
				return false;
			if (System.Object.ReferenceEquals (this, obj))
				return true;
			// Because the runtime type must match exactly, an instance of a subclass never equals
			// a Settings that has the same flags.
			if (obj.GetType () != typeof(Settings))
				return false;

			Settings other = (Settings)obj;
			return (soundOn == other.soundOn) && (vibrateOn == other.vibrateOn) && (appWakeupOn == other.appWakeupOn);
		}

		public override int GetHashCode()
		{
			// One constant for every instance keeps hash codes consistent with Equals, since equal
			// objects always share it.
			return 1;
		}

		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("soundOn", soundOn);
			info.AddValue("vibrateOn", vibrateOn);
			info.AddValue("appWakeupOn", appWakeupOn);
		}

		public override string ToString ()
		{
			return string.Format (@"[Settings: SoundOn={0}, VibrateOn={1}, AppWakeupOn={2}]", SoundOn, VibrateOn, AppWakeupOn);
		}
	}
}
