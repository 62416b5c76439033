using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DortaLor;
using BelraLor;
using AlnoTix;
using PropertyFeel = VisualHint.SmartPropertyGrid.PropertyFeelAttribute;
using PropertyLook = VisualHint.SmartPropertyGrid.PropertyLookAttribute;
using PropertyBooleanLook = VisualHint.SmartPropertyGrid.PropertyBooleanLook;
using PropertyFilterLook = VisualHint.SmartPropertyGrid.PropertyFilterLook;
using PropertyDateTimeLook = VisualHint.SmartPropertyGrid.PropertyDateTimeLook;
using PropertyHashtableLook = VisualHint.SmartPropertyGrid.PropertyHashtableLook;
using PropertyCheckboxLook = VisualHint.SmartPropertyGrid.PropertyCheckboxLook;
using PropertyComboLook = VisualHint.SmartPropertyGrid.PropertyComboLook;
using PropertyEditBoxLook = VisualHint.SmartPropertyGrid.PropertyEditBoxLook;
using PropertyFlagsLook = VisualHint.SmartPropertyGrid.PropertyFlagsLook;
using PropertyHyperLinkLook = VisualHint.SmartPropertyGrid.PropertyHyperLinkLook;
using PropertyImageLook = VisualHint.SmartPropertyGrid.PropertyImageLook;
using PropertyMultiColumnLook = VisualHint.SmartPropertyGrid.PropertyMultiColumnLook;
using PropertyMultiLineLook = VisualHint.SmartPropertyGrid.PropertyMultiLineLook;
using PropertyNumericLook = VisualHint.SmartPropertyGrid.PropertyNumericLook;
using PropertySpinBoxLook = VisualHint.SmartPropertyGrid.PropertySpinBoxLook;

namespace EoCPlugin
{
	public partial class MEoCTrigger : MTrigger
	{
		#region Gizmo
		/// <summary>
		/// Root templates never get a gizmo, so reloading does nothing for them; for others it
		/// destroys first so CreateGizmo builds fresh gizmos, with the visual and trigger kind read
		/// again.
		/// </summary>
		public void ReloadGizmo()
		{
			if (IsRootTemplate() != true)
			{
				DestroyGizmo();
				CreateGizmo();
			}
		}

		/// <summary>
		/// Reuses an existing gizmo and only rebuilds it when m_Gizmo is null, then syncs
		/// visibility, position and rotation each time.
		/// </summary>
		public void CreateGizmo()
		{
			if (m_Gizmo == null)
			{
				string visID = GetPreviewVisualID();
				
				MTriggerGizmo newGizmo = new MTriggerGizmo(this, visID);

				m_Gizmo = newGizmo;
				MGizmoManager.Instance.AddGizmo(newGizmo);
			}

			// Show is called first and then undone if trigger gizmos are switched off globally, so
			// the global toggle always wins.
			m_Gizmo.Show();
			if (MGizmoManager.Instance.GizmosVisible(EGizmoType.Trigger) == false)
			{
				m_Gizmo.Hide();
			}
			m_Gizmo.Position = Position;
			m_Gizmo.Rotation = TransformProp.Rotate;
			// Only Start triggers get a team-based colour; other kinds keep the gizmo's own
			// colour.
			if (TriggerType == ETriggerType.Start)
			{
				UpdateGizmoColor();
			}
			// The camera direction gizmo exists only for Start and Teleport triggers and follows
			// the DirectionVector visibility setting, not the Trigger one.
			if (m_CameraRotateGizmo == null)
			{
				if (TriggerType == ETriggerType.Start || TriggerType == ETriggerType.Teleport)
				{
					MTeleportTriggerGizmo newCameraGizmo = new MTeleportTriggerGizmo(this);
					m_CameraRotateGizmo = newCameraGizmo;
					newCameraGizmo.Show();
					MGizmoManager.Instance.AddGizmo(m_CameraRotateGizmo);
					PlaceCameraRotationGizmo();
					if (MGizmoManager.Instance.GizmosVisible(EGizmoType.DirectionVector) == false)
					{
						m_CameraRotateGizmo.Hide();
					}
				}
			}
		}

		/// <summary>
		/// Each gizmo is removed from the manager before it is hidden and destroyed, and the field
		/// is nulled so a later CreateGizmo builds a new one.
		/// </summary>
		public void DestroyGizmo()
		{
			MEntityGizmo trigGizmo = m_Gizmo;
			if (null != trigGizmo)
			{
				MGizmoManager.Instance.RemoveGizmo(trigGizmo);
				m_Gizmo.Hide();
				m_Gizmo.Destroy();
				m_Gizmo = null;
			}
			MEntityGizmo camTrigGizmo = m_CameraRotateGizmo;
			if (null != camTrigGizmo)
			{
				MGizmoManager.Instance.RemoveGizmo(camTrigGizmo);
				m_CameraRotateGizmo.Hide();
				m_CameraRotateGizmo.Destroy();
				m_CameraRotateGizmo = null;
			}
		}

		/// <summary>
		/// An explicit Gizmo Visual Resource ID on the template overrides the per-kind default; an
		/// empty one falls back to the table below.
		/// </summary>
		public override string GetPreviewVisualID()
		{
			string visID = GizmoVisualResourceID; 
			if (string.IsNullOrEmpty(visID))
			{
				switch (TriggerType)
				{
					case ETriggerType.Point:
						visID = "673357fb-f740-4284-81b2-7b1daec56ebc";
						break;
					case ETriggerType.Teleport:
						visID = "673357fb-f740-4284-81b2-7b1daec56ebc";
						break;
					case ETriggerType.Area:
					case ETriggerType.StatsArea:
						// Area and StatsArea pick their marker by physics shape; an unknown shape
						// gets the same fallback visual as an unknown trigger kind.
						switch (PhysicsType)
						{
							case ETriggerPhysicsType.Sphere:
								visID = "64ae5458-01b2-4c0d-9bee-6fa31895bb98";
								break;
							case ETriggerPhysicsType.Box:
								visID = "63ce3043-19d4-4ca3-9fac-56f111de2245";
								break;
							case ETriggerPhysicsType.Polygon:
								visID = "d88192b7-2b28-4969-a7c0-1ad4525a4bfb";
								break;
							default:
								visID = "24018844-d697-488d-bca0-20f64642b724";
								break;
						}

						break;
					case ETriggerType.Start:
						visID = "a2633e54-bc8e-4898-8044-daeadf540df5";
						break;
					case ETriggerType.Atmosphere:
						visID = "caaa331a-7e14-4e75-9411-fd042d062842";
						break;
					case ETriggerType.Cull:
						visID = "f2a48fad-f744-43e9-ada7-831a28444af9";
						break;
					case ETriggerType.AiSeeder:
						visID = "e68e764c-880b-4a28-af47-36c056dd45aa";
						break;
					case ETriggerType.PointSound:
						visID = "4dc11284-2b51-4893-80a1-7ab44bd4bb89";
						break;
					case ETriggerType.PointSoundDummy:
						visID = "5295b6e8-58c4-430d-b146-00e1db7ebccc";
						break;
					case ETriggerType.MusicVolume:
						visID = "0e3cb978-90a7-4d27-b4a6-7d090860c00a";
						break;
					case ETriggerType.SoundVolume:
						visID = "a3add1c7-be3d-4939-9022-c58252646c3c";
						break;
					case ETriggerType.Region:
						visID = "2fb37309-f051-4d7a-98b1-06ec3cf884b3";
						break;
					case ETriggerType.SecretRegion:
						visID = "2fb37309-f051-4d7a-98b1-06ec3cf884b3";
						break;
					case ETriggerType.CameraLocking:
						visID = "ca29a9b7-2752-4af8-9a69-71a2fcd11bd2";
						break;
					case ETriggerType.Event:
						visID = "1498eecb-5215-4979-9970-27ad9558c502";
						break;
					case ETriggerType.Spectator:
						visID = "fa137497-6e95-4641-8d95-1ff8538b4306";
						break;
					case ETriggerType.CrimeArea:
						visID = "d17c7ef6-959f-4ea6-b43b-52ee2b81482c";
						break;
					case ETriggerType.CrimeRegion:
						visID = "80e7c159-9b5f-4fb5-a72a-3d01472f510e";
						break;
					case ETriggerType.AIHintArea:
						visID = "6e877e9e-bedf-4c56-92f4-33e7d7ff111c";
						break;
					default:
						visID = "24018844-d697-488d-bca0-20f64642b724";
						break;
				}
			}
			return visID;
		}

		/// <summary>
		/// Gizmos take the translate and rotate values straight from TransformProp, then the base
		/// transform update runs.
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

			// A trigger that names a point sound also refreshes that sound's trigger positions
			// after it moves.
			if (string.IsNullOrEmpty(PointSound) == false)
			{
				RefreshPointSoundTriggerPositions(PointSound);
			}
		}
		#endregion

		// OVERRIDEN PROPERTIES

		[PropertyFeel("checkbox")]
		[System.ComponentModel.Description("Whether the object is global or not.\nGlobal objects are accessible from other levels through scripting.")]
		[System.ComponentModel.DefaultValue("")]
		[PropertyLook(typeof(PropertyCheckboxLook))]
		public override unsafe Boolean Global
		{
			get { return MEoCPluginWrap.TriggerIsGlobal((ls.GameObjectTemplate*)GetClientTemplate()); }
		}

		[PropertyFeel("checkbox")]
		[System.ComponentModel.Description("Whether or not the trigger is attached to the scene.")]
		[System.ComponentModel.DisplayName("Attached To Scene")]
		[System.ComponentModel.Category("Trigger editing")]
		[PropertyLook(typeof(PropertyCheckboxLook))]
		public override bool IsAttachedToScene
		{
			get
			{
				return base.IsAttachedToScene;
			}
			set
			{
				base.IsAttachedToScene = value;
			}
		}

		[System.ComponentModel.Category("Trigger editing")]
		[System.ComponentModel.Description("Whether or not the trigger is visible.")]
		[PropertyFeel("checkbox")]
		[PropertyLook(typeof(PropertyCheckboxLook))]
		public unsafe bool Show
		{
			get
			{
				return m_Visible;
			}
			// ToggleTrigger flips the debug display, so it is called only when the value actually
			// changes; with no server object only the flag is stored, and the debug display can
			// then drift from it.
			set
			{
				ls.IGameObject* serverObject = (ls.IGameObject*)GetServerGameObject();
				if (serverObject != null)
				{
					if (m_Visible == false && value == true)
					{
						MEoCPluginWrap.ToggleTrigger(MEoCPluginWrap.DebugLib, (ls.Trigger*)serverObject);
					}
					else if(m_Visible && value == false)
					{
						MEoCPluginWrap.ToggleTrigger(MEoCPluginWrap.DebugLib, (ls.Trigger*)serverObject);
					}
				}
				m_Visible = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override ICollection<Path> ExtraFileNames
		{
			get
			{
				// Only PointSoundDummy triggers carry an extra file: the file of the sound entity
				// whose GUID is in PointSound. An unparsable GUID or an unknown entity yields an
				// empty list.
				if(TriggerType == ETriggerType.PointSoundDummy)
				{
					Guid parsedGuid;
					if(Guid.TryParse(PointSound, out parsedGuid))
					{
						Entity soundEntity = EntityRegistry.Instance.GetObject(parsedGuid);
						if(soundEntity != null)
						{
							List<Path> extraFileList = new List<Path>();
							Path fileName = soundEntity.FileName;
							extraFileList.Add(fileName);
							return extraFileList;
						}
					}
				}

				return new List<Path>();
			}
		}

		#region Hidden Renderable Properties

		[System.ComponentModel.Browsable(false)]
		public override bool CastShadow
		{
			get
			{
				return base.CastShadow;
			}
			set
			{
				base.CastShadow = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override bool ReceiveDecal
		{
			get
			{
				return base.ReceiveDecal;
			}
			set
			{
				base.ReceiveDecal = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override bool Reflecting
		{
			get
			{
				return base.Reflecting;
			}
			set
			{
				base.Reflecting = value;
			}
		}
		[System.ComponentModel.Browsable(false)]
		public override ERenderChannel RenderChannel
		{
			get
			{
				return base.RenderChannel;
			}
			set
			{
				base.RenderChannel = value;
			}
		}
		#endregion

		#region Configuration
		[System.ComponentModel.Description("The root template id.\nRoot templates can be managed in the Root Template Panel.")]
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.DisplayName("Root Template ID")]
		public override string RootTemplate
		{
			get { return base.RootTemplate; }
			set { base.RootTemplate = value; }
		}
		#endregion
		#region Miscellaneous
		[System.ComponentModel.Category("Trigger")]
		[System.ComponentModel.DisplayName("Gizmo Visual Resource ID")]
		[System.ComponentModel.Description("The visual resource used for the editor visualization.\nResources can be managed in the Resource Manager.")]
		[System.ComponentModel.Editor(typeof(MGameObjectPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(VisualResourceTypeConverter))]
		virtual unsafe public string GizmoVisualResourceID
		{
			get
			{
				return new string(MEoCPluginWrap.GetStringBuffer(MEoCPluginWrap.GetGizmoVisual((ls.TriggerTemplate*)GetClientTriggerTemplate())));
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override int ImageIndex
		{
			get
			{
				// Icon indices into the editor's image list. Box areas and every unknown kind
				// share index 14.
				int imageIndex = 14;
				switch (TriggerType)
				{
					case ETriggerType.Point:
						imageIndex = 25;
						break;
					case ETriggerType.Teleport:
						imageIndex = 34;
						break;
					case ETriggerType.Area:
					case ETriggerType.StatsArea:
						switch (PhysicsType)
						{
							case ETriggerPhysicsType.Sphere:
								imageIndex = 31;
								break;
							case ETriggerPhysicsType.Box:
								imageIndex = 14;
								break;
							case ETriggerPhysicsType.Polygon:
								imageIndex = 27;
								break;
							default:
								imageIndex = 14;
								break;
						}

						break;
					case ETriggerType.Start:
						imageIndex = 32;
						break;
					case ETriggerType.Atmosphere:
						imageIndex = 18;
						break;
					case ETriggerType.Cull:
						imageIndex = 22;
						break;
					case ETriggerType.AiSeeder:
					case ETriggerType.AIHintArea:
						imageIndex = 17;
						break;
					case ETriggerType.PointSound:
					case ETriggerType.PointSoundDummy:
						imageIndex = 26;
						break;
					case ETriggerType.MusicVolume:
						imageIndex = 24;
						break;
					case ETriggerType.SoundVolume:
						imageIndex = 29;
						break;
					case ETriggerType.Region:
					case ETriggerType.SecretRegion:
						imageIndex = 28;
						break;
					case ETriggerType.CameraLocking:
						imageIndex = 19;
						break;
					case ETriggerType.Event:
						imageIndex = 23;
						break;
					case ETriggerType.Spectator:
						imageIndex = 30;
						break;
					case ETriggerType.CrimeArea:
						imageIndex = 20;
						break;
					case ETriggerType.CrimeRegion:
						imageIndex = 21;
						break;
					default:
						imageIndex = 14;
						break;
				}
				return imageIndex;
			}
		}


		[System.ComponentModel.Description("The scale of the object")]
		[System.ComponentModel.Category("Transform")]
		[System.ComponentModel.DefaultValue("")]
		public override float Scale
		{
			get
			{
				return base.Scale;
			}
			// Triggers keep a fixed scale: any value set through the property or SetScale is
			// replaced with 1.0.
			set
			{
				base.Scale = 1.0f;
			}
		}

		public override void SetScale(float scale)
		{
			base.SetScale(1.0f);
		}


		#endregion
		#region Helper methods
		/// <summary>
		/// Prefers the server object and falls back to the client object when no server object
		/// exists.
		/// </summary>
		unsafe public ls.IGameObject* GetGameObjectForEdit()
		{
			ls.IGameObject* serverObj = (ls.IGameObject*)GetServerGameObject();
			if (serverObj != null)
			{
				return serverObj;
			}
			return (ls.IGameObject*)GetClientGameObject();
		}

		public override unsafe ISelectable Clone(bool bUpdateView)
		{
			ISelectable cloneObj = null;
			// Global triggers are never cloned; the user gets a warning and the result is null.
			if (Global == false)
			{
				// EoC triggers are cloned through the trigger manager; all others use the base
				// clone.
				if (MEoCPluginWrap.IsEocTrigger((ls.TriggerTemplate*)GetTriggerTemplate()) != 0)
				{
					cloneObj = MTriggerManager.Instance.CloneTrigger(this, bUpdateView);
				}
				else
				{
					cloneObj = base.Clone(bUpdateView);
				}
			}
			else
			{
				ToolFramework.Instance.MessageService.PostWarningMessage("Unable to clone a global trigger! - Operation aborted");
			}
			return cloneObj;
		}

		//Completely ignore dependencies
		public override void ListDependencies(List<string> collectedDependencies) { }
		public override void FindResourceReferences(IResource resource, ref List<IReference> references) { }

		/// <summary>
		/// The size is a full extent, so it is halved: a 4-wide sphere gets radius 2, and a box of
		/// (2,4,6) gets extents (1,2,3). Other shapes ignore the size.
		/// </summary>
		public override void UpdateSize(Vector3 size)
		{
			switch (PhysicsType)
			{
				case ETriggerPhysicsType.Sphere:
					Radius = size.X * 0.5f;
					break;
				case ETriggerPhysicsType.Box:
					Extents = size / 2.0f;
					break;
			}
		}

		/// <summary>
		/// Anything other than a sphere or a box, polygons included, reports itself as a point
		/// shape.
		/// </summary>
		public override int GetShapeType()
		{
			EShapeType retShape = EShapeType.Point;
			switch (PhysicsType)
			{
				case ETriggerPhysicsType.Sphere:
					retShape = EShapeType.Sphere;
					break;
				case ETriggerPhysicsType.Box:
					retShape = EShapeType.Box;
					break;
			}
			return (int)retShape;
		}
		public override unsafe void UpdateTriggerVisuals()
		{
			ls.IGameObject* serverObject = (ls.IGameObject*)GetServerGameObject();
			if (serverObject != null)
			{
				MEoCPluginWrap.UpdateTriggerVisual(MEoCPluginWrap.DebugLib, (ls.Trigger*)serverObject);
			}
			ls.IGameObject* clientObject = (ls.IGameObject*)GetClientGameObject();
			if (clientObject != null)
			{
				MEoCPluginWrap.UpdateClientTriggerVisual(MEoCPluginWrap.DebugLib, (ls.Trigger*)clientObject);
			}
		}

		/// <summary>
		/// Decides whether a property shows in the grid. Scale and Points are always hidden, and
		/// PhysicsType is hidden for kinds whose shape is not chosen by the user.
		/// </summary>
		protected override bool EditPropertyInfo(System.Reflection.PropertyInfo info, Attribute[] attributes)
		{
			if (base.EditPropertyInfo(info, attributes) == false)
			{
				return false;
			}
			if (info.Name == "Scale")
			{
				return false;
			}
			if(info.Name == "Points")
			{
				return false;
			}
			if (info.Name == "PhysicsType")
			{
				if(TriggerType == ETriggerType.Point)
				{
					return false;
				}
				if(TriggerType == ETriggerType.AiSeeder)
				{
					return false;
				}
				if(TriggerType == ETriggerType.Area)
				{
					return false;
				}
				if(TriggerType == ETriggerType.PointSoundDummy)
				{
					return false;
				}
				if(TriggerType == ETriggerType.PointSound)
				{
					return false;
				}
				if(TriggerType == ETriggerType.Point)
				{
					return false;
				}
				if(TriggerType == ETriggerType.Spectator)
				{
					return false;
				}
				if(TriggerType == ETriggerType.Start)
				{
					return false;
				}
				if(TriggerType == ETriggerType.Teleport)
				{
					return false;
				}
			}

			//get triggerspecific category

			System.Collections.ArrayList categoryList = new System.Collections.ArrayList();


			//populate list with unwanted/present categories
			categoryList.Add("TriggerPhysics: Sphere");
			categoryList.Add("TriggerPhysics: Box");
			categoryList.Add("TriggerPhysics: Polygon");
			categoryList.Add("TriggerType: Point");
			categoryList.Add("TriggerType: Start");
			categoryList.Add("TriggerType: Teleport");
			categoryList.Add("TriggerType: Atmosphere");
			categoryList.Add("TriggerType: PointSound");
			categoryList.Add("TriggerType: PointSoundDummy");
			categoryList.Add("TriggerType: SoundVolume");
			categoryList.Add("TriggerType: MusicVolume");
			categoryList.Add("TriggerType: Region");
			categoryList.Add("TriggerType: SecretRegion");
			categoryList.Add("TriggerType: Event");
			categoryList.Add("TriggerType: Spectator");
			categoryList.Add("TriggerType: CameraLocking");
			categoryList.Add("TriggerType: CrimeArea");
			categoryList.Add("TriggerType: CrimeRegion");
			categoryList.Add("TriggerType: StatsArea");
			categoryList.Add("TriggerType: AIHintArea");
			

			// The list holds every kind and shape category except this trigger's own kind and
			// shape, so only categories of other kinds and shapes remain as unwanted ones.
			string ownType = "TriggerType: " + ((ETriggerType)TriggerType).ToString();
			categoryList.Remove(ownType);


			categoryList.Remove("TriggerPhysics: " + ((ETriggerPhysicsType)PhysicsType).ToString());		

			foreach (Attribute attr in attributes)
			{
				if (attr.GetType() == typeof(System.ComponentModel.CategoryAttribute))
				{
					int categoryMatchCounter = 0;

					char[] charSep = new char[] { '|' };
					// A Category attribute may name several categories split by '|'; the property
					// is hidden only when every part matches an unwanted category. For
					// "TriggerType: Point | TriggerType: Start" on a Point trigger, one of two
					// matches, so it stays.
					string[] targetCategories = ((System.ComponentModel.CategoryAttribute)attr).Category.Split(charSep);



					//iterate over remaining tabs
					foreach (string testedCategoryString in categoryList)
					{
						foreach (string targetSingleCategoryString in targetCategories)
						{
							string currentTargetString = targetSingleCategoryString.Trim();
							if (currentTargetString.Equals(testedCategoryString))
							{
								categoryMatchCounter++;
							}
						}
					}


					if (categoryMatchCounter == targetCategories.Length)
					{



						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Teams 1 to 4 get blue, red, yellow and green; every other team value uses the gizmo's
		/// default colour.
		/// </summary>
		public void UpdateGizmoColor()
		{
			if(m_Gizmo is MTriggerGizmo == true)
			{
			MTriggerGizmo trigGizmo = (MTriggerGizmo)m_Gizmo;
				switch(Team)
				{
					case 1:
						trigGizmo.SetColor(new Vector4(0.0f,0.0f,0.75f,0.0f));
						break;
					case 2:
						trigGizmo.SetColor(new Vector4(0.75f,0.0f,0.0f,0.0f));
						break;
					case 3:
						trigGizmo.SetColor(new Vector4(0.75f,0.75f,0.0f,0.0f));
						break;
					case 4:
						trigGizmo.SetColor(new Vector4(0.0f,0.75f,0.0f,0.0f));
						break;
					default:
						trigGizmo.SetDefaultColor();
						break;
				}
			}
		}
		#endregion
		#region Destructor
		/// <summary>
		/// Gizmos are destroyed only on an explicit dispose; finally makes sure the base dispose
		/// still runs if that throws.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(Boolean disposing)
		{
			if (disposing == true)
			{
				try
				{
					DestroyGizmo();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		#endregion
	}
}
