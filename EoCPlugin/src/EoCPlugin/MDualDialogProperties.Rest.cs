/*
 * Shows the settings of a dual dialog node in a property grid and reads and writes them directly
 * on the native node. Each setter raises DialogPropertyChanged with the old and new value before
 * writing, and only when a node exists and the value differs. GetDualDialogPath turns the stored
 * name into a file path in the game's dialog folder.
 */
using System;
using System.ComponentModel;
using AlreRio;

namespace EoCPlugin
{
    public partial class MDualDialogProperties
    {
        /// <summary>New dual dialog properties on a native node of the "DualDialog" kind (a fresh UUID unless loaded).</summary>
        public unsafe MDualDialogProperties(MDialog dialog, bool loadedFromSerializedState)
            : base(dialog, loadedFromSerializedState)
        {
            // A node loaded from saved state is created with an empty UUID, while a new node gets
            // a fresh GUID string.
            NativeNode = LSDialogs.DialogNode.Create(loadedFromSerializedState ? "" : Guid.NewGuid().ToString(), MDualDialogNode.ConstructionInfo().GetName());
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), Description("The dialog started beside this one (its name in the dialog folder).")]
        public unsafe string DualDialog
        {
            get
            {
                return NativeNode != null ? esv.DualDialogNode.GetDualDialog((esv.DualDialogNode*)NativeNode) : "";
            }
            set
            {
                // Null is compared as an empty string, so setting null on an empty name raises no
                // event, but a real change passes value through as given.
                if (NativeNode != null && DualDialog != (value ?? ""))
                {
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("DualDialog", DualDialog, value));
                    esv.DualDialogNode.SetDualDialog((esv.DualDialogNode*)NativeNode, value);
                }
            }
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), Description("Whether the dual dialog is a party dialog."), DefaultValue(false)]
        public unsafe bool PartyDialog
        {
            get
            {
                // The native flag is a byte: any nonzero value reads as true, and writes store 1
                // or 0.
                return NativeNode != null && ((esv.DualDialogNode*)NativeNode)->m_PartyDialog != 0;
            }
            set
            {
                if (NativeNode != null && PartyDialog != value)
                {
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("PartyDialog", PartyDialog, value));
                    ((esv.DualDialogNode*)NativeNode)->m_PartyDialog = (byte)(value ? 1 : 0);
                }
            }
        }

        /// <summary>The file of the dual dialog: its name (with .lsx added when it has no extension) in the game's dialog folder.</summary>
        public string GetDualDialogPath()
        {
            string name = DualDialog;
            // For example, "Intro" becomes "Intro.lsx", while "Intro.txt" keeps its own extension.
            if (string.IsNullOrEmpty(System.IO.Path.GetExtension(name)))
                name += ".lsx";
            IDialogGameImports imports = DialogPlugin.GetGameImports();
            // Without game imports, or with a null folder, the folder is empty and only the bare
            // file name is returned.
            string folder = imports != null ? imports.GetDefaultDialogDirectory() : "";
            return System.IO.Path.Combine(folder ?? "", name);
        }
    }
}
