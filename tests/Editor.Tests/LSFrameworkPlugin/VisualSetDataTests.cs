/*
 * Checks VisualSetEditorDialogData against a visual set resource that each test registers through
 * the resource manager. Built for an instance, the data starts from given indices and passes a
 * copy of them to a callback on save. Built for the resource itself, it reads the resource's
 * indices, and edits to its internal struct are written back with
 * VisualSet.InternalStructToRawIndices. The constructor provides the game data folder and the file
 * event service the resource manager needs, and Dispose deletes that folder.
 */
using System.Collections.Generic;
using AlnoTix;
using DortaLor;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The data the visual set editor edits: the indices of an instance start from the given
    /// ones and go to the callback on save; the resource's own indices are written back into it.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe class VisualSetDataTests : System.IDisposable
    {
        private readonly string m_DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "visualsets-" + System.Guid.NewGuid().ToString("N"));

        public VisualSetDataTests()
        {
            // The resource manager listens to files under the game data (which must exist)
            // through the file event service, which must be there before its first use.
            System.IO.Directory.CreateDirectory(m_DataPath);
            ToolFramework.Instance.GameDataPath = m_DataPath + System.IO.Path.DirectorySeparatorChar;
            // The service is added only if it is missing, because tests share the framework's
            // service manager.
            if (ToolFramework.Instance.ServiceManagerInstance.GetService<FileEventService>() == null)
                ToolFramework.Instance.ServiceManagerInstance.AddService(new FileEventService());
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(m_DataPath, true);
        }

        private static VisualSetResource MakeVisualSetResource()
        {
            // Registers a visual set resource named TestSet, which DebugName later reads back, and
            // wraps the raw pointer with the resource manager instance.
            ls.Resource* raw = ls.Globals.ResourceManager_AddResource(ls.Globals.GetResourceManager(), ls.EResourceType.RES_VISUALSET, "Sets/Test.lsx", "VisualSets", "TestSet", false);
            return new VisualSetResource(ResourceManager.Instance, (ls.VisualSetResource*)raw);
        }

        [Fact]
        public void InstanceIndicesStartFromTheGivenOnesAndGoToTheCallback()
        {
            VisualSetResource resource = MakeVisualSetResource();
            MVisualSetIndices given = new MVisualSetIndices();
            // Slot 2 gets visual index 4 and slot 1 gets colour index 3, each marked assigned.
            // Other slots keep their defaults, which are unassigned.
            given.VisualSetIndexList[2] = 4;
            given.VisualSetUnassignedList[2] = false;
            given.ColorIndexList[1] = 3;
            given.ColorUnassignedList[1] = false;

            List<MVisualSetIndices> saved = new List<MVisualSetIndices>();
            // true makes the data edit an instance: CanEditResource is false, the indices come
            // from given, and the lambda records what SaveVisualSetIndices passes it.
            VisualSetEditorDialogData data = new VisualSetEditorDialogData(resource, true, null, given, indices => saved.Add(indices));

            Assert.False(data.VisualSet.CanEditResource);
            Assert.Equal(4UL, data.VisualSetIndices.VisualSetIndexList[2]);
            Assert.False(data.VisualSetIndices.VisualSetUnassignedList[2]);
            Assert.True(data.VisualSetIndices.VisualSetUnassignedList[0]);
            Assert.Equal(3UL, data.VisualSetIndices.ColorIndexList[1]);

            // Slot 2 is changed from 4 to 1 and then saved, so the callback runs once with 1.
            data.VisualSetIndices.VisualSetIndexList[2] = 1;
            data.SaveVisualSetIndices();

            Assert.Single(saved);
            Assert.Equal(1UL, saved[0].VisualSetIndexList[2]);
            // The callback gets a copy: later edits do not change what was saved.
            data.VisualSetIndices.VisualSetIndexList[2] = 7;
            Assert.Equal(1UL, saved[0].VisualSetIndexList[2]);
        }

        [Fact]
        public void ResourceIndicesAreWrittenBackIntoTheResource()
        {
            VisualSetResource resource = MakeVisualSetResource();
            // false makes the data edit the resource itself, so its indices are read from the
            // resource.
            VisualSetEditorDialogData data = new VisualSetEditorDialogData(resource, false);

            Assert.True(data.VisualSet.CanEditResource);
            Assert.Equal("TestSet", data.DebugName);
            // A new resource has every slot unassigned.
            Assert.All(data.VisualSetIndices.VisualSetUnassignedList, Assert.True);
            Assert.All(data.VisualSetIndices.ColorUnassignedList, Assert.True);

            ls.VisualSetIndices* edited = data.InternalVisualSetIndices;
            edited->mVisualIndex[0] = 2;
            // In the raw struct, 0 in mVisualUnassigned marks the slot as assigned.
            edited->mVisualUnassigned[0] = 0;
            VisualSet.InternalStructToRawIndices((ls.VisualSetResource*)resource.GetResource(), edited);

            // A new data object reads the resource again: slot 0 is now 2 and assigned, and slot 1
            // is untouched.
            VisualSetEditorDialogData reread = new VisualSetEditorDialogData(resource, false);
            Assert.Equal(2UL, reread.VisualSetIndices.VisualSetIndexList[0]);
            Assert.False(reread.VisualSetIndices.VisualSetUnassignedList[0]);
            Assert.True(reread.VisualSetIndices.VisualSetUnassignedList[1]);
        }

        [Fact]
        public void LastUsedPreviewVisualIsKeptOnTheResource()
        {
            VisualSetResource resource = MakeVisualSetResource();
            // The value set on the resource is read back unchanged.
            resource.LastUsedPreviewVisual = "8c5f9f6e-5b0e-4a53-a9b7-0f6f4b7b2b11";
            Assert.Equal("8c5f9f6e-5b0e-4a53-a9b7-0f6f4b7b2b11", resource.LastUsedPreviewVisual);
        }
    }
}
