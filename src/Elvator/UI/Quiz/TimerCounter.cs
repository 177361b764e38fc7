/*
 * Counts a UILabel from start to end over duration seconds, writing each whole number as the value
 * passes it. Count arms the counter, and the first Update works out the rate per second. Later
 * Updates advance the value, then write the final value and disarm once it leaves the range. Reset
 * disarms the counter without touching the label.
 */
namespace Elvator.UI.Quiz {
	using UnityEngine;

	public class TimerCounter : MonoBehaviour {

		public UILabel textFeild;

		public float start;
		public float end = 5;
		public float duration = .1f;

		public bool init;

		float delta;
		float current;
		long currentvalue;
		bool initialized;
		bool running;

		long lastValue = -1;

		void Update()
		{
			if(init == false)
			{
				return;
			}

			if(initialized == false)
			{
				if(duration <= 0)
				{
					textFeild.text = end.ToString();
				}
				else
				{
					current = start;
					// For example, start 0, end 5 and duration 0.1 give a delta of 50, so the
					// count covers 5 units in 0.1 s.
					delta = (end - start) / duration;

					if(delta == 0)
					{
						textFeild.text = end.ToString();
					}
					else
					{
						running = true;
						initialized = true;
					}
				}
			}

			if(running == true)
			{
				current += Time.deltaTime * delta;

				if((current <= end && delta > 0 && current >= start) || ((current >= end && delta < 0 && current <= start)))
				{
					// Counting up uses Floor and counting down uses Ceiling, so the shown integer
					// never runs ahead of current. The label is written only when that integer
					// changes.
					if(delta > 0)
						currentvalue = (long) System.Math.Floor(current);
					else
						currentvalue = (long) System.Math.Ceiling(current);
					
					if (lastValue != currentvalue)
					{
						lastValue = currentvalue;
						textFeild.text = lastValue.ToString();
					}
				}
				else
				{
					// Once current leaves the start-to-end range, Ceiling(end) is written and all
					// flags clear, so Count must be called again to restart.
					textFeild.text = ((long)System.Math.Ceiling(end)).ToString();
					running = false;
					init = false;
					initialized = false;
				}
			}
		}

		public void Count(float start, float end, float duration)
		{
			this.start = start;
			this.end = end;
			this.duration = duration;

			// Setting lastValue to -1 makes the next integer reached differ from it, so that first
			// value is written to the label.
			lastValue = -1;
			initialized = false;
			running = false;
			init = true;
		}

		public void Reset()
		{
			lastValue = -1;
			initialized = false;
			running = false;
			init = false;
		}


	}
}
