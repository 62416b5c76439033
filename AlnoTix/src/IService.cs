/*
 * Declares a pluggable editor service with a name, Initialize, Start and Stop calls that return
 * bools, and a menu item. Its lifecycle handlers use the (sender, EventArgs) signature, so they
 * can be subscribed to IGame's matching events. It also receives mouse, drag and key input, saves
 * and loads its layout, and can enable or disable its UI.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AlnoTix
{
    public interface IService
    {
        string Name { get; }

        [return: MarshalAs( UnmanagedType.U1 )] bool Initialize();
        [return: MarshalAs( UnmanagedType.U1 )] bool Start();
        [return: MarshalAs( UnmanagedType.U1 )] bool Stop();

        void AddMenuItem();

        void OnGameStarted(object sender, EventArgs e);
        void OnGameExits(object sender, EventArgs e);
        void OnGamePaused(object sender, EventArgs e);
        /// <summary>
        /// The "Unpaused" handler names differ from IGame's GameResumed and ClientGameResumed
        /// events, so wire them by meaning rather than by name.
        /// </summary>
        void OnGameUnpaused(object sender, EventArgs e);
        void OnClientGamePaused(object sender, EventArgs e);
        void OnClientGameUnpaused(object sender, EventArgs e);
        void OnLevelLoaded(object sender, EventArgs e);
        void OnLevelStarted(object sender, EventArgs e);
        void OnLevelTemplateLoaded(object sender, EventArgs e);
        void OnLevelUnloaded(object sender, EventArgs e);
        void OnModuleLoaded(object sender, EventArgs e);
        void OnModuleUnloaded( object sender, EventArgs e );
        /// <summary>
        /// As in IGame, the mouse up, move and down handlers return a bool, while the drag, wheel
        /// and key handlers return void.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )] bool MouseUp( Object sender, MouseEventArgs eventArgs );
        void MouseDrag( object sender, DragEventArgs eventArgs );
        [return: MarshalAs( UnmanagedType.U1 )] bool MouseMove( Object sender, MouseEventArgs eventArgs );
        [return: MarshalAs( UnmanagedType.U1 )] bool MouseDown( Object sender, MouseEventArgs eventArgs );
        void MouseWheel( Object sender, MouseEventArgs eventArgs );
        void DragEnter( object sender, DragEventArgs eventArgs );
        void DragLeave( object sender, EventArgs eventArgs );
        void DragDrop( Object sender, DragEventArgs eventArgs );
        void KeyDown( object sender, KeyEventArgs e );
        void KeyUp( object sender, KeyEventArgs e );
        void KeyPress( object sender, KeyPressEventArgs e );
        void DoubleClick(object sender, MouseEventArgs e);
        void SaveLayout(object sender, EventArgs e);
        void LoadLayout(object sender, EventArgs e);

        void EnableUI();
        void DisableUI();
    }

    /// <summary>
    /// Delegate types for void callbacks that take either nothing or a bool marshaled as one byte.
    /// </summary>
    public delegate void VoidBoolDelegate( [MarshalAs(UnmanagedType.U1)] bool p0 );
    public delegate void VoidVoidDelegate();
}
