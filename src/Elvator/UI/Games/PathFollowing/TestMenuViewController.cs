/*
 * Drives a test menu for the path-following game with four mutually exclusive subviews: play from
 * a CMS audio trigger, play back a recording from disk, record to disk, and wait for a trigger
 * before recording. Each Show method turns on exactly one subview, and most of them also call
 * Parent.CancelRecord, so leaving a recording screen drops any recording that was prepared. The
 * launch methods read the input widgets, set up the recording through Parent where needed, and
 * start the game by posting a PathFollowingGameWasTriggered notification or firing a test audio
 * trigger. Failures are caught and logged.
 */
#define LOG_DEBUG

using System;
using System.Collections.Generic;
using System.IO;
using Elvator.Services;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using MisaTro.Services;
using JaldaTor.Control;
using Debug = MisaTro.Services.Debug;

namespace Elvator.UI.Games.PathFollowing
{
	/// <summary>
	/// Simple test menu controller.
	/// </summary>
	public class TestMenuViewController : UIViewControllerDynamic, IOverlay
	{
		#region Public Properties

		[UIOutlet("PlayFromCMSSubview")]
		public UISprite PlayFromCMSSubview { get; set; }

		[UIOutlet("PlayFromDiskSubview")]
		public UISprite PlayFromDiskSubview { get; set; }

		[UIOutlet("RecordToDiskSubview")]
		public UISprite RecordToDiskSubview { get; set; }
		
		/// <summary>
		/// Flow controller that owns the recording state. It is dereferenced by Cancel, by every
		/// Show method except ShowRecordWaitingSubview, and by both record launches, so it must be
		/// assigned before the view is shown.
		/// </summary>
		public FlowController Parent { get; set; }
		
		#endregion
		
		#region Actions
		
		[UIAction("OnPress_PlayFromCMS")]
		public void OnPress_PlayFromCMS()
		{
			ShowPlayFromCMSSubview();
		}
		
		[UIAction("OnPress_PlayFromDisk")]
		public void OnPress_PlayFromDisk()
		{
			ShowPlayFromDiskSubview();
		}
		
		[UIAction("OnPress_RecordToDisk")]
		public void OnPress_RecordToDisk()
		{
			ShowRecordToDiskSubview();
		}
		
		[UIAction("OnPress_Cancel")]
		public void OnPress_Cancel()
		{
			// Any prepared recording is dropped before the menu closes, so cancelling never leaves
			// a recording armed.
			Parent.CancelRecord();
			HideView();
		}
		
		#endregion

		#region PlayFromCMS Subview

		/// <summary>
		/// Its text is passed unchanged as the trigger id to TestTrigger.
		/// </summary>
		[UIOutlet("CMS_AudioTriggerIdInput")]
		public UIInput CMS_AudioTriggerIdInput { get; set; }
		
		[UIAction("OnPress_CMSLaunch")]
		public void OnPress_CMSLaunch()
		{
			LaunchGameWithCMSDefinition();
		}
		
		#endregion
		
		#region PlayFromDisk Subview
		
		[UIOutlet("Disk_FileChooser")]
		public UIPopupList Disk_FileChooser { get; set; } 
		
		[UIAction("OnPress_DiskLaunch")]
		public void OnPress_DiskLaunch()
		{
			LaunchGameWithDiskDefinition();
		}
		
		#endregion
		
		#region RecordToDisk Subview
		
		/// <summary>
		/// Must hold an integer of at least 1. LaunchGameToRecord and WaitForTriggerThenRecord both
		/// parse it with int.Parse.
		/// </summary>
		[UIOutlet("RecordDurationInput")]
		public UIInput RecordDurationInput { get; set; }
		
		[UIOutlet("RecordAudioTriggerInput")]
		public UIInput RecordAudioTriggerInput { get; set; }
		
		/// <summary>
		/// Shown only by ShowRecordWaitingSubview. The other Show methods hide it.
		/// </summary>
		[UIOutlet("RecordWaitingSubview")]
		public UISprite RecordWaitingSubview { get; set; }
		
		[UIAction("OnPress_RecordLaunch")]
		public void OnPress_RecordLaunch()
		{
			LaunchGameToRecord();
		}
		
		[UIAction("OnPress_RecordOnTrigger")]
		public void OnPress_RecordOnTrigger()
		{
			WaitForTriggerThenRecord();
		}
		
		#endregion
		
		#region RecordWaitingForTrigger
		
		[UIAction("OnPress_RecordCancel")]
		public void OnPress_RecordCancel()
		{
			CancelWaitingToRecord();
		}
		
		#endregion
		
		#region Protected Methods
		
		protected override void ViewDidShow ()
		{
			base.ViewDidShow ();
			// The menu always opens on the disk playback subview, which also rebuilds the file
			// list and cancels any prepared recording.
			ShowPlayFromDiskSubview();
		}
		
		#endregion
		
		#region Private Methods
		
		void ShowPlayFromCMSSubview()
		{
			PlayFromCMSSubview.gameObject.SetActive(true);
			PlayFromDiskSubview.gameObject.SetActive(false);
			RecordToDiskSubview.gameObject.SetActive(false);
			RecordWaitingSubview.gameObject.SetActive(false);
			
			// Switching subviews cancels whatever recording was prepared from the record screens.
			Parent.CancelRecord();
		}
		
		void ShowPlayFromDiskSubview()
		{
			PlayFromCMSSubview.gameObject.SetActive(false);
			PlayFromDiskSubview.gameObject.SetActive(true);
			RecordToDiskSubview.gameObject.SetActive(false);
			RecordWaitingSubview.gameObject.SetActive(false);
			
			// The list is rebuilt every time this subview is shown, so recordings saved since the
			// last visit show up.
			RefreshFileList();
			
			Parent.CancelRecord();
		}
		
		void ShowRecordToDiskSubview()
		{
			PlayFromCMSSubview.gameObject.SetActive(false);
			PlayFromDiskSubview.gameObject.SetActive(false);
			RecordToDiskSubview.gameObject.SetActive(true);
			RecordWaitingSubview.gameObject.SetActive(false);
			
			Parent.CancelRecord();
		}
		
		/// <summary>
		/// This is the only Show method that does not call CancelRecord. WaitForTriggerThenRecord
		/// calls it just before PrepForRecord, so the new recording is prepared after the view
		/// switch.
		/// </summary>
		void ShowRecordWaitingSubview()
		{
			PlayFromCMSSubview.gameObject.SetActive(false);
			PlayFromDiskSubview.gameObject.SetActive(false);
			RecordToDiskSubview.gameObject.SetActive(false);
			RecordWaitingSubview.gameObject.SetActive(true);
		}
		
		void LaunchGameWithCMSDefinition()
		{
			// The menu is hidden before the trigger fires, so it closes even if the trigger
			// throws.
			HideView();

			try
			{
				Debug.LogDebug("LaunchGameWithCMSDefinition: input = "+CMS_AudioTriggerIdInput.value, Debug.LogTag.PathFollowing);
				// Fires an AUDIOCUE trigger with the typed id through the sound cue controller.
				// Any exception is caught below and logged.
				ControllerRepository.GetSoundCueControllerInstance().TestTrigger(TriggerType.AUDIOCUE, CMS_AudioTriggerIdInput.value, 0);
			}
			catch (Exception e)
			{
				Debug.LogError("LaunchGameWithCMSDefinition: failed with exception = "+e.ToString(), Debug.LogTag.Untagged);
			}
		}

		void RefreshFileList()
		{
			//Get file list.
			string searchDirectory = FlowController.DiskSaveFileDirectory;
			
			// The directory is created on demand, because Directory.GetFiles throws
			// DirectoryNotFoundException for a missing directory.
			if ( !Directory.Exists(searchDirectory) )
			{
				Directory.CreateDirectory(searchDirectory);
			}
			
			string[] allFiles = Directory.GetFiles(searchDirectory);
			List<string> fileList = new List<string>(allFiles);
			List<string> trimmedList = new List<string>();
			
			foreach ( string filePath in fileList )
			{
				// Strips the directory prefix and its separator, leaving the bare file name. For
				// example, with directory "Saves", the path "Saves/run1.dat" has 5 + 1 = 6
				// characters removed, giving "run1.dat".
				trimmedList.Add( filePath.Remove( 0, searchDirectory.Length+1 ) ); //Plus one for divider.
			}
			
			// With no files, a single placeholder item is shown instead of an empty list.
			if ( trimmedList.Count == 0 )
			{
				Disk_FileChooser.items = new List<string>{ "No files in directory!" };
			}
			else
			{
				Disk_FileChooser.items = trimmedList;
			}
		}

		void LaunchGameWithDiskDefinition()
		{
			// The file check runs before HideView, so a bad selection such as the placeholder item
			// leaves the menu open and only logs an error.
			if ( !File.Exists( FlowController.DiskSaveFileDirectory + "/" + Disk_FileChooser.value ) )
			{
				Debug.LogError("LaunchGameWithDiskDefinition: selected file does not exist.", Debug.LogTag.Untagged);
				return;
			}

			HideView();

			try
			{
				string selectedOption = Disk_FileChooser.value;
				// The path is built the same way as in the existence check, so the file that was
				// checked is the one played back.
				string pathToPlayback = FlowController.DiskSaveFileDirectory + "/" + selectedOption;

				// Starts the game in PLAYBACK mode with the default game definition and the chosen
				// recording path.
				NotificationCenter.PostNotification( new ElvatorNotification.PathFollowingGameWasTriggered
				{
					gameDefinition = FlowController.GetDefaultGameDefinition(),
					playbackPath = pathToPlayback,
					mode = GameMode.PLAYBACK
				});
			}
			catch (Exception e)
			{
				Debug.LogError("LaunchGameWithDiskDefinition: failed with exception = "+e.ToString(), Debug.LogTag.Untagged);
			}
		}

		void LaunchGameToRecord()
		{

			try
			{
				// int.Parse throws FormatException for empty or non-numeric text and
				// OverflowException for out-of-range values. Both are caught and logged below.
				int recordDuration = int.Parse( RecordDurationInput.value );
				
				// Zero and negative durations are rejected before anything is prepared.
				if ( recordDuration < 1 )
				{
					throw new InvalidOperationException("LaunchGameToRecord: failed, recordDuration was set to too low a value. Please set it higher than 0.");
				}

				// The recording is prepared before the game is triggered, so it exists when the
				// RECORD-mode game starts.
				Parent.PrepForRecord( recordDuration );

				NotificationCenter.PostNotification( new ElvatorNotification.PathFollowingGameWasTriggered
				{
					gameDefinition = FlowController.GetDefaultGameDefinition(),
					mode = GameMode.RECORD
				});

				// HideView runs last, so after any failure above the menu stays open for another
				// try.
				HideView();
			}
			catch (Exception e)
			{
				Debug.LogError("LaunchGameToRecord: failed with exception = "+e.ToString(), Debug.LogTag.Untagged);
			}
		}

		void WaitForTriggerThenRecord()
		{
			// The waiting subview is shown before parsing. If parsing fails, it stays visible with
			// nothing prepared, and Cancel leads back to the record screen.
			ShowRecordWaitingSubview();
			
			try
			{
				int recordDuration = int.Parse( RecordDurationInput.value );
				
				if ( recordDuration < 1 )
				{
					throw new InvalidOperationException("LaunchGameToRecord: failed, recordDuration was set to too low a value. Please set it higher than 0.");
				}
				
				// This method only prepares the recording with the duration. It posts no game
				// notification.
				Parent.PrepForRecord( recordDuration );
			}
			catch (Exception e)
			{
				Debug.LogError("WaitForTriggerThenRecord: failed with exception = "+e.ToString(), Debug.LogTag.Untagged);
			}
		}

		void CancelWaitingToRecord()
		{
			// ShowRecordToDiskSubview calls CancelRecord again after this call.
			Parent.CancelRecord();
			ShowRecordToDiskSubview();
		}

		#endregion
	}
}
