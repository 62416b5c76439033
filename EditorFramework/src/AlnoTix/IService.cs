/*
 * Defines the contract that editor services implement. Each service has a name, an
 * Initialize/Start/Stop lifecycle and a menu-item hook. It also takes handlers for game, level and
 * module events, Windows Forms mouse, drag and key input, layout save and load, and UI enable and
 * disable.
 */
using System;

namespace AlnoTix
{
    public interface IService
    {
        string Name { get; }

        bool Initialize();
        
        bool Start();
        bool Stop();
        void AddMenuItem();

        /// <summary>
        /// Every game, level and module hook has the EventHandler signature (object, EventArgs), so
        /// an implementation's method can be subscribed directly to a matching event.
        /// </summary>
        void OnGameStarted(object sender, EventArgs e);
        void OnGameExits(object sender, EventArgs e);
        void OnGamePaused(object sender, EventArgs e);
        void OnGameUnpaused(object sender, EventArgs e);
        void OnClientGamePaused(object sender, EventArgs e);
        void OnClientGameUnpaused(object sender, EventArgs e);

        void OnLevelLoaded(object sender, EventArgs e);
        void OnLevelStarted(object sender, EventArgs e);
        void OnLevelTemplateLoaded(object sender, EventArgs e);
        void OnLevelUnloaded(object sender, EventArgs e);

        void OnModuleLoaded(object sender, EventArgs e);
        void OnModuleUnloaded(object sender, EventArgs e);

        /// <summary>
        /// MouseUp, MouseMove and MouseDown return a bool, while MouseWheel and the drag handlers
        /// return nothing, so only the first three can report a result to the caller.
        /// </summary>
        bool MouseUp(object sender, System.Windows.Forms.MouseEventArgs eventArgs);
        bool MouseMove(object sender, System.Windows.Forms.MouseEventArgs eventArgs);
        bool MouseDown(object sender, System.Windows.Forms.MouseEventArgs eventArgs);
        void MouseWheel(object sender, System.Windows.Forms.MouseEventArgs eventArgs);
        void DragEnter(object sender, System.Windows.Forms.DragEventArgs eventArgs);
        void MouseDrag(object sender, System.Windows.Forms.DragEventArgs eventArgs);
        void DragLeave(object sender, EventArgs eventArgs);
        void DragDrop(object sender, System.Windows.Forms.DragEventArgs eventArgs);

        void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e);
        void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e);
        void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e);
        void DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e);

        /// <summary>
        /// SaveLayout and LoadLayout are also EventHandler-shaped, so they can be wired straight to
        /// UI events.
        /// </summary>
        void SaveLayout(object sender, EventArgs e);
        void LoadLayout(object sender, EventArgs e);

        void EnableUI();
        void DisableUI();
    }
}
