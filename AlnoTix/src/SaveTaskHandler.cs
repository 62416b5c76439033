/*
 * Tracks pending changes for one named object by holding at most one HandlerSaveTask. AddSaveTask
 * creates that task and registers it with the SaveService found through ToolFramework, and
 * RemoveSaveTask unregisters it. Save runs the pending task, and CleanSave drops it before calling
 * the overridable DoCleanSave. Listeners on SaveTaskChanged hear each add and removal.
 */
using System;
namespace AlnoTix
{
	public abstract class SaveTaskHandler : IDisposable
	{
		private Action m_SaveTaskChanged;

		protected bool m_IgnoreModifications;

		private HandlerSaveTask m_SaveTask;

		private string m_Name;

		public event Action SaveTaskChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				// The accessors are synchronized on the instance, so concurrent subscriptions
				// can't lose a delegate.
				m_SaveTaskChanged = (Action)Delegate.Combine(m_SaveTaskChanged, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				m_SaveTaskChanged = (Action)Delegate.Remove(m_SaveTaskChanged, value);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_SaveTaskChanged()
		{
			// The local copy keeps a handler removed on another thread, between the null check and
			// the call, from causing a null invocation.
			Action handler = m_SaveTaskChanged;
			if (handler != null)
			{
				handler();
			}
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool DoSave();
		public SaveTaskHandler(string name)
		{
			m_IgnoreModifications = false;
			m_Name = name;
		}

		private void ReleaseSaveTask()
		{
            RemoveSaveTask();
            DoCleanSave();
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool Save()
		{
			// With no pending task there is nothing to execute, so Save reports success.
			bool result = true;
			HandlerSaveTask handlerSaveTask = m_SaveTask;
			if (handlerSaveTask != null)
			{
				result = handlerSaveTask.DoExecute();
			}
			return result;
		}

		public virtual string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		public bool HasSaveTask
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return m_SaveTask != null;
			}
		}

		public virtual bool IgnoreModifications
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return m_IgnoreModifications;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				// An open task is left in place, because the flag only stops new tasks from being
				// created.
				if (m_SaveTask != null)
				{
					ErrorService errorService = ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))) : null);
					string text = Name;
					if (errorService != null)
					{
						errorService.Msg("Setting IgnoreModifications while there's still an open SaveTask for " + text + "!");
					}
				}
				m_IgnoreModifications = value;
			}
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool CleanSave()
		{
            RemoveSaveTask();
			return DoCleanSave();
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool DoCleanSave()
		{
			return true;
		}

		public void AddSaveTask()
		{
			// Only one task exists at a time. A repeat call while one is pending does nothing and
			// raises no event, and no task is created while modifications are ignored.
			if (!IgnoreModifications && m_SaveTask == null)
			{
				HandlerSaveTask handlerSaveTask = (m_SaveTask = new HandlerSaveTask(this));
				handlerSaveTask.Info = Name;
				SaveService saveService = ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ((SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService))) : null);
				if (saveService != null)
				{
					// Without a SaveService the task is still kept locally, so HasSaveTask becomes
					// true and Save can still run it.
					saveService.AddSaveTask(m_SaveTask);
				}
				Action action = m_SaveTaskChanged;
				if (action != null)
				{
					action();
				}
			}
		}

		public void RemoveSaveTask()
		{
			if (m_SaveTask != null)
			{
				SaveService saveService = ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ((SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService))) : null);
				if (saveService != null)
				{
					saveService.RemoveSaveTask(m_SaveTask);
				}
				// The field is cleared even when no SaveService was found, so HasSaveTask turns
				// false either way.
				m_SaveTask = null;
				Action action = m_SaveTaskChanged;
				if (action != null)
				{
					action();
				}
			}
		}

		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
                // Disposing drops the pending task without executing it, then calls DoCleanSave.
                RemoveSaveTask();
                DoCleanSave();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
