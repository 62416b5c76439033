/*
 * Checks what the OBJ export descriptor writes for game objects built by hand in unmanaged memory.
 * MakeObject fills an IGameObject with an ANSI name, a flat xyz vertex array and a triangle index
 * list. A descriptor is given the objects and settings, then Export writes the file at m_File,
 * which is unique per test and deleted in Dispose. One test turns off groups and Z flipping to
 * check plain numbering, the other uses the defaults to check groups and the Z flip.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DortaLor;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Tools > Export selected objects (.obj): the export descriptor writes the meshes of the game
    /// objects it is given.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe class LevelEditingObjExportTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps each test's temporary file apart from other tests' files.
        /// </summary>
        private readonly string m_File = Path.Combine(Path.GetTempPath(), "objexport-" + Guid.NewGuid().ToString("N") + ".obj");

        public void Dispose()
        {
            if (File.Exists(m_File))
                File.Delete(m_File);
        }

        // A game object of the engine stand-in with a name and a triangle mesh.
        private static ls.IGameObject* MakeObject(string name, float[] vertices, int[] indices)
        {
            // AllocHGlobal does not clear memory, so a default struct is written over it before
            // any field is set.
            ls.IGameObject* gameObject = (ls.IGameObject*)Marshal.AllocHGlobal(sizeof(ls.IGameObject));
            *gameObject = new ls.IGameObject();
            gameObject->mName.mData = (sbyte*)Marshal.StringToHGlobalAnsi(name);
            gameObject->mVertices = (float*)Marshal.AllocHGlobal(sizeof(float) * vertices.Length);
            Marshal.Copy(vertices, 0, (IntPtr)gameObject->mVertices, vertices.Length);
            // Vertices are stored as flat x, y, z triples, so nine floats make three vertices.
            gameObject->mVertexCount = vertices.Length / 3;
            gameObject->mIndices = (int*)Marshal.AllocHGlobal(sizeof(int) * indices.Length);
            Marshal.Copy(indices, 0, (IntPtr)gameObject->mIndices, indices.Length);
            gameObject->mIndexCount = indices.Length;
            return gameObject;
        }

        [Fact]
        public void ExportWritesEachObjectsVerticesAndFaces_NumberedAcrossTheFile()
        {
            ls.IGameObject* triangle = MakeObject("Rock", new float[] { 0, 0, 0, 1, 0, 0, 0, 1, 0 }, new[] { 0, 1, 2 });
            // Crate is a four-vertex quad made of two triangles that share its first and third
            // corners.
            ls.IGameObject* quad = MakeObject("Crate", new float[] { 0, 0, 1, 1, 0, 1, 1, 1, 1.5f, 0, 1, 1 }, new[] { 0, 1, 2, 0, 2, 3 });

            int written = 0;
            using (OBJExportDescriptor descriptor = new OBJExportDescriptor())
            {
                // With groups off, each object starts with an "o" line, and with the flip off, z
                // is written unchanged.
                descriptor.ExportGroups = false;
                descriptor.FlipZ = false;
                descriptor.AddGameObject(triangle);
                descriptor.AddGameObject(null); // an object without a game object is skipped
                descriptor.AddGameObject(quad);
                // The null was not counted, so only the two real objects are held.
                Assert.Equal(2, descriptor.ObjectCount);
                // The callback receives how many objects were written.
                descriptor.Export(m_File, count => written = count);
            }

            Assert.Equal(2, written);
            string[] lines = File.ReadAllLines(m_File);
            // OBJ indices start at 1 and run across the whole file: Rock takes 1 to 3, so Crate's
            // indices 0, 2, 3 become 4, 6, 7; whole numbers have no decimals and 1.5 stays 1.5.
            Assert.Equal(new[]
            {
                "o Rock", "v 0 0 0", "v 1 0 0", "v 0 1 0", "f 1 2 3",
                "o Crate", "v 0 0 1", "v 1 0 1", "v 1 1 1.5", "v 0 1 1", "f 4 5 6", "f 4 6 7",
            }, lines, StringComparer.Ordinal);
        }

        [Fact]
        public void FlippingZ_NegatesZ_AndTurnsTheFacesRound_AsGroups()
        {
            ls.IGameObject* triangle = MakeObject("Rock", new float[] { 0, 0, 2, 1, 0, -3, 0, 1, 0 }, new[] { 0, 1, 2 });

            using (OBJExportDescriptor descriptor = new OBJExportDescriptor())
            {
                descriptor.AddGameObject(triangle);
                // The default settings are used here, and the callback may be null.
                descriptor.Export(m_File, null);
            }

            // With the defaults, each object is a "g" group, z is negated (2 becomes -2, -3
            // becomes 3), and each face's last two indices swap, so 0, 1, 2 is written as 1 3 2.
            Assert.Equal(new[] { "g Rock", "v 0 0 -2", "v 1 0 3", "v 0 1 0", "f 1 3 2" }, File.ReadAllLines(m_File), StringComparer.Ordinal);
        }
    }
}
