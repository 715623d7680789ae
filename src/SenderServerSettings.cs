namespace Rendario.Mail
{
	/// <summary>
	/// SenderServerSettings class holds settings of the mail server used by the sender.
	/// </summary>
	public class SenderServerSettings
	{
		/// <summary>
		/// Creates SenderServerSettings instance with default settings.
		/// </summary>
		/// <returns>SenderServerSettings instance.</returns>
		public static SenderServerSettings GetDefaultSettings()
		{
			return new SenderServerSettings();
		}
	}
}
