/*
 * Declares an editor tool mode with a name, icon, tooltip and bound button, plus optional settings
 * in Options. It can be activated or deactivated and receives mouse, drag-and-drop and keyboard
 * events from its sender. ProcessKeys reads a raw key-state buffer through an unsafe pointer
 * alongside the elapsed time, and Update advances the mode with the current and elapsed time.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AlnoTix
{
    public interface IInteractionMode
    {
        object Sender { get; }

        string Name { get; }
        System.Drawing.Image Icon { get; }
        string ToolTip { get; }
        bool IsActive { [return: MarshalAs( UnmanagedType.U1 )] get; }
        InteractionModeButton Button { get; set; }

        // additional editor options that only this interaction mode will use.
        // can provide anonymous object that has Properties to be displayed
        // in the property grid, or an instance of a class.
        object Options { get; }

        /// <summary>
        /// Activate and Deactivate return a success bool that is marshaled as one byte.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )] bool Activate();
        [return: MarshalAs( UnmanagedType.U1 )] bool Deactivate();

        void MouseUp( object sender, MouseEventArgs e );
        void MouseDown( object sender, MouseEventArgs e );
        void DoubleClick( object sender, MouseEventArgs e );
        void MouseMove( object sender, MouseEventArgs e );
        void MouseDrag( object sender, DragEventArgs e );
        void MouseWheel( object sender, MouseEventArgs e );

        void DragDrop( object sender, DragEventArgs e );
        void DragEnter( object sender, DragEventArgs e );
        void DragLeave( object sender, System.EventArgs e );

        void KeyPress( object sender, KeyPressEventArgs e );
        void KeyDown( object sender, KeyEventArgs e );
        void KeyUp( object sender, KeyEventArgs e );

        /// <summary>
        /// keys is an unmanaged byte buffer whose length the signature does not carry.
        /// Implementations need unsafe code and must read only the range the caller provides.
        /// </summary>
        unsafe void ProcessKeys( byte* keys, float deltaTime );

        void Update( double currentTime, float deltaTime );

        [return: MarshalAs( UnmanagedType.U1 )] bool RequestActivated();
    }
}
