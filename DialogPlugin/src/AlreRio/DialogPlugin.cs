using System;
using BelraLor;
using AlnoTix;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Runtime.InteropServices;
using LSDialogs;

/// Main plugin class for giving LSDialogs features to an engine based on level editor
namespace AlreRio
{
   public partial class DialogPlugin : IPlugin, IUpdateable
   {
      /// <summary>
      /// Static, so every plugin instance and every window share one import interface; Stop hands
      /// this instance to its Shutdown.
      /// </summary>
      private static IDialogGameImports s_Imports = null;
      /// <summary>
      /// Static and updated by window activation, so it follows whichever editor window was focused
      /// last, not the one that was opened last.
      /// </summary>
      private static IDialog s_ActiveDialog = null;

      /// <summary>
      /// Holds MMainDialogForm objects in the order they were opened; CreateOrSwitchToDialogEditor
      /// reads the last entry as the window it just created.
      /// </summary>
      private ArrayList m_DialogInstances;
      private MDialogTemplateFactory m_TemplateFactory;
      private unsafe TemplateManager * m_NativeTemplateManager;
      private MDialogPluginInterface m_DialogPluginInterface;

      /// the only constructor
      public unsafe DialogPlugin()
      {
         m_TemplateFactory = null;
         // A zero pointer marks that no native template manager exists, so Stop skips Destroy.
         m_NativeTemplateManager = (TemplateManager *)0;
         // default interface
        m_DialogPluginInterface = new MDialogPluginInterface();
      }

      /// <summary>
      /// Plugin init function. Must only be called when the toolframework is already initialized.
      /// </summary>
      /// <returns>true, if everything is ok</returns>
      [return:  MarshalAs(UnmanagedType.U1)]
      public override bool Init()
      {
		return true;
      }

      /// <summary>
      /// Starts the dialog editor
      /// </summary>
      /// <returns></returns>
      [return:  MarshalAs(UnmanagedType.U1)]
      public override bool Start()
      {
         return Start(false); //non-modal version
      }

      /// <summary>
      /// Releases the plugin
      /// </summary>
      /// <returns>true, if everything is ok</returns>
      [return:  MarshalAs(UnmanagedType.U1)]
      public override unsafe bool Stop()
      {
         // Each form is shut down before it is disposed. Clear runs after the loop because
         // removing entries while iterating would break the enumeration.
         foreach(MMainDialogForm form in m_DialogInstances)
         {
            form.Shutdown();
            form.Dispose();
         }
         m_DialogInstances.Clear();

         // cleanup all communication interfaces
         if (m_DialogPluginInterface != null)
            m_DialogPluginInterface.Dispose();
         // Set to null after Dispose so later calls find no disposed interface; methods that use
         // it directly will then throw.
         m_DialogPluginInterface = null;
         
         // destroy the template factory
         if (m_TemplateFactory is IDisposable)
           (m_TemplateFactory as IDisposable).Dispose();

         // Only a non-zero pointer is passed to Destroy.
         if (m_NativeTemplateManager != null)
            Destroy(m_NativeTemplateManager);
         
         // shutdown the interface
         if (s_Imports != null)
            s_Imports.Shutdown(this);

         // The tick service may not be registered, so the result is null-checked before the plugin
         // is unregistered as updateable.
         TickService tickService = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
         if(tickService!=null)
            tickService.RemoveUpdateableObject(this);

         return true;
      }

      /// <summary>
      /// Registers a node constructor with the plugin.
      /// </summary>
      /// <param name="constructor">reference to the constructor</param>
      public void RegisterNodeConstructor(IDialogNodeConstructionInfo constructor)
      {
         // A null constructor is ignored without error.
         if (constructor != null)
            MDialogNodeFactory.GetInstance().RegisterDialogNodeConstructionInfo(constructor);

      }

      /// <summary>
      /// Registers the dialog game import interface. This can be null, in this case
      /// the dialog game resource browser is not registered with the asset manager
      /// browser.
      /// </summary>
      /// <param name="imp"></param>
      public static void SetGameImports(IDialogGameImports imp)
      {
         s_Imports = imp;
      }

      /// <summary>
      /// Returns the dialog game import interface.
      /// </summary>
      /// <returns></returns>
      public static IDialogGameImports GetGameImports()
      {
         return s_Imports;
      }

      /// <summary>
      /// Returns the currently active dialog, or null, if none is active.
      /// </summary>
      /// <returns>the currently active dialog or null</returns>
      public static IDialog GetActiveDialog()
      {
         return s_ActiveDialog;
      }
      
      public MDialogPluginInterface GetDialogPluginInterface()
      {
          return m_DialogPluginInterface;
      }

      public void SetDialogPluginInterface(MDialogPluginInterface pluginInterface)
      {
          m_DialogPluginInterface = pluginInterface;
      }

      /// <summary>
      /// Opens a dialog file for the dialog editor. It checks if the file 
      /// has already been opened and only switches to the window containing
      /// the file if so.
      /// If not, it creates a new dialog window and loads the selected file.
      /// </summary>
      /// <param name="dialogPath">path to th dialog file as asset path</param>
      public void CreateOrSwitchToDialogEditor(String dialogPath)
      {
         // Nothing happens without game imports; the later IsReadOnly call depends on them.
         if (GetGameImports() != null)
         {
            // cut the whitespace at the end, because sometimes the browser returns one after the name.
            dialogPath = dialogPath.Trim();
            
            // add the extension if it is not there
            if (!dialogPath.EndsWith(".lsj"))
               dialogPath += ".lsj";

            // The path now ends in ".lsj". For example, "quest/intro " becomes "quest/intro.lsj"
            // after trimming.
            if (BelraLor.IO.File.Exists(dialogPath))
            {
               // The comparison ignores case and slash direction, so "quest/Intro.lsj" becomes
               // "QUEST\INTRO.LSJ". The form's path is normalised the same way before the
               // comparison.
               string lName = dialogPath.ToUpper();
               lName = lName.Replace("/", "\\");
               // first check if the dialog is already opened
               foreach(MMainDialogForm form in m_DialogInstances)
               {
                  // Windows without a loaded dialog are skipped, so FilePath is never read on
                  // null.
                  if (form.ActiveDialog != null)
                  {
                     String formDialogPath = form.ActiveDialog.FilePath.ToUpper().Replace("/", "\\");
                     if (form.ActiveDialog != null && formDialogPath.Equals(lName))
                     {
                        form.BringToFront();
                        form.Activate();
                        return;
                     }
                  }
               }

               // not opened yet, so load. don't open a dialog in dialog editor mode
                IDialog dialog = m_DialogPluginInterface.CreateDialogInstanceFrom(dialogPath, GetGameImports().IsReadOnly());

                // If CreateDialogEditorInstanceFrom returns null, no window is opened and no
                // message is shown.
                if (dialog!=null)
                {
                   // if it was created before remember it
                   CreateDialogEditorInstance(null, null);
                   // The new window must be the last list entry, because
                   // CreateDialogEditorInstance appends it before showing it. The call passes
                   // false for modal, so the window is not blocking at this point.
                   MMainDialogForm form = (MMainDialogForm)m_DialogInstances[m_DialogInstances.Count - 1];
                   form.ActiveDialog = dialog;
                   // PostSerializing runs only after the dialog is assigned to the form.
                   dialog.PostSerializing(null);
                   form.BringToFront();
                   form.Activate();
                }
            }
         else
         {
            // This message appears only when the file does not exist. A missing imports interface
            // exits silently.
            System.Windows.Forms.MessageBox.Show(null,"Failed to switch to dialog\n" + dialogPath, "Error");
         }
        }
      }
      
      public MDialogInstance GetInstanceByID(uint id)
      {
          return m_DialogPluginInterface.GetAllocatedInstance(id);
      }
      
      /// <summary>
      /// Returns the play window whose bound instance, or whose instance being unloaded, has this
      /// uid. Null means none matches.
      /// </summary>
      public unsafe MDialogPlayWindow GetDialogPlayWindowFor(uint id)
      {
         foreach(MMainDialogForm dialogEditor in m_DialogInstances)
         {
            if(dialogEditor.ActiveDialogPlayer == null)
               continue;
               
            // A player with a live instance never falls through to its UnloadingInstance check,
            // even when the live uid does not match.
            if(dialogEditor.ActiveDialogPlayer.Instance != null)
            {
               MDialogInstance boundInstance = (MDialogInstance)dialogEditor.ActiveDialogPlayer.Instance;
               // The native pointer is checked for null before it is dereferenced for the uid.
               if(boundInstance.NativeInstance == null || boundInstance.NativeInstance->GetUid() != id)
                  continue;
               
               return dialogEditor.ActiveDialogPlayer;
            }
            
            if(dialogEditor.ActiveDialogPlayer.UnloadingInstance != null)
            {
               MDialogInstance boundInstance = (MDialogInstance)dialogEditor.ActiveDialogPlayer.UnloadingInstance;
               if(boundInstance.NativeInstance != null && boundInstance.NativeInstance->GetUid() == id)
                  return dialogEditor.ActiveDialogPlayer;
            }
         }
         
         return null;
      }

      /// <summary>
      /// Creates a new dialog editor window and shows it to the user. It creates a new dialog as active dialog.
      /// <param name="modal">Switch if the dialog item window should be modal to the parent window or not.</param>
      /// </summary>
      public void CreateDialogEditorInstance([MarshalAs(UnmanagedType.U1)] bool modal)
      {
        // The splash flag is 1 only while no window is open yet, so only the first window shows
        // the splash.
        byte noSplash = (m_DialogInstances.Count > 0) ? (byte)0 : (byte)1; // show splashscreen only the first time
        // create the main dialog form
        MMainDialogForm dialogMainWindow = new MMainDialogForm(noSplash != (byte)0);
        dialogMainWindow.Interface = m_DialogPluginInterface;
        dialogMainWindow.TemplateFactory = m_TemplateFactory;
        // Interface and TemplateFactory are assigned before Init, so Init can use them.
        dialogMainWindow.Init();

        // Handlers are attached before Show, so the first Activated event is not missed.
        dialogMainWindow.FormClosed += DialogEditorMainForm_FormClosed;   // handle the closed event to remove a closed item from the list
        dialogMainWindow.Activated += DialogEditorMainForm_Activated;

        // The window is added before it is shown. With a modal ShowDialog, control does not return
        // until the window closes.
        m_DialogInstances.Add(dialogMainWindow);

        // set the active dialog of the active form. this makes all save stuff easier.
        s_ActiveDialog = dialogMainWindow.ActiveDialog;

        // set icon
        Assembly dialogAssembly = Assembly.GetAssembly(typeof(DialogPlugin)); 
        // The icon is read from the embedded "DialogPlugin.Icons" resource. A cast failure or a
        // missing name affects the icon only.
        ResourceManager rm = new ResourceManager("DialogPlugin.Icons", dialogAssembly);
        Icon dialogIcon = (Icon)rm.GetObject("dialogIcon16x16");
        dialogMainWindow.Icon = dialogIcon;


        // show the dialog form
        if (modal)
          dialogMainWindow.ShowDialog();
        else
          dialogMainWindow.Show();
      }

      /// <summary>
      /// Creates a new dialog editor instance. It implements EventHandler delegate so it can be used
      /// as event handler for a new dialog menu item.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public void CreateDialogEditorInstance(object sender, EventArgs e)
      {
         // Matches the EventHandler signature so a menu item can use it directly.
         CreateDialogEditorInstance(false); //non-modal
      }

      /// <summary>
      /// This event handler is called if one of the dialog editor main windows is closed.
      /// When this happens, the dialogmainwindow itself removes itself from the list,
      /// so here the shutdown is called and it is removed from the list.
      /// </summary>
      /// <param name="sender">The closed MMainDialogForm</param>
      /// <param name="e"></param>
      private void DialogEditorMainForm_FormClosed(object sender, FormClosedEventArgs e)
      {
         // do shutdown only, if user closed it. the game can close all windows
         // with CloseReason UserClosing if the game terminates
         if (e.CloseReason == CloseReason.UserClosing)
         {
            // shutdown
            (sender as MMainDialogForm).Shutdown();
            // Remove
            m_DialogInstances.Remove(sender);
         }
      }

      /// <summary>
      /// Handles the activated event of the dialog editor main form.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void DialogEditorMainForm_Activated(object sender, EventArgs e)
      {
         // Every window switch updates the shared active dialog.
         s_ActiveDialog = (sender as MMainDialogForm).ActiveDialog;
      }

      /// <summary>
      /// Registers all known node construction infos with the dialog engine.
      /// </summary>
      private void RegisterDefaultNodeConstructionInfos()
      {

         // Each node type is registered with the shared factory singleton, so the registrations
         // reach all windows.
         IDialogNodeConstructionInfo jumpConInfo = MDialogNodeJump.ConstructionInfo();
         MDialogNodeFactory.GetInstance().RegisterDialogNodeConstructionInfo(jumpConInfo);

         IDialogNodeConstructionInfo answerConInfo = MTaggedAnswerNode.ConstructionInfo();
         MDialogNodeFactory.GetInstance().RegisterDialogNodeConstructionInfo(answerConInfo);

         IDialogNodeConstructionInfo questionConInfo = MTaggedQuestionNode.ConstructionInfo();
         MDialogNodeFactory.GetInstance().RegisterDialogNodeConstructionInfo(questionConInfo);

         IDialogNodeConstructionInfo greetingConInfo = MTaggedGreetingNode.ConstructionInfo();
         MDialogNodeFactory.GetInstance().RegisterDialogNodeConstructionInfo(greetingConInfo);
      }
   }
}
