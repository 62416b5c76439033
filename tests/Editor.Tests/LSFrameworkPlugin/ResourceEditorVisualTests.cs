/*
 * Checks that EditVisualResourceDialog makes one LOD editor for each distance of a visual resource
 * and writes an edited distance back when Apply runs. The constructor points GameDataPath at a
 * temporary folder, adds a FileEventService only when none is registered, and initializes
 * FrameworkPlugin. Dispose deletes that folder. The test reaches the dialog's private editor list
 * and handlers through reflection. It calls the validating handler before Apply, as a user's edit
 * would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// A visual resource opened from the content browser: its LODs get one editor each, and a
    /// changed distance is written back to the resource on Apply.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe class ResourceEditorVisualTests : IDisposable
    {
        private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "visuals-" + Guid.NewGuid().ToString("N"));

        public ResourceEditorVisualTests()
        {
            Directory.CreateDirectory(m_DataPath);
            ToolFramework.Instance.GameDataPath = m_DataPath + Path.DirectorySeparatorChar;
            // A FileEventService is added only when none is registered, so the service manager
            // never holds two.
            if (ToolFramework.Instance.ServiceManagerInstance.GetService<FileEventService>() == null)
                ToolFramework.Instance.ServiceManagerInstance.AddService(new FileEventService());
            // Init must succeed before resources are created through the engine.
            Assert.True(new FrameworkPlugin().Init());
        }

        public void Dispose()
        {
            try { Directory.Delete(m_DataPath, true); } catch (IOException) { }
        }

        [Fact]
        public void LodDistanceEditIsCommittedOnApply()
        {
            // The raw engine resource is wrapped by Resource.Create; the cast holds because a
            // VISUAL resource was asked for.
            ls.Resource* raw = ls.Globals.ResourceManager_AddResource(ls.Globals.GetResourceManager(), ls.EResourceType.VISUAL, "", "Visuals", "TestVisual", false);
            VisualResource visual = (VisualResource)DortaLor.Resource.Create(raw);
            visual.LODDistances = new List<float> { 10f, 20f };

            using (EditVisualResourceDialog dialog = new EditVisualResourceDialog(visual))
            {
                // Showing the dialog creates its controls and its LOD editors.
                dialog.Show();
                // The editors are a private list, read through reflection; the second editor holds
                // the distance 20.
                List<LODEditor> editors = (List<LODEditor>)typeof(EditVisualResourceDialog).GetField("m_LODEditors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                Assert.Equal(2, editors.Count);
                Assert.Equal(20f, editors[1].GetLODDistance());

                editors[1].SetLODDistance(35f);
                // The validating handler takes the value from the second editor's numeric control
                // before Apply runs, as it would when that control loses focus.
                typeof(EditVisualResourceDialog).GetMethod("numericUpDownLODDistance_Validating", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(dialog, new object[] { editors[1].GetNumericUpDownLODDistance(), new System.ComponentModel.CancelEventArgs() });
                typeof(EditVisualResourceDialog).GetMethod("btnApply_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(dialog, new object[] { dialog, EventArgs.Empty });

                // Only the second distance changes: 10 stays, and 20 becomes 35.
                Assert.Equal(new[] { 10f, 35f }, visual.LODDistances);
            }
        }
    }
}
