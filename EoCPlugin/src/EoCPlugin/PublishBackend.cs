/*
 * Drives mod publishing from one StartToPublish call: it checks the description, packs the mod,
 * and optionally sends the pack file and preview image to Steam before starting the Steam publish.
 * Each step reports through the IPublishProgressHook that the call supplies, and that hook is kept
 * in a field so later callbacks can report too. m_PackedFileSize is shared between the upload
 * message and the percentage callback, which scales it into progress values.
 */
using System;
using System.Collections.Generic;

namespace EoCPlugin
{
    public partial class PublishBackend : IDisposable
    {
        private IPublishProgressHook m_ProgressHook;
        private PublishDelegate m_PublishDelegate;
        private PublishPercentageDelegate m_PublishPercentageDelegate;
        private UGCFileDelegate m_UGCFileCallback;
        private unsafe UGCEventListenerWrapper* m_UGCWrapper;
        /// <summary>
        /// Used as a size in megabytes, both in the upload message and as the scale for upload
        /// percentage progress.
        /// </summary>
        private float m_PackedFileSize;

        public delegate void PublishDelegate(ulong fileId, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool result);

        public delegate void PublishPercentageDelegate(float percentage);

        public unsafe delegate void UGCFileDelegate(net.UGCFile* @file, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool succes);

        public void StartToPublish(string title, string imagePath, string description, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool uploadToSteam, List<string> tags, net.EUGCVisibility vis, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool compress, IPublishProgressHook progressHook)
        {
            // Without a hook nothing can be reported, so the call silently does nothing and the
            // stored hook stays as it was.
            if (progressHook == null) return;
            m_ProgressHook = progressHook;
            progressHook.OnProgress(EProgressType.eProgressType_Progress, "Starting file verification...");
            m_ProgressHook.OnNewPublishTask(1, -1);
            // An empty or null description ends the run after the error message, so no packing or
            // upload happens.
            if (string.IsNullOrEmpty(description))
            {
                m_ProgressHook.OnProgress(EProgressType.eProgressType_Error, "Please enter a description for your mod.");
            }
            else
            {
                m_ProgressHook.SetCurrentProgress(1, -1, -1);
                m_ProgressHook.OnProgress(EProgressType.eProgressType_Progress, "Starting to pack files...");
                // A failed pack ends the run here without any further progress message from this
                // method.
                if (!PackCurrentMod(compress))
                {
                    return;
                }
                if (uploadToSteam)
                {
                    m_ProgressHook.OnProgress(EProgressType.eProgressType_Progress, "Publishing to steam...");
                    // The && short-circuits, so the image is only sent if the pack file was sent,
                    // and PublishToSteam runs only when both succeed.
                    if (SendPackFileToSteam() && SendImageToSteam(imagePath))
                    {
                        m_ProgressHook.OnProgress(EProgressType.eProgressType_Progress, $"Uploading {m_PackedFileSize:0.00} mb to steam, waiting for feedback...");
                        PublishToSteam(title, imagePath, description, tags, vis);
                    }
                }
                else
                {
                    // When Steam upload is off, a successful pack is the whole job and is reported
                    // as finished.
                    m_ProgressHook.OnProgress(EProgressType.eProgressType_Finished, "Publishing has finished!");
                }
            }
        }

        public void OnPublishFilePercentageCallback(float percentage)
        {
            // The result is truncated toward zero; with a size of 12.5 and percentage 0.5 the
            // product 6.25 becomes progress 6. This relies on m_ProgressHook having been set by an
            // earlier StartToPublish.
            int progress = (int)((double)m_PackedFileSize * percentage);
            m_ProgressHook.SetCurrentProgress(progress, 0, progress);
        }

        public unsafe void OnUGCFileCallback(net.UGCFile* file, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool succes)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) is defined elsewhere in this partial class; suppressing finalization
            // afterwards is the standard dispose pattern.
            GC.SuppressFinalize(this);
        }
    }
}
