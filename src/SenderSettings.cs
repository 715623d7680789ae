namespace Rendario.Mail
{
	/// <summary>
	/// SenderSettings class holds configuration settings of the sender saved in the settings file.
	/// </summary>
	public class SenderSettings
	{
		/// <summary>
		/// Gets or sets the version the settings are created for.
		/// </summary>
		public string Version { get; set; } = "3.1.0";

		/// <summary>
		/// Gets or sets settings of the mail server.
		/// </summary>
		public SenderServerSettings ServerSettings { get; set; }
	}
}
