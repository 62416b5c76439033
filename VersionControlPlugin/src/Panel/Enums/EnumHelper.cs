using BelraLor;
using AlnoTix;


namespace VCPlugin.Panel.Enums
{
    /// <summary>
    /// This is a enums helper. <br />
    /// It contains functions that create an enum from another value type.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// This function creates a <see cref="EVCNodeStatus"/> from a <see cref="FileStatus"/>.
        /// </summary>
        /// <param name="fileStatus">The <see cref="FileStatus"/> to convert.</param>
        /// <returns>
        /// The converted fileStatus to it's respective <see cref="EVCNodeStatus"/>.
        /// </returns>
        public static EVCNodeStatus FromFileStatus(FileStatus fileStatus)
        {
            // Each known FileStatus maps to the EVCNodeStatus of the same name, so a new
            // FileStatus member needs a case here or it lands in the default branch.
            switch (fileStatus)
            {
                case FileStatus.InSync:
                {
                    return EVCNodeStatus.InSync;
                }

                case FileStatus.Open:
                {
                    return EVCNodeStatus.Open;
                }

                case FileStatus.OutSync:
                {
                    return EVCNodeStatus.OutSync;
                }

                case FileStatus.Unknown:
                {
                    return EVCNodeStatus.Unknown;
                }

                // Unmapped values are reported to the message service but not thrown, and the node
                // is shown as Unknown so the caller always gets a usable status.
                default:
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage($"[EnumHelper.FromFilestatus] Unhandled case {fileStatus}");
                    return EVCNodeStatus.Unknown;
                }
            }
        }
    }
}
