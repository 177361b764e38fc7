/*
 * Drives the shared ThreadMarshaller from Unity's frame loop: after Init stores and initializes
 * it, each Update calls OnUIThreadTick and, about once per second of frame time, the period
 * callback.
 */
using System;
using UnityEngine;
using MisaTro.Services;


namespace MisaTro.Unity
{
	public class ThreadMarshallAdapterUnity : MonoBehaviour
	{
	    #region data
   
		ThreadMarshaller _threadMarshaller;
		float _period = 1.0f;
       
		float _timer;
		Action _onPeriod;

	    #endregion
                                         
	    #region methods

		public void Init()
		{
			this._threadMarshaller         = ThreadMarshaller.Instance;
			this._onPeriod                = OnPeriod;

			this._threadMarshaller.Init();
		}
	
	    #endregion

	    #region MonoBehaviour

		private void Update()
		{
			// Until Init runs, the marshaller is null, so Update does nothing.
			if ( null == this._threadMarshaller ) {
				return;
			}
             
            this._timer += Time.deltaTime;
             
			if ( this._timer >= this._period ) {
				// Resetting to zero drops overshoot: a timer at 1.03 restarts from 0, not 0.03.
				this._timer = 0.0f;
				this._onPeriod();
			}

			this._threadMarshaller.OnUIThreadTick();
		}

		void OnPeriod()
		{
				
		}

	    #endregion
	}
}
