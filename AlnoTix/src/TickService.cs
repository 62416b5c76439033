/*
 * Drives a set of updateable objects from a host tick. On each Update, when enabled and the tool
 * framework reports the app still idle, it first applies queued additions, then queued removals,
 * and then calls Update on every registered object with the time and delta last given to
 * UpdateTime. Registration changes are queued rather than applied at once, so objects can add or
 * remove others from inside their own Update. Start, Stop and EnableUpdate share one flag that
 * both gates a tick and ends one early. Initialize has to run first, since it creates the lists,
 * and the input, game and layout handlers do nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AlnoTix
{
	public class TickService : IService
	{
		// Newer IService hooks that this service does not use.
		public virtual void OnClientGamePaused(object sender, EventArgs e) { }
		public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
		public virtual void OnLevelStarted(object sender, EventArgs e) { }
		public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
		public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
		public virtual void DragLeave(object sender, EventArgs e) { }

		/// <summary>
		/// Registered objects; the pending-list step in Update changes this list, always before the
		/// loop that enumerates it.
		/// </summary>
		private List<IUpdateable> m_MyObjects;
		/// <summary>
		/// Pending additions, merged into m_MyObjects at the next idle tick.
		/// </summary>
		private List<IUpdateable> m_ObjectsToAdd;
		/// <summary>
		/// Pending removals, applied after the additions at the next idle tick.
		/// </summary>
		private List<IUpdateable> m_ObjectsToRemove;
		private bool m_Update;
		private double m_CurrentTime;
		/// <summary>
		/// Time values stored by UpdateTime and passed unchanged to every object; both are zero
		/// until UpdateTime is called.
		/// </summary>
		float m_DeltaTime;
		public virtual String Name
		{
			get { return "TickService";}
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Initialize()
		{
			m_MyObjects = new List<IUpdateable>();
			m_ObjectsToAdd = new List<IUpdateable>();
			m_ObjectsToRemove = new List<IUpdateable>();
			m_Update = true;
			m_CurrentTime = 0.0f;
			m_DeltaTime = 0;

			return true;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Start()
		{			
			m_Update = true;
			return true;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Stop()
		{
			m_Update = false;
			return true;
		}
		public virtual void AddMenuItem()
		{
		}
		
		public virtual void EnableUpdate([MarshalAs(UnmanagedType.U1)] bool b)
		{
			m_Update = b;
		}
		public virtual void OnGameStarted(Object sender, EventArgs e)
		{
		}
		public virtual void OnGameExits(Object sender, EventArgs e)
		{
		}
		public virtual void OnGamePaused(Object sender, EventArgs e)
		{
		}
		public virtual void OnGameUnpaused(Object sender, EventArgs e)
		{
		}
		public virtual void OnLevelLoaded(Object sender, EventArgs e)
		{
		}
		public virtual void OnLevelUnloaded(Object sender, EventArgs e)
		{
		}
		public virtual void OnModuleLoaded(Object sender, EventArgs e)
		{
		}
		public virtual void OnModuleUnloaded(Object sender, EventArgs e)
		{
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool MouseUp(Object sender, MouseEventArgs e)
		{
			bool handled = false;

			return handled;
		}

		public virtual void MouseDrag(Object sender, DragEventArgs e)
		{
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool MouseMove(Object sender, MouseEventArgs e)
		{
			bool handled = false;

			return handled;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool MouseDown(Object sender, MouseEventArgs e)
		{
			bool handled = false;

			return handled;
		}

		public virtual void MouseWheel(Object sender, MouseEventArgs e)
		{
		}

		public virtual void DragDrop(Object sender, DragEventArgs e)
		{
		}

		public virtual void KeyDown(Object sender, KeyEventArgs e)
		{
		}

		public virtual void KeyUp(Object sender, KeyEventArgs e)
		{
		}

		public virtual void KeyPress(Object sender, KeyPressEventArgs e)
		{
		}

		public virtual void SaveLayout(Object sender, EventArgs e)
		{
		}

		public virtual void LoadLayout(Object sender, EventArgs e)
		{
		}

		public virtual void DoubleClick(Object sender, MouseEventArgs e)
		{
		}

		public virtual void EnableUI()
		{
		}

		public virtual void DisableUI()
		{
		}

		public void Update(Object a,EventArgs b)
		{
			MessageService messageService;

			IUpdateable objectToAdd = null;
			IUpdateable objectToRemove = null;
			IUpdateable myObject = null;
			messageService = null;
			Exception exc = null;
			// Nothing happens while the flag is off or the app is not idle; queued changes simply
			// wait for a later tick.
			if (m_Update == true)
			{
				if (ToolFramework.AppStillIdle)
				{
					//update objects
					foreach (IUpdateable toBeAdded in m_ObjectsToAdd)
					{
						objectToAdd = toBeAdded;
						m_MyObjects.Add(objectToAdd);
					}
					m_ObjectsToAdd.Clear();

					foreach (IUpdateable toBeRemoved in m_ObjectsToRemove)
					{
						objectToRemove = toBeRemoved;
						m_MyObjects.Remove(objectToRemove);
					}
					m_ObjectsToRemove.Clear();


					foreach (IUpdateable updateObject in m_MyObjects)
					{
						myObject = updateObject;
						// An exception from one object is reported through MessageService, if the
						// framework has one, and the loop goes on to the next object.
						try
						{
							myObject.Update(m_CurrentTime,m_DeltaTime);
						}
						catch (Exception e)
						{
							exc = e;
							if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
								messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
							else
								messageService = null;
							if (messageService != null)
								messageService.PostErrorMessage(exc.Message);
						}

						// An object that calls Stop or EnableUpdate(false) during its Update ends
						// the tick, so later objects in the list are skipped this time.
						if (m_Update == false)
						{
							break;
						}
					}					
				}
			}
		}

		public void UpdateTime(double currentTime,float deltaTime)
		{
			m_CurrentTime = currentTime;
			m_DeltaTime = deltaTime;
		}
		/// <summary>
		/// Duplicates are ignored. An object that is removed and then re-added before the next tick
		/// stays removed, because it is still in m_MyObjects when this check runs.
		/// </summary>
		public void AddUpdateableObject(IUpdateable obj)
		{
			//make sure that object has not already been added
			if (!m_MyObjects.Contains(obj) && !m_ObjectsToAdd.Contains(obj))
			{
				//object not found in list, safe to add
				m_ObjectsToAdd.Add(obj);
			}
		}
		/// <summary>
		/// Only registered objects can be queued; an object that is still only pending addition is
		/// not found here, so it is added at the next tick anyway.
		/// </summary>
		public void RemoveUpdateableObject(IUpdateable obj)
		{
			//make sure that object is in the list
			if (m_MyObjects.Contains(obj) && !m_ObjectsToRemove.Contains(obj))
			{
				//object found in list, safe to remove
				m_ObjectsToRemove.Add(obj);
			}
		}
	}
}
