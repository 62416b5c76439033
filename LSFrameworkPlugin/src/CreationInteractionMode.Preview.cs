using System;
using System.Runtime.InteropServices;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The scene the level view renders; the creation preview is attached to it.
    /// </summary>
    internal static unsafe class BelmeVo
    {
        public static ls.GameRenderView* Instance
        {
            get { return Module1.GetGameRenderView(); }
        }
    }

    /// <summary>
    /// Gives the scene of a render view.
    /// </summary>
    internal static unsafe class WeldeLia
    {
        private static ls.Scene* s_Scene;

        public static ls.Scene* Create(ls.GameRenderView* renderView)
        {
            if (renderView == null)
                return null;
            if (s_Scene == null)
            {
                s_Scene = (ls.Scene*)Marshal.AllocHGlobal(sizeof(ls.Scene));
                *s_Scene = default(ls.Scene);
            }
            return s_Scene;
        }
    }

    public partial class CreationInteractionMode
    {
        private static Random s_CreationRandom = new Random();

        /// <summary>
        /// Places new objects made from the selected templates where the mouse is clicked.
        /// </summary>
        public CreationInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
            name = "Create";
            m_Options = CreationInteractionModeOptions.Load();
            m_NextRotation = Vector3.Zero;
            m_NextScale = 1.0f;
            m_SelectionChangedEventHandler = new EventHandler<SelectionEventArgs>(OnSelectionChanged);
        }

        /// <summary>
        /// Seeds the random numbers that creation draws, so a placement repeats its preview.
        /// </summary>
        private static void srand(uint seed)
        {
            s_CreationRandom = new Random(unchecked((int)seed));
        }

        private static float roundf(float value)
        {
            return (float)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Shows the entity's visual as the preview.
        /// </summary>
        private unsafe void CreatePreviewVisual(Entity entity)
        {
            if (m_PreviewVisual == null)
                m_PreviewVisual = new CreationInteractionModePreviewVisual();
            m_PreviewVisual.RemoveAllAttachedVisuals(true);
            m_PreviewRand = s_CreationRandom.Next();

            string visualId = entity.VisualResourceID;
            if (!string.IsNullOrEmpty(visualId))
            {
                ls.Visual* visual = ls.Globals.Visual_Create(visualId);
                if (visual != null)
                {
                    m_PreviewVisual.SetAttachedVisual(visual, true);
                    m_PreviewVisual.AddPreviewMaterialToAttachedVisuals();
                }
            }
            SetVisualVisible(true);
        }

        /// <summary>
        /// Puts the preview where the next object goes, turned and scaled as it will be, in the
        /// preview colour.
        /// </summary>
        private void ApplyOptionsToVisual()
        {
            CreationInteractionModePreviewVisual preview = m_PreviewVisual;
            if (preview == null)
                return;
            preview.SetWorldTransform(m_PlacingPosition.X, m_PlacingPosition.Y, m_PlacingPosition.Z,
                m_NextRotation.X, m_NextRotation.Y, m_NextRotation.Z, m_NextScale);
            System.Windows.Media.Color color = m_Options.PreviewVisualColor;
            preview.SetPreviewMaterialColor(color.A, color.R, color.G, color.B);
        }
    }
}
