/*
 * Keeps the active changelist id in an XML file in the tool's configuration folder and raises a
 * change notification when the id is set. Load starts from an instance holding defaults and swaps
 * in the inner data-contract object read from the file when that succeeds. Save writes the same
 * inner object back, creating the folder first. Neither throws; failures are posted through the
 * framework's message service.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using AlnoTix;

namespace VCPlugin
{
	public sealed class ChangelistManagerConfig : System.ComponentModel.INotifyPropertyChanged
	{
		private static string FilePath
		{
			get
			{
				return BelraLor.Path.Combine(AlnoTix.FileAccess.ConfigFileFolder, "ChangelistManagerConfig.xml");
			}
		}
		/// <summary>
		/// Private, so callers get instances only through Load.
		/// </summary>
		private ChangelistManagerConfig()
		{
			m_SerializableProperties = new SerializableProperties();
		}

		public int ActiveChangelistId
		{
			get
			{
				return m_SerializableProperties.m_ActiveChangelistId;
			}
			set
			{
				// Assigning the same id again raises no PropertyChanged event.
				if (m_SerializableProperties.m_ActiveChangelistId != value)
				{
					m_SerializableProperties.m_ActiveChangelistId = value;
					NotifyPropertyChanged();
				}
			}
		}

		#region Serialization

		[DataContract(Name = "ChangelistManagerConfig", Namespace = "VCPlugin")]
		private class SerializableProperties
		{
			[DataMember(Name = "ActiveChangelistId")]
			public int m_ActiveChangelistId;

			/// <summary>
			/// DataContractSerializer skips constructors, so defaults are set here; a file without
			/// ActiveChangelistId leaves the invalid id.
			/// </summary>
			[OnDeserializing]
			private void OnDeserializing(StreamingContext context)
			{
				SetDefaults();
			}

			private void SetDefaults()
			{
				m_ActiveChangelistId = BelraLor.VersionControl.Changelist.s_ChangelistIdInvalid;
			}

			public SerializableProperties()
			{
				SetDefaults();
			}
		}

		public static ChangelistManagerConfig Load()
		{
			var returnValue = new ChangelistManagerConfig();
			// With no file, the returned instance keeps the invalid id.
			if (BelraLor.IO.File.Exists(FilePath))
			{
				try
				{
					using (var fileStream = BelraLor.IO.File.Open(FilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
					{
						var loadedValue = new DataContractSerializer(typeof(SerializableProperties)).ReadObject(fileStream) as SerializableProperties;
						// If the root is not SerializableProperties, the `as` cast yields null and
						// the defaults stay.
						if (loadedValue != null)
						{
							returnValue.m_SerializableProperties = loadedValue;
						}
					}
				}
				catch (Exception e)
				{
					// After a read error the caller still gets the default instance.
					ToolFramework.Instance.MessageService.PostErrorMessage("[ChangelistManagerConfig.Load] failed to load file \"" + FilePath + "\"" + "\n\n" + e.Message);
				}
			}
			return returnValue;
		}
		public void Save()
		{
			try
			{
				var directoryName = BelraLor.Path.GetDirectoryName(FilePath);
				if (!BelraLor.IO.Directory.Exists(directoryName))
				{
					BelraLor.IO.Directory.CreateDirectory(directoryName);
				}
				// FileMode.Create truncates an existing file before writing.
				using (var fileStream = BelraLor.IO.File.Open(FilePath, FileMode.Create, System.IO.FileAccess.Write, FileShare.None))
				{
					new DataContractSerializer(typeof(SerializableProperties)).WriteObject(fileStream, m_SerializableProperties);
				}
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage("[ChangelistManagerConfig.Save] failed to load save \"" + FilePath + "\"" + "\n\n" + e.Message);
			}
		}
		#endregion

		#region INotifyPropertyChanged

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// CallerMemberName fills in the caller's name, so the setter reports "ActiveChangelistId".
		/// </summary>
		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion

		private SerializableProperties m_SerializableProperties;
	}
}
