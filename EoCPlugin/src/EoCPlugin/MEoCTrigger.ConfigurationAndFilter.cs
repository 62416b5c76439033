/*
 * Filters which trigger properties the editor's property grid shows, and reaches the engine
 * objects behind a trigger template. The engine objects come from the template through a global
 * lookup, with a flag that picks the client or the server object. UpdateTriggerVisuals refreshes
 * the debug visual of whichever of those objects exists. EditPropertyInfo applies the base filter
 * first. It then hides Scale, Points and, for most trigger kinds, PhysicsType. Last, it hides any
 * property whose category names only trigger kinds and shapes other than this trigger's current
 * TriggerType and PhysicsType.
 */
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
		#endregion

		// OVERRIDEN PROPERTIES

		#region Hidden Renderable Properties

		#endregion

		#region Configuration
		[System.ComponentModel.Description("The root template id.\nRoot templates can be managed in the Root Template Panel.")]
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.DisplayName("Root Template ID")]
		public override string RootTemplate
		{
			// Only the grid attributes differ from the base property; reading and writing pass
			// straight through to the base.
			get { return base.RootTemplate; }
			set { base.RootTemplate = value; }
		}
		#endregion
		#region Miscellaneous


		#endregion
		#region Helper methods
		public override unsafe ls.IGameObject* GetClientGameObject()
		{
			// The second argument of GameObject_Get picks the object: false here for the client
			// one, true in GetServerGameObject for the server one.
			return ls.Globals.GameObject_Get(GetTemplate(), false);
		}

		public override unsafe ls.IGameObject* GetServerGameObject()
		{
			return ls.Globals.GameObject_Get(GetTemplate(), true);
		}

		public override unsafe void UpdateTriggerVisuals(bool forceShow)
		{
			// Either side's object may be missing, so each is checked for null and updated on its
			// own; a missing server object does not stop the client update.
			ls.IGameObject* serverObject = GetServerGameObject();
			if (serverObject != null)
			{
				// The generic game object pointer is cast to the trigger type the wrap's visual
				// update takes.
				MEoCPluginWrap.UpdateTriggerVisual(MEoCPluginWrap.DebugLib, (ls.Trigger*)serverObject);
			}
			ls.IGameObject* clientObject = GetClientGameObject();
			if (clientObject != null)
			{
				MEoCPluginWrap.UpdateClientTriggerVisual(MEoCPluginWrap.DebugLib, (ls.Trigger*)clientObject);
			}
		}

		#endregion
		#region Destructor
		#endregion

		/// <summary>
		/// Decides whether a property shows in the grid. Scale and Points are always hidden, and
		/// PhysicsType is hidden for kinds whose shape is not chosen by the user.
		/// </summary>
		protected override bool EditPropertyInfo(System.Reflection.PropertyInfo info, Attribute[] attributes)
		{
			// A property the base already hides stays hidden, whatever the checks below decide.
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
			categoryList.Add("TriggerType: Kill");
			categoryList.Add("TriggerType: Teleport");
			categoryList.Add("TriggerType: Atmosphere");
			categoryList.Add("TriggerType: PointSound");
			categoryList.Add("TriggerType: PointSoundDummy");
			categoryList.Add("TriggerType: SoundVolume");
			categoryList.Add("TriggerType: MusicVolume");
			categoryList.Add("TriggerType: Region");
			categoryList.Add("TriggerType: SecretRegion");
			categoryList.Add("TriggerType: Event");
			categoryList.Add("TriggerType: Event2");
			categoryList.Add("TriggerType: Spectator");
			categoryList.Add("TriggerType: CameraLocking");
			categoryList.Add("TriggerType: CrimeArea");
			categoryList.Add("TriggerType: CrimeRegion");
			categoryList.Add("TriggerType: StatsArea");
			categoryList.Add("TriggerType: AIHintArea");
			

			// The list holds every kind and shape category except this trigger's own kind and
			// shape, so only categories of other kinds and shapes remain as unwanted ones.
			string ownType = "TriggerType: " + TriggerType.ToString();
			// List Remove does nothing when the name is absent, so a kind without an entry in the
			// list, such as AiSeeder, keeps every kind category unwanted and hides all
			// kind-specific properties.
			categoryList.Remove(ownType);


			categoryList.Remove("TriggerPhysics: " + PhysicsType.ToString());		

			foreach (Attribute attr in attributes)
			{
				// The exact type is compared, so attributes derived from CategoryAttribute are not
				// inspected here.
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
							// Parts are trimmed, so "A | B" and "A|B" match alike; an empty
							// Category gives one empty part that never matches, so such a property
							// stays.
							string currentTargetString = targetSingleCategoryString.Trim();
							if (currentTargetString.Equals(testedCategoryString))
							{
								categoryMatchCounter++;
							}
						}
					}


					// Example: Damage has category "TriggerType: Start". On a Kill trigger that
					// category is still in the list, so the count is 1 of 1 and Damage is hidden.
					// On a Start trigger the count is 0 and Damage is shown.
					if (categoryMatchCounter == targetCategories.Length)
					{



						return false;
					}
				}
			}
			return true;
		}
	}
}
