/*
 * Gives folder operations on Path values by calling Win32 attribute, find, delete and create
 * functions, passing the extended form of each path to them while returned strings are built from
 * the plain StringPath. Listing and deleting share one pattern: FindFirstFileW on "<folder>\*" or
 * a search pattern, a do/while over FindNextFileW, then FindClose. Recursive calls handle
 * subfolders. The EnumerateFiles and three-argument EnumerateDirectories methods are lazy
 * iterators, so no search starts until the caller enumerates them, while the Get* methods drain
 * them into arrays. CreateDirectory checks its input and then builds missing parent folders from
 * the outermost one inward.
 */
using System.Collections.Generic;
using System.Linq;
using BelraLor.Win32;
using CEFIO = System.IO;
using IOSO = System.IO.SearchOption;
using IODO = BelraLor.Win32.Win32Enums.EFileAttributes;


namespace BelraLor.IO
{
	public static class Directory
	{
		public static bool Exists(Path path)
		{
			Win32Structs.Win32FileAttributes attributes = Win32Helper.GetFileAttributes(path.ExtendedPath);
			// IsValid is checked before the directory flag, so a failed attribute lookup counts as
			// not existing rather than being read as flags.
			return ( attributes.IsValid && attributes.HasAttribute(IODO.FILE_ATTRIBUTE_DIRECTORY) );
		}
		
		public static bool IsReadOnly(Path path)
		{
			return ( Win32Helper.GetFileAttributes(path.ExtendedPath).HasAttribute(IODO.FILE_ATTRIBUTE_READONLY) );
		}

		public static void Delete(Path path)
		{
			// A false result from the helper becomes an IOException that shows the caller's plain
			// path, not the extended one.
			if (!Win32Helper.RemoveDirectory(path.ExtendedPath))
				throw new CEFIO.IOException(string.Format("Folder \"{0}\" could not be deleted", path.StringPath));
		}
		
		public static void Delete(Path fullPath, bool recursive)
		{
			if (recursive)
			{
				Win32Structs.Win32FindData fileData;
				// Each entry, files and folders alike, is matched by the "*" pattern in the
				// extended form of the folder path.
				var searchHandle = Win32Wrapper.FindFirstFileW(Path.GetExtendedPath(Path.Combine(fullPath.StringPath, "*")), out fileData);

				try
				{
				if(searchHandle != Win32Wrapper.s_InvalidHandle)
				{
					do
					{
						//if entry is directory => call recursive from its location
						if( (fileData.dwFileAttributes & IODO.FILE_ATTRIBUTE_DIRECTORY) != 0)
						{
							// Skipping "." and ".." keeps the recursion from re-entering this
							// folder or climbing into its parent. Subfolders are emptied
							// depth-first before this folder is removed below.
							if(!fileData.cFileName.Equals(".") && !fileData.cFileName.Equals("..")) 
							    Delete((Path)Path.Combine(fullPath.StringPath, fileData.cFileName), recursive);
						}
						else
						{
							//else (is a file) => delete it
							Win32Wrapper.DeleteFileW(Path.GetExtendedPath(Path.Combine(fullPath.StringPath, fileData.cFileName)));
						}
					}

					while(Win32Wrapper.FindNextFileW(searchHandle, out fileData) > 0);
				}
				}
				finally
				{
				// The finally block closes the handle even when a nested Delete throws on a locked
				// subfolder, so the error does not leak an open search.
				Win32Wrapper.FindClose(searchHandle);				
				}
			}

			//remove original directory; it is left when a file or folder in it could not be deleted
			if (!Win32Wrapper.RemoveDirectoryW(fullPath.ExtendedPath))
				throw new CEFIO.IOException(string.Format("Folder \"{0}\" could not be deleted", fullPath.StringPath));
		}
		

		/// <summary>
		/// Builds the whole list eagerly. Files are always added, folders only when
		/// includeDirectories is true. With recursive set, a folder's contents are added before the
		/// folder itself.
		/// </summary>
		public static IEnumerable<string> EnumerateDirectories(Path path, bool includeDirectories, bool recursive)
		{
			List<string> directories = new List<string>();
			Win32Structs.Win32FindData fileData;
			var searchHandle = Win32Wrapper.FindFirstFileW(Path.GetExtendedPath(Path.Combine(path.StringPath, "*")), out fileData);

			if(searchHandle != Win32Wrapper.s_InvalidHandle)
			{
				do
				{
					// Every name starting with a dot is skipped, which covers "." and ".." and
					// also any other dot-prefixed entry.
					if(!fileData.cFileName.StartsWith("."))
					{
						Path subPath = (Path)Path.Combine(path.StringPath, fileData.cFileName);

				        if(fileData.dwFileAttributes.HasAttribute(IODO.FILE_ATTRIBUTE_DIRECTORY))
                        {
                        	if(recursive)
                            	directories.AddRange(EnumerateDirectories(subPath, includeDirectories, recursive));

						    if(!includeDirectories)
								continue;
                        }
	
    	                directories.Add(subPath.StringPath);
					}
					
				}
                while(Win32Wrapper.FindNextFileW(searchHandle, out fileData) != 0);
				// FindClose sits outside any finally here, so it runs only when the loop finishes
				// without an exception.
				Win32Wrapper.FindClose(searchHandle);
			}

			return directories;
		}
		
		
        public static IEnumerable<string> EnumerateFiles(Path path)
		{
			return EnumerateFiles(path, "*", IOSO.TopDirectoryOnly);
		}
		
		public static IEnumerable<string> EnumerateFiles(Path path, string searchPattern)
		{
			return EnumerateFiles(path, searchPattern, IOSO.TopDirectoryOnly);
		}

		/// <summary>
		/// The pattern filters files at each level. For example, "*.txt" with AllDirectories first
		/// yields the .txt files of this folder, then those of each subfolder in find order.
		/// </summary>
		public static IEnumerable<string> EnumerateFiles(Path path, string searchPattern, IOSO searchOption)
		{
			Win32Structs.Win32FindData fileData;

			var searchHandle = Win32Wrapper.FindFirstFileW(Path.GetExtendedPath(Path.Combine(path.StringPath, searchPattern)), out fileData);

			if(searchHandle != Win32Wrapper.s_InvalidHandle)
			{
				//first search files in this directory
				try
				{
				do
				{
					// In a do/while, continue jumps to the while condition, so FindNextFileW still
					// advances to the next entry.
					if(fileData.cFileName == "." || fileData.cFileName == "..") continue;
					
					Path subPath = (Path)(path.StringPath + CEFIO.Path.DirectorySeparatorChar + fileData.cFileName);
					
					if(fileData.dwFileAttributes.HasAttribute(IODO.FILE_ATTRIBUTE_DIRECTORY)) continue;
					
					yield return subPath.StringPath;
				}
				while(Win32Wrapper.FindNextFileW(searchHandle, out fileData) != 0);
				}
				finally
				{
					// Because this is an iterator, the finally also runs when a caller stops early
					// and disposes the enumerator. Subfolders are then never searched.
					Win32Wrapper.FindClose(searchHandle);
				}
			}
			
			
			if(searchOption == IOSO.AllDirectories)
			{
				//then search recursive all directories
				var searchHandle2 = Win32Wrapper.FindFirstFileW(Path.GetExtendedPath(Path.Combine(path.StringPath, "*")),out fileData);
				if(searchHandle2 == Win32Wrapper.s_InvalidHandle) yield break;
				try
				{
				
				do
				{
					if(fileData.cFileName == "." || fileData.cFileName == "..") continue;
						
					Path subPath = (Path)(path.StringPath + CEFIO.Path.DirectorySeparatorChar + fileData.cFileName);	
						
					if(!fileData.dwFileAttributes.HasAttribute(IODO.FILE_ATTRIBUTE_DIRECTORY)) continue;

						
					foreach (var file in Directory.EnumerateFiles(subPath, searchPattern, searchOption))
					{
						yield return file;
					}
				}
				while(Win32Wrapper.FindNextFileW(searchHandle2, out fileData) != 0);
				}
				finally
				{
					Win32Wrapper.FindClose(searchHandle2);
				}
			}
		}
		
		public static string[] GetFiles(Path path, string searchPattern, IOSO searchOption)
		{
			return EnumerateFiles(path, searchPattern, searchOption).ToArray<string>();
		}
		
		public static string[] GetFiles(Path path, string searchPattern)
		{
			return GetFiles(path, searchPattern, IOSO.TopDirectoryOnly);
		}
		
		public static string[] GetFiles(Path path)
		{
			return GetFiles(path,"*", IOSO.TopDirectoryOnly);
		}
		
		public static IEnumerable<string> EnumerateDirectories(Path path, string searchPattern, IOSO searchOption)
		{
			Win32Structs.Win32FindData fileData;
			var searchHandle = Win32Wrapper.FindFirstFileW(Path.GetExtendedPath(Path.Combine(path.StringPath, searchPattern)), out fileData);
			
			if(searchHandle != Win32Wrapper.s_InvalidHandle)
			{
				try
				{
				do
				{
					// The second test adds nothing, since any name starting with ".." also starts
					// with ".".
					if(fileData.cFileName.StartsWith(".") || fileData.cFileName.StartsWith("..")) continue;
					
					Path subPath = (Path)Path.Combine(path.StringPath, fileData.cFileName);
					
					if(!fileData.dwFileAttributes.HasAttribute(IODO.FILE_ATTRIBUTE_DIRECTORY)) continue;
					
					// Matching folders of this level come before those found in their subfolders.
					yield return subPath.StringPath;
				}
				while(Win32Wrapper.FindNextFileW(searchHandle, out fileData) != 0);
				}
				finally
				{
					Win32Wrapper.FindClose(searchHandle);
				}
			}
			
			// With AllDirectories, every subfolder is searched too, because searchPattern may not
			// match the folder names.
			if(searchOption == IOSO.AllDirectories)
			{
				// The two-argument overload lists every direct subfolder. Each one is then
				// searched with the real pattern and AllDirectories, so the search reaches every
				// depth.
				foreach (var dir in EnumerateDirectories(path, "*"))
				{
					foreach (var subDir in EnumerateDirectories((Path)dir, searchPattern, searchOption))
					{
						yield return subDir;
					}
				}
			}
		}
		
		public static IEnumerable<string> EnumerateDirectories(Path path, string searchPattern)
		{
			return EnumerateDirectories(path, searchPattern, IOSO.TopDirectoryOnly);
		}
		
		public static IEnumerable<string> EnumerateDirectories(Path path)
		{
			return EnumerateDirectories(path, "*", IOSO.TopDirectoryOnly);
		}
		
		public static string[] GetDirectories(Path path, string searchPattern, IOSO searchOption)
		{
			return EnumerateDirectories(path, searchPattern, searchOption).ToArray();
		}
		
		public static string[] GetDirectories(Path path, string searhPattern)
		{
			return GetDirectories(path, searhPattern, IOSO.TopDirectoryOnly);
		}
		
		public static string[] GetDirectories(Path path)
		{
			return GetDirectories(path, "*", IOSO.TopDirectoryOnly);
		}
		
		public static DirectoryInfo CreateDirectory(Path path)
		{
			string fullPath = path.StringPath;

            // This check comes before IsNullOrWhiteSpace so that a null path gets
            // ArgumentNullException instead of ArgumentException.
            if (fullPath == null)
                throw new System.ArgumentNullException("path");

            if (string.IsNullOrWhiteSpace(fullPath))
                throw new System.ArgumentException(string.Format("Path \"{0}\" is empty or contains only whitespace", fullPath));

            int invalidCharIndex = fullPath.IndexOfAny(CEFIO.Path.GetInvalidPathChars());
            if (invalidCharIndex >= 0)
                throw new System.ArgumentException(string.Format("Path \"{0}\" contains invalid character '{1}'", fullPath, fullPath[invalidCharIndex]));

			// Any non-empty extension is read as a file name. A folder such as "C:\data\logs.old"
			// is refused here.
			if (!string.IsNullOrEmpty(path.GetExtension()))
                throw new CEFIO.IOException(string.Format("Path \"{0}\" points to a file", fullPath));
			
			CreateDirectoryRecursive(path);

            return new DirectoryInfo(path);
		}


		
		private static bool CreateDirectoryRecursive(Path path)
		{
			// A folder that already exists counts as success, so calling CreateDirectory twice is
			// harmless.
			if(Exists(path)) return true;
			
			string fullPath = path.StringPath;
			// Both separator characters are accepted. Parents are found by cutting the string at
			// the last one.
			int lastDelimiter = fullPath.LastIndexOfAny(new char[] { CEFIO.Path.DirectorySeparatorChar, CEFIO.Path.AltDirectorySeparatorChar });
			
			if(lastDelimiter >= 0)
			{
				string parentDir = fullPath.Substring(0, lastDelimiter);

				// Example: with C:\a present and C:\a\b\c requested, parent C:\a\b is missing and
				// is created first through recursion, because its own parent exists. Then c is
				// created.
				if ( Exists((Path)parentDir) || CreateDirectoryRecursive((Path)parentDir) )
					return Win32Helper.CreateDirectory(path.ExtendedPath);
	        }
	        // A path with no separator, or a parent that could not be made, gives false and no
	        // native create call.
	        return false;
		}
		
		public static DirectoryInfo GetParent(Path path)
		{
			return new DirectoryInfo((Path)path.GetDirectoryName());
		}
		
		public static string GetCurrentDirectory()
		{
			// The extra character of capacity leaves room for the terminating null that
			// GetCurrentDirectoryW writes.
			System.Text.StringBuilder s = new System.Text.StringBuilder(Win32Helper.s_LongPathMax + 1);

            // A zero return means the call failed, which becomes a Win32Exception.
            if(Win32Wrapper.GetCurrentDirectoryW(System.Convert.ToUInt32(s.Capacity), s) == 0)
            {
                throw new System.ComponentModel.Win32Exception("Unable to call GetCurrentDirectoryW");
            }
            
            string path = s.ToString();

			//if path contains short file (8.3 UTF-16) name
			if (path.IndexOf('~') >= 0)
				return Win32Helper.GetFullPathName(path);
			else
				return path;
		}
	}
}
