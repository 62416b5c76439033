using System;
using System.Collections.Generic;
using AlnoTix;

namespace DortaLor
{
    public unsafe partial class PreviewPanelBasic
    {
        /// <summary>
        /// Shows the visual of the resource in the preview, in place of what was shown.
        /// </summary>
        private void SwitchActiveVisual(VisualResource visualResource)
        {
            RemoveActiveVisual();
            m_ActiveVisuals = (ls.Visuals*)ls.Globals.Visual_Create(visualResource.GUID.ToString());
            m_LODDistances.Clear();
            m_LODDistances.Add(visualResource.LODDistances);
            FillLODList();
            SetPreviewType(EPreviewType.ePreviewType_VisualResource);
            UpdateCamera();
        }

        /// <summary>
        /// Shows the texture on a plane.
        /// </summary>
        private void SwitchActiveTexture(TextureResource textureResource)
        {
            RemoveActiveVisual();
            m_ActiveTextureResource = textureResource;
            m_TextureVisual = ls.Globals.Visual_Create(textureResource.GUID.ToString());
            SetPreviewType(EPreviewType.ePreviewType_TextureResource);
            UpdateCamera();
        }

        /// <summary>
        /// Shows the material on a sphere.
        /// </summary>
        private void SwitchActiveMaterial(MaterialResource materialResource)
        {
            RemoveActiveVisual();
            m_MaterialVisual = ls.Globals.Visual_Create(materialResource.GUID.ToString());
            SetPreviewType(EPreviewType.ePreviewType_MaterialResource);
            UpdateCamera();
        }

        /// <summary>
        /// Shows the physics shapes; alone, they replace what was shown.
        /// </summary>
        private void SwitchActivePhysics(PhysicsResource physicsResource, bool alone)
        {
            if (physicsResource == null)
                return;
            if (alone)
                RemoveActiveVisual();
            RemoveActivePhysics();
            m_PhysicsObjects = (ls.PhysicsObjects*)ls.Globals.Visual_Create(physicsResource.GUID.ToString());
            if (alone)
                SetPreviewType(EPreviewType.ePreviewType_PhysicsResource);
        }

        private void SwitchPrefabVisual(MPrefab prefab)
        {
            RemoveActiveVisual();
            if (prefab != null && !string.IsNullOrEmpty(prefab.VisualResourceID))
                m_ActiveVisuals = (ls.Visuals*)ls.Globals.Visual_Create(prefab.VisualResourceID);
            SetPreviewType(EPreviewType.ePreviewType_Prefab);
            UpdateCamera();
        }

        private void RemoveActiveVisual()
        {
            if (m_ActiveVisuals != null)
            {
                ls.Globals.Visual_Destroy((ls.Visual*)m_ActiveVisuals);
                m_ActiveVisuals = null;
            }
            if (m_TextureVisual != null)
            {
                ls.Globals.Visual_Destroy(m_TextureVisual);
                m_TextureVisual = null;
            }
            if (m_MaterialVisual != null)
            {
                ls.Globals.Visual_Destroy(m_MaterialVisual);
                m_MaterialVisual = null;
            }
            m_ActiveTextureResource = null;
        }

        private void RemoveActivePhysics()
        {
            if (m_PhysicsObjects != null)
            {
                ls.Globals.Visual_Destroy((ls.Visual*)m_PhysicsObjects);
                m_PhysicsObjects = null;
            }
        }

        /// <summary>
        /// Looks at the shown object from the camera offset, turned by the visual's rotation.
        /// </summary>
        private void UpdateCamera()
        {
            if (m_Camera == null)
                return;
            float sin = (float)Math.Sin(m_VisualRotation);
            float cos = (float)Math.Cos(m_VisualRotation);
            ls.Vector3 target = new ls.Vector3();
            ls.Vector3 position = new ls.Vector3
            {
                x = m_CameraOffset.X * cos - m_CameraOffset.Z * sin,
                y = m_CameraOffset.Y,
                z = m_CameraOffset.X * sin + m_CameraOffset.Z * cos,
            };
            m_Camera->LookAt(position, target);
        }

        private void OnAlphaClick(object sender, EventArgs e)
        {
            m_Alpha = !m_Alpha;
            m_TSBtnAlpha.Checked = m_Alpha;
        }

        /// <summary>
        /// Lists the LODs of the shown visual, with their distances, and picks the one picked
        /// before (the last one, when the visual has fewer).
        /// </summary>
        private void FillLODList()
        {
            m_TSComboBoxLOD.Items.Clear();
            List<float> distances = m_LODDistances[0];
            for (int i = 0; i < distances.Count; ++i)
                m_TSComboBoxLOD.Items.Add("LOD " + i + " (" + distances[i] + ")");
            // The pick is kept for the next visual, which may have that LOD again.
            byte picked = m_PreviousLOD;
            if (distances.Count > 0)
                m_TSComboBoxLOD.SelectedIndex = Math.Min(picked, distances.Count - 1);
            m_PreviousLOD = picked;
        }

        /// <summary>
        /// The shown visual shows the picked LOD.
        /// </summary>
        private void OnSelectedLODChanged(object sender, EventArgs e)
        {
            m_PreviousLOD = (byte)Math.Max(0, m_TSComboBoxLOD.SelectedIndex);
            if (m_ActiveVisuals != null)
                ((ls.Visual*)m_ActiveVisuals)->ForceLOD(m_PreviousLOD);
        }

        /// <summary>
        /// Whether the preview shows a visual, texture, material or physics shapes.
        /// </summary>
        public bool IsShowing
        {
            get { return m_ActiveVisuals != null || m_TextureVisual != null || m_MaterialVisual != null || m_PhysicsObjects != null; }
        }

        /// <summary>
        /// Turns the shown object while Rotate is on or << or >> is held (radians a second), then
        /// draws the preview.
        /// </summary>
        public override void Update(float deltaTime)
        {
            if (m_Rotate || m_RotateLeft)
                m_VisualRotation += RotationSpeed * deltaTime;
            if (m_RotateRight)
                m_VisualRotation -= RotationSpeed * deltaTime;
            if (m_Rotate || m_RotateLeft || m_RotateRight)
                UpdateCamera();
            base.Update(deltaTime);
        }

        private const float RotationSpeed = 1.0f;

        private void OnCleanup()
        {
            RemoveActiveVisual();
            RemoveActivePhysics();
        }
    }
}
