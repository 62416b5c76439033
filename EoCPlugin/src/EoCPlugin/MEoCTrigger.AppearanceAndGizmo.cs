/*
 * Manages how a trigger looks and behaves in the editor: the gizmos drawn for it, its visual
 * resource and icon, the property-grid view of its rendering flags, and shape editing. CreateGizmo
 * and DestroyGizmo own the two gizmo fields and register or unregister them with MGizmoManager;
 * ReloadGizmo and Dispose go through that pair, and UpdateTransform keeps the gizmos aligned
 * afterwards. The visual and icon are picked from TriggerType, and for Area and StatsArea also
 * from PhysicsType. Where both a server and a client game object can exist, the server one is
 * preferred.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using EditorFramework.TypeConverters;
using EoCPlugin;
using BelraLor;
using DortaLor;
using LSFrameworkPluginCSharp;
using AlnoTix;

namespace EoCPlugin
{
	[DisplayName("Trigger")]
	public partial class MEoCTrigger : MTrigger
	{
		/// <summary>
		/// Rebuilds both gizmos so they pick up the current TriggerType and visual ID. Root
		/// templates are skipped, so they never get gizmos this way.
		/// </summary>
		public void ReloadGizmo() 
		{
			if (!IsRootTemplate()) 
			{
				DestroyGizmo();
				CreateGizmo();
			}
		}

		/// <summary>
		/// Reuses an existing main gizmo and only re-applies its visibility, transform and color.
		/// The camera-rotate gizmo is built only while none exists and only for Start or Teleport
		/// triggers. Each new gizmo is shown first and then hidden if its gizmo type is switched
		/// off globally.
		/// </summary>
		public void CreateGizmo()
		{
			if (m_Gizmo is null) {
				string visualID = GetPreviewVisualID();
				var gizmo = new MTriggerGizmo(this, visualID);
				m_Gizmo = gizmo;
				MGizmoManager.Instance.AddGizmo(gizmo);
			}

			m_Gizmo.Show();
			if (!MGizmoManager.Instance.GizmosVisible(EGizmoType.TriggerGizmo))
				m_Gizmo.Hide();

			m_Gizmo.Position = Position;
			m_Gizmo.Rotation = TransformProp.Rotate;

			if (TriggerType == ETriggerType.Start)
				UpdateGizmoColor();

			if (m_CameraRotateGizmo is null) 
			{
				if (TriggerType == ETriggerType.Start || TriggerType == ETriggerType.Teleport) 
				{
					var gizmo = new MTeleportTriggerGizmo(this);
					m_CameraRotateGizmo = gizmo;
					gizmo.Show();
					MGizmoManager.Instance.AddGizmo(m_CameraRotateGizmo);
					PlaceCameraRotationGizmo();

					if (!MGizmoManager.Instance.GizmosVisible(EGizmoType.CameraRotateGizmo))
						m_CameraRotateGizmo.Hide();
				}
			}
		}

		/// <summary>
		/// Unregisters each gizmo before hiding and destroying it, then clears the field so the
		/// next CreateGizmo builds a new one. Calling it again, or when no gizmo exists, does
		/// nothing.
		/// </summary>
		public void DestroyGizmo()
		{
			var gizmo = m_Gizmo;
			if (gizmo != null) {
				MGizmoManager.Instance.RemoveGizmo(gizmo);
				m_Gizmo.Hide();
				m_Gizmo.Destroy();
				m_Gizmo = null;
			}

			var cameraGizmo = m_CameraRotateGizmo;
			if (cameraGizmo != null) {
				MGizmoManager.Instance.RemoveGizmo(cameraGizmo);
				m_CameraRotateGizmo.Hide();
				m_CameraRotateGizmo.Destroy();
				m_CameraRotateGizmo = null;
			}
		}

		/// <summary>
		/// A non-empty GizmoVisualResourceID always wins. Otherwise the ID is chosen from
		/// TriggerType. For Area and StatsArea it comes from PhysicsType instead, so an Area
		/// trigger with a Box shape gets the box entry. Point and Teleport share one ID, as do
		/// Region and SecretRegion, and any unlisted type or shape falls back to the same default.
		/// </summary>
		public override string GetPreviewVisualID()
		{
			string gizmoID = GizmoVisualResourceID;
			if (String.IsNullOrEmpty(gizmoID))
			{
				switch (TriggerType)
				{
					case ETriggerType.Point: gizmoID = "673357fb-f740-4284-81b2-7b1daec56ebc"; break; //teleport
					case ETriggerType.Teleport: gizmoID = "673357fb-f740-4284-81b2-7b1daec56ebc"; break;
					case ETriggerType.Area:
					case ETriggerType.StatsArea:
					{
						switch (PhysicsType)
						{
							case ETriggerPhysicsType.Sphere: gizmoID = "64ae5458-01b2-4c0d-9bee-6fa31895bb98"; break;
							case ETriggerPhysicsType.Box: gizmoID = "63ce3043-19d4-4ca3-9fac-56f111de2245"; break;
							case ETriggerPhysicsType.Polygon: gizmoID = "d88192b7-2b28-4969-a7c0-1ad4525a4bfb"; break;
							default: gizmoID = "24018844-d697-488d-bca0-20f64642b724"; break;
						}

						break;
					}
					case ETriggerType.Start: gizmoID = "a2633e54-bc8e-4898-8044-daeadf540df5"; break; // start trigger
					case ETriggerType.Atmosphere: gizmoID = "caaa331a-7e14-4e75-9411-fd042d062842"; break; //atmosphere
					case ETriggerType.Cull: gizmoID = "f2a48fad-f744-43e9-ada7-831a28444af9"; break; //moc_cull
					case ETriggerType.AiSeeder: gizmoID = "e68e764c-880b-4a28-af47-36c056dd45aa"; break; //aigen
					case ETriggerType.PointSound: gizmoID = "4dc11284-2b51-4893-80a1-7ab44bd4bb89"; break; //sound
					case ETriggerType.PointSoundDummy: gizmoID = "5295b6e8-58c4-430d-b146-00e1db7ebccc"; break; //sound dummy
					case ETriggerType.MusicVolume: gizmoID = "0e3cb978-90a7-4d27-b4a6-7d090860c00a"; break;
					case ETriggerType.SoundVolume: gizmoID = "a3add1c7-be3d-4939-9022-c58252646c3c"; break; //sound volume
					case ETriggerType.Region: gizmoID = "2fb37309-f051-4d7a-98b1-06ec3cf884b3"; break; //logic region
					case ETriggerType.SecretRegion: gizmoID = "2fb37309-f051-4d7a-98b1-06ec3cf884b3"; break; //logic region
					case ETriggerType.CameraLocking: gizmoID = "ca29a9b7-2752-4af8-9a69-71a2fcd11bd2"; break; //camera
					case ETriggerType.Event: gizmoID = "1498eecb-5215-4979-9970-27ad9558c502"; break; // LuaEvent
					case ETriggerType.Spectator: gizmoID = "fa137497-6e95-4641-8d95-1ff8538b4306"; break;
					case ETriggerType.CrimeArea: gizmoID = "d17c7ef6-959f-4ea6-b43b-52ee2b81482c"; break; // CrimeArea
					case ETriggerType.CrimeRegion: gizmoID = "80e7c159-9b5f-4fb5-a72a-3d01472f510e"; break; // CrimeRegion
					case ETriggerType.AIHintArea: gizmoID = "6e877e9e-bedf-4c56-92f4-33e7d7ff111c"; break; // Ai Hint Region
					default: gizmoID = "24018844-d697-488d-bca0-20f64642b724"; break;
				}
			}
			return gizmoID;
		}

		/// <summary>
		/// Read-only here. The value comes from the client template through Module1, not from a
		/// stored field.
		/// </summary>
		[DefaultValue("")]
		[Description("Whether the object is global or not.\nGlobal objects are accessible from other levels through scripting.")]
		public override unsafe bool Global
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return Module1.IsGlobal(GetClientTemplate()); }
		}

		[DisplayName("Attached To Scene")]
		[Category("Trigger editing")]
		[Description("Whether or not the trigger is attached to the scene.")]
		public override bool IsAttachedToScene
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return base.IsAttachedToScene; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { base.IsAttachedToScene = value; }
		}

		/// <summary>
		/// ToggleTriggerVisual flips the native visual rather than setting it, so it is called only
		/// when the value actually changes. Setting the current value again leaves the visual as it
		/// is.
		/// </summary>
		[Description("Whether or not the trigger is visible.")]
		[Category("Trigger editing")]
		public unsafe bool Show
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_Visible; }
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				ls.IGameObject* obj = GetServerGameObject();
	
				// With no server object nothing is toggled, but m_Visible still records the
				// requested state.
				if (obj != null)
				{
					if (!m_Visible && value)
					{
						Module1.ToggleTriggerVisual(Module1.TriggerVisualizer, (ls.Trigger*)obj);
					}
					if (m_Visible && !value)
					{
						Module1.ToggleTriggerVisual(Module1.TriggerVisualizer, (ls.Trigger*)obj);
					}
				}

				m_Visible = value;
			}
		}

		/// <summary>
		/// Only PointSoundDummy triggers report an extra file. PointSound must parse as a Guid and
		/// resolve in EntityRegistry, and then that object's file name is the single entry. Every
		/// other case returns a new empty list.
		/// </summary>
		[Browsable(false)]
		public override ICollection<Path> ExtraFileNames
		{
			get
			{
				if (TriggerType == ETriggerType.PointSoundDummy)
				{
					List<Path> extraFiles = new List<Path>();
					if (Guid.TryParse(PointSound, out var tempGUID))
					{
						var editableObject = EntityRegistry.Instance.GetObject(tempGUID);

						if (editableObject != null)
						{
							var pathName = (Path)editableObject.FileName;
							extraFiles.Add(pathName);
							return extraFiles;
						}
					}
				}
				return new List<Path>();
			}
		}

		/// <summary>
		/// These rendering overrides only pass through to the base class; Browsable(false) hides
		/// them from the property grid for triggers.
		/// </summary>
		[Browsable(false)]
		public override bool CastShadow
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return base.CastShadow; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { base.CastShadow = value; }
		}

		[Browsable(false)]
		public override bool ReceiveDecal
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return base.ReceiveDecal; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { base.ReceiveDecal = value; }
		}

		[Browsable(false)]
		public override bool Reflecting
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return base.Reflecting; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { base.Reflecting = value; }
		}

		[Browsable(false)]
		public override ERenderChannel RenderChannel
		{
			get { return base.RenderChannel; }
			set { base.RenderChannel = value; }
		}

		/// <summary>
		/// The getter reads the flag from the client template, while the setter writes through the
		/// base property.
		/// </summary>
		[Browsable(false)]
		public override unsafe bool ShadowProxy
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return Module1.IsShadowProxy(GetClientTemplate()); }
			[param: MarshalAs(UnmanagedType.U1)]
			set { base.ShadowProxy = value; }
		}

		[Browsable(false)]
		public override unsafe bool AllowReceiveDecalWhenAnimated
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return Module1.AllowsReceiveDecalWhenAnimated(GetClientTemplate()); }
			[param: MarshalAs(UnmanagedType.U1)]
			set { base.AllowReceiveDecalWhenAnimated = value; }
		}

		[ReadOnly(true)]
		public override Guid RootTemplateId
		{
			get { return base.RootTemplateId; }
			set { base.RootTemplateId = value; }
		}

		//
		// Gets the wrapped gizmo visual resource ID.
		//

		[TypeConverter(typeof(StringToGuidConverter))]
		[Category("Trigger")]
		[Editor(typeof(VisualResourceIdEditor), typeof(VisualResourceIdEditor))]
		[DisplayName("Gizmo Visual Resource ID"), Description("The visual resource used for the editor visualization.\nResources can be managed in the Resource Manager.")]
		public virtual unsafe string GizmoVisualResourceID
		{
			// Reads the fixed string stored on the client trigger template and copies its
			// characters into a managed string.
			get
			{
				var tTemplate = Module1.GetGizmoVisual(GetClientTriggerTemplate());
				return new string(Module1.GetFixedStringChars(tTemplate));
			}
		}

		/// <summary>
		/// Icon index chosen from the same TriggerType and PhysicsType split as GetPreviewVisualID.
		/// Unknown types and non-sphere, non-box, non-polygon areas all fall back to 14, the same
		/// value as Box.
		/// </summary>
		[Browsable(false)]
		public override int ImageIndex
		{
			get
			{
				switch (TriggerType) 
				{
					case ETriggerType.Point:
						return 25;
					case ETriggerType.Teleport:
						return 34;
					case ETriggerType.Area:
					case ETriggerType.StatsArea:
					  switch (PhysicsType)
					  {
						  case ETriggerPhysicsType.Sphere: return 31;
						  case ETriggerPhysicsType.Box: return 14;
						  case ETriggerPhysicsType.Polygon: return 27;
						  default: return 14;
					}
					case ETriggerType.Start:
						return 32;
					case ETriggerType.Atmosphere:
						return 18;
					case ETriggerType.Cull:
						return 22;
					case ETriggerType.AiSeeder:
					case ETriggerType.AIHintArea:
						return 17;
					case ETriggerType.PointSound:
					case ETriggerType.PointSoundDummy:
						return 26;
					case ETriggerType.MusicVolume:
						return 24;
					case ETriggerType.SoundVolume:
						return 29;
					case ETriggerType.Region:
					case ETriggerType.SecretRegion:
						return 28;
					case ETriggerType.CameraLocking:
						return 19;
					case ETriggerType.Event:
						return 23;
					case ETriggerType.Spectator:
						return 30;
					case ETriggerType.CrimeArea:
						return 20;
					case ETriggerType.CrimeRegion:
						return 21;
					default:
						return 14;
				}
			}
		}

		[Category("Transform"), DefaultValue(""), Description("The scale of the object")]
		public override float Scale
		{
			get
			{
				return base.Scale;
			}
			// The incoming value is ignored and scale is always forced to 1. Trigger size is
			// changed through UpdateSize instead.
			set
			{
				base.Scale = 1f;
			}
		}

		/// <summary>
		/// Like the Scale setter, this ignores its argument and passes 1 to the base.
		/// </summary>
		public override void SetScale(float scale)
		{
			base.SetScale(1f);
		}

		/// <summary>
		/// Prefers the server game object and falls back to the client one when no server object
		/// exists.
		/// </summary>
		public unsafe ls.IGameObject* GetGameObjectForEdit()
		{
			var obj = GetServerGameObject();
			if (obj != null)
				return obj;

			return GetClientGameObject();
		}

		/// <summary>
		/// Global triggers are refused with a warning, and null is returned. Otherwise triggers
		/// with a non-zero physics shape type are cloned through MTriggerManager, and the rest
		/// through the base class.
		/// </summary>
		public override unsafe ISelectable Clone([MarshalAs(UnmanagedType.U1)] bool bUpdateView)
		{
			ISelectable clone = null;
			if (!Global)
			{
				if (Module1.GetPhysicsShapeType((ls.TriggerTemplate*)GetTriggerTemplate()) != 0)
					clone = MTriggerManager.Instance.CloneTrigger(this, bUpdateView);
				else
					clone = base.Clone(bUpdateView);
			}
			else
			{
				ToolFramework.Instance.MessageService.PostWarningMessage("Unable to clone a global trigger! - Operation aborted");
			}

			return clone;
		}

		/// <summary>
		/// Triggers add no dependencies, and the list is left as passed in.
		/// </summary>
		public override void ListDependencies(List<string> deps)
		{

		}

		/// <summary>
		/// No references are added for triggers, whatever resource is asked about.
		/// </summary>
		public override void FindResourceReferences(IResource resource, ref List<IReference> references)
		{

		}

		/// <summary>
		/// Turns a full size into the shape's own measure. A size of (4, 2, 2) gives a sphere
		/// Radius of 2 from X alone, or box Extents of (2, 1, 1). Other shapes ignore the call.
		/// </summary>
		public override void UpdateSize(Vector3 size)
		{
			switch (PhysicsType)
			{
				case ETriggerPhysicsType.Sphere:
					Radius = (size.X * 0.5f);
					break;

				case ETriggerPhysicsType.Box:
					Extents = (size / 2.0f);
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Only Sphere and Box map to a shape type; every other PhysicsType reports
		/// eShapeType_None, returned as an int.
		/// </summary>
		public override int GetShapeType()
		{
			EShapeType shapeType = EShapeType.eShapeType_None;

			switch (PhysicsType)
			{
				case ETriggerPhysicsType.Sphere:
					shapeType = EShapeType.eShapeType_Sphere;
					break;

				case ETriggerPhysicsType.Box:
					shapeType = EShapeType.eShapeType_Box;
					break;

				default:
					break;
			}

			return (int)shapeType;
		}

		/// <summary>
		/// Shape editing starts on the server object when there is one, otherwise on the client
		/// object. If neither exists, nothing happens.
		/// </summary>
		public override unsafe void StartShapeEdit()
		{
			var croot = (ls.Trigger*)GetClientGameObject();
			var sroot = (ls.Trigger*)GetServerGameObject();

			if (sroot != null)
				Module1.BeginServerShapeEdit(Module1.TriggerVisualizer, sroot);
			else if (croot != null)
				Module1.BeginClientShapeEdit(Module1.TriggerVisualizer, croot);
		}

		/// <summary>
		/// Does nothing unless the visualizer is currently shape editing. It ends the edit on the
		/// same server-first object, and a selected trigger uses EndShapeEditSelected in place of
		/// the server or client variant.
		/// </summary>
		public override unsafe void StopShapeEdit()
		{
			if (Module1.IsShapeEditing(Module1.TriggerVisualizer))
			{
				var croot = (ls.Trigger*)GetClientGameObject();
				var sroot = (ls.Trigger*)GetServerGameObject();
				if (sroot != null)
				{
					if (IsSelected)
						Module1.EndShapeEditSelected(Module1.TriggerVisualizer, sroot);
					else
						Module1.EndServerShapeEdit(Module1.TriggerVisualizer, sroot);
				}
				else if (croot != null)
				{
					if (IsSelected)
						Module1.EndShapeEditSelected(Module1.TriggerVisualizer, croot);
					else
						Module1.EndClientShapeEdit(Module1.TriggerVisualizer, croot);
				}
			}
		}


		/// <summary>
		/// Teams 1 to 4 each get a fixed color, and any other team value restores the default. The
		/// type pattern also skips the work when no main gizmo exists.
		/// </summary>
		public void UpdateGizmoColor()
		{
			if (m_Gizmo is MTriggerGizmo gizmo)
			{
				switch (Team)
				{
					case 1: gizmo.SetColor(new Vector4(0.0f, 0.0f, 0.75f, 0.0f)); break;
					case 2: gizmo.SetColor(new Vector4(0.75f, 0.0f, 0.0f, 0.0f)); break;
					case 3: gizmo.SetColor(new Vector4(0.75f, 0.75f, 0.0f, 0.0f)); break;
					case 4: gizmo.SetColor(new Vector4(0.0f, 0.75f, 0.0f, 0.0f)); break;
					default: gizmo.SetDefaultColor(); break;
				}
			}
		}

		/// <summary>
		/// The main gizmo follows TransformProp, and the camera gizmo is repositioned before the
		/// base update. Linked point-sound triggers are refreshed last, and only when PointSound is
		/// set.
		/// </summary>
		public override void UpdateTransform()
		{
			if (m_Gizmo != null)
			{
				m_Gizmo.Position = TransformProp.Translate;
				m_Gizmo.Rotation = TransformProp.Rotate;
			}

			PlaceCameraRotationGizmo();
			base.UpdateTransform();

			if (!String.IsNullOrEmpty(PointSound))
			{
				RefreshPointSoundTriggerPositions(PointSound);
			}
		}

		/// <summary>
		/// The finally block makes sure the base dispose still runs if gizmo teardown throws. On
		/// the finalizer path, with disposing false, the gizmos are not touched.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeCore();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}

		/// <summary>
		/// Gizmo teardown is the only trigger-specific cleanup done here.
		/// </summary>
		void DisposeCore()
		{
			DestroyGizmo();
		}
	}
}
