/*
 * Builds an email from the inherited sender, recipient, subject and body fields, plus images and
 * attachments, and sends it through an SMTP server using the Limilabs Mail.dll library. Callers
 * fill the lists through the Add methods. They then either call Send, which copies the static
 * Configuration into a fresh Settings, or call SendMailToSMTP with their own settings.
 * SendMailToSMTP checks for a sender and a receiver, stores the signing certificate, builds the
 * IMail through ToIMail, connects, optionally logs in and sends. TestSmtp only connects and logs
 * in, to check server details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Client.SMTP;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace _elmeVik
{
	public class OutMail : MailBase
	{
		public class Settings
		{
			public string Server { get; set; }
			public int Port { get; set; } = 0;

			public string User { get; set; }
			public string Password { get; set; }

			public bool Ssl { get; set; } = false;

			public X509Certificate2 SignCertificate { get; set; }
		}

		/// <summary>
		/// Shared by every instance. Send throws until this is set, and copies its signing
		/// certificate from here.
		/// </summary>
		public static Settings Configuration { get; set; }

		/// <summary>
		/// Set from the settings on every SendMailToSMTP call, right before ToIMail reads it for
		/// signing.
		/// </summary>
		private X509Certificate2 signCertificate;

		public bool RequestReadCallback { get; set; } = false;

		public List<MimeData> ContentImages { get; set; } = new List<MimeData>();
		public List<string> Attachments { get; set; } = new List<string>();

		/// <summary>
		/// Raw byte attachments, each with a file name and a MIME type string; filled only through
		/// AddAttachment(byte[], string, string).
		/// </summary>
		private List<ByteAttachment> ByteAttachments { get; set; } = new List<ByteAttachment>();

		public OutMail()
		{
			From = new List<Person>();
			To = new List<Person>();
			ContentImages = new List<MimeData>();
		}

		static MimeFactory fact = new MimeFactory();

		/// <summary>
		/// Images are turned into MimeData as soon as they are added, while file attachment paths
		/// stay plain strings until ToIMail builds the message.
		/// </summary>
		public void AddImageMimeData(string path)
		{
			ContentImages.Add(fact.CreateFromFile(path));
		}

		private struct ByteAttachment
		{
			public byte[] Bytes;
			public string Name;
			public string Mime;
		}

		public void AddAttachment(byte[] bytes, string name, string mime)
		{
			ByteAttachments.Add(new ByteAttachment()
			{
				Bytes = bytes,
				Name = name,
				Mime = mime
			});
		}

		public void AddAttachment(string path)
		{
			Attachments.Add(path);
		}

		public void SupportedExtensions()
		{
		}

		private void VerifyMail()
		{
			if (From.Count == 0) { throw new ArgumentException("Need to add a sender to From"); }
			if (To.Count == 0) { throw new ArgumentException("Need to add a receiver to To"); }
		}

		/// <summary>
		/// Each call makes a new Message-ID from a GUID and a fixed domain suffix. It also writes
		/// that ID back to MessageId, so after sending it matches the message actually sent.
		/// </summary>
		private IMail ToIMail(bool sign = false)
		{
			var builder = new MailBuilder();
			From.ForEach(i => builder.From.Add(i.ToMailBox()));
			To.ForEach(i => builder.To.Add(i.ToMailBox()));
			CC.ForEach(i => builder.Cc.Add((MailBox)i));
			BCC.ForEach(i => builder.Bcc.Add((MailBox)i));
			builder.Subject = Subject;
			builder.MessageID = System.Guid.NewGuid().ToString() + "@zalvitor.example";
			MessageId = builder.MessageID;

			if (!IsHtml) { builder.Text = Body; }
			else { builder.Html = Body; }
			
			ContentImages.ForEach(m => builder.AddVisual(m));
			Attachments.ForEach(a => builder.AddAttachment(a));
			ByteAttachments.ForEach(a => {
				var att = builder.AddAttachment(a.Bytes);
				att.FileName = a.Name;
				// The MIME string is parsed only here, so a malformed type fails when the message
				// is built, not when AddAttachment is called.
				att.ContentType = ContentType.Parse(a.Mime);
			});

			if (RequestReadCallback)
			{
				builder.RequestReadReceipt();
			}

			if (sign)
			{
				// The certificate comes from the settings passed to SendMailToSMTP.
				if (signCertificate == null) { throw new ArgumentException($"Missing {nameof(Settings.SignCertificate)} in Mail settings"); }
				builder.SignWith(signCertificate);
			}

			return builder.Create();
		}

		public bool SendMailToSMTP(Settings config, bool sMime = false)
		{
			VerifyMail();

			// Must happen before ToIMail, which reads the field when signing. An earlier
			// certificate is replaced even when sMime is false.
			signCertificate = config.SignCertificate;
			var email = ToIMail(sMime);

			using (Smtp smtp = new Smtp())
			{
				// A port of 0 leaves the library's default port. With Ssl the connection uses TLS
				// from the start; otherwise it starts plain and upgrades with STARTTLS only when
				// the server advertises it.
				if (config.Port != 0)
				{
					if (config.Ssl)
					{
						smtp.ConnectSSL(config.Server, config.Port);
					}
					else
					{
						smtp.Connect(config.Server, config.Port);
						if (smtp.SupportedExtensions().Contains(SmtpExtension.StartTLS))
						{
							smtp.StartTLS();
						}
					}
				}
				else
				{
					if (config.Ssl)
					{
						smtp.ConnectSSL(config.Server);
					}
					else
					{
						smtp.Connect(config.Server);
						if (smtp.SupportedExtensions().Contains(SmtpExtension.StartTLS))
						{
							smtp.StartTLS();
						}
					}
				}
				// Login is skipped only for a null user. An empty user name would still be tried,
				// unlike in TestSmtp.
				if (config.User != null)
				{
					smtp.UseBestLogin(config.User, config.Password);
				}

				var result = smtp.SendMessage(email);
				smtp.Close();

				return result.Status == SendMessageStatus.Success;
			}
		}

		/// <summary>
		/// Returns true or throws. SMTP response errors are rethrown as ApplicationException
		/// carrying only the message, and other exceptions pass through unchanged. Any port above
		/// zero is used here, so a negative port falls back to the default, whereas SendMailToSMTP
		/// treats only exactly 0 that way.
		/// </summary>
		public static bool TestSmtp(string server, int port, string username, string password, bool ssl = false)
		{
			try
			{

				using (Smtp smtp = new Smtp())
				{
					if (ssl)
					{
						if (port > 0)
						{
							smtp.ConnectSSL(server, port);
						}
						else
						{
							smtp.ConnectSSL(server);
						}
					}
					else
					{
						if (port > 0)
						{
							smtp.Connect(server, port);
						}
						else
						{
							smtp.Connect(server);
						}
						if (smtp.SupportedExtensions().Contains(SmtpExtension.StartTLS))
						{
							smtp.StartTLS();
						}
					}
					if (!String.IsNullOrEmpty(username))
					{
						smtp.UseBestLogin(username, password);
					}

					return true;
				}
			}
			catch (SmtpResponseException e)
			{
				throw new ApplicationException(e.Message);
			}
		}


		public bool Send(bool sMime = false)
		{
			if (Configuration == null) { throw new System.Exception("Initialize (Out)Mail configuration first."); }

			// Passes a copy, so the static Configuration object itself is never handed to
			// SendMailToSMTP.
			return SendMailToSMTP(
				new Settings
				{
					Server = Configuration.Server,
					Port = Configuration.Port,
					User = Configuration.User,
					Password = Configuration.Password,
					SignCertificate = Configuration.SignCertificate,
					Ssl = Configuration.Ssl
				}, sMime);
		}
	}
}
