/*
 * Gives the level template object its grid-visible root template id and a private teardown step
 * that hands disposal to DoDestroy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using BelraLor;
using LSFrameworkPluginCSharp;
using DortaLor;
using AlnoTix;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EoCPlugin
{
    [DisplayName("Level Template")]
    public unsafe partial class MLevelTemplate : MGameObjectTemplate
    {
        private static Vector3 m_GizmoOffset = new Vector3(0f, 5f, 0f);

        /// <summary>
        /// Overridden only to add Browsable(true); the getter returns the base value unchanged, so
        /// the grid shows the id without altering it.
        /// </summary>
        [Browsable(true)]
        public override System.Guid RootTemplateId
        {
            get
            {
                return base.RootTemplateId;
            }
        }

        private void DisposeLevelTemplate()
        {
            DoDestroy();
        }
    }
}
