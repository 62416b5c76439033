/*
 * Independent static helpers that pass strings to native code, apply tags to a dialog, order
 * dialog nodes by position, and gather dialog files under a folder tree; they share no state and
 * need no call order.
 */
using BelraLor;
using DortaLor;
using AlnoTix;
using System;
using System.Collections.Generic;
using AlreRio;

internal class DialogPluginHelpers
{
    internal unsafe static sbyte* ToNativeString(string item)
    {
        // The ANSI copy lives in unmanaged memory that the caller must release with
        // Marshal.FreeHGlobal, or it leaks.
        return (sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(item);
    }

    internal static void MarkTagsAsUsed(List<string> tags, MDialog dialog)
    {
        foreach (string current in tags)
        {
            dialog.MarkTagAsUsed(current);
        }
    }

    /// <summary>
    /// Nodes sort top to bottom, then left to right, with nulls after every node; for example
    /// (5,10) comes before (0,20) because Y 10 is less than 20.
    /// </summary>
    internal static int DialogNodeChildSorter(MDialogNode x, MDialogNode y)
    {
        if (x == null)
        {
            return (y != null) ? 1 : 0;
        }

        if (y == null)
        {
            return -1;
        }

        var xLocation = x.Location;
        var yLocation = y.Location;
        if (xLocation.Y < yLocation.Y)
        {
            return -1;
        }

        if (xLocation.Y > yLocation.Y)
        {
            return 1;
        }

        if (xLocation.X < yLocation.X)
        {
            return -1;
        }

        if (xLocation.X > yLocation.X)
        {
            return 1;
        }

        return 0;
    }

    internal static void CollectDialogFiles(string folder, LinkedList<string> dialogFiles, List<string> fileFormats)
    {
        foreach (string current in fileFormats)
        {
            string[] files = BelraLor.IO.Directory.GetFiles((BelraLor.Path)folder, "*" + current, System.IO.SearchOption.AllDirectories);
            int i = 0;
            if (0 < files.Length)
            {
                do
                {
                    string text = files[i];
                    // EndsWith here is case- and culture-sensitive, and a file matching two
                    // formats is added once for each.
                    if (text.EndsWith(current))
                    {
                        dialogFiles.AddLast(text);
                    }
                    i++;
                }
                while (i < files.Length);
            }
        }
    }
}
