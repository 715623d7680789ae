using System;
using System.IO;

namespace Rendario.Mail
{
	/// <summary>
	/// SenderGlobals static class holds values shared by the parts of the sender.
	/// </summary>
	public static class SenderGlobals
	{
		/// <summary>
		/// Gets or sets the folder that holds the sender's settings and storage.
		/// By default it is a folder of its own under the common application data folder.
		/// </summary>
		public static string ServiceDataFolder { get; set; } = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Rendario", @"Mail Sender");
	}
}
