/*
 * Base class for a unit of save work held in the save service's queue. DoExecute and DoCancel wrap
 * the subclass's Execute and Cancel. When either reports success, the task removes itself from the
 * save service and disposes itself if it implements IDisposable. A false result leaves the task
 * queued so it can be tried again or cancelled later.
 */
using System;

namespace AlnoTix
{
	public abstract class SaveTask
	{
		public SaveTask(string info)
		{
			Info = info;
		}

		/// <summary>
		/// Cleanup runs only when Execute returns true; a failed task stays registered.
		/// </summary>
		public bool DoExecute()
		{
			bool b = Execute();

			if (b)
			{
				CleanOnSuccess();
			}
			return b;
		}

		/// <summary>
		/// Takes the executed task out of the save service's queue and disposes it.
		/// </summary>
		protected virtual void CleanOnSuccess()
		{
			// Without a running framework or save service, nothing is removed or disposed.
			SaveService saveService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService)) : null;
			if( saveService != null)
			{
				saveService.RemoveSaveTask(this);
				IDisposable me = this as IDisposable;
				if (me != null)
				{
					me.Dispose();
				}
			}
		}

		/// <summary>
		/// Cleanup happens only when Cancel returns true and a save service is available.
		/// </summary>
		public bool DoCancel()
		{
			bool b = Cancel();

			SaveService saveService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService)) : null;
			if( saveService != null && b)
			{
				saveService.RemoveSaveTask(this);
				IDisposable me = this as IDisposable;
				if (me != null)
				{
					me.Dispose();
				}
			}
			return b;
		}

		public string Info
		{
			get{ return _info; }
			set{ _info = value; }
		}
		
		protected abstract bool Execute();
		/// <summary>
		/// The default accepts every cancel, so a subclass that does not override it is always
		/// dequeued by DoCancel.
		/// </summary>
		protected virtual bool Cancel()
		{
			return true;
		}

		private string _info;
	}
}
