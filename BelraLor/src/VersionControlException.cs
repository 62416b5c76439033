/*
 * An exception for version-control failures that copies an integer ErrorCode from the inner
 * exception so callers can detect the changelist case.
 */
using System;

namespace BelraLor
{
    public class VersionControlException : Exception
    {
        private int ErrorCode { get; } = -1;

        public bool IsChangelistError { get { return ErrorCode == s_ChangelistError;} }
        public static int s_ChangelistError = 822220826;

        public VersionControlException(string message) : base(message) { }
        public VersionControlException(string message, Exception innerException) : base(message, innerException) {
            // Reflection reads any ErrorCode property; a missing property or non-int value leaves
            // -1.
            ErrorCode = innerException.GetType().GetProperty("ErrorCode")?.GetValue(innerException, null) as int? ?? -1;
        }
    }
}
