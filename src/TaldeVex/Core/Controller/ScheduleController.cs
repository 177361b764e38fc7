/*
 * Runs scheduled tasks from one background worker that wakes every 200 ms, starts each due task on
 * a new background thread of its own, and drops aborted and started one-off tasks. The task list
 * and the time of the worker's previous pass are shared by callers and the worker and are guarded
 * by padlock. Initialize must run before any task can start, because it sets that time and starts
 * the worker.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MisaTro.Tools;
using MisaTro.Services;
using Elvator.Core;

namespace TaldeVex.Core.Controller
{
	public class ScheduleController : IBaseController
	{
		private Thread taskWorker;
		
		/// <summary>
		/// The worker's sleep between passes in milliseconds, and also the smallest repeat period
		/// that ScheduleTaskAtFixedRate accepts.
		/// </summary>
		private static readonly int TASK_WORKER_PERIOD = 200;
		
		/// <summary>
		/// A task starts only when its next execution time is at or after this value and before
		/// now. A time already earlier than the previous pass is therefore never picked up.
		/// </summary>
		private DateTime lastRun;
		
		readonly object padlock = new object();

		private List<TimedTask> timedTasksList = new List<TimedTask>();
		#region Constructor
        public ScheduleController()
		{
		}
		#endregion
		#region Methods
		/// <summary>
		/// Uses the previous pass time, so the task falls due on the very next pass, about 200 ms
		/// later; the same thread re-enters the lock on padlock inside the overload.
		/// </summary>
		public TimedTask ScheduleTask(ITask task, string name)
		{
			lock (padlock) 
			{
				return ScheduleTask(task, name, lastRun);
			}
		}
		
		public TimedTask ScheduleTask(ITask task, string name, DateTime executionTime)
		{
			TimedTask timedTask = new TimedTask(task, name, 0, executionTime, true);

			lock (padlock)
			{
				timedTasksList.Add(timedTask);
			}
			Debug.LogDebug (this, "Scheduled task [" + name + "]. Execution time = [" + executionTime + "]");	
			
			return timedTask;
		}
		
		public TimedTask ScheduleTaskAtFixedRate(ITask task, string name, int period)
		{
			lock (padlock) 
			{
				return ScheduleTaskAtFixedRate(task, name, period, lastRun);
			}
		}
		
		public TimedTask ScheduleTaskAtFixedRate(ITask task, string name, int period, DateTime firstExecutionTime)
		{
			if (period < TASK_WORKER_PERIOD)
			{
				throw new ArgumentException("Period is less than Task Worker period");
			}
			
			TimedTask timedTask = new TimedTask(task, name, period, firstExecutionTime, false);
			
			lock (padlock)
			{
				timedTasksList.Add(timedTask);
			}
			Debug.LogDebug (this, "Scheduled task at fixed rate [" + name + "]. First execution time = [" + firstExecutionTime + "] Period = [" + period + "]");	
			
			return timedTask;
		}
		
		/// <summary>
		/// Run this instance.
		/// </summary>
		private void Run()
		{
			Debug.LogDebug (this, "Task Worker started");
			while (true) 
			{
				Thread.Sleep(TASK_WORKER_PERIOD);
				// Threads are only created while the lock is held and are started after it is
				// released.
				List<Thread> listOfThreadsToBeStarted = new List<Thread>();
				lock (padlock)
				{
					DateTime now = DateTime.Now;
					List<TimedTask> toBeRemoved = new List<TimedTask>();
					foreach (TimedTask timedTask in timedTasksList)
					{
						if (timedTask.Aborted)
						{
							toBeRemoved.Add(timedTask);
						}
						else if (!timedTask.Running)
						{
							if (now > timedTask.NextExecutionTime && timedTask.NextExecutionTime >= lastRun)
							{
								// One-off tasks are removed as soon as they are started, while
								// repeating tasks stay in the list and are skipped while Running.
								if (timedTask.RunOnce)
								{
									toBeRemoved.Add(timedTask);
								}
								
								if (!timedTask.Aborted)
								{
									try 
									{
										Thread thread = new Thread(timedTask.ExecuteForThreadStart);
										AppController.Instance.debugInfo.AddThread(thread,
                                            "timedTask.ExecuteForThreadStart");
										timedTask.TaskThread = thread;
										listOfThreadsToBeStarted.Add(thread);
									}
									catch (System.Exception e)
									{
										UnityEngine.Debug.Log(">>Thread error");
									}
								}
							}
						}
					}
					
					foreach (var timedTask in toBeRemoved)
					{
						timedTasksList.Remove(timedTask);						
					}
					
					lastRun = now;
				}
				
				foreach (var thread in listOfThreadsToBeStarted)
				{
					thread.IsBackground = true;
					thread.Start();				
				}
			}
		}

		~ScheduleController()
		{
			if (taskWorker != null)
			{
				taskWorker.Interrupt();
				AbortAllTasks();
			}
		}
		
		public void AbortAllTasks()
		{
			Debug.LogDebug(this, "Aborting all tasks");
			lock (padlock)
			{
				foreach (var timedTask in timedTasksList)
				{
					timedTask.Abort();
				}
			}
		}
		
		#endregion

		#region IBaseController implementation

		public void Initialize()
		{
			Debug.LogInfo(this, "Initializing");

			lastRun = DateTime.Now;
			// Start our task worker.
			taskWorker = new Thread(Run);
			taskWorker.Priority = System.Threading.ThreadPriority.Highest;
			taskWorker.IsBackground = true;
			taskWorker.Start();
		}
		#endregion
	}
}
