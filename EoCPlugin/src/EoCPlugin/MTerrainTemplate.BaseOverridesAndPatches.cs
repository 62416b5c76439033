/*
 * Terrain template overrides: rotation and scale are fixed at zero and one with setters that
 * ignore input, there are no client or server game objects, and extra file names are derived from
 * the loaded terrain's patch count. Per-patch checkout is handled here too. CheckoutPatch either
 * requests checkout of the whole terrain, reports the patch as done or pending, or queues its
 * patch, editor and physics files in m_PatchCheckoutList, which GetPatchCheckoutList hands out.
 * Layer lookup, material reference reporting, the selection flags m_ShowOverlay, m_ShowVisual and
 * m_OverlayMaterialApplied, and snapping subscription complete it. CopyFrom rebuilds the layers
 * from a source terrain while level cache propagation is switched off.
 */
using System;
using System.Collections.Generic;
using DortaLor;
using AlnoTix;
using BelraLor;
using System.ComponentModel;

namespace EoCPlugin
{
    [DisplayName("Terrain Template")]
    public partial class MTerrainTemplate : MGameObjectTemplate
    {
        /// <summary>
        /// Terrain is never rotated or scaled, so both getters return identity values and both
        /// setters discard what they are given.
        /// </summary>
        [Browsable(false)]
        public override Vector3 Rotation
        {
            get { return Vector3.Zero; }
            set { }
        }

        [Browsable(false)]
        public override float Scale
        {
            get { return 1.0f; }
            set { }
        }

        /// <summary>
        /// The list is rebuilt only while it is empty, and a filled list is returned as is. On a
        /// root template the refresh clears it, so every get on a root template runs the refresh
        /// again.
        /// </summary>
        [Browsable(false)]
        public override ICollection<BelraLor.Path> ExtraFileNames
        {
            get
            {
                // Terrain patches may have been added afterwards!
                if (m_ExtraFileNames.Count == 0)
                    RefreshExtraFileNames();

                return m_ExtraFileNames;
            }
        }

        public override unsafe ls.IGameObject* GetClientGameObject()
        {
            return null;
        }

        public override unsafe ls.IGameObject* GetServerGameObject()
        {
            return null;
        }

        private unsafe eoc.TerrainTemplate* GetClientTerrainTemplate()
        {
            return (eoc.TerrainTemplate*)GetClientTemplate();
        }

        /// <summary>
        /// Root templates get an empty list. Otherwise the list is replaced by one built from the
        /// terrain's patch count; for example, 4 patches gives GetExpectedExtraFileNames(4). When
        /// no terrain is loaded, the list is left unchanged.
        /// </summary>
        private unsafe void RefreshExtraFileNames()
        {
            if (!IsRootTemplate())
            {
                ls.Terrain* pTerrain = GetTerrain();
                if (pTerrain != null)
                {
                    uint nPatches = pTerrain->NumPatches;
                    m_ExtraFileNames = GetExpectedExtraFileNames((int)nPatches);
                }
            }
            else
                m_ExtraFileNames.Clear();
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return 16; }
        }

        [Browsable(false)]
        public override bool DeleteConfirmationNeeded
        {
            get { return true; }
        }

        /// <summary>
        /// Returns null when GetTerrain yields no terrain; otherwise it returns the terrain's
        /// physics pointer.
        /// </summary>
        public unsafe ls.ITerrainPhysics* GetTerrainPhysics()
        {
            ls.Terrain* pTerrain = GetTerrain();
            if (pTerrain != null)
                return pTerrain->TerrainPhysics;
            
            return null;
        }

		public override string ToString()
		{
			return Name;
		}

        /// <summary>
        /// m_ShowOverlay is set back to true on every selection change, including deselection,
        /// before the base handles it.
        /// </summary>
        public override void SetSelected(bool selected)
        {
            m_ShowOverlay = true;
            base.SetSelected(selected);
        }

		public unsafe void SetLayerVisible(int layerIndex, bool value)
		{
			ls.Terrain* terrain = this.GetTerrain();
			if (terrain != null)
			{
				terrain->SetLayerVisible(layerIndex, value);
			}
		}

		/// <summary>
		/// Compares each layer's string form with matUUID and returns the first matching index, or
		/// -1 when none matches. For example, layers whose strings are A and B give 1 for B.
		/// </summary>
		public int FindLayer(string matUUID)
		{
			var layerSettings = this.m_LayerSettings;

			var numSettings = layerSettings.Count;
			for (int i = 0; i < numSettings; ++i)
				if (layerSettings[i].ToString() == matUUID)
					return i;

			return -1;
		}

        public override void UpdateFromRootTemplate(bool forceReset)
        {
            base.UpdateFromRootTemplate(forceReset);
        }

        /// <summary>
        /// Level cache propagation is switched off while layers and base values are copied, and its
        /// previous state is restored at the end. The file name is recomputed after the base copy.
        /// A source that is not a terrain template leaves the layers untouched.
        /// </summary>
        public override void CopyFrom(MGameObjectTemplate temp)
        {
            bool propegateState = PropegateChangesToLevelCache;
            PropegateChangesToLevelCache = false;

            MTerrainTemplate sourceTemplate = temp as MTerrainTemplate;
            if (sourceTemplate != null)
            {
                // Layers are removed from the last index down, so the indices still to be removed
                // stay valid; a count of 3 removes 2, 1 and then 0.
                for (int i = GetLayerSettings().Count - 1; i >= 0; --i)
                    RemoveLayer(i);

                foreach (LayerSetting setting in sourceTemplate.GetLayerSettings())
                {
                    AddLayer(setting.ToString());
                }
            }

            base.CopyFrom(temp);
            FileName = GetObjectFileName();
            PropegateChangesToLevelCache = propegateState;
        }

        /// <summary>
        /// Leaves the list unchanged, so terrain adds no dependency names.
        /// </summary>
        public override void ListDependencies(List<String> names)
        {
        }

		/// <summary>
		/// Only the exact MaterialResource type is checked. Strings are parsed as Guid values, so
		/// only parsed GUID equality counts and unparsable entries are skipped. The terrain
		/// material and each matching layer are reported separately, so a material used by the
		/// terrain and two layers is reported three times.
		/// </summary>
		public override void FindResourceReferences(IResource resource, ref List<IReference> references)
		{
			if (resource.GetType() == typeof(MaterialResource))
			{
				Guid resGUID;
				if (Guid.TryParse(TerrainMaterial, out resGUID))
				{
					if (resGUID == resource.GUID)
					{
						ReportResourceDependency(ref references);
					}
				}

				var layerSettings = this.GetLayerSettings();
				var numSettings = layerSettings.Count;
				for (int i = 0; i < numSettings; ++i)
				{
                    if (Guid.TryParse(layerSettings[i].ToString(), out resGUID))
                    {
                        if (resGUID == resource.GUID)
                        {
                            ReportResourceDependency(ref references);
                        }
                    }
				}
			}

			base.FindResourceReferences(resource, ref references);
		}

        /// <summary>
        /// The flag is cleared first. If the overlay material is applied, the visual is hidden and
        /// shown again while m_ShowOverlay is already false.
        /// </summary>
        public void HideSelectionOverlay()
        {
            m_ShowOverlay = false;
            if (m_OverlayMaterialApplied)
            {
                HideSelectionVisual();
                ShowSelectionVisual();                
            }
        }

        /// <summary>
        /// Only sets the flag unless the overlay material is not yet applied and the visual is
        /// meant to be shown.
        /// </summary>
        public void ShowSelectionOverlay()
        {
            m_ShowOverlay = true;
            if (!m_OverlayMaterialApplied && m_ShowVisual)
            {
                ShowSelectionVisual();                
            }
        }

        /// <summary>
        /// The .bin extension is used when the TerrainDeveloper right is enabled or NavMeshV8 is
        /// not in use, otherwise .bullet. For example, patch 3 of base name X gives X_3.bin in the
        /// first case.
        /// </summary>
        public string GetPhysicsPatchFileName(int patchId)
        {
            // Support for Bullet physics.
            if (EngineAppInterface.RightCheckEnabled("TerrainDeveloper") || !EngineAppInterface.UseNavMeshV8())
                return GetBaseFileName() + "_" + patchId + ".bin";
            else
                return GetBaseFileName() + "_" + patchId + ".bullet";
        }

        /// <summary>
        /// Returns true only when the patch is already checked out or already queued. It returns
        /// false both when the whole terrain had to be requested (TerrainId 0) and when the patch
        /// has just been queued with its patch, editor and physics files.
        /// </summary>
        public unsafe bool CheckoutPatch(ls.TerrainPatch* patch)
        {
            ls.Terrain* terr = GetTerrain();
            if (terr->TerrainId == 0)
            {
                //If the terrain id is not defined,
                //it means that unrenderableVersion checked out,
                //Request terrain checkout again.
                System.Collections.Generic.List<AlnoTix.Entity> entitiesToCheckOut = new System.Collections.Generic.List<AlnoTix.Entity>(1);
                entitiesToCheckOut.Add(this);
                AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>().CheckOutEntities(entitiesToCheckOut);

                //Return
                return false;
            }
            //Check if this patch is already checked out..
            if (IsPatchCheckedOut(patch))
                return true;
            //Check if it's currently being checked-out, otherwise add it to the queue
            if (IsPatchCheckingOut(patch))
                return true;

            // Also register in queue
            List<Path> extraFilesToCheckout = new List<Path>();

            // Main patch file
            Path basePatchFile = GetPatchFileName((int)patch->PatchID);
            extraFilesToCheckout.Add(basePatchFile);

            // Editor data for patch
            Path editorPatchFile = GetEditorPatchFileName((int)patch->PatchID);
            extraFilesToCheckout.Add(editorPatchFile);

			// Physics
            Path physicsPatchFile = (Path)GetPhysicsPatchFileName((int)patch->PatchID);
            extraFilesToCheckout.Add(physicsPatchFile);

            // The queued wrapper keeps the patch pointer, which is what IsPatchCheckingOut
            // compares against.
            m_PatchCheckoutList.Add(new PatchCheckoutWrapper(this, extraFilesToCheckout, patch));
            return false;
        }

        /// <summary>
        /// A linear scan that matches by pointer identity, not by patch ID.
        /// </summary>
        public unsafe bool IsPatchCheckingOut(ls.TerrainPatch* patch)
        {
            foreach (PatchCheckoutWrapper patchWrapper in m_PatchCheckoutList)
            {
                if (patchWrapper.Patch == patch)
                    return true;
            }

            return false;
        }

        public unsafe bool IsPatchCheckedOut(ls.TerrainPatch* patch)
        {
            return patch->Checkedout();
        }

        /// <summary>
        /// Runs only after a successful level change. Reading ExtraFileNames may rebuild the list
        /// first if it is empty.
        /// </summary>
        public override bool ChangeLevel(string levelName)
        {
            bool success = base.ChangeLevel(levelName);
            if (success)
            {
                // Remove files pointing to old level scenario
                ICollection<Path> fileNamesToDelete = ExtraFileNames;
                FileAccess.Instance.DeleteFiles(fileNamesToDelete, true);
            }

            return success;
        }

        public override int GetShapeType()
        {
            return 5;
        }

        /// <summary>
        /// Returns the live queue, not a copy, so changes made by callers affect later
        /// IsPatchCheckingOut results.
        /// </summary>
        public List<PatchCheckoutWrapper> GetPatchCheckoutList()
        {
            return m_PatchCheckoutList;
        }

        /// <summary>
        /// Each call adds another subscription, and UnlinkSnapping removes one from whichever
        /// control scheme is current at that moment, so linking and unlinking must happen while the
        /// same scheme is current.
        /// </summary>
        public void LinkSnapping()
        {
            ToolFramework.Instance.CurrentControlScheme.SnapChanged += OnSnapChanged;
        }

        public void UnlinkSnapping()
        {
            ToolFramework.Instance.CurrentControlScheme.SnapChanged -= OnSnapChanged;
        }

        protected override void HideSelectionVisual()
        {
            base.HideSelectionVisual();

            // Don't show the terrain again on a reload. Need to explicit show it!
            m_ShowVisual = false;
        }
    }
}
