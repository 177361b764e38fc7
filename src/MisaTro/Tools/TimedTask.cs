/*
 * Wraps an ITask with a schedule and run bookkeeping for an external scheduler, which reads
 * NextExecutionTime to decide when to call Execute. NextExecutionTime starts at the given first
 * time. A repeating task moves it forward by the period after each run, and a run-once task leaves
 * it unchanged. Abort sets a flag that turns every later Execute into a no-op returning false. It
 * also aborts the thread stored in TaskThread, which ExecuteForThreadStart clears once a threaded
 * run ends.
 */
using System.Threading;
using System;
using MisaTro.Utilities;
using MisaTro.Services;

namespace MisaTro.Tools
{
    public class TimedTask : ITask
    {
        private readonly ITask task;
        private readonly string name;
        private readonly bool runOnce;
        /// <summary>
        /// Milliseconds between the end of one run and the next planned start.
        /// </summary>
        private readonly int period;
        private DateTime nextExecutionTime;
        private bool running;
        private bool aborted;
        /// <summary>
        /// Stays null until the first run has finished.
        /// </summary>
        private bool? lastExecutionSuccess;
        private int executionsCount;

        private Thread taskThread;

        public TimedTask(ITask task, string name, int period, DateTime firstExecutionTime, bool runOnce)
        {
            if (period < 0)
            {
                throw new ArgumentException("Period is negative");
            }
            if (name == null)
            {
                throw new ArgumentNullException("Name is null");
            }
            // A zero period is accepted only for run-once tasks, because a repeating task would
            // otherwise be due again as soon as it finished.
            if (period == 0 && !runOnce)
            {
                throw new ArgumentException("Period for repeated task is zero");
            }
            this.task = task;
            this.name = name;
            this.period = period;
            this.nextExecutionTime = firstExecutionTime;
            this.runOnce = runOnce;
            this.running = false;
            this.aborted = false;
            this.executionsCount = 0;
            Debug.LogDebug(this, "Task [" + name + "]: Created (run-once=" + runOnce + ", first execution time=" + StringUtils.GetDateTimeTag(nextExecutionTime) + ")");
        }

		public override string ToString ()
		{
			return string.Format ("[TimedTask: NextExecutionTime={0}, Running={1}, LastExecutionSuccess={2}, RunOnce={3}, Aborted={4}, ExecutionsCount={5}, Name={6}]", NextExecutionTime, Running, LastExecutionSuccess, RunOnce, Aborted, ExecutionsCount, Name);
		}
		
		public DateTime NextExecutionTime
        {
            get { return nextExecutionTime; }
        }

        public void ExecuteForThreadStart()
        {
            Execute();
            // Clearing the reference after the run means a later Abort only sets the flag and does
            // not abort a thread whose run has ended.
            taskThread = null;
        }

        public bool Execute()
        {
            // An aborted task neither runs nor raises the execution count.
            if (aborted)
            {
                return false;
            }
            running = true;
            executionsCount++;
            Debug.LogDebug(this, "Task [" + name + "]: Execute (" + executionsCount + ") start");
            DateTime start = DateTime.Now;
            try
            {
                lastExecutionSuccess = task.Execute();
                DateTime end = DateTime.Now;
                Debug.LogDebug(this, "Task [" + name + "]: Execute (" + executionsCount + ") finished (success=" + lastExecutionSuccess + ") in " + (long) (end - start).TotalMilliseconds + "ms");
            }
            finally
            {
                running = false;
                if (!runOnce)
                {
                    // The next time is measured from when the run ends, not from when it started: with
                    // a 5000 ms period and a run ending at 12:00:00, the task is next due at 12:00:05,
                    // so run time adds to the interval.
                    nextExecutionTime = DateTime.Now.AddMilliseconds(period);
                    Debug.LogDebug(this, "Task [" + name + "]: Next execution at " + StringUtils.GetDateTimeTag(nextExecutionTime));
                }
            }
            // Casting to bool never fails here, because the field was just set from the wrapped
            // task's result.
            return (bool) lastExecutionSuccess;
        }

        public void Abort()
        {
            // Later calls do nothing, so the thread is aborted and the abort is logged at most
            // once.
            if (aborted)
            {
                return;
            }
            aborted = true;
            try
            {
                if (taskThread != null)
                {
                    // Thread.Abort raises an exception inside the running thread; any exception it
                    // throws here is logged and not passed on to the caller.
                    taskThread.Abort();
                }
            }
            catch (Exception ex)
            {
                Debug.LogDebug(this, "Abort: exception on interrupt = \n" + ex);
            }
            Debug.LogDebug(this, "Task [" + name + "]: Aborted");
        }

        public string Name
        {
            get { return name; }
        }

        public bool Running
        {
            get { return running; }
        }

        public bool? LastExecutionSuccess
        {
            get { return lastExecutionSuccess; }
        }

        public bool RunOnce
        {
            get { return runOnce; }
        }

        public bool Aborted
        {
            get { return aborted; }
        }

        public int ExecutionsCount
        {
            get { return executionsCount; }
        }

        public Thread TaskThread
        {
            get { return taskThread; }
            set { taskThread = value; }
        }
    }
}
