/*
 * Wraps a native engine game object template, held as a raw pointer, as an editor entity whose
 * properties read and write that template through template_get_ and template_set_ calls. Rendering
 * setters all follow one sequence: capture the old value, write the new one, refresh the visual,
 * then raise NotifyPropertyChanged with the old value. When the changed object is itself a root
 * template, that notification spreads to every registered template naming it as root, so they
 * re-pull their values. Selection shows or hides bounds, overlay and physics visuals only when the
 * selected state actually flips, and hiding runs in the reverse order of showing.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;

using AlnoTix;
using GlobalTemplateManager = ls.GlobalTemplateManager;

using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
	public abstract unsafe partial class MGameObjectTemplate : Entity
	{
		#region Client/Server GameObject
		public abstract ls.IGameObject* GetClientGameObject();
		public abstract ls.IGameObject* GetServerGameObject();
		#endregion

		/// <summary>
		/// Native selection-bounds lines; null means no bounds are shown, and HideSelectionBounds
		/// returns it to null after releasing them.
		/// </summary>
		protected rf.Line* m_BoundLines;

		public override void SetSelected(bool selected)
		{
			// IsSelected still holds the previous state here because base.SetSelected runs last;
			// calling base first would make both comparisons see the new state, so visuals would
			// never change. Selecting an already selected object does nothing extra.
			if (IsSelected == false && selected == true)
				ShowSelectionVisual();
			else if (IsSelected == true && selected == false)
				HideSelectionVisual();

			base.SetSelected(selected);
		}

		/// <summary>
		/// The native template that every property below reads and writes; GetTemplate simply
		/// returns it.
		/// </summary>
		ls.GameObjectTemplate* m_Template;

		protected MEntityGizmo m_Gizmo;

		protected List<sbyte> m_MaterialIndices = new List<sbyte>();
		protected ls.MaterialResource* m_OverlayMaterial;
		protected bool m_OverlayMaterialApplied;

		/// <summary>
		/// Four fixed slots, each null until filled.
		/// </summary>
		protected ls.RenderableObject*[] m_PhysicsOverlayObjects = new ls.RenderableObject*[4]
		{
			null,
			null,
			null,
			null,
		};
		protected ls.MaterialResource*[] m_PhysicsMaterials = new ls.MaterialResource*[4]
		{
			null,
			null,
			null,
			null,
		};
		protected bool m_PhysicsOverlayApplied = false;

		[ReadOnly(true)]
		public override string LevelName { get { return new string(template_get_levelname(GetTemplate())); } }

		[Browsable(false)]
		public override string Name
		{
			// Each read copies the native name into a new managed string, so the result does not
			// track later renames.
			get { return new string(template_get_name(GetTemplate())); }
			// Undo and redo set the property: it renames, so the engine's template takes the name.
			set { Rename(value); }
		}

		[Category("Base"), Description("The filename of the object - if any."), Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor)), FileDialogFilterAttribute("lsb files (*.lsb)|*.lsb")]
		public override string FileName
		{
			get
			{
				GameObjectTemplateFlags flags = template_get_flags(GetTemplate());
				// A template flagged as mod-removed reports an empty file name, whatever the
				// native template still holds.
				if ((flags & GameObjectTemplateFlags.GO_FLAG_MOD_REMOVED) != 0)
				{
					return String.Empty;
				}

				return new string(template_get_filename(GetTemplate()));
			}
			set { SetFileName(value); }
		}

		[Category("Base"), Description("The root template id"), EditableContext(EContext.Context_LocalTemplate), Editor(typeof(MGameObjectPropertyEditor), typeof(UITypeEditor))]
		public virtual string RootTemplate
		{
			get
			{
				ls.GameObjectTemplate* rootTemplate;
				// A null or zero-length root id means the template has no root, which
				// IsRootTemplate reads as being a root itself.
				if (fixedstring_is_null(template_get_root_template_id(GetTemplate())) || fixedstring_get_length(template_get_root_template_id(GetTemplate())) == 0)
				{
					return String.Empty;
				}
				else
				{
					rootTemplate = GlobalTemplateManager.GetByString(LSFrameworkInstances.GetGlobalTemplateManager(), template_get_root_template_id(GetTemplate()));
				}

				if (rootTemplate != null)
				{
					return new string(template_get_name(rootTemplate));
				}
				else
				{
					// An id that is set but does not resolve still yields a non-empty name, so
					// such a template is classed as non-root rather than as a root.
					return "__invalid__";
				}
			}
			set { SetRootTemplateByName(value); }
		}

		[Category("Base"), Description("The visual id"), DefaultValue(""), Editor(typeof(MGameObjectPropertyEditor), typeof(UITypeEditor)), EditableContext(EContext.Context_RootTemplate), TypeConverter(typeof(VisualResourceTypeConverter))]
		public override string VisualResourceID
		{
			get { return new string(template_get_visual_id(GetTemplate())); }
		}

		[Category("Base"), Description("The physics id"), DefaultValue(""), Editor(typeof(MGameObjectPropertyEditor), typeof(UITypeEditor)), EditableContext(EContext.Context_RootTemplate), TypeConverter(typeof(PhysicsResourceTypeConverter))]
		public override string PhysicsResourceID
		{
			get { return new string(template_get_physics_id(GetTemplate())); }
		}

		[Category("Rendering"), DefaultValue(""), PropertyLook(typeof(PropertyCheckboxLook)), PropertyFeel("checkbox")]
		public virtual bool CastShadow
		{
			get { return template_get_cast_shadow(GetTemplate()); }
			set
			{
				ls.GameObjectTemplate* templ = GetTemplate();
				// The old value is taken before the write so the notification can carry it, which
				// is what undo uses to restore the property.
				bool old = template_get_cast_shadow(templ);
				template_set_cast_shadow(templ, value);
				UpdateVisual();
				NotifyPropertyChanged("CastShadow", old);
			}
		}

		[Category("Rendering"), DefaultValue(""), PropertyLook(typeof(PropertyCheckboxLook)), PropertyFeel("checkbox")]
		public virtual bool ReceiveDecal
		{
			get { return template_get_recieve_decal(GetTemplate()); }
			set
			{
				bool old = template_get_recieve_decal(GetTemplate());
				template_set_recieve_decal(GetTemplate(), value);
				UpdateVisual();
				NotifyPropertyChanged("ReceiveDecal", old);
			}
		}

		[Category("Rendering"), DefaultValue(""), PropertyLook(typeof(PropertyCheckboxLook)), PropertyFeel("checkbox")]
		public virtual bool Reflecting
		{
			get { return template_get_reflecting(GetTemplate()); }
			set
			{
				bool old = template_get_reflecting(GetTemplate());
				template_set_reflecting(GetTemplate(), value);
				UpdateVisual();
				NotifyPropertyChanged("Reflecting", old);
			}
		}

		[Category("Rendering"), DefaultValue("")]
		public virtual ERenderChannel RenderChannel
		{
			get
			{
				ls.GameObjectTemplate* templ = GetTemplate();
				// The editor exposes ERenderChannel, while the native template stores an
				// EAlphaChannel; the helpers below convert in each direction.
				return EAlphaToRenderChannel(template_get_alpha_channels(templ));
			}
			set
			{
				ls.GameObjectTemplate* templ = GetTemplate();
				ERenderChannel old = EAlphaToRenderChannel(template_get_alpha_channels(templ));
				template_set_alpha_channels(templ, ERenderToAlphaChannel(value));
				UpdateVisual();
				NotifyPropertyChanged("RenderChannel", old);
			}
		}

		[Category("Base"), Description("Group ID of the object"), ReadOnly(true)]
		public override uint GroupID
		{
			get
			{
				return template_get_group_id(m_Template);
			}
			set
			{
				uint old = template_get_group_id(m_Template);
				template_set_group_id(m_Template, value);
				NotifyPropertyChanged("GroupID", old);
			}
		}

		[Browsable(false)]
		public bool IsModRemoved
		{
			get
			{
				return template_is_mod_removed(m_Template);
			}
		}

		public virtual void ListDependencies(List<String> outList)
		{
			// Resource ids are GUID strings; new Guid throws FormatException for a non-empty id
			// that is not in GUID form. An id with no matching resource adds no line.
			if (VisualResourceID.Length > 0)
			{
				Guid id = new Guid(VisualResourceID);
				Resource res = ResourceManager.Instance.GetResource(id);
				if (res != null)
				{
					Guid guid = res.GUID;
					outList.Add("The template \"" + Name + "\", has a dependency on the visual resource \"" + res.Name + "\" and UUID: " + guid.ToString());
				}
			}

			if (PhysicsResourceID.Length > 0)
			{
				Guid id = new Guid(PhysicsResourceID);
				Resource res = ResourceManager.Instance.GetResource(id);
				if (res != null)
				{
					Guid guid = res.GUID;
					outList.Add("The template \"" + Name + "\", has a dependency on the physics resource \"" + res.Name + "\" and UUID: " + guid.ToString());
				}
			}
		}

		public virtual void ReloadTemplate()
		{
			ReloadVisual();
		}

		protected EAlphaChannel ERenderToAlphaChannel(ERenderChannel channel)
		{
			// Any value not listed keeps EAC_DEFAULT; for example Foreground maps to
			// EAC_FOREGROUND. For the five listed values this is the exact inverse of
			// EAlphaToRenderChannel.
			EAlphaChannel retVal = EAlphaChannel.EAC_DEFAULT;
			switch (channel)
			{
				case ERenderChannel.Default:
					retVal = EAlphaChannel.EAC_DEFAULT;
					break;
				case ERenderChannel.Background:
					retVal = EAlphaChannel.EAC_BACKGROUND;
					break;
				case ERenderChannel.NearBackground:
					retVal = EAlphaChannel.EAC_NEARBACKGROUND;
					break;
				case ERenderChannel.Foreground:
					retVal = EAlphaChannel.EAC_FOREGROUND;
					break;
				case ERenderChannel.NearForeground:
					retVal = EAlphaChannel.EAC_NEARFOREGROUND;
					break;
			}
			return retVal;
		}

		protected ERenderChannel EAlphaToRenderChannel(EAlphaChannel channel)
		{
			// Unlisted alpha channels read back as Default.
			ERenderChannel retVal = ERenderChannel.Default;
			switch (channel)
			{
				case EAlphaChannel.EAC_BACKGROUND:
					retVal = ERenderChannel.Background;
					break;
				case EAlphaChannel.EAC_NEARBACKGROUND:
					retVal = ERenderChannel.NearBackground;
					break;
				case EAlphaChannel.EAC_DEFAULT:
					retVal = ERenderChannel.Default;
					break;
				case EAlphaChannel.EAC_NEARFOREGROUND:
					retVal = ERenderChannel.NearForeground;
					break;
				case EAlphaChannel.EAC_FOREGROUND:
					retVal = ERenderChannel.Foreground;
					break;
			}
			return retVal;
		}

		public override void NotifyPropertyChanged(string info, object oldValue)
		{
			base.NotifyPropertyChanged(info, oldValue);
			// Only roots propagate, and only to templates whose RootTemplate equals this name. The
			// Name.Length check stops an unnamed root from matching every other root, since each
			// root reports an empty RootTemplate.
			if (IsRootTemplate() == true)
			{
				foreach (Entity e in EntityRegistry.Instance.RegisteredObjects)
				{
					if (e is MGameObjectTemplate)
					{
						MGameObjectTemplate t = (MGameObjectTemplate)e;
						if (t.RootTemplate == Name && Name.Length > 0)
						{
							t.UpdateFromRootTemplate(false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Empty resource ids on the source are skipped, so existing ids are kept. Every other
		/// value is copied through its setter, so each one raises its own change notification.
		/// </summary>
		public virtual void CopyFrom(MGameObjectTemplate temp)
		{
			if (temp.VisualResourceID.Length > 0)
			{
				VisualResourceID = temp.VisualResourceID;
			}
			if (temp.PhysicsResourceID.Length > 0)
			{
				PhysicsResourceID = temp.PhysicsResourceID;
			}
			FileName = temp.FileName;
			CastShadow = temp.CastShadow;
			ReceiveDecal = temp.ReceiveDecal;
			Reflecting = temp.Reflecting;
			RenderChannel = temp.RenderChannel;
			GroupID = temp.GroupID;
		}

		public ls.GameObjectTemplate* GetTemplate()
		{
			return m_Template;
		}

		public override void ResetProperties()
		{
			// The template is refreshed from its root first, then the side bar reselects, then a
			// single "All" notification with no old value goes out.
			UpdateFromRootTemplate(true);
			((SideBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService))).RefreshSelection();
			NotifyPropertyChanged("All", null);
		}

		public bool IsRootTemplate()
		{
			// Empty RootTemplate means root; the "__invalid__" marker counts as non-root.
			return string.IsNullOrEmpty(RootTemplate);
		}

		public bool IsGlobalTemplate()
		{
			return !IsRootTemplate() && Global;
		}

		public bool IsLocaltemplate()
		{
			return !IsRootTemplate() && !Global;
		}

		public MEntityGizmo GetGizmo()
		{
			return m_Gizmo;
		}

		public virtual void ClearScripts() { }
		public virtual void LoadScripts() { }
		public virtual bool HasScript(Guid id)
		{
			return false;
		}

		public override bool CanBeDeleted()
		{
			// Root templates are never deletable; global and local templates are.
			return IsRootTemplate() == false;
		}

		#region ShowVisuals

		unsafe protected virtual void ShowSelectionVisual()
		{
			// Bounds are shown first and hidden last, so HideSelectionVisual unwinds these steps
			// in reverse.
			ShowSelectionBounds();
			ShowSelectionOverlay();
			ShowSelectionPhysics();
		}

		unsafe protected virtual void HideSelectionVisual()
		{
			HideSelectionPhysics();
			HideSelectionOverlay();
			HideSelectionBounds();
		}

		unsafe protected virtual void HideSelectionBounds( )
		{
			// The lines are unregistered from the line manager before they are deleted and freed.
			// The field is then cleared, so a second call finds null and does nothing.
			rf.Line* lines = m_BoundLines;
			if (lines != null)
			{
				DeleteUniqueRegister(LSFrameworkInstances.GetLineManager(), lines);
				rf.Line* iter = m_BoundLines;
				if (iter != null)
				{
					delete_lines(iter);
					free_lines_memory((void*)iter, 40u);
				}
				m_BoundLines = null;
			}
		}
		#endregion ShowVisuals
	}
}
