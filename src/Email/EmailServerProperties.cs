/*
 * Holds SMTP connection settings, the credentials, host and port, defaulting to localhost on port
 * 25. The attributes group the properties under an SMTP category with display names for a property
 * grid, and the ObjectProperties base saves, loads, compares and copies them by reflecting over
 * these public properties.
 */
using System.ComponentModel;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.Serialize;

namespace Talrilia.IxriTix.Email
{
	public class EmailServerProperties : ObjectProperties
	{
		#region -- Properties --

		[Category(@"SMTP")]
		[ReadOnly(false)]
		[DisplayName(@"User Name")]
		[Description("Authenticated user name.")]
		public string SmtpAuthUserName
		{ get { return _smtpAuthUserName; } set { _smtpAuthUserName = value; } }
		
		[Category(@"SMTP")]
		[ReadOnly(false)]
		[DisplayName(@"Password")]
		[Description("Authenticated user password.")]
		public string SmtpAuthPassword
		{ get { return _smtpAuthPassword; } set { _smtpAuthPassword = value; } }
		
		[Category(@"SMTP")]
		[ReadOnly(false)]
		[DisplayName(@"User Domain")]
		[Description("Authenticated user domain.")]
		public string SmtpAuthDomain
		{ get { return _smtpAuthDomain; } set { _smtpAuthDomain = value; } }
		
		[Category(@"SMTP")]
		[ReadOnly(false)]
		[DisplayName(@"Host Address")]
		[Description("SMTP server host address.")]
		public string SmtpHost
		{ get { return _smtpHost; } set { _smtpHost = value; } }
		
		[Category(@"SMTP")]
		[ReadOnly(false)]
		[DisplayName(@"Host Port")]
		[Description("SMTP server host port.")]
		public int SmtpPort
		{ get { return _smtpPort; } set { _smtpPort = value; } }
		#endregion
		
		
		#region -- Data Members --

		/// <summary>
		/// Credentials start as empty strings, not null, so reading them yields null only after a
		/// caller assigns null.
		/// </summary>
		protected string _smtpAuthUserName = string.Empty;
		protected string _smtpAuthPassword = string.Empty;
		protected string _smtpAuthDomain = string.Empty;
		protected string _smtpHost = @"localhost";
		protected int _smtpPort = 25;

		#endregion
		
		#region -- Construction --
		public EmailServerProperties()
		{}

		#endregion
		
		
		#region -- Virtual and Abstract Methods --

		/// <summary>
		/// Accepts any combination of values, including an empty host or any port number.
		/// </summary>
		public override void AssertValidity()
		{
			return;
		}

		public override string ToString()
		{
			// Yields "localhost: 25" for the defaults.
			return string.Format(@"{0}: {1}", _smtpHost, _smtpPort);
		}
		#endregion
	}
}
