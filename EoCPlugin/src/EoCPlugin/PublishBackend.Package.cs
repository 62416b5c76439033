/*
 * Packs the active mod's own folder and its Public folder into one .pak file under Packages, then
 * hands that file to net.UGCService for upload and publishing. Every outcome goes to
 * m_ProgressHook. PackCurrentMod has to run first because it sets m_PackageFile, which both the
 * upload and the publish steps read. The pack and upload steps post an error and return false so
 * the caller can stop the chain. The constructor binds the publish-result delegate to OnPublished,
 * so PublishToSteam reports through that delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Listens for the community service's answers about a published file.
    /// </summary>
    public unsafe struct UGCEventListenerWrapper
    {
        public IntPtr Owner;
    }

    public partial class PublishBackend
    {
        /// <summary>
        /// Set before packing starts, so it holds the path even when Package_Create throws; null
        /// until PackCurrentMod has run.
        /// </summary>
        private string m_PackageFile;

        public PublishBackend()
        {
            // PublishToSteam reports its result through this delegate field, so it must be bound
            // before any publish.
            m_PublishDelegate = OnPublished;
            m_PublishPercentageDelegate = OnPublishFilePercentageCallback;
        }

        /// <summary>
        /// The package of the active mod: its game data and public data in one file next to the
        /// mod folders.
        /// </summary>
        public string PackageFile
        {
            get { return m_PackageFile; }
        }

        private bool PackCurrentMod(bool compress)
        {
            // Null when there is no mod manager or no active mod; both cases lead to the error
            // below.
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
            {
                m_ProgressHook.OnProgress(EProgressType.eProgressType_Error, "No project is loaded.");
                return false;
            }
            string data = ToolFramework.Instance.GameDataPath;
            // Both folders go into the same package, in this order.
            string[] folders =
            {
                Path.Combine(data, "Mods", mod.Folder),
                Path.Combine(data, "Public", mod.Folder),
            };
            // For example, a mod folder "MyMod" gives <GameDataPath>/Packages/MyMod.pak.
            m_PackageFile = Path.Combine(data, "Packages", mod.Folder + ".pak");
            try
            {
                // Failures arrive as exceptions; their message goes to the hook and packing
                // reports false.
                ls.Globals.Package_Create(folders, m_PackageFile, compress);
            }
            catch (Exception e)
            {
                m_ProgressHook.OnProgress(EProgressType.eProgressType_Error, "Packing failed: " + e.Message);
                return false;
            }
            // Bytes to megabytes: 5,242,880 bytes / 1,048,576 = 5.00, logged as "Packed 5.00 mb
            // ...".
            m_PackedFileSize = new FileInfo(m_PackageFile).Length / (1024.0f * 1024.0f);
            m_ProgressHook.OnProgress(EProgressType.eProgressType_Progress, $"Packed {m_PackedFileSize:0.00} mb into {m_PackageFile}");
            return true;
        }

        private bool SendPackFileToSteam()
        {
            // A false result from the service becomes a user-facing error.
            if (net.UGCService.UploadFile(m_PackageFile))
                return true;
            m_ProgressHook.OnProgress(EProgressType.eProgressType_Error, "The workshop is not available.");
            return false;
        }

        private bool SendImageToSteam(string imagePath)
        {
            if (net.UGCService.UploadImage(imagePath))
                return true;
            m_ProgressHook.OnProgress(EProgressType.eProgressType_Error, "The preview image could not be uploaded.");
            return false;
        }

        private void PublishToSteam(string title, string imagePath, string description, List<string> tags, net.EUGCVisibility visibility)
        {
            // The bool result goes to OnPublished through the delegate, with a file id of 0.
            bool published = net.UGCService.Publish(title, description, m_PackageFile, imagePath, tags, visibility);
            m_PublishDelegate(0, published);
        }

        private void OnPublished(ulong fileId, bool result)
        {
            // A true result reports Finished and anything else reports Error; either one ends the
            // busy state in PublishPlugin.OnProgress.
            if (result)
                m_ProgressHook.OnProgress(EProgressType.eProgressType_Finished, "Publishing has finished!");
            else
                m_ProgressHook.OnProgress(EProgressType.eProgressType_Error, "Publishing failed.");
        }

        protected virtual void Dispose(bool disposing)
        {
            m_ProgressHook = null;
        }
    }
}
