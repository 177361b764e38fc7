/*
 * Base class and lazily built per-platform singleton for Mufin sound-cue matching. Triggers live
 * in a dictionary keyed by CampaignTrigger. While not listening, AddTrigger queues them, and
 * StartListening sets the flag and flushes the queue on a background thread. Each added trigger's
 * metadata paths are loaded as fingerprints on the UI thread. OnEvent finds the trigger by cue id,
 * applies the blackout period and confidence threshold, and raises a TriggerEvent whose time is
 * corrected by the detection offset.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin
{
    using TaldeVex.Domain.Model;
    using System.Collections.Generic;
    using System;
	using MisaTro.Services;

    public abstract class MuffinManager : SoundCueManager
    {
        public abstract void LoadSingleFingerPrint(string path);

        private static MuffinManager instance;
        /// <summary>
        /// OnEvent looks entries up with a freshly built CampaignTrigger, so a match depends on
        /// CampaignTrigger's equality and hashing over TriggerType and TriggerCueId.
        /// </summary>
        private Dictionary<CampaignTrigger, TriggerMetaEnvolope> triggers = new Dictionary<CampaignTrigger, TriggerMetaEnvolope>();
        private Dictionary<string, string> fingerPrint = new Dictionary<string, string> ();

        /// <summary>
        /// Triggers added before listening starts; StartListening flushes and clears this list.
        /// </summary>
        private List<TriggerMetaEnvolope> waitingEnvelopList = new List<TriggerMetaEnvolope>();
        /// <summary>
        /// Guards the listening flag during the flush, the trigger dictionary and the waiting list;
        /// it is separate from the static padlock used for singleton creation.
        /// </summary>
        private System.Object _padLock = new System.Object();

        protected MuffinManager()
        {
        }

        private static readonly object padlock = new object();

        public static MuffinManager GetInstance()
        {
            if (instance == null)
            {
                lock (padlock)
                {
                    if (instance != null)
                    {
                        return instance;
                    }

                    instance = _getInstance();
                }
            }

            return instance;
        }

        private static MuffinManager _getInstance()
        {
            MuffinManager muffinManager = null;
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                        muffinManager = new AndroidMuffinManager();
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
                        muffinManager = new IOSMuffinManager();
            else
                        muffinManager = new DefaultMuffinManager();

            return muffinManager;
        }

		/// <summary>
		/// Called under _padLock from the start thread; AddTrigger takes the same lock again, which
		/// works because a C# lock can be re-entered by the thread that holds it.
		/// </summary>
		private void AddTriggers(List<TriggerMetaEnvolope> triggerEnvelops)
		{
			if (triggerEnvelops == null)
			{
				return ;
			}

			foreach(TriggerMetaEnvolope metaEnvolope in triggerEnvelops)
			{
				AddTrigger(metaEnvolope);
			}
		}

		public override void StartListening()
		{
			
			try {
					// The flush runs on a new thread, so StartListening returns before isListening
					// is true; a trigger added in that gap is queued and then flushed by this
					// thread.
					System.Threading.Thread thread = new System.Threading.Thread(() => { 

						lock(_padLock)
						{
							isListening = true;
							// isListening is already true here, so each queued envelope goes into
							// the dictionary rather than back onto the list.
							AddTriggers(waitingEnvelopList);
							waitingEnvelopList.Clear();
						}
					});
					thread.Start();
					Elvator.Core.AppController.Instance.debugInfo.AddThread(thread, "MufinManager StartListening");
			}  
				catch ( System.Exception) { UnityEngine.Debug.Log(">>Thread error"); }
		}

		public override void StopListening()
		{
			// Triggers are not cleared; envelopes added after this point are queued again until
			// the next start.
			isListening = false;
		}

		public override void AddTrigger(TriggerMetaEnvolope triggerEnvolope)
		{
			lock (_padLock) {
				if(triggerEnvolope == null)
				{
					return ;
				}

				if(!isListening)
				{
					waitingEnvelopList.Add(triggerEnvolope);
					return ;
				}
				// A Trigger already in the dictionary makes Add throw ArgumentException, so each
				// trigger can be added only once.
				triggers.Add(triggerEnvolope.Trigger, triggerEnvolope);
				
				if (triggerEnvolope.MetaData != null && triggerEnvolope.MetaData.Count > 0) {
					foreach (string s in triggerEnvolope.MetaData)
					{
						// Copied to a local so each queued action captures its own path.
						string metaFile = s;
						// Loading is dispatched to the UI thread because AddTrigger can run on the
						// start thread.
						ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction ("LoadSingleFingerPrint", () => {
						LoadSingleFingerPrint(metaFile);
						}), false);  
					}
				}
			}
		}

		public override void RemoveTrigger(TriggerMetaEnvolope triggerEnvolope)
		{
			//NOOP
		}

		public override void OnEvent(IEvent actualEvent)
		{
			if (actualEvent == null ||
				!(actualEvent is MufinEvent))
			{
				return;
			}

			MufinEvent mufinEvent = (MufinEvent) actualEvent;
			// The key holds only the type AUDIOCUE_MUFIN and the event id, so stored triggers must
			// use that type to match.
			CampaignTrigger key = new CampaignTrigger();
			key.TriggerType = TriggerType.AUDIOCUE_MUFIN;
			key.TriggerCueId = mufinEvent.EventId;
			
			TriggerMetaEnvolope triggerEnvelop;
			bool found;
			lock (_padLock)
			{
				// Only the lookup is locked; the envelope is read and updated outside the lock.
				found = triggers.TryGetValue(key, out triggerEnvelop);
			}
			if (found) 
			{
				// Both tests must pass: the blackout period since LastTriggerTime has elapsed, and
				// confidence is strictly above the requirement. With BlackOutPeriod 5000 and a
				// last trigger at T, events before T+5000 ms are ignored; with
				// RequiredConfidenceLevel 70, a confidence of 70 is also ignored.
				if (triggerEnvelop.LastTriggerTime.AddMilliseconds(triggerEnvelop.Trigger.BlackOutPeriod) < DateTime.Now && mufinEvent.ConfidenceLevel > triggerEnvelop.Trigger.RequiredConfidenceLevel) 
				{
					// Offset is taken as milliseconds into the cue, so the stored time is when the
					// cue began: Offset 250 sets LastTriggerTime 250 ms before now, and the
					// blackout counts from there.
					triggerEnvelop.LastTriggerTime = DateTime.Now.AddMilliseconds(-mufinEvent.Offset);

					TriggerEvent triggerEvent = new TriggerEvent();
					// Cue start plus the trigger's TriggerOffset: with Offset 250 and
					// TriggerOffset 1000, the stamp is now + 750 ms.
					triggerEvent.TriggerTimeStamp = DateTime.Now.AddMilliseconds(-mufinEvent.Offset).AddMilliseconds(triggerEnvelop.Trigger.TriggerOffset);
					triggerEvent.ActualEvent = actualEvent;

					triggerEvent.TriggerType = TriggerType.AUDIOCUE_MUFIN;
					triggerEvent.TriggerCueId = mufinEvent.EventId;

					if (eventCallback != null) 
					{
						eventCallback(triggerEvent);
					}
				}
			}
		}
    }
}
