using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;

namespace Rendario.Mail
{
	/// <summary>
	/// SenderConfigurator static class contains helper methods to work with SenderSettings.
	/// </summary>
	public static class SenderConfigurator
	{
		/// <summary>
		/// Name of the file with configuration settings of the sender.
		/// </summary>
		public const string SettingsFileName = @"SenderSettings.xml";

		/// <summary>
		/// Name of the file with information on the current mail to be sent.
		/// </summary>
		public const string CurrentMailFileName = @"CurrentMail.xml";

		/// <summary>
		/// Gets the folder for SenderSettings files.
		/// </summary>
		/// <returns>String contains the name of the folder.</returns>
		public static string GetSettingsFolder()
		{
			return SenderGlobals.ServiceDataFolder;
		}

		/// <summary>
		/// Gets the full file name of the SenderSettings file.
		/// </summary>
		/// <returns>String contains the full file name.</returns>
		public static string GetSettingsFileName()
		{
			return Path.Combine(GetSettingsFolder(), SettingsFileName);
		}

		/// <summary>
		/// Gets the folder for sender storage files.
		/// </summary>
		/// <returns>String contains the name of the folder.</returns>
		public static string GetStorageFolder()
		{
			return Path.Combine(SenderGlobals.ServiceDataFolder, @"Storage");
		}

		/// <summary>
		/// Gets the file name of the CurrentMail.xml file.
		/// </summary>
		/// <returns>String contains the file name.</returns>
		public static string GetCurrentMailFileName()
		{
			return Path.Combine(GetStorageFolder(), CurrentMailFileName);
		}

		/// <summary>
		/// Gets the folder for files attached to mails.
		/// </summary>
		/// <returns>String contains the name of the folder.</returns>
		public static string GetAttachmentFilesFolder()
		{
			return Path.Combine(SenderConfigurator.GetStorageFolder(), @"Files");
		}

		/// <summary>
		/// Creates SenderSettings instance with default settings.
		/// </summary>
		/// <returns>SenderSettings instance.</returns>
		public static SenderSettings GetDefaultSettings()
		{
			SenderSettings result = new SenderSettings();
			result.ServerSettings = SenderServerSettings.GetDefaultSettings();
			return result;
		}

		/// <summary>
		/// Saves specified SenderSettings to the stream.
		/// </summary>
		/// <param name="stream">Stream to save into.</param>
		/// <param name="settings">Settings to save.</param>
		public static void SaveSettings(Stream stream, SenderSettings settings)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(SenderSettings));
			serializer.Serialize(stream, settings);
		}

		/// <summary>
		/// Saves specified SenderSettings to the file.
		/// If the file with the specified name already exists it is replaced without any warnings.
		/// </summary>
		/// <param name="fileName">Name of the file to save to.</param>
		/// <param name="settings">Settings to save.</param>
		public static void SaveSettings(string fileName, SenderSettings settings)
		{
			// FileMode.Create truncates an existing file, so a failure during serialization can
			// leave a partial or empty settings file.
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				SaveSettings(stream, settings);
			}
		}

		/// <summary>
		/// Loads SenderSettings from the specified file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns>SenderSettings instance created from the file.</returns>
		public static SenderSettings LoadSettings(string fileName)
		{
			SenderSettings result;
			// FileShare.Read lets other readers open the file at the same time but makes writers
			// fail until loading ends.
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(SenderSettings));
				try
				{
					result = (SenderSettings)serializer.Deserialize(stream);
				}
				catch (Exception x)
				{
					// Any deserialization failure, such as malformed XML or an unknown root
					// element, is wrapped so callers deal with a single exception type that names
					// the file.
					throw new MailException(String.Format(@"Error loading settings file ""{0}"".", fileName), x);
				}
			}

			// Check version
			if (result.Version != "3.1.0")
			{
				throw new MailException(String.Format(@"Settings file ""{0}"" is created for version {1} " +
					@"while the current version is {2}.", fileName, result.Version, "3.1.0"));
			}

			return result;
		}

		/// <summary>
		/// Determines whether service settings are created.
		/// </summary>
		/// <returns>True if the settings file exists, false otherwise.</returns>
		public static bool IsSettingsFileExists()
		{
			return File.Exists(GetSettingsFileName());
		}

		/// <summary>
		/// Creates default file with sender settings.
		/// </summary>
		public static void CreateDefaultSettings()
		{
			string fileName = GetSettingsFileName();
			// The folder may not exist on a first run; CreateDirectory does nothing when it is
			// already there.
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			FileSecurity security;
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				SaveSettings(stream, GetDefaultSettings());
				security = stream.GetAccessControl();
			}

			// The rule is added to the descriptor read while the stream was open, so the file's
			// existing entries are kept; without it only the account running the service could
			// write the settings that ordinary users edit.
			security.AddAccessRule(GetSettingsFileAccessRule());
			File.SetAccessControl(fileName, security);
			// Storage folders are created after the settings file, so a failure there still leaves
			// usable settings behind.
			CreateStorageFolders();
		}

		/// <summary>
		/// Adjust security descriptor of file with sender settings.
		/// </summary>
		public static void AdjustSettingsFileSecurity()
		{
			// Only the access section is read and written back, so owner and audit settings are
			// left as they are.
			FileSecurity security = new FileSecurity(
				GetSettingsFileName(), AccessControlSections.Access);
			security.AddAccessRule(GetSettingsFileAccessRule());
			File.SetAccessControl(GetSettingsFileName(), security);
		}

		/// <summary>
		/// Creates folders for sender storage.
		/// </summary>
		public static void CreateStorageFolders()
		{
			// Create folders for storage
			Directory.CreateDirectory(GetStorageFolder());
			// The attachment folder lies inside the storage folder; CreateDirectory would also
			// make the parent, so the order above is not required.
			Directory.CreateDirectory(GetAttachmentFilesFolder());
		}

		/// <summary>
		/// Gets FileAccessRule instance for file with sender settings.
		/// </summary>
		/// <returns>Access rule.</returns>
		private static FileSystemAccessRule GetSettingsFileAccessRule()
		{
			// Prepare file access rights
			SecurityIdentifier usersSID = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
			// BUILTIN\Users get data, attribute and delete rights plus reading permissions, but no
			// right to change permissions or take ownership, so they cannot alter who else may use
			// the file.
			return new FileSystemAccessRule(usersSID,
				FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData |
					FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes |
					FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
					FileSystemRights.Delete | FileSystemRights.ReadPermissions,
				AccessControlType.Allow);
		}
	}
}
