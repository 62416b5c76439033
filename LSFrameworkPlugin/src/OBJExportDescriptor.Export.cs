using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace DortaLor
{
    /// <summary>
    /// The objects to export and the way they are written: one OBJ object (or group) per game
    /// object, its vertices, then its triangles as faces.
    /// </summary>
    public partial class OBJExportDescriptor
    {
        private bool m_ExportGroups = true;
        private bool m_FlipZ = true;

        /// <summary>
        /// Objects are written as OBJ groups ("g") rather than OBJ objects ("o").
        /// </summary>
        public bool ExportGroups
        {
            get { return m_ExportGroups; }
            set { m_ExportGroups = value; }
        }

        /// <summary>
        /// Z is negated, for tools whose Z axis points the other way; the faces are then wound the
        /// other way round so they keep facing out.
        /// </summary>
        public bool FlipZ
        {
            get { return m_FlipZ; }
            set { m_FlipZ = value; }
        }

        public unsafe int ObjectCount
        {
            get { return m_GameObjectList == null ? 0 : m_GameObjectList->mCount; }
        }

        /// <summary>
        /// Adds a game object whose mesh is to be written; null objects and objects without a mesh
        /// are skipped.
        /// </summary>
        public unsafe void AddGameObject(ls.IGameObject* gameObject)
        {
            if (gameObject == null || gameObject->mVertexCount == 0)
                return;
            if (m_GameObjectList == null)
            {
                m_GameObjectList = (ls.acq*)Marshal.AllocHGlobal(sizeof(ls.acq));
                m_GameObjectList->mItems = null;
                m_GameObjectList->mCount = 0;
            }
            int count = m_GameObjectList->mCount;
            ls.IGameObject** items = (ls.IGameObject**)Marshal.AllocHGlobal(IntPtr.Size * (count + 1));
            for (int i = 0; i < count; ++i)
                items[i] = m_GameObjectList->mItems[i];
            items[count] = gameObject;
            if (m_GameObjectList->mItems != null)
                Marshal.FreeHGlobal((IntPtr)m_GameObjectList->mItems);
            m_GameObjectList->mItems = items;
            m_GameObjectList->mCount = count + 1;
        }

        /// <summary>
        /// Writes the objects to the file. Vertex numbers run on across objects, as OBJ counts
        /// them from the start of the file. progress, when given, gets the number of objects
        /// written so far.
        /// </summary>
        public unsafe void Export(string fileName, Action<int> progress)
        {
            using (StreamWriter writer = new StreamWriter(fileName, false))
            {
                int vertexOffset = 1;
                for (int i = 0; i < ObjectCount; ++i)
                {
                    ls.IGameObject* gameObject = m_GameObjectList->mItems[i];
                    string name = gameObject->mName.mData != null ? new string(gameObject->mName.mData) : "Object" + i;
                    writer.WriteLine((m_ExportGroups ? "g " : "o ") + name);

                    for (int v = 0; v < gameObject->mVertexCount; ++v)
                    {
                        float* p = gameObject->mVertices + v * 3;
                        float z = m_FlipZ ? 0.0f - p[2] : p[2];
                        writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}", p[0], p[1], z));
                    }

                    for (int t = 0; t + 2 < gameObject->mIndexCount; t += 3)
                    {
                        int a = gameObject->mIndices[t] + vertexOffset;
                        int b = gameObject->mIndices[t + 1] + vertexOffset;
                        int c = gameObject->mIndices[t + 2] + vertexOffset;
                        if (m_FlipZ)
                            writer.WriteLine("f {0} {1} {2}", a, c, b);
                        else
                            writer.WriteLine("f {0} {1} {2}", a, b, c);
                    }

                    vertexOffset += gameObject->mVertexCount;
                    if (progress != null)
                        progress(i + 1);
                }
            }
        }

        /// <summary>
        /// Lets go of the gathered objects; the objects themselves belong to the engine.
        /// </summary>
        public unsafe void Clean()
        {
            if (m_GameObjectList != null)
            {
                if (m_GameObjectList->mItems != null)
                    Marshal.FreeHGlobal((IntPtr)m_GameObjectList->mItems);
                Marshal.FreeHGlobal((IntPtr)m_GameObjectList);
                m_GameObjectList = null;
            }
        }
    }
}
