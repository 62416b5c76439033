using System;
using wxml;
using System.Runtime.CompilerServices;


namespace wxml
{
/////////////////////////////////////////////////////////////////////////////////////////
/// Wwise Project Generator
/////////////////////////////////////////////////////////////////////////////////////////

// Callback types
public delegate void TAddWwiseObjectProc(WwiseFileGeneratorContext ctx, WwiseObject obj);


// Create Types
public enum ECreateType {
    /// <summary>
    /// Order fixes the underlying values 0 to 3, which callers may store or compare; append rather
    /// than reorder.
    /// </summary>
    MarkNew,
    MarkNewRecursive,
    MarkNewChilds,
    MarkOldChilds
}


// Wwise Generator Log Entry Severity
public enum EWwiseGeneratorLogSeverity {
    /// <summary>
    /// Values rise with severity, so a numeric comparison can filter out lower levels; keep this
    /// order.
    /// </summary>
    Info,
    Warning,
    Error
}


/////////////////////////////////////////////////////////////////////////////////////////
/// Wwise Generator Log Entry
/////////////////////////////////////////////////////////////////////////////////////////

// Wwise Generator Log Entry Delegate
public delegate void WwiseLogEntryDelegate(EWwiseGeneratorLogSeverity severity, string msg);
}
