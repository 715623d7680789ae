using System;

namespace Rendario.Mail
{
	/// <summary>
	/// MailException is thrown when the sender meets an error in its own data.
	/// </summary>
	public class MailException : Exception
	{
		/// <summary>
		/// Creates MailException instance with the specified message.
		/// </summary>
		/// <param name="message">Message that describes the error.</param>
		public MailException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Creates MailException instance with the specified message and the exception that caused it.
		/// </summary>
		/// <param name="message">Message that describes the error.</param>
		/// <param name="innerException">Exception that caused the error.</param>
		public MailException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
