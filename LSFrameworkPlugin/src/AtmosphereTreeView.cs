/*
 * A tree view that hosts editor controls beside its nodes. A node's Tag holds a control, and each
 * hosted control's Tag points back to its node. Expanding or collapsing a node adds or removes
 * those controls from Controls. After each expand, collapse, wheel or scroll-thumb message,
 * UpdateChildren moves every hosted control to its node's current position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DortaLor;
using BelraLor;


namespace DortaLor
{
    public class AtmosphereTreeView:TreeView
    {
        //
        // Member variables
        //
        protected System.ComponentModel.Container components = null; // Required designer variable.


        //
        // Constructor
        //
        public AtmosphereTreeView()
        {
            try
            {
                // This call is required by the Win Form Designer.
                InitializeComponent();
                DrawMode = TreeViewDrawMode.OwnerDrawAll;
                BeforeCollapse += new TreeViewCancelEventHandler(this.OnBeforeCollapse);
                AfterCollapse += new TreeViewEventHandler(this.OnAfterCollapse);
                BeforeExpand += new TreeViewCancelEventHandler(this.OnBeforeExpand);
                AfterExpand += new TreeViewEventHandler(this.OnAfterExpand);
                DrawNode += new DrawTreeNodeEventHandler(this.OnDrawNode);
            }
            catch (Exception)
            {
                // Releases the base control before rethrowing, so a failed construction does not
                // leave it undisposed.
                base.Dispose(true);
                throw;
            }
        }

        //
        // WndProc Routines
        //
        protected override void WndProc(ref Message m)
        {
            // The base handler scrolls first, so node bounds are already updated when the controls
            // are repositioned.
            base.WndProc(ref m);
            if (m.Msg == 0x20a) // WM_MOUSEWHEEL
                this.UpdateChildren();
            else if (m.Msg == 0x115) // WM_VSCROLL
            {
                // The scroll code is the low word of wParam.
                int scrollCode = (int)m.WParam & 0xffff;
                if (scrollCode == 0x5 || scrollCode == 0x8) // SB_THUMBTRACK or SB_ENDSCROLL
                    UpdateChildren();
            }
        }

        void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }


        //
        // Tree Routines
        //
        void OnBeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // A node with no Tag is a grouping node, so the controls of its children are removed
            // instead of its own.
            if (e.Node.Tag == null)
            {
                foreach (TreeNode node in e.Node.Nodes)
                {
                    Controls.Remove((Control)node.Tag);
                }
            }
            else
            {
                Controls.Remove((Control)e.Node.Tag);
            }
        }

        void OnAfterCollapse(object sender, TreeViewEventArgs e)
        {
            UpdateChildren();
        }

        void OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Tag == null)
            {
                foreach (TreeNode node in e.Node.Nodes)
                {
                    // Only children that were expanded get their controls back, matching what
                    // OnBeforeCollapse removed.
                    if (node.IsExpanded)
                        Controls.Add((Control)node.Tag);
                }
            }
            else
            {
                Controls.Add((Control)e.Node.Tag);
            }
        }

        void OnAfterExpand(object sender, TreeViewEventArgs e)
        {
            UpdateChildren();
        }

        void OnDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            Rectangle nodeBounds = e.Bounds;
            if (nodeBounds.IsEmpty == false)
            {
                // The exact type is compared, so subclasses of ColorEditorControl are not painted
                // here.
                if (e.Node.Tag != null && e.Node.Tag.GetType() == typeof(ColorEditorControl))
                {
                    Rectangle nodeFullBounds = e.Bounds;
                    ((ColorEditorControl)e.Node.Tag).PaintControl(e.Graphics, nodeFullBounds);
                }
                // Default drawing is used for top-level nodes, for children of untagged nodes, and
                // for children of collapsed parents.
                if (e.Node.Parent == null || e.Node.Parent.Tag == null || !e.Node.Parent.IsExpanded)
                    e.DrawDefault = true;
            }
        }
        public void UpdateChildren()
        {
            // Each hosted control's Tag must be a TreeNode. Non-reset controls also need a node
            // with at least one child.
            foreach (Control control in Controls)
            {
                TreeNode node = control.Tag as TreeNode;
                if (control.GetType() == typeof(LSFrameworkPluginCSharp.AtmospherePlugin.ResetButton))
                {
                    Rectangle fullBounds = node.Bounds;
                    Point newLocation = fullBounds.Location;
                    // A reset button keeps its own node's row at a fixed X. For a node at Y=40 it
                    // goes to (155, 40).
                    newLocation.X = 155;
                    control.Location = newLocation;
                }
                else
                {
                    // Other controls are aligned to the left edge at the row of the node's first
                    // child.
                    Rectangle rectangle = node.FirstNode.Bounds;
                    Point location = rectangle.Location;
                    location.X = 0;
                    control.Location = location;
                }
            }
        }
        protected override unsafe void OnHandleCreated(EventArgs e)
        {
            IntPtr handle = Handle;
            // The message is sent to the native window before the base handler runs.
            Module1.SendMessageW((HWND__*)handle.ToPointer(), 0x112C, 4UL, 4L);
            base.OnHandleCreated(e);
        }



        //
        // Windows Form Designer generated code
        //
        protected void InitializeComponent()
        {
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    // Runs in finally, so the base control is disposed even if disposing
                    // components throws.
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
