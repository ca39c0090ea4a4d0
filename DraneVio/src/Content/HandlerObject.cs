using System;
using System.ComponentModel;
using System.Timers;

namespace DraneVio.Content
{ // namespace DraneVio.Content

	[Serializable]
	public abstract class HandlerObject : MarshalByRefObject, IHandler, IAbortable, IStateTrackable, ITimeUpdatable, ISupportsEvents, ISelfCaching
	{
		#region IHandler

		/// <summary>
		/// State, the event delegates and the timer are not serialized, so a deserialized handler
		/// starts with no subscribers, no timer and the default state.
		/// </summary>
		[NonSerialized]
		protected ThreadStates state;
		private bool synchronous = true;
		private uint progress, progressMax;
		[NonSerialized]
		private EventHandler contentReady, operationDone, operationError;
		[NonSerialized]
		private ProgressChangedEventHandler progressChanged;
		// on background thread behavior
		private Int32 timeout = 5000;
		[NonSerialized]
		private Timer timer = null;
		private Int32 timerInterval;
		private bool timerOn = false;

		public abstract IData Data
		{
			get;
		}

		public abstract ISource Source
		{
			get;
			set;
		}

		public abstract void Abort();

		/// <summary>
		/// Starts a background task to update the data
		/// </summary>
		public abstract void Refresh();

		/// <summary>
		/// If true, disables data() property to avoid Refresh()
		/// </summary>
		public bool BlockDataUpdate
		{
			get;
			set;
		}

		public virtual ThreadStates State
		{
			get { return state; }
		}

		public virtual bool IsWorking
		{
			get { return TestState.IsWorking(State); }
		}

		public virtual bool IsError
		{
			get { return TestState.IsError(State); }
		}

		/// <summary>
		/// If true, this is a sync operation, so don't raise progress events
		/// </summary>
		public bool Synchronous
		{
			get { return synchronous; }
			set { synchronous = value; }
		}

		public Int32 Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}

		protected uint Progress
		{
			get { return progress; }
			set
			{
				// The old value is kept so that an event is raised only on a real change. The
				// field is updated even in synchronous mode, where no event is sent.
				uint originalVal = progress;
				progress = value;

				if (synchronous)
				{
					return;
				}

				Int32 progressPercent;
				// A zero maximum reports 100 percent, which avoids a division by zero; progress at
				// or past the maximum is capped at 100. Example: 30 of 120 gives 100*30/120 = 25.
				// The product is uint, so a progress above about 42.9 million overflows it.
				if (progressMax <= 0 || progressMax <= progress)
				{
					progressPercent = 100;
				}
				else
				{
					progressPercent = (Int32)(100 * progress / progressMax);
				}

				var e = new ProgressChangedEventArgs(progressPercent, null);
				if (originalVal != progress)
				{
					OnProgressChanged(e);
				}
			}
		} // Progress

		protected uint ProgressMax
		{
			get { return progressMax; }
			set
			{
				progressMax = value;
				// Lowering the maximum below the current progress clamps progress through the
				// property setter, so a change event can be raised.
				if (progress > progressMax)
				{
					Progress = progressMax;
				}
			}
		} // ProgressMax

		/// <summary>
		/// Returns the current value of the progress scaled to the desired value
		/// </summary>
		/// <param name="outOf"></param>
		/// <returns></returns>
		public virtual Int32 GetProgress(Int32 outOf)
		{
			if (progress >= progressMax)
			{
				return outOf;
			}
			// Division is done in double before multiplying: with outOf 200, progress 30 and max
			// 120, the result is 200/120*30 = 50. A zero max never reaches here, because progress
			// >= 0 holds.
			return (Int32)((double)outOf / progressMax * progress);
		}

		/// <summary>
		/// This event is raised when async data is ready
		/// </summary>
		public event EventHandler ContentReady
		{ // ContentReady
			add { contentReady += value; }
			remove { contentReady -= value; }
		} // ContentReady

		protected virtual void OnContentReady(EventArgs e)
		{
			if (contentReady != null)
			{
				contentReady(this, e);
			}
		}

		/// <summary>
		/// This event is raised when the background task finished
		/// </summary>
		public event EventHandler OperationDone
		{ // OperationDone
			add { operationDone += value; }
			remove { operationDone -= value; }
		} // OperationDone

		protected virtual void OnOperationDone(EventArgs e)
		{
			if (operationDone != null)
			{
				operationDone(this, e);
			}
		}

		/// <summary>
		/// This event is raised when the background task finished with an error
		/// </summary>
		public event EventHandler OperationError
		{ // OperationError
			add { operationError += value; }
			remove { operationError -= value; }
		} // OperationError

		protected virtual void OnOperationError(EventArgs e)
		{ // OnOperationError
			if (operationError != null)
			{
				operationError(this, e);
			}
		} // OnOperationError

		public event ProgressChangedEventHandler ProgressChanged
		{ // Progress
			add { progressChanged += value; }
			remove { progressChanged -= value; }
		} // Progress

		protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
		{ // OnProgress
			if (progressChanged != null)
			{
				progressChanged(this, e);
			}
		} // OnProgress

		protected Timer LocalTimer
		{
			get
			{
				// Created lazily on first use, so TimerElapsed subscribers and TimerStart share
				// this one instance, and it can be rebuilt after deserialization.
				if (timer == null)
				{
					timer = new Timer();
					timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
				}
				return timer;
			}
		}

		private void timer_Elapsed(object sender, ElapsedEventArgs e)
		{ // timer_Elapsed
			if (timerOn)
			{
				// Skips a refresh while one is still running, but the timer is still re-armed, so
				// polling continues.
				if (!TestState.IsWorking(State))
				{
					Refresh();
				}
				// AutoReset is false, so each tick must restart the timer; TimerStop clears
				// timerOn, which ends this cycle even if a tick is already under way.
				lock (LocalTimer)
				{
					if (timerOn)
						TimerStart();
				}
			}
		} // timer_Elapsed

		public Int32 TimerInterval
		{ // TimerInterval
			get { return timerInterval; }
			set { timerInterval = value; }
		} // TimerInterval

		public bool TimerOn
		{ // TimerOn
			get { return timerOn; }
		} // TimerOn

		public void TimerStart()
		{ // TimerStart
			timerOn = true;
			// The interval must be positive; with the default of zero the Timer throws an
			// ArgumentException here.
			LocalTimer.Interval = timerInterval;
			LocalTimer.Enabled = true;
			LocalTimer.AutoReset = false;
			LocalTimer.Start();
		} // TimerStart

		public void TimerStop()
		{ // TimerStop
			lock (LocalTimer)
			{
				timerOn = false;
				LocalTimer.Stop();
			}
		} // TimerStop

		public event ElapsedEventHandler TimerElapsed
		{ // TimerElapsed
			add { LocalTimer.Elapsed += value; }
			remove { LocalTimer.Elapsed -= value; }
		} // TimerElapsed

		#endregion IHandler

		#region ISelfCaching
		/// <summary>
		/// If true, self caching is supported
		/// </summary>
		public virtual bool SupportsCaching
		{
			get { return false; }
		}

		/// <summary>
		/// If true, we are caching our stuff
		/// </summary>
		public virtual bool UseCaching
		{
			// Both accessors throw unless a subclass overrides them, so check SupportsCaching
			// before using this.
			get { throw new DraneVioException("The handler does not support caching."); }
			set { throw new DraneVioException("The handler does not support caching."); }
		} // UseCaching
		#endregion

	} // HandlerObject

} // namespace DraneVio.Content
