using System;
using System.Collections.Generic;
using System.Linq;
using ls;
using BelraLor;
using System.Runtime.InteropServices;
using AlnoTix;
using Path = BelraLor.Path;
using String = System.String;

namespace DortaLor
{
    public partial class AnimationBlueprintManager : IDisposable
    {		
		#region callbackdefs

        // C++/Cdecl function typedefs for marshalling
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void CdeclAction();

		#endregion

		/// <summary>
		/// Gets the instance of the animation blueprint manager, creates it if it doesn't exist already.
		/// </summary>
		public static AnimationBlueprintManager Instance
		{
			get
			{
				// Lazy creation with no locking, so first access is assumed to come from a single
				// thread.
				if ( m_Instance == null )
                {
					m_Instance = new AnimationBlueprintManager();
                }
				return m_Instance;
			}
		}

		#region members

		unsafe private AnimationBlueprintManagerListener *			m_ResourcesReloader;
		private GCHandle								m_BlueprintReloadedCallbackHandle;

		private static AnimationBlueprintManager	m_Instance = null;		// The current instance of the animation blueprint manager
		private List<AnimationBlueprintResource>	m_DependentResources;
		private bool								m_AllowVariantChanges;

		#endregion

        

		#region construction

		/// <summary>
		/// Constructor.
		/// </summary>
		private AnimationBlueprintManager()
		{
			m_DependentResources = null;
			m_AllowVariantChanges = true;

			// Registration happens in the constructor, so the first access to Instance wires the
			// listener.
			RegisterGenomeManagerListener();
		}
		#endregion

		#region helper methods

		/// <summary>
		/// Prefixes are matched case-sensitively after trimming. A line with neither prefix counts
		/// as an error, so unknown output never hides a failure. For example, "Warning: x" adds "x"
		/// to warnings.
		/// </summary>
		private void ParseCompilerMessages(List<string> messages, List<string> errors, List<string> warnings)
		{
			foreach (string message in messages)
			{
				string trimmedMessage = message.Trim();
				if (trimmedMessage.StartsWith("Warning: "))
				{
					warnings.Add(trimmedMessage.Substring(("Warning: ").Length));
				}
				else if (trimmedMessage.StartsWith("Error: "))
				{
					errors.Add(trimmedMessage.Substring(("Error: ").Length));
				}
				else
				{
					errors.Add(trimmedMessage);
				}
			}
		}

		private bool GetDependentResources(string pathToSourceFile, List<AnimationBlueprintResource> dependentResources)
		{
			// Prepare paths
			char[] charsToTrim = { '\\' };
			// A trailing backslash is trimmed so "dir\" and "dir" compare equal; the comparison is
			// case-insensitive to match Windows paths.
			string fullPath = Path.GetFullPath(pathToSourceFile).TrimEnd(charsToTrim);

			// Find resources
			foreach (Resource resource in ResourceManager.Instance.GetResources().Values)
			{
				AnimationBlueprintResource animBlueprintResource = resource as AnimationBlueprintResource;
				if (animBlueprintResource != null)
				{
					string otherPath = Path.GetFullPath(animBlueprintResource.SourceFile).TrimEnd(charsToTrim);
					if (String.Compare(fullPath, otherPath, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						dependentResources.Add(animBlueprintResource);
					}
				}
			}

			// Get all files for resources and check them out
			HashSet<Path> resourceFiles = new HashSet<Path>();
			foreach (AnimationBlueprintResource resource in dependentResources)
			{
                Path resourceFileName = resource.FileName;
				resourceFiles.Add(resourceFileName);
			}

            List<Path> success = FileAccess.Instance.PrepareForSave(resourceFiles, true);
            // All or nothing: if any file could not be prepared, the ones that were prepared are
            // reverted and false is returned. The found resources stay in the caller's list.
            if (success.Count != resourceFiles.Count)
            {
                FileAccess.Instance.RevertUnchangedFiles(success);
                return false;
            }

			return true;
		}

		#endregion
       

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Dispose managed resources.
				DisposeManagedResources();
			}
		}

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
