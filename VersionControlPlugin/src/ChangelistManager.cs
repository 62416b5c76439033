using System;
using System.Linq;
using BelraLor;
using BelraLor.VersionControl;
using AlnoTix;

namespace VCPlugin
{
	/// <summary>
	/// This classed keeps track of active changelist and contains
	/// high level operations concerning perforce changelists.
	/// </summary>
	public sealed class ChangelistManager
	{
		public delegate void BooleanDelegate(bool result);

		/// <summary>
		/// The VersionControlPlugin that owns this instance.
		/// </summary>
		public VersionControlPlugin Owner
		{
			get;
			private set;
		}

		/// <summary>
		/// Tracks file settings as persistent properties on the local machine
		/// </summary>
		private ChangelistManagerConfig Config
		{
			get;
			set;
		}

		private Changelist m_ActiveChangelist;

		/// <summary>
		/// The currently active changelist (unless null which denotes the default changelist).
		/// </summary>
		private Changelist ActiveChangelist
		{
			get { return m_ActiveChangelist; }
			set
			{
				// Assigning the same instance is a no-op, so nothing is saved again and no change
				// is signalled.
				if (m_ActiveChangelist == value)
				{
					return;
				}

				m_ActiveChangelist = value;
				OnActiveChangelistChanged();
			}
		}

		/// <summary>
		/// Description used for editor changelists by default
		/// </summary>
		public static string s_DefaultEditorChangelistDescription = "Default editor changelist";

		/// <summary>
		/// Called when the active changelist changes
		/// </summary>
		private void OnActiveChangelistChanged()
		{
			// Make sure we saved this so that users can restart the editor with
			// the same changelist even if the contents have changed.
			if (Config == null)
			{
				// The constructor assigns the default changelist before Config is loaded. This
				// guard keeps that first assignment from overwriting the stored id.
				return;
			}

			int activeChangelistId = ActiveChangelist?.ChangelistId ?? Changelist.s_ChangelistIdInvalid;
			// Negative ids are never persisted, so an invalid changelist leaves the previously
			// saved id in place for the next restart.
			if (activeChangelistId >= 0 && Config.ActiveChangelistId != activeChangelistId)
			{
				Config.ActiveChangelistId = activeChangelistId;
				Config.Save();
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ChangelistManager(VersionControlPlugin owner)
		{
			Owner = owner;
			// This must come before Config is loaded. Reversing the order would replace the
			// remembered id with the default one before ActivatePreviousOrDefaultChangelist reads
			// it.
			ActiveChangelist = Changelist.DefaultChangelist;
			Config = ChangelistManagerConfig.Load();
		}

		/// <summary>
		/// Set active changelist and invoke the callback with the result.
		/// </summary>
		public void SetActiveChangelistAndCallback(int changelistId, BooleanDelegate del)
		{
			// The default changelist needs no server query, so the callback runs synchronously
			// with true.
			if (changelistId == Changelist.s_ChangelistIdDefault)
			{
				ActiveChangelist = Changelist.DefaultChangelist;
				if (del != null)
				{
					del(true);
				}
				return;
			}

			Owner.GetPendingChangelistsAndCallback(
				(GetChangelistsEventArgs args) =>
				{
					// SingleOrDefault throws if two listed changelists share the id.
					Changelist match = args.Changelists.SingleOrDefault(cl => cl.ChangelistId == changelistId);
					// A missing, invalid or submitted changelist leaves the active one unchanged
					// and reports false.
					bool valid = (match != null && match.IsValid && match.IsPending);
					if (valid)
					{
						ActiveChangelist = match;
					}

					if (del != null)
					{
						del(valid);
					}
				});
		}

		/// <summary>
		/// Activates the previous changelist stored in config or the default changelist.
		/// </summary>
		public void ActivatePreviousOrDefaultChangelist()
		{
			if (Config.ActiveChangelistId == Changelist.s_ChangelistIdDefault)
			{
				ActiveChangelist = Changelist.DefaultChangelist;
				return;
			}

			// Only positive stored ids are looked up. Any other non-default id falls through to
			// using an editor changelist.
			if (Config.ActiveChangelistId > 0)
			{
				ActiveChangelist = Owner.GetPendingChangelistSync(Config.ActiveChangelistId);
				// ActiveChangelist is briefly null here but is replaced below, so callers never
				// see null.
				if (ActiveChangelist == null)
				{
					// Could not fetch it, create an editor changelist.
					ActivateEditorChangelist();
				}
			}
			else
			{
				// Make sure there's an editor changelist
				ActivateEditorChangelist();
			}
		}

		/// <summary>
		/// Activates the editor changelist, creating one if none exists.
		/// </summary>
		public void ActivateEditorChangelist()
		{
			// The fallback below keeps ActiveChangelist non-null even when creation fails.
			ActiveChangelist = Owner.GetOrCreatePendingChangelistSync(Changelist.s_ChangelistIdInvalid, s_DefaultEditorChangelistDescription);
			if (ActiveChangelist == null)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage("[ChangelistManager.RefreshActiveChangelist] VersionControlPlugin.GetOrCreatePendingChangelistSync returned null, which should never happen!");
				ActiveChangelist = Changelist.DefaultChangelist;
			}
		}

		/// <summary>
		/// Activates the editor changelist, creating one if none exists.
		/// </summary>
		public void ActivateEditorChangelistAndCallback(Action del)
		{
			Owner.GetOrCreatePendingChangelistAndCallback(
				Changelist.s_ChangelistIdInvalid, s_DefaultEditorChangelistDescription,
				(GetChangelistEventArgs args) =>
				{
					ActiveChangelist = args.Changelist;

					if (ActiveChangelist == null)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[ChangelistManager.RefreshActiveChangelist] VersionControlPlugin.GetOrCreatePendingChangelistSync returned null, which should never happen!");
						ActiveChangelist = Changelist.DefaultChangelist;
					}

					if (del != null)
					{
						del();
					}
				});
		}

		/// <summary>
		/// Activates the default changelist.
		/// </summary>
		public void ActivateDefaultChangelist()
		{
			ActiveChangelist = Changelist.DefaultChangelist;
		}

		/// <summary>
		/// Determines the id of the active changelist.
		/// </summary>
		/// <param name="activeChangelistId">The id of the active changelist.</param>
		/// <returns>true if the active changelist id is valid, false otherwise.</returns>
		public bool GetActiveChangelistId(out int activeChangelistId)
		{
			// No null check is needed because every public path leaves ActiveChangelist non-null.
			activeChangelistId = ActiveChangelist.ChangelistId;

			return (activeChangelistId != Changelist.s_ChangelistIdInvalid);
		}

		/// <summary>
		/// Determines the id of the active changelist.
		/// </summary>
		/// <returns>the changelist id</returns>
		public int GetActiveChangelistId()
		{
			return ActiveChangelist.ChangelistId;
		}
	}
}
