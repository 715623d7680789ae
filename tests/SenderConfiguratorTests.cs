using System;
using System.IO;
using Xunit;

namespace Rendario.Mail
{
	/// <summary>
	/// Tests of SenderConfigurator, each on a new data folder of its own.
	/// </summary>
	public class SenderConfiguratorTests : IDisposable
	{
		/// <summary>
		/// Data folder of the current test; it does not exist until a test creates it.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(@"N"));

		/// <summary>
		/// Points the sender at the test's data folder.
		/// </summary>
		public SenderConfiguratorTests()
		{
			SenderGlobals.ServiceDataFolder = folder;
		}

		/// <summary>
		/// Removes the test's data folder.
		/// </summary>
		public void Dispose()
		{
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// The getters put each file and folder under the data folder.
		/// </summary>
		[Fact]
		public void FilesLieUnderDataFolder()
		{
			Assert.Equal(Path.Combine(folder, @"SenderSettings.xml"), SenderConfigurator.GetSettingsFileName());
			Assert.Equal(Path.Combine(folder, @"Storage", @"CurrentMail.xml"), SenderConfigurator.GetCurrentMailFileName());
			Assert.Equal(Path.Combine(folder, @"Storage", @"Files"), SenderConfigurator.GetAttachmentFilesFolder());
		}

		/// <summary>
		/// Default settings saved over a longer file replace it whole and load back.
		/// </summary>
		[Fact]
		public void SavedDefaultSettingsLoadBack()
		{
			Directory.CreateDirectory(folder);
			string fileName = SenderConfigurator.GetSettingsFileName();
			File.WriteAllText(fileName, new string('x', 10000));

			SenderConfigurator.SaveSettings(fileName, SenderConfigurator.GetDefaultSettings());

			SenderSettings settings = SenderConfigurator.LoadSettings(fileName);
			Assert.Equal(@"3.1.0", settings.Version);
			Assert.NotNull(settings.ServerSettings);
		}

		/// <summary>
		/// A malformed file and a file of another version give MailException.
		/// </summary>
		[Fact]
		public void LoadSettingsRejectsBrokenAndOtherVersionFiles()
		{
			Directory.CreateDirectory(folder);
			string fileName = SenderConfigurator.GetSettingsFileName();

			File.WriteAllText(fileName, @"<SenderSettings>");
			MailException broken = Assert.Throws<MailException>(() => SenderConfigurator.LoadSettings(fileName));
			Assert.Contains(fileName, broken.Message);
			Assert.NotNull(broken.InnerException);

			File.WriteAllText(fileName, @"<SenderSettings><Version>2.0.0</Version></SenderSettings>");
			MailException other = Assert.Throws<MailException>(() => SenderConfigurator.LoadSettings(fileName));
			Assert.Contains(@"version 2.0.0", other.Message);
			Assert.Contains(@"current version is 3.1.0", other.Message);
		}

		/// <summary>
		/// On a first run CreateDefaultSettings writes settings that load; off Windows the access-rule
		/// step then throws PlatformNotSupportedException.
		/// </summary>
		[Fact]
		public void CreateDefaultSettingsWritesSettingsOnFirstRun()
		{
			Assert.False(SenderConfigurator.IsSettingsFileExists());

			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				SenderConfigurator.CreateDefaultSettings();
			}
			else
			{
				Assert.Throws<PlatformNotSupportedException>(() => SenderConfigurator.CreateDefaultSettings());
			}

			Assert.True(SenderConfigurator.IsSettingsFileExists());
			Assert.Equal(@"3.1.0", SenderConfigurator.LoadSettings(SenderConfigurator.GetSettingsFileName()).Version);
		}

		/// <summary>
		/// CreateStorageFolders makes Storage and Storage/Files under the data folder.
		/// </summary>
		[Fact]
		public void CreateStorageFoldersMakesStorageAndFiles()
		{
			SenderConfigurator.CreateStorageFolders();

			Assert.True(Directory.Exists(Path.Combine(folder, @"Storage")));
			Assert.True(Directory.Exists(Path.Combine(folder, @"Storage", @"Files")));
		}
	}
}
