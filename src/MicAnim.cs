/*
 * Draws a waveform on several LineRenderers stretched between two anchors. Each FixedUpdate
 * advances a ring buffer of samples, writes one new sample, and redraws every line from the
 * buffer, with each later line scaled down. The sample comes from the live microphone level or
 * from a timed automatic burst, and high or medium decoder confidence overrides it. Start must run
 * first to size the buffers. Recording starts lazily on the first microphone read and stops in
 * OnDisable.
 */
using UnityEngine;
using System;
using TaldeVex.Core.Native.SoundCue.Intrasonics;
using TaldeVex.Backend.Com;

public class MicAnim : MonoBehaviour
{
	//the maximum height the wave can go up
	public float maxAnimRange;
	//wave height will smoothly step up to the maximum
	public int numSegments = 10;

	public bool taper = true;
	public bool smoothMiddle = true;

	public enum eWaveMode
	{
		/// <summary>
		/// Reads the signed mean of the microphone level directly.
		/// </summary>
		EWM_MIC_DIRECT,
		/// <summary>
		/// A sine whose amplitude follows a smoothed microphone level.
		/// </summary>
		EWM_MIC_WAVE,
		/// <summary>
		/// The auto modes play random bursts; the L and R variants only change how SetAnim reads
		/// the buffer.
		/// </summary>
		EWM_AUTO,
		EWM_AUTO_L,
		EWM_AUTO_R,
		/// <summary>
		/// Draws a fixed sine shape scaled by the newest sample.
		/// </summary>
		EWM_STANDING,
	}

	//the way the wave is rendered
	public eWaveMode waveMode;
	//to create a standing wave - how many waves will fit 
	public float numWaves = 3;
	/// <summary>
	/// In EWM_MIC_WAVE it multiplies the smoothed level before the cap at 1; in the auto modes it
	/// sets the sine frequency.
	/// </summary>
	public float waveLength = 4;

	//the lines that will be stretched
	public LineRenderer[] lines;
	//the fixed origins/ends of the lines
	public GameObject[] lineAnchors;

	//array containing each anim segment
	float[] segments;
	/// <summary>
	/// Position of the newest sample; FixedUpdate advances it before writing.
	/// </summary>
	int idx;
	float localTime;
	/// <summary>
	/// Moving average of the microphone level, used by EWM_MIC_WAVE.
	/// </summary>
	float currScale;
	/// <summary>
	/// Zero means a new random silence length must be picked.
	/// </summary>
	float autoDelay = 0;
	bool autoDelaying = true;
	float autoLength;
	float autoTime = 0;
	//cached for rendering lines - memory optimisation
	Vector3[] linePositions;
	/// <summary>
	/// Null until the first microphone read, and again after OnDisable, which makes the next read
	/// restart recording.
	/// </summary>
	AudioClip micBuffer;
	// Use this for initialization
	void Start()
	{
		foreach( LineRenderer l in lines )
		{
			// Each line needs exactly as many vertices as linePositions holds, namely 2 ×
			// numSegments.
			l.SetVertexCount( numSegments * 2 );
			l.gameObject.layer = LayerMask.NameToLayer("WAVE");
		}

		segments = new float[ numSegments ];
		linePositions = new Vector3[ numSegments * 2 ];
		idx = 0;
	}

	/// <summary>
	/// Places each vertex on the straight line between the two anchors, then raises it by a buffer
	/// sample times scale. In the default mode the newest sample sits at the two middle vertices
	/// and older ones spread outward. For example, with numSegments 10 and idxOffset 0, vertices 9
	/// and 10 read offset 0 from idx, while vertices 0 and 19 read offset −9. idxOffset delays each
	/// further line by one more sample.
	/// </summary>
	void SetAnim( LineRenderer lr, bool taper, float scale, int idxOffset )
	{

		for( int i = 0; i < numSegments * 2; ++i )
		{
			float idt = i / ( (numSegments * 2) - 1.0f );
			linePositions[ i ] = Vector3.Lerp( lineAnchors[0].transform.position, lineAnchors[1].transform.position, idt );
			float anim;
			int a;
			switch( waveMode )
			{
			case eWaveMode.EWM_AUTO_L:
				// The auto L and R modes step one sample per vertex pair, in opposite directions.
				// Each odd vertex averages its sample with the neighbouring one to soften steps.
				a = FrontendUtils.LoopingOffset( idx, -(i / 2), numSegments );
				anim = segments[ a ];
				if( ( i & 1 ) == 1 )
					anim = ( anim + segments[ FrontendUtils.LoopingOffset( a, -1, numSegments ) ] ) * 0.5f;
				break;
			case eWaveMode.EWM_AUTO_R:
				a =  FrontendUtils.LoopingOffset( idx, -numSegments + i / 2, numSegments );
				anim = segments[ a ];
				if( ( i & 1 ) == 1 )
					anim = ( anim + segments[ FrontendUtils.LoopingOffset( a, 1, numSegments ) ] ) * 0.5f;
				break;
			default:
				// Calculate offset into segment array
				if( i < numSegments )
					a = FrontendUtils.LoopingOffset( idx, -idxOffset - (numSegments - 1 - i), numSegments );
				else
					a = FrontendUtils.LoopingOffset( idx, -idxOffset - (i - numSegments), numSegments );

				anim = segments[ a ];
				break;
			} 
			// Read from the segment array and smooth it out
			if( taper )
			{
				// Triangular weight, 0 at both ends and 1 at the centre; for example idt 0.25
				// gives 0.5. This keeps the line ends pinned to the anchors.
				float maxX = 1 - Mathf.Abs( (idt * 2) - 1 );
				linePositions[ i ].y += anim * maxX * scale;
			}
			else
			{
				linePositions[ i ].y += anim * scale;
			}
			lr.SetPosition( i, linePositions[ i ] );

		}

		// Moves each of the two middle vertices halfway toward its outer neighbour's height while
		// keeping its own x, which softens the peak where the two halves meet.
		if( smoothMiddle )
		{
			Vector3 off = Vector3.Lerp( linePositions[ numSegments - 2 ], linePositions[ numSegments - 1 ], 0.5f );
			off.x = linePositions[ numSegments - 1 ].x;
			lr.SetPosition( numSegments - 1, off );

			off = Vector3.Lerp( linePositions[ numSegments ], linePositions[ numSegments + 1 ], 0.5f );
			off.x = linePositions[ numSegments ].x;
			lr.SetPosition( numSegments, off );
		}
	}

	/// <summary>
	/// Only the RGB channels change; each line keeps its material's current alpha.
	/// </summary>
	public void SetColour( Color col )
	{
		foreach( LineRenderer l in lines )
		{
			col.a = l.material.color.a;
			l.material.color = col;
		}
	}

	/// <summary>
	/// Sine over the line with numWaves half-periods; for example, numWaves 3 gives one and a half
	/// full cycles between the anchors.
	/// </summary>
	void SetStandingWave( LineRenderer lr, float size )
	{
		for( int i = 0; i < numSegments * 2; ++i )
		{
			float idt = i/((numSegments * 2) - 1.0f);
			linePositions[ i ] = Vector3.Lerp( lineAnchors[0].transform.position, lineAnchors[1].transform.position, idt );

			if( taper )
			{
				float maxX = 1 - Mathf.Abs( (idt * 2) - 1 );
				linePositions[ i ].y += Mathf.Sin( idt * Mathf.PI * numWaves ) * size * maxX;
			}
			else
			{
				linePositions[ i ].y += Mathf.Sin( idt * Mathf.PI * numWaves ) * size;
			}
			lr.SetPosition( i, linePositions[ i ] );

		}
	}

	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep; the phase advances at 3
		// times real time.
		localTime += Time.deltaTime * 3;
		++idx;
		if( idx >= numSegments )
			idx = 0;

		switch( waveMode )
		{
		case eWaveMode.EWM_MIC_DIRECT:
			// Signed mean of the last 4 samples, boosted 10×, so positive and negative swings can
			// cancel.
			segments[ idx ] = GetMicValue( 4, false, 10 ) * maxAnimRange;
			break;
		case eWaveMode.EWM_MIC_WAVE:
			// Keeps 80% of the old level and adds 20% of the new one; for example, 0.5 with a new
			// level of 1 becomes 0.6.
			currScale = ( currScale * 0.8f ) + ( GetMicValue( 32, true, 6 ) * 0.2f );
			// The min caps the amplitude at maxAnimRange however loud the input is.
			segments[ idx ] = Mathf.Sin( localTime * 4 ) * maxAnimRange * Mathf.Min( currScale * waveLength, 1.0f );
			break;
		case eWaveMode.EWM_AUTO:
		case eWaveMode.EWM_AUTO_L:
		case eWaveMode.EWM_AUTO_R:
		case eWaveMode.EWM_STANDING:
			if( autoDelaying )
			{
				// The silence lasts a random 2 to 6 seconds and is picked only once per silence,
				// through the zero sentinel.
				if( autoDelay == 0 ) { autoDelay = UnityEngine.Random.Range( 2f, 6f ); }
				autoTime += Time.deltaTime;
				if( autoTime >= autoDelay ) 
				{ 
					autoDelaying = false;
					autoLength = UnityEngine.Random.Range( 1f, 5f );
					autoTime = 0f;
				}
				// Writes zero samples during the silence, so the line goes flat.
				segments[ idx ] = 0;
			}
			else
			{
				float single_v = (autoTime / autoLength );
				// The envelope 1 − cos(2πt/L), capped at 1, rises over the first quarter of the
				// burst, holds at 1, and falls to 0 over the last quarter. For example, at t/L
				// 0.125 it is about 0.29.
				segments[ idx ] = Mathf.Min( 1f, 1f - Mathf.Cos(single_v * Mathf.PI * 2f ) ) * Mathf.Sin( localTime * waveLength ) * maxAnimRange;
				autoTime += Time.deltaTime;
				if( autoTime >= autoLength )
				{
					autoDelay = 0;
					autoDelaying = true;
					autoTime = 0;
				}
			}
			// HIGH and MEDIUM overwrite the sample, even during silence, with a faster sine at 1
			// or 0.75 × maxAnimRange; LOW and other levels keep the automatic sample.
			DecoderConfidenceLevel level = ComRepository.GetUtilityCOMInstance().DecoderConfidenceLevel;

			switch (level){
			case DecoderConfidenceLevel.HIGH:
				segments[ idx ] = 1f * Mathf.Sin( localTime * waveLength * 1.5f) * maxAnimRange;
				break;
			case DecoderConfidenceLevel.MEDIUM:
				segments[ idx ] = 0.75f * Mathf.Sin( localTime * waveLength * 1.5f) * maxAnimRange;
				break;
			case DecoderConfidenceLevel.LOW: 
				break;
			default:
				break;
			}
			break;
		}

		int i = 0;
		foreach( LineRenderer l in lines )
		{
			switch( waveMode )
			{
			case eWaveMode.EWM_STANDING:
				// Line i of n is scaled by 1 − i/n; with 3 lines that gives 1, 0.67 and 0.33.
				SetStandingWave( l, segments[ idx ] * ( 1 - ( (float)i / (float)lines.Length ) ) );
				break;
			default:
				SetAnim( l, taper, 1 - ( (float)i / (float)lines.Length ), i );
				break;
			}
			++i;
		}
	}

	/// <summary>
	/// Stops recording on the first device and drops the clip, so the next read starts recording
	/// again.
	/// </summary>
	void OnDisable()
	{
		if( micBuffer != null )
		{
			Microphone.End( Microphone.devices[ 0 ] );
			micBuffer = null;
		}
	}

	/// <summary>
	/// On first use it starts a looping one-second recording. Unity reports 0 and 0 caps for
	/// devices that accept any rate, so max is raised to 16384 and the clamp gives 16384 Hz.
	/// </summary>
	float GetMicValue( int average, bool positive, float boost )
	{
		if( micBuffer == null )
		{
			int min, max;
			Microphone.GetDeviceCaps( Microphone.devices[ 0 ], out min, out max );
			if( max < 16384 ) max = 16384;
			micBuffer = Microphone.Start( Microphone.devices[ 0 ], true, 1, Mathf.Clamp( 16384, min, max ) );
		}

		float[] s = new float[ average ];
		float sum = 0;

		// Reads the last `average` samples before the write position. Near the start of the clip
		// the start is clamped to 0 rather than wrapping around.
		int mp = Microphone.GetPosition( Microphone.devices[ 0 ] ) - average;
		if( mp < 0 ) mp = 0;

		micBuffer.GetData( s, mp );

		foreach( float f in s )
		{
			// Each sample is boosted, then clamped to [−1, 1]. With boost 10, a sample of 0.05
			// becomes 0.5 and 0.2 becomes 1. Positive mode sums magnitudes, while signed mode lets
			// the two halves of a wave cancel.
			if( positive )
				sum += Mathf.Abs( Mathf.Clamp( f * boost, -1, 1 ) );
			else
				sum += Mathf.Clamp( f * boost, -1, 1 );
		}

		// The mean lies in [0, 1] in positive mode and in [−1, 1] otherwise.
		return sum / (float)average;

	}
}
