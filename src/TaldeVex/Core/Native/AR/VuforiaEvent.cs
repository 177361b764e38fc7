/*
 * Holds one AR recognition event for the ARController: the recognized target's identifier, its
 * optional metadata dictionary and the time it was produced, each kept in a plain get/set property
 * with no checks.
 */
using UnityEngine;
using System;

using TaldeVex.Domain.Model;
using System.Collections.Generic;


namespace TaldeVex.Core.Native.AR
{
    public class VuforiaEvent : IEvent
    {
		#region Declerations
		string uniqueId;
		Dictionary<string, object> metaData;
		DateTime timestamp;
		#endregion
		
		#region Public Methods		
		public VuforiaEvent()
		{
		}
		#endregion
		
		#region Properties
		public string UniqueIdentifier
		{
			set { uniqueId = value; }
			get { return uniqueId; }
		}
		
		public DateTime Timestamp
		{
			set 
			{
				timestamp = value;
			}
			get 
			{
				return timestamp;
			}
		}

        /// <summary>
        /// Stays null when the source had no usable metadata; VuforiaEventListener never sets it.
        /// </summary>
        public Dictionary<string, object> MetaData
        {
            set
            {
                metaData = value;
            }
            get
            {
                return metaData;
            }
        }
		#endregion
	}
}
