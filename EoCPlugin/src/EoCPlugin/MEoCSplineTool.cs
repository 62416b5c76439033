using System;
using System.Collections.Generic;
using BelraLor;
using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Spline tool of the plugin.
    /// </summary>
    public sealed class MEoCSplineTool : MSplineTool
    {
        /// <summary>
        /// Singleton instance of the spline tool.
        /// </summary>
        public static readonly MEoCSplineTool EocInstance = new MEoCSplineTool();

        /// <summary>
        /// Creates the spline tool and registers it as the current spline tool.
        /// </summary>
        public MEoCSplineTool()
        {
            // The static instance is created when the class is first used and replaces
            // MSplineTool.Instance; creating another instance later also replaces it.
            MSplineTool.Instance = this;
            AddTemplateType(MSplineType.s_Name);
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MEoCSpline(owner, template);
        }

        /// <summary>
        /// Writes the level's splines (one row each: GUID, name, root template) through the
        /// engine's object writer.
        /// </summary>
        public override unsafe bool DoSaveInternal(Path fileName)
        {
            List<string[]> rows = new List<string[]>();
            foreach (Entity entity in Objects.Values)
            {
                MSpline spline = entity as MSpline;
                if (spline != null)
                    rows.Add(new[] { spline.GUID.ToString(), spline.Name, spline.RootTemplate ?? string.Empty });
            }
            return ls.Globals.ObjectVisitor_Write(null, fileName.ToString(), rows);
        }

        /// <summary>
        /// Takes the splines that the engine read with the level; the tool forgets its selection.
        /// </summary>
        protected override void InitLocals(ValueType levelTemplateId)
        {
            SetSelectedSpline(null);
            LoadLocals();
        }
    }
}
