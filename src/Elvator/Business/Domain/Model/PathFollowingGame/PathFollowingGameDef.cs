/*
 * Describes the setup of one path-following game: intro, countdown, the three play image layers,
 * overlay color, path data, scoring and error limits, the invalid-tilt message and the outro. It
 * serializes all of this by hand through ISerializable, with a version entry. GetAssets passes the
 * image and path-data assets through a caller's loader and stores what comes back. VerifyAssets
 * then checks that those same assets exist, have a name and hold data, and throws on the first one
 * that does not. The I-prefixed properties expose the four concrete Label properties as ILabel.
 */
using System;
using System.Runtime.Serialization;
using MisaTro.Model;
using MisaTro.Services;
using Elvator.Business.Domain.Model;

namespace Elvator.Business.Domain.Model.PathFollowingGame
{
	[Serializable]
	public class PathFollowingGameDef : IPathFollowingGameDef, ISerializable
	{
		/// <summary>
		/// Written under the capitalized key "BinarySerializationVersion"; Label uses a lowercase
		/// key for its own version.
		/// </summary>
		public const int BINARY_SERIALIZATION_VERSION = 1;
		public PathFollowingGameDef()
		{
		}

		/// <summary>
		/// A missing version entry makes GetValue throw, and the catch treats it as version 1, so
		/// all seventeen fields are read; a missing key for any one of them then throws. A stored
		/// version of 0 or below leaves every property at its default.
		/// </summary>
		public PathFollowingGameDef(SerializationInfo info, StreamingContext context)
		{
			int binarySerializationVersion;
			try
			{
				binarySerializationVersion = (int)info.GetValue("BinarySerializationVersion", typeof(int));
			}
			catch
			{
				binarySerializationVersion = 1;
			}
			if (binarySerializationVersion >= 1)
			{
				IntroBg = (Asset)info.GetValue("IntroBg", typeof(Asset));
				IntroLabel = (Label)info.GetValue("IntroLabel", typeof(Label));
				IntroDuration = (int)info.GetValue("IntroDuration", typeof(int));
				CountdownLabel = (Label)info.GetValue("CountdownLabel", typeof(Label));
				CountdownDuration = (int)info.GetValue("CountdownDuration", typeof(int));
				// The three layer images use the keys "PlayImageBG", "PlayImageMG" and
				// "PlayImageFG", which differ in case from the property names; GetObjectData must
				// keep the same spelling.
				PlayImageBg = (Asset)info.GetValue("PlayImageBG", typeof(Asset));
				PlayImageMg = (Asset)info.GetValue("PlayImageMG", typeof(Asset));
				PlayImageFg = (Asset)info.GetValue("PlayImageFG", typeof(Asset));
				PlayOverlayColor = (Color)info.GetValue("PlayOverlayColor", typeof(Color));
				PlayPathData = (Asset)info.GetValue("PlayPathData", typeof(Asset));
				PlayScoreFactor = (float)info.GetValue("PlayScoreFactor", typeof(float));
				PlayMinError = (float)info.GetValue("PlayMinError", typeof(float));
				PlayMaxError = (float)info.GetValue("PlayMaxError", typeof(float));
				PlayVibrationThreshold = (float)info.GetValue("PlayVibrationThreshold", typeof(float));
				InvalidTiltLabel = (Label)info.GetValue("InvalidTiltLabel", typeof(Label));
				OutroLabel = (Label)info.GetValue("OutroLabel", typeof(Label));
				OutroDuration = (int)info.GetValue("OutroDuration", typeof(int));
			}
		}

		#region IPathFollowingGameDef implementation
		public Asset IntroBg
		{
			get;
			set;
		}

		public Label IntroLabel
		{
			get;
			set;
		}

		public int IntroDuration
		{
			get;
			set;
		}

		public Label CountdownLabel
		{
			get;
			set;
		}

		public int CountdownDuration
		{
			get;
			set;
		}

		public Asset PlayImageBg
		{
			get;
			set;
		}

		public Asset PlayImageMg
		{
			get;
			set;
		}

		public Asset PlayImageFg
		{
			get;
			set;
		}

		public Color PlayOverlayColor
		{
			get;
			set;
		}

		public Asset PlayPathData
		{
			get;
			set;
		}

		public float PlayScoreFactor
		{
			get;
			set;
		}

		public float PlayMinError
		{
			get;
			set;
		}

		public float PlayMaxError
		{
			get;
			set;
		}

		public float PlayVibrationThreshold
		{
			get;
			set;
		}

		public Label InvalidTiltLabel
		{
			get;
			set;
		}

		public Label OutroLabel
		{
			get;
			set;
		}

		public int OutroDuration
		{
			get;
			set;
		}
		#endregion

		#region IPathFollowingGameDef implementation
		/// <summary>
		/// Each of these returns the same object as its concrete property, so assigning IntroLabel
		/// also changes what IIntroLabel returns.
		/// </summary>
		public ILabel IIntroLabel
		{
			get
			{
				return IntroLabel;
			}
		}

		public ILabel ICountdownLabel
		{
			get
			{
				return CountdownLabel;
			}
		}

		public ILabel IInvalidTiltLabel
		{
			get
			{
				return InvalidTiltLabel;
			}
		}

		public ILabel IOutroLabel
		{
			get
			{
				return OutroLabel;
			}
		}
		#endregion

		/// <summary>
		/// Replaces each asset property with the loader's result: the four images are requested as
		/// AssetType.IMAGE and PlayPathData as AssetType.TEXT. Labels, colors and numbers are not
		/// touched. If the loader returns null, null is stored, and VerifyAssets later rejects it.
		/// </summary>
		public void GetAssets(Func<Asset, AssetType, Asset> loader)
		{
			IntroBg = loader(IntroBg, AssetType.IMAGE);
			PlayImageBg = loader(PlayImageBg, AssetType.IMAGE);
			PlayImageMg = loader(PlayImageMg, AssetType.IMAGE);
			PlayImageFg = loader(PlayImageFg, AssetType.IMAGE);
			PlayPathData = loader(PlayPathData, AssetType.TEXT);
		}

		/// <summary>
		/// Checks the assets in the order IntroBg, PlayImageBg, PlayImageMg, PlayImageFg and then,
		/// unless skipPath is true, PlayPathData. The index in each message is that position, so
		/// "asset 2" means PlayImageMg. The first asset that is null, has a null or empty Name, or
		/// reports no data raises InvalidOperationException; if all pass, the method just returns.
		/// </summary>
		public void VerifyAssets(bool skipPath = false)
		{
			Asset[] assetsToCheck;
			if(skipPath)
			{
				assetsToCheck = new Asset[] { IntroBg, PlayImageBg, PlayImageMg, PlayImageFg }; 
			}
			else {
		        assetsToCheck = new Asset[] { IntroBg, PlayImageBg, PlayImageMg, PlayImageFg, PlayPathData };
			}
		        
			for(int i = 0; i < assetsToCheck.Length; ++i)
			{
		        Asset asset = assetsToCheck[i];
		        		    
			    if (asset == null) 
				{
					throw new System.InvalidOperationException("VerifyAssets: failed, asset " + i + " was null.");
				}
			    if (string.IsNullOrEmpty(asset.Name))
				{
					throw new System.InvalidOperationException("VerifyAssets: failed, asset " + i + " name was null or empty.");
				}
			    if (!asset.HasData())
				{
					throw new System.InvalidOperationException("VerifyAssets: failed, asset " + i + " has no data.");
				}
			}
		}


		/// <summary>
		/// Lists all seventeen properties; nested labels and assets print through their own
		/// ToString, and null ones print as empty.
		/// </summary>
		public override string ToString ()
		{
			return string.Format("[PathFollowingGameDef: IntroBg={0}, IntroLabel={1}, IntroDuration={2}, CountdownLabel={3}, CountdownDuration={4},PlayImageBG={5}, PlayImageMG={6}, PlayImageFG={7}, PlayOverlayColor={8}, PlayPathData={9}, PlayScoreFactor={10}, PlayMinError={11},PlayMaxError={12}, PlayVibrationThreshold={13}, InvalidTiltLabel={14}, OutroLabel={15}, OutroDuration={16}]", IntroBg, IntroLabel, IntroDuration, CountdownLabel, CountdownDuration, PlayImageBg, PlayImageMg, PlayImageFg, PlayOverlayColor, PlayPathData, PlayScoreFactor, PlayMinError, PlayMaxError, PlayVibrationThreshold, InvalidTiltLabel, OutroLabel, OutroDuration); 
		}

		#region ISerializable implementation

		/// <summary>
		/// Writes the version plus the same seventeen keys the deserializing constructor reads;
		/// renaming a key here without changing the constructor makes deserialization throw.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("BinarySerializationVersion", PathFollowingGameDef.BINARY_SERIALIZATION_VERSION);
			info.AddValue("IntroBg", IntroBg);
			info.AddValue("IntroLabel", IntroLabel);
			info.AddValue("IntroDuration", IntroDuration);
			info.AddValue("CountdownLabel", CountdownLabel);
			info.AddValue("CountdownDuration", CountdownDuration);
			info.AddValue("PlayImageBG", PlayImageBg);
			info.AddValue("PlayImageMG", PlayImageMg);
			info.AddValue("PlayImageFG", PlayImageFg);
			info.AddValue("PlayOverlayColor", PlayOverlayColor);
			info.AddValue("PlayPathData", PlayPathData);
			info.AddValue("PlayScoreFactor", PlayScoreFactor);
			info.AddValue("PlayMinError", PlayMinError);
			info.AddValue("PlayMaxError", PlayMaxError);
			info.AddValue("PlayVibrationThreshold", PlayVibrationThreshold);
			info.AddValue("InvalidTiltLabel", InvalidTiltLabel);
			info.AddValue("OutroLabel", OutroLabel);
			info.AddValue("OutroDuration", OutroDuration);
		}
		#endregion


	}
}
