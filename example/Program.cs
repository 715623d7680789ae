using System;

namespace Rendario.Mail
{
	/// <summary>
	/// Program prepares the sender's data folder through SenderConfigurator and prints where its files lie.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Creates the default settings and storage folders when the settings file is missing, then loads
		/// the settings.
		/// </summary>
		/// <param name="args">The data folder, when one is given.</param>
		/// <returns>0 when the settings load, 1 when loading them fails.</returns>
		public static int Main(string[] args)
		{
			if (args.Length > 0)
			{
				SenderGlobals.ServiceDataFolder = args[0];
			}

			if (!SenderConfigurator.IsSettingsFileExists())
			{
				try
				{
					SenderConfigurator.CreateDefaultSettings();
				}
				catch (PlatformNotSupportedException)
				{
					Console.WriteLine(@"The users' access rule on the settings file is set on Windows only.");
					SenderConfigurator.CreateStorageFolders();
				}
			}

			string fileName = SenderConfigurator.GetSettingsFileName();
			SenderSettings settings;
			try
			{
				settings = SenderConfigurator.LoadSettings(fileName);
			}
			catch (MailException x)
			{
				Console.Error.WriteLine(x.Message);
				return 1;
			}

			Console.WriteLine(String.Format(@"Settings file: {0}", fileName));
			Console.WriteLine(String.Format(@"Version: {0}", settings.Version));
			Console.WriteLine(String.Format(@"Current mail file: {0}", SenderConfigurator.GetCurrentMailFileName()));
			Console.WriteLine(String.Format(@"Attachments folder: {0}", SenderConfigurator.GetAttachmentFilesFolder()));
			return 0;
		}
	}
}
