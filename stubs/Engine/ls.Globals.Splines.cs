using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in for what the engine keeps of a spline template with its bank: its nodes (the position
// of each, in order; a "SplineNode" row each) and its looping flag, camera speed, field of view
// and camera target (a "Spline" row). A copy of a spline template gets nodes of its own.
namespace ls
{
    public static unsafe partial class Globals
    {
        private static bool IsSpline(GameObjectTemplate* template)
        {
            return Text(template->mTypeId) == "Spline";
        }

        /// <summary>
        /// The copy of a spline template takes copies of the source's nodes.
        /// </summary>
        private static void CopySplineNodes(GameObjectTemplate* source, GameObjectTemplate* copy)
        {
            if (!IsSpline(copy))
                return;
            SplineTemplate* from = (SplineTemplate*)source;
            SplineTemplate* spline = (SplineTemplate*)copy;
            spline->Nodes.Items = null;
            spline->Nodes.Size = 0;
            for (uint i = 0; i < from->Nodes.Size; ++i)
                AddSplineNode(spline, from->Nodes.Items[i]->Position);
        }

        private static void AddSplineNode(SplineTemplate* spline, Vector3 position)
        {
            SplineNodeProperties* node = (SplineNodeProperties*)Marshal.AllocHGlobal(sizeof(SplineNodeProperties));
            *node = new SplineNodeProperties { Position = position };
            SplineNodeProperties** items = (SplineNodeProperties**)Marshal.AllocHGlobal(IntPtr.Size * ((int)spline->Nodes.Size + 1));
            for (uint i = 0; i < spline->Nodes.Size; ++i)
                items[i] = spline->Nodes.Items[i];
            items[spline->Nodes.Size] = node;
            if (spline->Nodes.Items != null)
                Marshal.FreeHGlobal((IntPtr)spline->Nodes.Items);
            spline->Nodes.Items = items;
            spline->Nodes.Size++;
        }

        /// <summary>
        /// A spline template read again from its bank starts without nodes.
        /// </summary>
        private static void ClearSplineNodes(GameObjectTemplate* template)
        {
            if (!IsSpline(template))
                return;
            ((SplineTemplate*)template)->Nodes.Items = null;
            ((SplineTemplate*)template)->Nodes.Size = 0;
        }

        private static void WriteSplineRows(GameObjectTemplate* template, List<string[]> rows)
        {
            if (!IsSpline(template))
                return;
            SplineTemplate* spline = (SplineTemplate*)template;
            rows.Add(new[] { "Spline", spline->Looping.ToString(), Text(spline->Speed), Text(spline->FOV), Text(spline->Target) });
            for (uint i = 0; i < spline->Nodes.Size; ++i)
            {
                Vector3 position = spline->Nodes.Items[i]->Position;
                rows.Add(new[] { "SplineNode", Text(position.x), Text(position.y), Text(position.z) });
            }
        }

        /// <summary>
        /// Takes a spline's row; false for a row of another kind.
        /// </summary>
        private static bool ReadSplineRow(GameObjectTemplate* template, string[] row)
        {
            if ((row[0] != "Spline" && row[0] != "SplineNode") || !IsSpline(template))
                return false;
            SplineTemplate* spline = (SplineTemplate*)template;
            if (row[0] == "SplineNode")
            {
                AddSplineNode(spline, new Vector3 { x = Float(row[1]), y = Float(row[2]), z = Float(row[3]) });
                return true;
            }
            spline->Looping = bool.Parse(row[1]);
            spline->Speed = Float(row[2]);
            spline->FOV = Float(row[3]);
            spline->Target.Set(row[4]);
            return true;
        }
    }
}
