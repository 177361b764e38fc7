/*
 * Keeps a list of timed press windows, scores a given time against the nearest window, and saves
 * or loads windows as millisecond pairs. Each window has a flat middle worth 1, from start minus
 * deadzone to end plus deadzone, and ramps of rampTime on either side that fall to 0. GetDataIndex
 * moves the shared cursor refPatternIndex to the window nearest in midpoint. IsCurrentIndexHeld
 * and callers reading refPatternIndex therefore describe whichever window the last ExtractValue
 * call chose. LoadRecording ends by calling CalculateScores, so perfectScore matches the loaded
 * windows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

using JaldaTor.Control;

using MisaTro.Services;
using Elvator.UI.Shared;
using Elvator.UI.Master;

public class ButtonPatternsData
{
	public List<PatternData> data = new List<PatternData>();

	/// <summary>
	/// Seconds added to each side of a window's start and end before the ramps begin. These values
	/// are copied into every PatternData when it is added.
	/// </summary>
	float deadzone = 0.05f;
	float rampTime = 0.3f;

	private float hitScore;
	private float heldScorePerSecond;
	public float missScore;

	public float perfectScore;
	public int totalHits = 0;

	/// <summary>
	/// Cursor into data, left on the pattern nearest the last time passed to ExtractValue.
	/// GetDataIndex starts its search from here.
	/// </summary>
	public int refPatternIndex = 0;

	public ButtonPatternsData(float newDeadzone, float newRampTime, float newHitScore, float newHeldScorePerSecond, float newMissScore)
	{
		deadzone = newDeadzone;
		rampTime = newRampTime;
		hitScore = newHitScore;
		heldScorePerSecond = newHeldScorePerSecond;
		missScore = newMissScore;
	}

	/// <summary>
	/// A single time gives a window whose start equals its end, so IsHeld reports it as a tap.
	/// </summary>
	public void Add(float newStartTime)
	{
		Add(newStartTime, newStartTime);
	}

	public void Add(float newStartTime, float newEndTime)
	{
		PatternData pattern = new PatternData(newStartTime, newEndTime, deadzone, rampTime);

		data.Add(pattern);
	}

	public bool IsCurrentIndexHeld()
	{
		return IsIndexHeld(refPatternIndex);
	}

	public bool IsIndexHeld(int index)
	{
		return data[index].IsHeld();
	}

	public bool IsUsed(int index)
	{
		return data[index].used;
	}

	public void SetUsed(int index)
	{
		data[index].SetUsed();
	}

	/// <summary>
	/// Returns -1 outside the window, 1 across the flat middle, or the ramp fraction between.
	/// Example with deadzone 0.05, rampTime 0.3 and start = end = 2.0: lower is 1.65 and upper is
	/// 2.35. A time of 1.8 gives (1.8 - 1.65) / 0.3 = 0.5, and 1.97 gives 1. The list must hold at
	/// least one pattern, because both branches of GetDataIndex index into data.
	/// </summary>
	public float ExtractValue(float refTime)
	{
		int dataIndex = GetDataIndex(refTime);

		PatternData picked = data[dataIndex];

		if(refTime < picked.lowerTime || refTime > picked.upperTime)
		{
			return -1;
		}

		if (picked.startTime - deadzone > refTime)
		{
			// Going up
			float value = refTime - picked.lowerTime;
			value /= rampTime;
			return value;
		}
		else if (picked.endTime + deadzone < refTime)
		{
			// Going Down
			float value = (picked.upperTime) - refTime;
			value /= rampTime;
			return value;
		}
		else
		{
			// Middle
			return 1;
		}
	}

	/// <summary>
	/// Picks the pattern whose midTime is closest to refTime, walking from the current cursor. This
	/// relies on data being ordered by midTime. Example with mids 1, 3, 6, refTime 4 and cursor 0:
	/// the forward walk stops at 1 because 6 is not below 4. Then |3 - 4| = 1 beats |6 - 4| = 2, so
	/// it returns 1.
	/// </summary>
	int GetDataIndex(float refTime)
	{
		if(refTime <= 0)
		{
			refPatternIndex = 0;

			return refPatternIndex;
		}
		else if (data[data.Count - 1].midTime < refTime)
		{
			refPatternIndex = data.Count - 1;

			return refPatternIndex;
		}

		bool skipGoDown = false;

		// With the cursor on the first pattern and the second midpoint still ahead, the walks are
		// skipped and only patterns 0 and 1 are compared.
		if(refPatternIndex == 0 && (data.Count == 1 || data[1].midTime > refTime))
		{
			skipGoDown = true;
		}

		if (refPatternIndex == (data.Count - 1) && data[refPatternIndex].midTime < refTime)
		{
			return refPatternIndex;
		}

		if (!skipGoDown)
		{
			while (((refPatternIndex + 1) < data.Count) && data[refPatternIndex + 1].midTime < refTime)
			{
				refPatternIndex++;
			}
			while (refPatternIndex > 0 && data[refPatternIndex].midTime > refTime)
			{
				refPatternIndex--;
			}
		}

		// A tie between the two candidates goes to the later one, because the strict < fails.
		if ((refPatternIndex + 1) >= data.Count || AbsDiff(refPatternIndex, refTime) < AbsDiff(refPatternIndex+1, refTime))
		{
			return refPatternIndex;
		}

		refPatternIndex++;

		return refPatternIndex;
	}

	float AbsDiff(int index, float time)
	{
		return Mathf.Abs(data[index].midTime - time);
	}

	/// <summary>
	/// Clears only the used flags, so the same patterns can be scored again.
	/// </summary>
	public void Reset()
	{
		foreach (PatternData element in data)
		{
			element.Reset();
		}
	}

	public void Clear()
	{
		// perfectScore is left as it was; it is recomputed only by CalculateScores.
		data.Clear();
		totalHits = 0;
	}

	public void SaveRecording(int idx)
	{
		string file_name = Application.persistentDataPath+"/ButtonPatterns"+idx+".txt";

		StreamWriter sw = new StreamWriter(file_name);

		foreach(PatternData element in data)
		{
			// Times are written as whole milliseconds truncated by the int cast, so 1.2345 s is
			// stored as 1234.
			sw.WriteLine(((int)(element.startTime * 1000)).ToString() + "," + ((int)(element.endTime * 1000)).ToString());
			UnityEngine.Debug.LogWarning("OUT: " + ((int)(element.startTime * 1000)).ToString() + "," + ((int)(element.endTime * 1000)).ToString() + ((int)(element.lowerTime * 1000)).ToString()+ "," + ((int)(element.upperTime * 1000)).ToString());
		}

		sw.Close();

		UnityEngine.Debug.LogWarning("Written " + data.Count + " records to file: " + file_name);
	}

	public void LoadRecording(int idx)
	{
		// Reads from Resources, not from the persistentDataPath file that SaveRecording writes.
		string resource_name = "Games/ButtonPatterns/ButtonPatterns"+idx+"";

		TextAsset file_data = Resources.Load(resource_name) as TextAsset;

		if(file_data)
		{
			data.Clear();

			// Only lines that split into exactly two comma fields become patterns; any others are
			// skipped. A non-numeric field makes int.Parse throw.
			string[] lines = file_data.text.Split("\n"[0]);
			foreach(string line in lines)
			{
				string[] values = line.Split(',');

				if(values.Length == 2)
				{
					Add(int.Parse(values[0])*0.001f, int.Parse(values[1])*0.001f);
				}
			}
	
			UnityEngine.Debug.LogWarning("Read " + this.data.Count + " records from file: " + resource_name);
		}
		else
		{
			UnityEngine.Debug.LogWarning("Failed to open: " + resource_name);
		}

		// Runs even when loading failed, so perfectScore then reflects the patterns already held.
		CalculateScores();
	}

	/// <summary>
	/// A window of 0.5 s or more earns its length times heldScorePerSecond, and any shorter one
	/// earns hitScore. Example: a 1.5 s hold at 100 per second adds 150.
	/// </summary>
	public void CalculateScores()
	{
		perfectScore = 0;

		foreach (PatternData element in data)
		{
			if(element.IsHeld())
			{
				perfectScore += (element.endTime - element.startTime) * heldScorePerSecond;
			}
			else
			{
				perfectScore += hitScore;
			}
		}
	}

	public class PatternData
	{
		public float startTime;
		public float endTime;
		public float lowerTime;
		public float upperTime;
		public float midTime;
		public bool held;
		/// <summary>
		/// Set by SetUsed and cleared by Reset, so a window scores a press at most once per round.
		/// </summary>
		public bool used { get; private set; }

		public PatternData(float newStartTime, float deadzone, float rampTime)
		{
			startTime = newStartTime;
			endTime = newStartTime;

			held = false;

			lowerTime = startTime - deadzone - rampTime;
			upperTime = endTime + deadzone + rampTime;
			midTime = (startTime + endTime) * 0.5f;
		}

		public PatternData(float newStartTime, float newEndTime, float deadzone, float rampTime)
		{
			startTime = newStartTime;
			endTime = newEndTime;

			held = true;

			// The window bounds and midpoint are fixed here, so changing startTime or endTime
			// later does not move them.
			lowerTime = startTime - deadzone - rampTime;
			upperTime = endTime + deadzone + rampTime;
			midTime = (startTime + endTime) * 0.5f;
		}

		public void Reset()
		{
			used = false;
		}

		/// <summary>
		/// Decides from the length, not from the held field set by the constructors.
		/// </summary>
		public bool IsHeld()
		{
			return (endTime - startTime) >= 0.5f;
		}

		public void SetUsed()
		{
			used = true;
		}
	};
};
