/*
 * Describes how a surface's visual is scattered: a visual resource id plus height, rotation,
 * scale, grid, spawn and radius settings. Some of these are exposed as attributed properties for a
 * property grid. MSurfaceVisualList shows itself as a count followed by resource names and
 * compares element by element. SurfaceVisualEditor gives a modal edit style to writable
 * properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using DortaLor;
using AlnoTix;
using System.Collections.Generic;

namespace EoCPlugin
{
    [Serializable]
    public class MSurfaceVisual
    {
        /// <summary>
        /// Public fields such as the height, rotation and scale ranges are not shown in the
        /// property grid, which lists properties rather than fields.
        /// </summary>
        public ESurfaceVisual m_VisualType;
        private string m_Visual;
        public float m_HeightMin;
        public float m_HeightMax;
        public int m_RotationMin;
        public int m_RotationMax;
        public float m_ScaleMin;
        public float m_ScaleMax;
        private int m_SpawnCell;
        private float m_GridSize;
        private float m_RandomPlacement;
        private float m_SurfaceRadiusMin;
        private float m_SurfaceRadiusMax;

        /// <summary>
        /// Every field except the type starts at the ResetProperties defaults.
        /// </summary>
        public MSurfaceVisual(ESurfaceVisual type)
        {
            m_VisualType = type;
            ResetProperties();
        }

        /// <summary>
        /// These defaults match the DefaultValue attributes below, so a fresh visual shows as
        /// unmodified in the grid. Scale starts at 1 and the ranges start at 0. m_VisualType is
        /// left as it is.
        /// </summary>
        public void ResetProperties()
        {
            m_Visual = "";
            m_HeightMax = 0.0f;
            m_HeightMin = 0.0f;
            m_RotationMax = 0;
            m_RotationMin = 0;
            m_ScaleMax = 1.0f;
            m_ScaleMin = 1.0f;
            m_GridSize = 4.0f;
            m_SpawnCell = 100;
            m_RandomPlacement = 0.0f;
            m_SurfaceRadiusMin = 0.0f;
            m_SurfaceRadiusMax = 0.0f;
        }

        /// <summary>
        /// A shallow copy is enough, since every field is a value type or an immutable string, so
        /// the clone shares no mutable state with the original.
        /// </summary>
        public MSurfaceVisual Clone()
        {
            return (MSurfaceVisual)this.MemberwiseClone();
        }

        /// <summary>
        /// Holds a resource GUID as a string. ToString parses it, so it must be empty or a valid
        /// Guid format.
        /// </summary>
        [TypeConverter(typeof(AbstractResourceTypeConverter))]
        [Description("The visual resource id used for this surface.\nResources can be managed in the Resource Manager.")]
        [DefaultValue("")]
        [Editor(typeof(MGameObjectPropertyEditor), typeof(UITypeEditor))]
        public string Visual
        {
            get
            {
                return m_Visual;
            }
            set
            {
                m_Visual = value;
            }
        }

        [DisplayName("Spawn Cell Count")]
        [Description("Amount of cells to spawn.")]
        [DefaultValue(100)]
        public int SpawnCell
        {
            get
            {
                return m_SpawnCell;
            }
            set
            {
                m_SpawnCell = value;
            }
        }

        [DefaultValue(4.0f)]
        [DisplayName("Grid Size")]
        [Description("Size of the grid.")]
        public float GridSize
        {
            get
            {
                return m_GridSize;
            }
            set
            {
                m_GridSize = value;
            }
        }

        [Description("Offset for random placement of visual.")]
        [DisplayName("Random Placement")]
        [DefaultValue(0.0f)]
        public float RandomPlacement
        {
            get
            {
                return m_RandomPlacement;
            }
            set
            {
                m_RandomPlacement = value;
            }
        }

        [Description("The minimum radius of the surface visual.")]
        [DefaultValue(0.0f)]
        [DisplayName("Minimum Surface Radius")]
        public float SurfaceRadiusMin
        {
            get
            {
                return m_SurfaceRadiusMin;
            }
            set
            {
                m_SurfaceRadiusMin = value;
            }
        }
        
        [Description("The maximum radius of the surface visual.")]
        [DefaultValue(0.0f)]
        [DisplayName("Maximum Surface Radius")]
        public float SurfaceRadiusMax
        {
            get
            {
                return m_SurfaceRadiusMax;
            }
            set
            {
                m_SurfaceRadiusMax = value;
            }
        }

        /// <summary>
        /// Returns the resource's name, or "&lt;null&gt;" when no id is set or the resource manager
        /// has no resource with that GUID.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(m_Visual))
            {
                DortaLor.Resource res;

                // new Guid throws FormatException for a string that is not in a valid Guid format.
                Guid guide = new Guid(m_Visual);
                res = ResourceManager.Instance.GetResource(guide);
                if (res != null)
                {
                    return res.Name;
                }
            }
            return "<null>";
        }
    }

    [System.Reflection.DefaultMember("Item")]
    public class MSurfaceVisualList : List<MSurfaceVisual>
    {
        /// <summary>
        /// Two visuals named Rock and Grass give "[2] Rock; Grass", and an empty list gives "[0] ".
        /// </summary>
        public override string ToString()
        {
            string output = "";
            foreach (MSurfaceVisual data in this)
            {
                if (String.IsNullOrEmpty(output))
                {
                    output = data.ToString();
                }
                else
                {
                    output += "; " + data.ToString();
                }
            }
            return String.Format("[{0}] ", this.Count) + output;
        }
        /// <summary>
        /// True only for another MSurfaceVisualList of the same count whose elements are pairwise
        /// Equal, and two empty lists are equal. MSurfaceVisual does not override Equals, so
        /// elements compare by reference and a list of clones is not equal to its source. The loop
        /// checks every element instead of stopping at the first mismatch.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = true;
            MSurfaceVisualList other = obj as MSurfaceVisualList;
            if(other != null && other.Count == this.Count)
            {
                for(int i = 0; i < other.Count; i++)
                {
                    result = other[i].Equals(this[i]) && result;
                }
                return result;
            }
            return false;
        }
    }
    /// <summary>
    /// Supplies only the edit style, using the same rule as the other editors here, and keeps the
    /// base EditValue.
    /// </summary>
    public class SurfaceVisualEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null && !context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }
    }
}
