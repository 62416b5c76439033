/*
 * Connects the editor's atmosphere panel to the native atmosphere manager. A single, lazily built
 * instance keeps the application pointer, and every property getter reaches the current atmosphere
 * through GetManager(m_Api->mAppModule), converting colours from 0–1 channels to 0–255 and many
 * strengths to a ×100 scale. Most numeric and bool setters write the native field, refresh the
 * panel's values with RefreshPanel(false), then force a near-instant fade; colour setters hand off
 * to SetColor, and the sound strings refresh without fading. Edits made through SetProperty,
 * SetColorProperty and ResetFTM are wrapped in a CommandService command so they undo as a unit,
 * and they queue one shared save task. OnLevelLoaded and OnLevelUnloaded fill and empty the
 * panel's atmosphere list around each level.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;

namespace DortaLor
{
	public partial class MAtmosphereManager : System.IDisposable
	{
		/// <summary>
		/// Holds the one manager that Instance hands out. Nothing in the class sets it back to
		/// null, so Dispose does not cause a later Instance read to build a fresh manager.
		/// </summary>
		private static MAtmosphereManager s_Instance = null;

		/// <summary>
		/// Every caller shares this one object, and with it the m_Api pointer and the single
		/// pending save task.
		/// </summary>
		public static MAtmosphereManager Instance
		{
			get
			{
				// If the constructor throws, the assignment below never runs and the field stays
				// null, so the next read tries construction again.
				if (s_Instance == null)
				{
					s_Instance = new MAtmosphereManager();
				}

				return s_Instance;
			}
		}

		/// <summary>
		/// The singleton is created lazily, and the first access needs the tool framework to
		/// already have FrameworkPlugin loaded. Instance is not thread-safe, so it should be used
		/// from the UI thread only.
		/// </summary>
		private unsafe MAtmosphereManager()
		{
			m_Api = null;
			// A fresh manager starts with no save task queued, so the first recorded edit creates
			// and registers one.
			m_SaveTask = null;

			// The result of this lookup is never used. m_Api is taken from the static AppInstance
			// on the next line instead.
			FrameworkPlugin plugin = (FrameworkPlugin)((PluginService)ToolFramework.Instance.
							ServiceManagerInstance.GetService(
							typeof(PluginService))).GetPlugin(typeof(FrameworkPlugin));
			// m_Api is assigned only here. The manager keeps this pointer for as long as it lives,
			// even if AppInstance later changes.
			m_Api = FrameworkPlugin.AppInstance;
		}
		/// <summary>
		/// This is a raw native pointer. Every property dereferences it without a null check, so
		/// AppInstance has to be set before any member other than RefreshPanel is used.
		/// </summary>
		private unsafe IApp* m_Api;

		/// <summary>
		/// Pass true only when the set of atmospheres has changed. Every property setter passes
		/// false and refreshes only the property values.
		/// </summary>
		public void RefreshPanel([MarshalAs(UnmanagedType.U1)] bool updateAtmosphereList)
		{
			// The service and the panel are looked up on every call rather than cached, so a panel
			// registered after the manager was built is still reached.
			PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));

			// Without a PanelService, or when GetPanel finds nothing under "AtmospherePanel", the
			// refresh is skipped without error and the caller's native change still stands.
			if (panelService != null)
			{
				// This is a direct cast: a panel registered under this name that is not an
				// AtmospherePanel throws InvalidCastException instead of being skipped.
				AtmospherePanel ap = (AtmospherePanel)panelService.GetPanel("AtmospherePanel");

				if (ap != null)
				{
					// The flag is passed straight through. False re-reads only the property
					// values; true also rebuilds the list, which OnLevelLoaded needs after a level
					// change.
					ap.UpdateProperties(updateAtmosphereList);
				}
			}
		}

		/// <summary>
		/// Runs the same near-instant fade that most setters repeat inline, without refreshing the
		/// panel, so the current atmosphere is reapplied from whatever values it now holds.
		/// </summary>
		public unsafe void UpdateFading()
		{
			// The native manager is fetched fresh from the application module on each call, as
			// everywhere in this class, rather than kept in a field.
			ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
			// The tiny fade duration makes the atmosphere re-apply almost at once, instead of
			// blending over time toward the edited values. Every setter in this class ends with
			// this same call so that an edit shows in the viewport straight away.
			atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
		}

		/// <summary>
		/// Shows a colour dialog seeded with the named colour property. If the user confirms a
		/// different colour, the change is recorded as one undoable command and a save is queued.
		/// </summary>
		public void SetColorProperty(string propertyName)
		{
			// The property is looked up by name through reflection. An unknown name gives null and
			// the call silently does nothing, with no command and no save.
			System.Reflection.PropertyInfo prop = this.GetType().GetProperty(propertyName);

			if (null != prop)
			{
				// The current colour is read through the same getter the panel uses, so it arrives
				// already converted to 0–255 channels with alpha 255. It becomes both the dialog's
				// seed and the value that undo restores.
				object oldValue = prop.GetValue(this, null);

				// A new dialog is built on each call, so no earlier pick or custom colour carries
				// over between calls.
				ColorDialog colDialog = new ColorDialog();
				// The property's getter must return System.Drawing.Color, or this cast throws
				// InvalidCastException. Only the colour properties in this class qualify, and all
				// of them are get-only, so the write-back happens through PropertyOperation rather
				// than through a setter here.
				colDialog.Color = (Color)oldValue;
				// These four settings open the dialog with the custom-colour area already expanded
				// and allow any colour to be chosen, not only the basic palette.
				colDialog.AllowFullOpen = true;
				colDialog.FullOpen = true;
				colDialog.AnyColor = true;
				colDialog.SolidColorOnly = false;

				// ShowDialog blocks until the user closes the dialog. Cancel or closing the window
				// leaves the property, the undo history and the save task untouched.
				if (colDialog.ShowDialog() == DialogResult.OK)
				{
					// The chosen colour is boxed as object so that PropertyOperation receives it
					// exactly as SetProperty would receive a value.
					object value = colDialog.Color;

					// Color.Equals compares the ARGB value and also whether the colour is named or
					// known. A colour read back through FromArgb is never named, so an unchanged
					// pick compares equal here and no command is recorded.
					if (!value.Equals(oldValue))
					{
						// CommandService is used without a null check, so it must be registered
						// before any colour edit, or the following StartCommand call throws
						// NullReferenceException.
						CommandService cs = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
						// StartCommand, AddOperationToCurrentCommand and StopCommand must run in
						// this order, so that the operation lands inside this command and undo
						// treats it as one step.
						cs.StartCommand(new PropertyCommand(propertyName));
						// The arguments go as manager, property name, new value, old value.
						// SetProperty and ResetFTM pass them in the same order.
						cs.AddOperationToCurrentCommand(new AtmosphereOperation(this, propertyName, value, oldValue));
						// Closing the command here keeps a later, unrelated edit from joining this
						// undo step.
						cs.StopCommand();

						// Only one save task is ever registered, however many edits are made; see
						// AddSaveTask.
						AddSaveTask();
					}
				}
			}
		}

		/// <summary>
		/// Records a change to the named property as a single undoable command, then queues a save.
		/// Nothing is recorded when the name is unknown or when the value equals the current one.
		/// </summary>
		public void SetProperty(string propertyName, object value)
		{
			// GetProperty with only a name searches public properties and matches the name
			// case-sensitively, so "sunyaw" does not reach SunYaw and the call does nothing.
			System.Reflection.PropertyInfo prop = this.GetType().GetProperty(propertyName);

			if (null != prop)
			{
				// The current value is read before anything changes, so it can be handed to the
				// operation as the value that undo restores.
				object value0 = prop.GetValue(this, null);

				// value must not be null, or this line throws NullReferenceException. The
				// comparison is Object.Equals on boxed values, so the type has to match the
				// property's type exactly: a boxed double never equals a boxed float, and would be
				// recorded as a change even when the number is the same.
				if (!value.Equals(value0))
				{
					// This has the same precondition as SetColorProperty: CommandService must be
					// registered, because the result is used without a check.
					CommandService cs = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
					// The edited property's own name is passed to PropertyCommand, so each call
					// forms its own command.
					cs.StartCommand(new PropertyCommand(propertyName));
					cs.AddOperationToCurrentCommand(new AtmosphereOperation(this, propertyName, value, value0));
					cs.StopCommand();

					// The save is queued only after the command is closed, and only when the value
					// differed, so a no-op edit never marks the atmosphere for saving.
					AddSaveTask();
				}
			}
		}

		/// <summary>
		/// Resets the three filmic tone-mapping strengths to 22, 30 and 20 in one undoable command.
		/// These values are on the percent scale used by the FTM properties, so 22 is stored as
		/// 0.22.
		/// </summary>
		public unsafe void ResetFTM()
		{
			CommandService cs = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
			// The name given to PropertyCommand here is not one of the class's property names,
			// unlike SetProperty and SetColorProperty, which pass the edited property's name.
			cs.StartCommand(new PropertyCommand("Filmic ToneMapping"));

			// The old value is read here on the same ×100 scale that the FTM getters use, so that
			// undo hands the setter a value in matching units. For example, a stored 0.5 is read
			// as 50.
			float value = (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mShoulderStrength * 100.0);
			// The new and old values are both float, which matches the property type. That matters
			// because PropertyOperation applies them through the property by name.
			cs.AddOperationToCurrentCommand(new AtmosphereOperation(this, "FTMShoulderStrength", (float)22, value));
			// The same local is reused for each old value. Each value is read from its native
			// field just before the AddOperationToCurrentCommand call that records it.
			value = (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mLinearStrength * 100.0);
			cs.AddOperationToCurrentCommand(new AtmosphereOperation(this, "FTMLinearStrength", (float)30, value));
			// Unlike SetProperty, no equality check is made. For example, a stored 0.2 reads as
			// 20, which matches the new value 20, yet the operation is still recorded.
			value = (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mToeStrength * 100.0);
			cs.AddOperationToCurrentCommand(new AtmosphereOperation(this, "FTMToeStrength", (float)20, value));

			// All three operations are added before StopCommand is called, so a single undo
			// restores all three strengths together.
			cs.StopCommand();

			// This is queued after StopCommand, as in SetProperty. If a save task is already
			// pending, the call adds nothing.
			AddSaveTask();

			// The manager pointer is fetched again for the fade, after the command has been
			// recorded and the save queued.
			ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
			atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
		}


		/// <summary>
		/// Prepares atmosphere state after a level load in a fixed order: load, make sure at least
		/// one atmosphere exists, then rebuild the panel. In this order the emptiness check sees
		/// whatever Load brought in.
		/// </summary>
		public unsafe void OnLevelLoaded()
		{
			// The level's own atmospheres, saved in its folder.
			Load();

			// A level with no atmospheres at all is given one named "default". This way
			// mCurrentAtmosphere has something to refer to before the panel reads from it.
			if (0 == ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mAtmospheres.size())
			{
				// This runs only when the native list is still empty after Load, so a level that
				// already has atmospheres keeps them unchanged.
				this.AddNewAtmosphere("default");
			}

			// Passing true rebuilds the panel's atmosphere list as well as its properties, because
			// the set of atmospheres has changed with the new level.
			RefreshPanel(true);
		}

		/// <summary>
		/// Clears the panel's list; the level's atmospheres go with it. The pending save task is
		/// left untouched.
		/// </summary>
		public void OnLevelUnloaded()
		{
			// Clear runs before the panel's list is emptied.
			Clear();
			// This is the same lookup as in RefreshPanel, with the same silent skip when the
			// service or the panel is missing.
			PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));

			if (panelService != null)
			{
				AtmospherePanel ap = (AtmospherePanel)panelService.GetPanel("AtmospherePanel");

				if (ap != null)
				{
					// Only the list is cleared on this path; the property values are not
					// refreshed.
					ap.ClearAtmosphereList();
				}
			}
		}

		#region Distance Fog

		/// <summary>
		/// The bool properties in this class carry U1 marshalling on both accessors, which marks
		/// the value as a one-byte boolean for interop.
		/// </summary>
		public unsafe bool DistanceFogEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				// The write goes straight into the native current atmosphere, with no range check
				// and no undo record. Undo exists only when the change comes through SetProperty
				// or SetColorProperty.
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogEnabled = value;
				// False refreshes only the displayed values, because changing a field does not
				// change which atmospheres exist.
				RefreshPanel(false);

				// The manager is fetched again instead of reusing the one from the write above;
				// both calls use the same mAppModule.
				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Colour properties read three native channels and build an opaque Color. For example,
		/// channels 0.2, 0.4 and 1.0 give 51, 102 and 255.
		/// </summary>
		public unsafe System.Drawing.Color DistanceFogColor
		{
			get
			{
				// Each native channel is assumed to lie between 0 and 1 and is scaled to 0–255
				// with truncation: 0.5 becomes 127, not 128. A channel above 1 gives a value over
				// 255, and then FromArgb throws ArgumentException. Alpha is always 255.
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogColor[2] * 255.0));
			}
			set
			{
				// Converting the Color back to channels is left to SetColor, which receives the
				// current atmosphere's native array and the new colour.
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogColor, value);
			}
		}

		/// <summary>
		/// This is a plain float passthrough: the panel shows the native value with no scaling.
		/// </summary>
		public unsafe float DistanceFogIntensity
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogIntensity; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogIntensity = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Reads index 0 of mDistanceFogRange; DistanceFogFar uses index 1 of the same array.
		/// </summary>
		public unsafe float DistanceFogNear
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogRange[0]; }
			set
			{
				// Nothing keeps the near value below the far value; whatever is written is stored
				// as given.
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogRange[0] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float DistanceFogFar
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogRange[1]; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDistanceFogRange[1] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		#endregion

		#region Height Fog

		/// <summary>
		/// Follows the same write, refresh and fade pattern as the distance-fog section, applied to
		/// the height-fog fields.
		/// </summary>
		public unsafe bool HeightFogEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe System.Drawing.Color HeightFogColor
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogColor[2] * 255.0));
			}
			set
			{
				// This is the same SetColor hand-off as in DistanceFogColor, targeting
				// mHeightFogColor.
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogColor, value);
			}
		}

		public unsafe float HeightFogIntensity
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogIntensity; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogIntensity = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// HeightFogNear, HeightFogFar, HeightFogHeight and HeightFogFade map to indices 0, 1, 2
		/// and 3 of mHeightFogParams.
		/// </summary>
		public unsafe float HeightFogNear
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogParams[0]; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogParams[0] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float HeightFogFar
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogParams[1]; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogParams[1] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float HeightFogHeight
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogParams[2]; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogParams[2] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float HeightFogFade
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogParams[3]; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mHeightFogParams[3] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		#endregion

		#region Sun

		/// <summary>
		/// Yaw and pitch are stored and shown without scaling; no wrapping or clamping is applied
		/// to the value written.
		/// </summary>
		public unsafe float SunYaw
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunYaw; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunYaw = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float SunPitch
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunPitch; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunPitch = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// SunDiffuse, SunAmbient, SunAmbientGround and SunSpecular all use the same 0–1 to 0–255
		/// conversion, each reading its own native colour array.
		/// </summary>
		public unsafe System.Drawing.Color SunDiffuse
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunDiffuseColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunDiffuseColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunDiffuseColor[2] * 255.0));
			}
			set
			{
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunDiffuseColor, value);
			}
		}

		public unsafe float SunDiffuseIntensity
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunDiffuseIntensity; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunDiffuseIntensity = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe System.Drawing.Color SunAmbient
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunAmbientColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunAmbientColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunAmbientColor[2] * 255.0));
			}
			set
			{
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunAmbientColor, value);
			}
		}

		/// <summary>
		/// The property name differs from its native field: this property reads and writes
		/// mSunGroundColor.
		/// </summary>
		public unsafe System.Drawing.Color SunAmbientGround
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunGroundColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunGroundColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunGroundColor[2] * 255.0));
			}
			set
			{
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunGroundColor, value);
			}
		}

		public unsafe float SunAmbientIntensity
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunAmbientIntensity; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunAmbientIntensity = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Reads and writes mSunGroundIntensity, which pairs with the mSunGroundColor used by
		/// SunAmbientGround.
		/// </summary>
		public unsafe float SunAmbientGroundIntensity
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunGroundIntensity; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunGroundIntensity = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe System.Drawing.Color SunSpecular
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunSpecularColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunSpecularColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunSpecularColor[2] * 255.0));
			}
			set
			{
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSunSpecularColor, value);
			}
		}

		/// <summary>
		/// The god-ray settings follow the same write, refresh and fade order as the other setters
		/// and are all shown unscaled.
		/// </summary>
		public unsafe bool GodRaysEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mGodRaysEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mGodRaysEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float GodRaysRayIntensity
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mGodRaysRayIntensity; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mGodRaysRayIntensity = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float GodRaysPower
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mGodRaysPower; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mGodRaysPower = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float GodRaysThreshold
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mGodRaysThreshold; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mGodRaysThreshold = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// The CShadow group mixes unscaled fields (planes, fade and light distance) with fields
		/// shown ×100 (bias, light size and cascade spread).
		/// </summary>
		public unsafe bool CShadowEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float CShadowFarPlane
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowFarPlane; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowFarPlane = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float CShadowNearPlane
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowNearPlane; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowNearPlane = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float CShadowFade
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowFade; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowFade = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float CShadowBias
		{
			// The panel shows the value ×100 and the setter divides by 100, so the stored value is
			// the panel value / 100. For example, entering 5 stores 0.05. The two sides need to
			// stay symmetric for undo values to round-trip.
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowBias * 100); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowBias = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float CShadowLightSize
		{
			// For example, a stored 0.25 is shown as 25, and entering 25 stores 0.25 again through
			// the division in the setter.
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowLightSize * 100); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowLightSize = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float CShadowLightDistance
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowLightDistance; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowLightDistance = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// For example, a stored 4 is shown as 4.0. Reading never fails, since any byte fits in a
		/// float.
		/// </summary>
		public unsafe float CShadowCascadeCount
		{
			// The native count is a byte and is widened to float here, so the panel can edit it
			// like the other numeric fields.
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowCascadeCount; }
			set
			{
				// The float is truncated to an integer and then masked to a byte. For example, 4.9
				// gives 4 and 257 gives 1. A negative input converted to uint gives an unspecified
				// result.
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowCascadeCount = (byte)((uint)((double)value) & 0xff);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Uses the same ×100 display as CShadowBias: a stored 0.5 is shown as 50, and entering 50
		/// stores 0.5.
		/// </summary>
		public unsafe float CShadowCascadeSpread
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowCascadeSpread * 100); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCShadowCascadeSpread = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		#endregion

		#region Post Processing

		/// <summary>
		/// Tone-mapping min and max are indices 0 and 1 of mToneMappingMinMax, shown unscaled.
		/// Nothing keeps min below max.
		/// </summary>
		public unsafe bool ToneMappingEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mToneMappingEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mToneMappingEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float ToneMappingMin
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mToneMappingMinMax[0]; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mToneMappingMinMax[0] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float ToneMappingMax
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mToneMappingMinMax[1]; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mToneMappingMinMax[1] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}


		/// <summary>
		/// The bloom settings pass through unscaled. The enabled flag and the amount use fields of
		/// matching names.
		/// </summary>
		public unsafe bool BloomEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mBloomEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mBloomEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float BloomAmount
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mBloomAmount; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mBloomAmount = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float BloomThreshold
		{
			// This property is exposed as a threshold but reads and writes mBloomAlpha.
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mBloomAlpha; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mBloomAlpha = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}


		public unsafe bool SSAOEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// SSAORadius is index 0 of mSSAOParams and is unscaled. Indices 1, 2 and 3 back the next
		/// three properties, which are shown ×100.
		/// </summary>
		public unsafe float SSAORadius
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOParams[0]; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOParams[0] = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float SSAODiffuseInfluence
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOParams[1] * 100.0); }
			set
			{
				// Same ×100 percent scaling as the other percentage fields: the panel value 50 is
				// stored as 0.5.
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOParams[1] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float SSAOAmbientInfluence
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOParams[2] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOParams[2] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float SSAOContrast
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOParams[3] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSSAOParams[3] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}


		/// <summary>
		/// Saturation uses the ×100 scale: a stored 1.0 is shown as 100, and entering 100 stores
		/// 1.0.
		/// </summary>
		public unsafe float Saturation
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSaturation * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSaturation = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// SourceColor and TargetColor use the same channel conversion as the fog colours and write
		/// back through SetColor.
		/// </summary>
		public unsafe System.Drawing.Color SourceColor
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSourceColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSourceColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSourceColor[2] * 255.0));
			}
			set
			{
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSourceColor, value);
			}
		}

		public unsafe System.Drawing.Color TargetColor
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mTargetColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mTargetColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mTargetColor[2] * 255.0));
			}
			set
			{
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mTargetColor, value);
			}
		}


		public unsafe bool LensFlareEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// The lens-flare fields are indices 0 to 4 of mLensFlareParams, all shown ×100. For
		/// example, entering 150 for the intensity stores 1.5.
		/// </summary>
		public unsafe float LensFlareTreshold
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[0] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[0] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float LensFlareIntensity
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[1] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[1] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float LensFlareGhostDispersal
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[2] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[2] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float LensFlareHaloWidth
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[3] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[3] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float LensFlareChromaticDistortion
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[4] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLensFlareParams[4] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}


		public unsafe bool VignetteEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Only channels 0 to 2 of mVignetteColor are read, and alpha is fixed at 255.
		/// </summary>
		public unsafe System.Drawing.Color VignetteColor
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteColor[2] * 255.0));
			}
			set
			{
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteColor, value);
			}
		}

		/// <summary>
		/// VignetteIntensity and VignettePower are indices 0 and 1 of mVignetteParams, both shown
		/// ×100.
		/// </summary>
		public unsafe float VignetteIntensity
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteParams[0] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteParams[0] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float VignettePower
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteParams[1] * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mVignetteParams[1] = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}


		/// <summary>
		/// Camera planes are stored unscaled, and nothing keeps the near plane below the far plane.
		/// </summary>
		public unsafe float CameraNearPlane
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCameraNearPlane; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCameraNearPlane = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float CameraFarPlane
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCameraFarPlane; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mCameraFarPlane = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}


		public unsafe bool DOFEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDOFEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDOFEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// This is another U1-marshalled bool, written straight to mDOFNearOnly, then refreshed and
		/// faded.
		/// </summary>
		public unsafe bool DOFNearOnly
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDOFNearOnly; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDOFNearOnly = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// The distance is unscaled, while DOFAperature below uses the ×100 scale.
		/// </summary>
		public unsafe float DOFDistance
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDOFDistance; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDOFDistance = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Uses the ×100 scale: a stored 0.5 is shown as 50.
		/// </summary>
		public unsafe float DOFAperature
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDOFAperature * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mDOFAperature = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		#endregion

		#region Sky Dome

		/// <summary>
		/// The sky-dome group holds two bools, two unscaled wind floats and one string, all read
		/// from the current atmosphere.
		/// </summary>
		public unsafe bool SkyDomeEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSkyDomeEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mSkyDomeEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Stored and shown as given, with no wrapping applied to the value.
		/// </summary>
		public unsafe float WindDirection
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mWindDirection; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mWindDirection = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float WindSpeed
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mWindSpeed; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mWindSpeed = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe bool EnvironmentEffectEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mEnvironmentEffectEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mEnvironmentEffectEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Each read copies the native string, so the returned value does not follow later edits.
		/// </summary>
		public unsafe string EnvironmentEffect
		{
			// This copies the native C string into a managed string.
			get { return new string(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mEnvironmentEffect.c_str()); }
			set
			{
				// The native string is passed by ref, so SetString can replace it in place inside
				// the current atmosphere.
				SetString(ref ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mEnvironmentEffect, value);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		#endregion

		#region Filmic Tone Mapping

		/// <summary>
		/// The FTM strengths live in the nested mFTMParams struct of the current atmosphere, not
		/// directly on it.
		/// </summary>
		public unsafe float FTMShoulderStrength
		{
			// Stored between 0 and 1 and shown ×100. ResetFTM relies on this scale for its
			// defaults.
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mShoulderStrength * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mShoulderStrength = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// For example, entering 30 stores 0.3, which reads back as about 30 after the float round
		/// trip.
		/// </summary>
		public unsafe float FTMLinearStrength
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mLinearStrength * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mLinearStrength = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe float FTMToeStrength
		{
			get { return (float)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mToeStrength * 100.0); }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mFTMParams.mToeStrength = (float)(value / 100.0);
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		#endregion

		/// <summary>
		/// The ambient-sound and music names are string passthroughs, like EnvironmentEffect.
		/// </summary>
		public unsafe string AmbientSound
		{
			get { return new string(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mAmbientSound.c_str()); }
			set
			{
				// Unlike the visual setters, this one refreshes the panel but forces no fade.
				SetString(ref ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mAmbientSound, value);
				RefreshPanel(false);
			}
		}

		public unsafe string Music
		{
			get { return new string(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mMusic.c_str()); }
			set
			{
				// Behaves the same as AmbientSound: it refreshes the panel without a fade.
				SetString(ref ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mMusic, value);
				RefreshPanel(false);
			}
		}

		/// <summary>
		/// The local light source group has two bools, a colour and an unscaled intensity.
		/// </summary>
		public unsafe bool LocalLightSourceEnabled
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceEnabled; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceEnabled = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		public unsafe bool LocalLightSourceOverrideSettings
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceOverrideSettings; }
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceOverrideSettings = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// Uses the same colour conversion as the other colour getters, with alpha fixed at 255.
		/// </summary>
		public unsafe System.Drawing.Color LocalLightSourceColor
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceColor[0] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceColor[1] * 255.0),
					(int)(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceColor[2] * 255.0));
			}
			set
			{
				SetColor(ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceColor, value);
			}
		}

		/// <summary>
		/// An unscaled passthrough, refreshed and faded like the other floats.
		/// </summary>
		public unsafe float LocalLightSourceIntensity
		{
			get { return ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceIntensity; }
			set
			{
				ls.AtmosphereManager.GetManager(m_Api->mAppModule)->mCurrentAtmosphere.mLocalLightSourceIntensity = value;
				RefreshPanel(false);

				ls.AtmosphereManager* atMan = ls.AtmosphereManager.GetManager(m_Api->mAppModule);
				atMan->mCurrentAtmosphere.forceFading(0.000001f, true);
			}
		}

		/// <summary>
		/// At most one save task exists at a time. It stays non-null until RemoveSaveTask runs, so
		/// later edits reuse the same queued task.
		/// </summary>
		private AtmosphereSaveTask m_SaveTask = null;

		/// <summary>
		/// Creates and registers the shared save task the first time it is called after
		/// construction or after RemoveSaveTask; every call made in between returns without doing
		/// anything.
		/// </summary>
		private void AddSaveTask()
		{
			// If SaveService is missing, the task is still kept. Later edits then never retry the
			// registration, so nothing is saved until RemoveSaveTask clears the task.
			if (null == m_SaveTask)
			{
				// The task receives this manager. The field is set before the SaveService lookup,
				// so the null check above stops every later call.
				m_SaveTask = new AtmosphereSaveTask(this);
				SaveService ss = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
				// A missing SaveService raises no error here; the task object simply stays
				// unregistered.
				if (ss != null)
				{
					ss.AddSaveTask(m_SaveTask);
				}
			}
		}

		/// <summary>
		/// Unregisters the pending task and clears the field. With no task pending, the call does
		/// nothing.
		/// </summary>
		private void RemoveSaveTask()
		{
			if (null != m_SaveTask)
			{
				// SaveService is looked up again rather than remembered from AddSaveTask.
				SaveService ss = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
				if (ss != null)
				{
					ss.RemoveSaveTask(m_SaveTask);
				}
				// Cleared even when SaveService is unavailable, so the next edit creates and
				// registers a new task.
				m_SaveTask = null;
			}
		}
		#region IDisposable Members

		/// <summary>
		/// Empty on purpose: the class holds no disposable fields of its own, so Dispose(bool) has
		/// nothing to release. Note that a pending save task is not removed here; RemoveSaveTask is
		/// the only path that unregisters it.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
		{
		}

		/// <summary>
		/// This is the public entry of the dispose pattern. It touches neither s_Instance nor
		/// m_SaveTask, so the shared manager and its queued save outlive this call.
		/// </summary>
		public void Dispose()
		{
			// Dispose(bool) is virtual, so a derived class's override runs here with true.
			this.Dispose(true);
			// The class has no finalizer, so this call only keeps to the standard dispose pattern.
			System.GC.SuppressFinalize(this);
		}

		#endregion
	}
}
