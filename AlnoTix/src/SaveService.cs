/*
 * Keeps a list of pending save tasks that other code registers and removes, and resolves them when
 * the tool stops. Stop calls FlushSaveTasks, which lists each task's Info in a Yes/No/Cancel
 * message box. Yes runs every task, No cancels them, and Cancel returns false. Apart from Stop,
 * each IService hook is an empty no-op; the mouse handlers that return a value return false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlnoTix
{
  // Define the Save service
  public class SaveService : AlnoTix.IService
  {
    // Newer IService hooks that this service does not use.
    public virtual void OnClientGamePaused(object sender, EventArgs e) { }
    public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
    public virtual void OnLevelStarted(object sender, EventArgs e) { }
    public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
    public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
    public virtual void DragLeave(object sender, EventArgs e) { }

    //--------------------------------------------------------------------------------------------------
    // Public Interface
    //--------------------------------------------------------------------------------------------------
    #region Public Interface
    public virtual string Name
    {
      get { return "SaveService"; }
    }
    public virtual bool Initialize() { return true; }
    public virtual bool Start() { return true; }
    /// <summary>
    /// The result of FlushSaveTasks is returned, so a false result (a failed save or cancel, or the
    /// user choosing Cancel) is what Stop reports.
    /// </summary>
    public virtual bool Stop()
    {
      // Shutting down the tool, so we want to save tasks, if any
      return FlushSaveTasks();
    }

    public virtual void AddMenuItem() { }

    // Event handling
    public virtual void OnGameStarted(object sender, EventArgs e) { }
    public virtual void OnGameExits(object sender, EventArgs e) { }
    public virtual void OnGamePaused(object sender, EventArgs e) { }
    public virtual void OnGameUnpaused(object sender, EventArgs e) { }

    public virtual void OnLevelLoaded(object sender, EventArgs e) { }
    public virtual void OnLevelUnloaded(object sender, EventArgs e) { }
    public virtual void OnModuleLoaded(object sender, EventArgs e) { }
    public virtual void OnModuleUnloaded(object sender, EventArgs e) { }

    public virtual bool MouseUp(object sender, MouseEventArgs e) { return false; }
    public virtual void MouseDrag(object sender, DragEventArgs e) { }
    public virtual bool MouseMove(object sender, MouseEventArgs e) { return false; }
    public virtual bool MouseDown(object sender, MouseEventArgs e) { return false; }
    public virtual void MouseWheel(object sender, MouseEventArgs e) { }
    public virtual void DragDrop(object sender, DragEventArgs e) { }
    public virtual void KeyDown(object sender, KeyEventArgs e) { }
    public virtual void KeyUp(object sender, KeyEventArgs e) { }
    public virtual void KeyPress(object sender, KeyPressEventArgs e) { }
    public virtual void SaveLayout(object sender, EventArgs e) { }
    public virtual void LoadLayout(object sender, EventArgs e) { }
    public virtual void DoubleClick(object sender, MouseEventArgs e) { }
    public virtual void EnableUI() { }
    public virtual void DisableUI() { }

    // Special tasks
    public bool PerformSaveTasks()
    {
      int count;
      bool success = true;
      AlnoTix.SaveTask task = null;
      // Walks from the last task to the first, so the most recently added task executes first.
      for (count = m_SaveTasks.Count - 1; count >= 0; count--)
      {
        task = m_SaveTasks[count];
        // The &= operator does not short-circuit, so every task's DoExecute still runs after an
        // earlier one fails; the failure is remembered in success.
        success &= task.DoExecute();
      }

      // Clear the list, only if successfull
      if (success == true)
        m_SaveTasks.Clear();
     
      return success;
    }

    public bool CancelSaveTasks()
    {
      bool success = true;
      int count;
      AlnoTix.SaveTask task = null;
      // Unlike PerformSaveTasks, the loop condition checks success, so the first DoCancel that
      // returns false stops the loop and the older tasks are not cancelled.
      for (count = m_SaveTasks.Count - 1; count >= 0 && success; count--)
      {
        task = m_SaveTasks[count];
        success &= task.DoCancel();
      }

      // Clear the list, only if successfull
      if (success == true)
        m_SaveTasks.Clear();

      return success;
    }

    public bool FlushSaveTasks() 
    {
      // With no pending tasks, no dialog is shown and the method returns true.
      bool success = true;

      // Check for save tasks
      if (m_SaveTasks.Count != 0)
      {
        // Builds one bullet line per task from its Info, in the order the tasks were added. For
        // example, two tasks give two lines below the question.
        string message = "There are unsaved items. Do you want to save?\n\n";
        foreach (AlnoTix.SaveTask task in m_SaveTasks)
          message += ("  - " + task.Info + "\n");

        // Ask the user whether he wants to save or not...
        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(message, "Save items?", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);

        // Answered "Yes", perform the save tasks - return any success
        if (result == System.Windows.Forms.DialogResult.Yes)
          success &= PerformSaveTasks();
        // Answered "No", so cancel the save tasks instead of saving.
        else if (result == System.Windows.Forms.DialogResult.No)
          success &= CancelSaveTasks();
        // Canceled, return false so the tool does not exit
        else if (result == System.Windows.Forms.DialogResult.Cancel)
          success = false;
      }
      // A dialog result other than Yes, No or Cancel leaves success true.
      return success;
    }

    // Add to the Save tasks
    public void AddSaveTask(AlnoTix.SaveTask task)
    {
      // Contains stops the same task from being registered twice, so it is executed or cancelled
      // only once per flush.
      if (m_SaveTasks.Contains(task) == false)
        m_SaveTasks.Add(task);
    }

    public void RemoveSaveTask(AlnoTix.SaveTask task)
    {
      // List.Remove returns false and changes nothing when the task is not in the list, and here
      // that result is ignored.
      m_SaveTasks.Remove(task);
    }

    #endregion

    //--------------------------------------------------------------------------------------------------
    // Private
    //--------------------------------------------------------------------------------------------------
    #region Private
    private readonly List<AlnoTix.SaveTask> m_SaveTasks = new List<AlnoTix.SaveTask>();
    #endregion
  }
}
