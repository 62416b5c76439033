using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LSFrameworkPluginCSharp;

namespace DortaLor
{
    public partial class DecalPainterPanel
    {
        public void Save()
        {
            OnSaveAllRequested(this, EventArgs.Empty);
        }

        /// <summary>
        /// Painted decals are kept as triangles with a position, normal and uv per vertex; the
        /// figure shown is their size in kilobytes.
        /// </summary>
        protected static string DecalMemoryUsage(int polygonCount)
        {
            const int bytesPerPolygon = 3 * (3 + 3 + 2) * sizeof(float);
            return String.Format("{0:0.0} KB", polygonCount * bytesPerPolygon / 1024.0);
        }

        /// <summary>
        /// Adds the materials of the one selected material set resource to the panel.
        /// </summary>
        protected void OnImportSetRequested(object sender, EventArgs e)
        {
            var selectedResources = ResourceManager.Instance.SelectedResources;
            if (selectedResources.Count == 1 && selectedResources[0] != null)
            {
                if (selectedResources[0].GetResourceType() == ls.EResourceType.MATERIALSET)
                {
                    List<string> dependencies = new List<string>();
                    selectedResources[0].ListDependencies(dependencies);
                    foreach (string guid in dependencies)
                    {
                        Guid id;
                        Resource material = Guid.TryParse(guid, out id) ? ResourceManager.Instance.GetResource(id) : null;
                        Panel.AddMaterial(new MaterialDesc(material != null ? material.Name : guid, guid));
                    }
                }
                else
                {
                    MessageBox.Show("Please Select a resource of type Material Set.");
                }
            }
        }

        /// <summary>
        /// Paints the chosen new material over the decals that use the chosen old one.
        /// </summary>
        protected void OnReplaceRequested(object sender, EventArgs e)
        {
            if (Panel.ReplaceOldMaterial != null && Panel.ReplaceNewMaterial != null)
                MPaintedDecalManager.Instance.ReplaceMaterial(Panel.ReplaceOldMaterial.GUID, Panel.ReplaceNewMaterial.GUID);
        }
    }
}
