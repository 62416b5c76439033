/*
 * Declares the host game as the editor sees it. It raises lifecycle events for the app, game,
 * session, level and module, and it binds and resizes the render window, starts, exits, loads and
 * pauses. Windows Forms mouse and keyboard input is forwarded to it. Bool results and parameters
 * are marshaled as one-byte values, and the cameras, current level and window sizes are exposed
 * read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AlnoTix
{
    public interface IGame
    {
        event EventHandler AppStopped;
 
        event EventHandler GameStarted;

        event EventHandler GameExits;
        event EventHandler GamePaused;
        event EventHandler GameResumed;
        event EventHandler ClientGamePaused;
        event EventHandler ClientGameResumed;

        event EventHandler SessionLoaded;
        event EventHandler SessionUnloaded;

        event EventHandler LevelLoaded;
        event EventHandler LevelStarted;
        event EventHandler LevelTemplateLoaded;
        event EventHandler LevelUnloaded;

        event EventHandler ModuleLoaded;
        event EventHandler ModuleUnloaded;

        event EventHandler EndFrame;
        
        // main interface for engine interop stuff
        void SetWindowHandle( IntPtr windowHandle );
        void Resize( IntPtr windowHandle );

        [return: MarshalAs( UnmanagedType.U1 )] bool Start();
        void Exit();

        /// <summary>
        /// Both StartLoading and StopLoading take a claimWorkerTicket flag, and IsLoading reports
        /// whether loading is under way.
        /// </summary>
        void StartLoading([MarshalAs( UnmanagedType.U1 )]bool claimWorkerTicket);
        void StopLoading( [MarshalAs( UnmanagedType.U1 )]bool claimWorkerTicket );
        [return: MarshalAs( UnmanagedType.U1 )] bool IsLoading();

        void PauseGame();
        void ResumeGame();

        void LoadModule( string module );

        void LostFocus();
        void ActivateFocus();

        /// <summary>
        /// The mouse up, down and move handlers return a bool to the caller, while MouseWheel and
        /// the key handlers return nothing.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )] bool MouseUp( Object sender, MouseEventArgs e );
        [return: MarshalAs( UnmanagedType.U1 )] bool MouseDown( Object sender, MouseEventArgs e );
        [return: MarshalAs( UnmanagedType.U1 )] bool MouseMove( Object sender, MouseEventArgs e );
        void MouseWheel( Object sender, MouseEventArgs e );
        void KeyDown( Object sender, KeyEventArgs e );
        void KeyUp( Object sender, KeyEventArgs e );
        void KeyPress( Object sender, KeyPressEventArgs e );
        /// <summary>
        /// Entity UUIDs arrive boxed as ValueType, so implementations must unbox them to their
        /// concrete struct type before use.
        /// </summary>
        void OnEntityDeleted( ValueType uuid );
        [return: MarshalAs( UnmanagedType.U1 )] bool PreDeleteEntity( ValueType uuid );

        Camera CurrentCamera { get; }
        string CurrentLevel { get; }
        Camera MainCamera { get; }
        Point MainWindowDimension { get; }
        Point WindowDimension { get; }
        /// <summary>
        /// The path is passed by ref, so the method can replace the caller's string in place.
        /// </summary>
        void VerifyAndUpdatePathForMod( ref string path );
    }
}
