/*
 * Carries a flag telling reload handlers whether to reread data from disk.
 */
using System;

namespace AlnoTix
{
  public class ReloadEventArgs : System.EventArgs
  {
    public bool ReloadFromDisk { get; set; }

    public ReloadEventArgs(bool reloadFromDisk) {ReloadFromDisk = reloadFromDisk; }
  }
}
