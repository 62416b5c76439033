
/*
 * Abstract base for wall editing modes, layered on the framework's select mode and reading wall
 * state from the MWallManager singleton. A derived class supplies the name and icon through the
 * protected fields. Deactivating clears selected wall pieces and intersections before the base
 * deactivates, every mouse release marks the manager's default file as modified, and mouse moves
 * with the pan button are withheld from the base selection logic.
 */
using DortaLor;
using AlnoTix;
using System.Windows.Forms;
using System.Drawing;

namespace EoCPlugin
{
    public abstract class WallInteractionMode : AlnoTix.SelectInteractionMode
    {
        public MWallManager WallManager
        {
            get { return MWallManager.Instance; }
        }

        protected string m_Name = null;
        public override string Name
        {
            get { return m_Name; }
        }

        protected Image m_Icon = null;
        public override System.Drawing.Image Icon
        {
            get { return m_Icon; }
        }


        public override bool Activate()
        {
            base.Activate();

            return true;
        }


        public override bool Deactivate()
        {
            MWallManager.Instance.ClearSelectedWallPieces();
            MWallManager.Instance.ClearSelectedIntersections();
            base.Deactivate();

            return true;
        }


        public override void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            base.KeyDown(sender, e);
        }

        public override void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            base.KeyUp(sender, e);
        }


        public override void MouseUp(object sender, MouseEventArgs e)
        {
            MWallManager.Instance.AddModifiedFile(MWallManager.Instance.DefaultFileName);

            base.MouseUp(sender, e);
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != AlnoTix.LookInteractionMode.ControlScheme.PanButton)
                base.MouseMove(sender, e);
        }


        /// <summary>
        /// Passes null as the first base argument and, as the second, the object whose input events
        /// the mode listens to.
        /// </summary>
        protected WallInteractionMode(object senderToListenTo) : base(null, senderToListenTo)
        {
        }
    }
}
