using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

// Stand-in for the game's values of the engine's templates and for the shape of a trigger
// template. A game value (an item's or character's fade, passability, sound, blocker and AI bound
// settings, treasure, scripts, ...) is kept under its name as the texts the game writes for it; a
// trigger template has its own colour, and its shape is its physics type with a sphere's radius,
// a box's extents or a polygon's height and points. Both are written with the template's bank
// ("GameValue" and "TriggerShape" rows) and read back; a copy of a template takes the values, the
// colour and the shape.
namespace ls
{
    public static unsafe partial class Globals
    {
        private static readonly Dictionary<IntPtr, Dictionary<string, string[]>> s_TemplateValues = new Dictionary<IntPtr, Dictionary<string, string[]>>();

        /// <summary>
        /// The texts of the template's game value; null when it has none of that name.
        /// </summary>
        public static string[] Template_GetValue(GameObjectTemplate* template, string name)
        {
            Dictionary<string, string[]> values;
            string[] value;
            return template != null && s_TemplateValues.TryGetValue((IntPtr)template, out values) && values.TryGetValue(name, out value) ? (string[])value.Clone() : null;
        }

        public static void Template_SetValue(GameObjectTemplate* template, string name, string[] value)
        {
            Dictionary<string, string[]> values;
            if (!s_TemplateValues.TryGetValue((IntPtr)template, out values))
                s_TemplateValues[(IntPtr)template] = values = new Dictionary<string, string[]>();
            values[name] = (string[])value.Clone();
        }

        private static bool IsTrigger(GameObjectTemplate* template)
        {
            return Text(template->mTypeId) == "trigger";
        }

        /// <summary>
        /// A trigger template gets a colour of its own (red, green, blue, alpha).
        /// </summary>
        private static void OwnTriggerColor(GameObjectTemplate* template, float* source)
        {
            GameObjects.TriggerTemplate* trigger = (GameObjects.TriggerTemplate*)template;
            trigger->Color = (float*)Marshal.AllocHGlobal(4 * sizeof(float));
            for (int i = 0; i < 4; ++i)
                trigger->Color[i] = source != null ? source[i] : 0.0f;
        }

        /// <summary>
        /// The copy takes the source's game values and, for a trigger, its colour and shape (its
        /// own copies of them).
        /// </summary>
        private static void CopyTemplateValues(GameObjectTemplate* source, GameObjectTemplate* copy)
        {
            Dictionary<string, string[]> values;
            s_TemplateValues.Remove((IntPtr)copy);
            if (s_TemplateValues.TryGetValue((IntPtr)source, out values))
                s_TemplateValues[(IntPtr)copy] = values.ToDictionary(value => value.Key, value => (string[])value.Value.Clone());
            CopySplineNodes(source, copy);
            if (!IsTrigger(copy))
                return;
            GameObjects.TriggerTemplate* from = (GameObjects.TriggerTemplate*)source;
            GameObjects.TriggerTemplate* trigger = (GameObjects.TriggerTemplate*)copy;
            OwnTriggerColor(copy, from->Color);
            if (from->PhysicsData == null)
                return;
            trigger->PhysicsData = null;
            trigger->ChangeTriggerPhysicsType(from->PhysicsType);
            switch (from->PhysicsType)
            {
                case GameObjects.ETriggerPhysicsType.TPT_Sphere:
                    *(GameObjects.SpherePhysicsData*)trigger->PhysicsData = *(GameObjects.SpherePhysicsData*)from->PhysicsData;
                    break;
                case GameObjects.ETriggerPhysicsType.TPT_Box:
                    *(GameObjects.BoxPhysicsData*)trigger->PhysicsData = *(GameObjects.BoxPhysicsData*)from->PhysicsData;
                    break;
                default:
                    GameObjects.PolyPhysicsData* poly = (GameObjects.PolyPhysicsData*)trigger->PhysicsData;
                    *poly = *(GameObjects.PolyPhysicsData*)from->PhysicsData;
                    poly->Points = (void*)Marshal.AllocHGlobal(Math.Max(1, poly->NumPoints) * sizeof(PointRecord));
                    Buffer.MemoryCopy(((GameObjects.PolyPhysicsData*)from->PhysicsData)->Points, poly->Points, poly->NumPoints * sizeof(PointRecord), poly->NumPoints * sizeof(PointRecord));
                    break;
            }
        }

        /// <summary>
        /// A template read again from its bank starts without game values or shape.
        /// </summary>
        private static void ClearTemplateValues(GameObjectTemplate* template)
        {
            s_TemplateValues.Remove((IntPtr)template);
            ClearSplineNodes(template);
            if (IsTrigger(template))
            {
                GameObjects.TriggerTemplate* trigger = (GameObjects.TriggerTemplate*)template;
                trigger->PhysicsType = GameObjects.ETriggerPhysicsType.TPT_Sphere;
                trigger->PhysicsData = null;
                if (trigger->Color == null)
                    OwnTriggerColor(template, null);
            }
        }

        private static void WriteTemplateValueRows(GameObjectTemplate* template, List<string[]> rows)
        {
            Dictionary<string, string[]> values;
            if (s_TemplateValues.TryGetValue((IntPtr)template, out values))
            {
                foreach (KeyValuePair<string, string[]> value in values)
                    rows.Add(new[] { "GameValue", value.Key }.Concat(value.Value).ToArray());
            }
            WriteSplineRows(template, rows);
            GameObjects.TriggerTemplate* trigger = (GameObjects.TriggerTemplate*)template;
            if (!IsTrigger(template) || trigger->PhysicsData == null)
                return;
            List<string> shape = new List<string> { "TriggerShape", ((int)trigger->PhysicsType).ToString(CultureInfo.InvariantCulture) };
            switch (trigger->PhysicsType)
            {
                case GameObjects.ETriggerPhysicsType.TPT_Sphere:
                    shape.Add(Text(((GameObjects.SpherePhysicsData*)trigger->PhysicsData)->Radius));
                    break;
                case GameObjects.ETriggerPhysicsType.TPT_Box:
                    GameObjects.BoxPhysicsData* box = (GameObjects.BoxPhysicsData*)trigger->PhysicsData;
                    shape.AddRange(new[] { Text(box->BoundaryX), Text(box->BoundaryY), Text(box->BoundaryZ) });
                    break;
                default:
                    GameObjects.PolyPhysicsData* poly = (GameObjects.PolyPhysicsData*)trigger->PhysicsData;
                    shape.Add(Text(poly->Height));
                    for (int i = 0; i < poly->NumPoints; ++i)
                        shape.AddRange(new[] { Text(((PointRecord*)poly->Points)[i].X), Text(((PointRecord*)poly->Points)[i].Y) });
                    break;
            }
            rows.Add(shape.ToArray());
        }

        private static void ReadTemplateValueRow(GameObjectTemplate* template, string[] row)
        {
            if (ReadSplineRow(template, row))
                return;
            if (row[0] == "GameValue")
            {
                Template_SetValue(template, row[1], row.Skip(2).ToArray());
                return;
            }
            if (row[0] != "TriggerShape" || !IsTrigger(template))
                return;
            GameObjects.TriggerTemplate* trigger = (GameObjects.TriggerTemplate*)template;
            trigger->ChangeTriggerPhysicsType((GameObjects.ETriggerPhysicsType)int.Parse(row[1], CultureInfo.InvariantCulture));
            switch (trigger->PhysicsType)
            {
                case GameObjects.ETriggerPhysicsType.TPT_Sphere:
                    ((GameObjects.SpherePhysicsData*)trigger->PhysicsData)->Radius = Float(row[2]);
                    break;
                case GameObjects.ETriggerPhysicsType.TPT_Box:
                    *(GameObjects.BoxPhysicsData*)trigger->PhysicsData = new GameObjects.BoxPhysicsData { BoundaryX = Float(row[2]), BoundaryY = Float(row[3]), BoundaryZ = Float(row[4]) };
                    break;
                default:
                    GameObjects.PolyPhysicsData* poly = (GameObjects.PolyPhysicsData*)trigger->PhysicsData;
                    poly->Height = Float(row[2]);
                    poly->NumPoints = (row.Length - 3) / 2;
                    PointRecord* points = (PointRecord*)Marshal.AllocHGlobal(Math.Max(1, poly->NumPoints) * sizeof(PointRecord));
                    for (int i = 0; i < poly->NumPoints; ++i)
                        points[i] = new PointRecord { X = Float(row[3 + 2 * i]), Y = Float(row[4 + 2 * i]) };
                    poly->Points = points;
                    break;
            }
        }
    }
}
