/*
 * Wraps one mail provider, built by MailProviderFactory from protocol and connection settings, and
 * exposes message reading, flagging, moving, deleting and folder management on it. Most methods
 * pass straight through to the provider. GetMail is where raw message data is parsed into InMail,
 * and the bulk readers map ids to it through a deferred Select. GetMailFoldersStructured maps
 * well-known folder roles to the server's own folder names, and GetSentByID and MailMove use it to
 * resolve Sent and Trash. When the factory returns null, LastError holds its message, and only
 * Dispose and the two folder-listing methods can run without a provider.
 */
using Limilabs.Client.IMAP;
using Limilabs.Client.POP3;
using Limilabs.Mail;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _elmeVik.Mail
{
	public class InMailConnection :
		IDisposable
	{
		/// <summary>
		/// Stays null after the parameterless constructor or a failed factory call; only Dispose,
		/// GetMailFolders and GetMailFoldersStructured check for that.
		/// </summary>
		private IMailProvider   MailProvider { get; set; }
		public MailProtocol     Protocol { get; private set; }
		/// <summary>
		/// Filled from MailProviderFactory.LastError only when provider creation returns null;
		/// otherwise the constructors leave it unset.
		/// </summary>
		public string           LastError { get; set; }
		

		/// <summary>
		/// Any Encryption above 0 is passed to the factory as secure, so SSL (1) and STARTTLS (2 or
		/// higher) both give secure=true, and 0 gives false.
		/// </summary>
		public InMailConnection(MailConfig mailConfig)
		{
			Protocol = mailConfig.Protocol;
			MailProvider = MailProviderFactory.CreateMailProvider(Protocol,mailConfig.Encryption > 0, mailConfig.Server, mailConfig.Port,
																	mailConfig.User, mailConfig.Password);
			if (MailProvider == null)
			{
				LastError = MailProviderFactory.LastError;
			}				
		}

		public InMailConnection(MailProtocol protocol, bool secure, string server, int port, string userName, string password)
		{	
			Protocol = protocol;
			MailProvider = MailProviderFactory.CreateMailProvider(protocol, secure, server, port, userName, password);

			if (MailProvider == null)
			{
				LastError = MailProviderFactory.LastError;
			}
		}

		/// <summary>
		/// Creates no provider, so provider-backed calls on such an instance cannot succeed.
		/// </summary>
		public InMailConnection()
		{
		}

		public void Dispose()
		{
			MailProvider?.Dispose();
		}

		/// <summary>
		/// Counts by enumerating every id the provider returns for a null folder after the given
		/// last id.
		/// </summary>
		public int GetMailCount(string lastMessageId)
		{
			return MailProvider.GetMailIds(null, lastMessageId).Count();
		}
		
		public PGPKey PrivateKey { get; set; } = null;
		public PGPKey PublicKey { get; set; } = null;
		
		
		/// <summary>
		/// The Select is deferred: GetMail fetches and parses each message only when the caller
		/// enumerates the result, and again on every further enumeration. Logging is enabled and
		/// the handler attached only while the query is built.
		/// </summary>
		public IEnumerable<InMail> GetMailAfter(string lastMessageId, PGPKey key = null)
		{
			Limilabs.Mail.Log.Enabled = true;
			Limilabs.Mail.Log.WriteLine += Log_WriteLine;
			try
			{
				Logger.Info("Getting email");
				return MailProvider.GetMailIds(null, lastMessageId).Select(id => GetMail(id, key));
			}
			finally
			{
				Limilabs.Mail.Log.WriteLine -= Log_WriteLine;
				Limilabs.Mail.Log.Enabled = false;
			}
		}

		private void Log_WriteLine(string obj)
		{
			Logger.Debug(obj);
		}

		/// <summary>
		/// Makes three provider calls for one message: raw data, message info and flags. Missing or
		/// empty data throws ApplicationException naming the id and the folder, shown as Inbox when
		/// FolderName is null.
		/// </summary>
		public InMail GetMail(ProviderMessageIdentifier providerMessageId, PGPKey key = null)
		{
			var messageData = MailProvider.GetMessage(providerMessageId); //RFC5322
			if (messageData == null || messageData.Length == 0)
				throw new ApplicationException($"Message with id={providerMessageId.MessageId}, not found in mailbox={providerMessageId.FolderName ?? "Inbox"}");

			var mail = InMail.FromIMail(new MailBuilder().CreateFromEml(messageData)
				, MailProvider.GetMessageInfo(providerMessageId), providerMessageId, key);
			// Flags come from a separate provider call, not from the parsed message data.
			mail.Flags = MailProvider.GetMailFlags(providerMessageId);
			return mail;
		}
		

		/// <summary>
		/// Passes "0" in the last-message-id slot that GetMailAfter and GetMailCount fill from
		/// their callers.
		/// </summary>
		public IEnumerable<ProviderMessageIdentifier> GetMailIds(string folderName)
		{
			return MailProvider.GetMailIds(folderName, "0");
		}


		public IEnumerable<ProviderMessageIdentifier> GetMailIdsWithFlag(string folderName, Flag flag)
		{
			return MailProvider.Search(folderName, flag);
		}
		
		public Dictionary<long, List<Flag>> GetMailFlags(IEnumerable<ProviderMessageIdentifier> providerMessageIds)
		{
			return MailProvider.GetMailFlags(providerMessageIds);
		}
		
		/// <summary>
		/// The Mail.dll log handler is attached for the search only and detached on return, when
		/// logging is disabled again.
		/// </summary>
		public IEnumerable<InMail> GetUnseenMail(PGPKey key)
		{
			Limilabs.Mail.Log.Enabled = true;
			Limilabs.Mail.Log.WriteLine += Log_Trace;
			try
			{
				Logger.Info("Getting email");
				return MailProvider.Search((string)null, Flag.Unseen).Select(id => GetMail(id, key));
			}
			finally
			{
				Limilabs.Mail.Log.WriteLine -= Log_Trace;
				Limilabs.Mail.Log.Enabled = false;
			}
		}

		private void Log_Trace(string line)
		{
			Logger.Trace(line);
		}

		public List<MessageInfo> GetMessageInfo(long uid)
		{
			return MailProvider.GetMessageInfos(uid);
		}

		/// <summary>
		/// Gets all mail in the Sent folder with al In-Reply-To or References matching the given messageID.
		/// </summary>
		public List<InMail> GetSentByID(string messageId)
		{
			// Without a provider, or when the server has no Sent folder, the lookup fails and an
			// empty list comes back.
			if(GetMailFoldersStructured().TryGetValue("Sent", out object sentFolderName))
			{
				// In-Reply-To is searched first; References is searched only when that finds
				// nothing, so results of the two searches are never merged.
				var clientMessages = MailProvider.Search(sentFolderName.ToString(), Expression.Header("In-Reply-To", messageId));
				if (!clientMessages.Any())
					clientMessages = MailProvider.Search(sentFolderName.ToString(), Expression.Header("References", messageId));
				// Messages are decoded with the PublicKey property, not a caller-supplied key.
				return clientMessages.Select(id => GetMail(id, PublicKey)).ToList();
			}
			else return new List<InMail>();
		}

		public void Delete(ProviderMessageIdentifier providerMessageId)
		{
			MailProvider.DeleteMessage(providerMessageId);
		}

		public void MarkMessage(ProviderMessageIdentifier providerMessageId, bool markAsRead = true)
		{
			// Wraps the single id in a one-item list so both methods share the provider's batch
			// call.
			MarkMessages(new List<ProviderMessageIdentifier>{ providerMessageId }, markAsRead);
		}

		public void MarkMessages(List<ProviderMessageIdentifier> providerMessageIds, bool markAsRead = true)
		{
			MailProvider.MarkMessages(providerMessageIds, markAsRead);
		}

		/// <summary>
		/// Moves to the Spam folder that CommonFolders resolves; Spam.Name is read without a check,
		/// so the server must expose a Spam folder.
		/// </summary>
		public ProviderMessageIdentifier MailMove(ProviderMessageIdentifier providerMessageId)
		{
			var commonFolders = new CommonFolders(MailProvider.GetFolders());
			return MailMove(providerMessageId, commonFolders.Spam.Name);
		}
		public ProviderMessageIdentifier MailMove(ProviderMessageIdentifier providerMessageId, string destinationFolder)
		{
			var mailboxes = GetMailFoldersStructured();
			// Only the name trash, in any letter case, is mapped to the server's Trash folder,
			// e.g. "TRASH" becomes the name stored under Trash; any other name reaches the
			// provider unchanged. A missing Trash folder throws KeyNotFoundException.
			if (destinationFolder.ToLower() == "trash")
			{
				if (!mailboxes.TryGetValue("Trash", out object trashFolder))
					throw new KeyNotFoundException("Foldername trash not found");
				destinationFolder = trashFolder.ToString();
			}

			return MailProvider.MailMove(providerMessageId, destinationFolder);
		}
		

		#region folders
		public bool CreateFolder(string folderName)
		{
			return MailProvider.CreateFolder(folderName);
		}

		public bool DeleteFolder(string folderName)
		{
			return MailProvider.DeleteFolder(folderName);
		}

		public bool RenameFolder(string oldName, string newName)
		{
			return MailProvider.RenameFolder(oldName, newName);
		}


		/// <summary>
		/// Returns null, not an empty list, when there is no provider.
		/// </summary>
		public List<string> GetMailFolders()
		{
			return MailProvider?.GetFolders().Select(f => f.Name).ToList();
		}

		/// <summary>
		/// Geeft mappen terug, gestructureerd
		/// </summary>
		/// <example>
		/// var folders = GetMailFoldersStructured()
		///Folders["Inbox"].ToString();
		/// </example>
		public Dictionary<string, object> GetMailFoldersStructured()
		{
			// Keys ignore case, so "sent" and "Sent" find the same entry.
			var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

			// Without a provider the result holds one entry with empty key and value and none of
			// the role keys, so lookups such as Sent or Trash fail.
			if (MailProvider == null)
			{
				result.Add("", "");
				return result;
			}

			var folders = MailProvider.GetFolders();
			var commonFolders = new CommonFolders(folders);

			// Each role gets a key only when CommonFolders found a folder for it; absent roles
			// have no key at all.
			if (commonFolders.Archive != null)
				result.Add("Archive", commonFolders.Archive.Name);

			if (commonFolders.Drafts != null)
				result.Add("Drafts", commonFolders.Drafts.Name);

			if (commonFolders.Flagged != null)
				result.Add("Flagged", commonFolders.Flagged.Name);

			if (commonFolders.Important != null)
				result.Add("Important", commonFolders.Important.Name);

			if (commonFolders.Inbox != null)
				result.Add("Inbox", commonFolders.Inbox.Name);

			if (commonFolders.Sent != null)
				result.Add("Sent", commonFolders.Sent.Name);

			if (commonFolders.Spam != null)
				result.Add("Spam", commonFolders.Spam.Name);

			if (commonFolders.Trash != null)
				result.Add("Trash", commonFolders.Trash.Name);

			//deze structuur wordt gegeven....
			result.Add("AllFolders", folders.Select(x => x.Name).ToList());

			// Role entries hold folder-name strings, while AllFolders holds a List<string> of
			// every folder's name.
			return result;
		}

		#endregion
	}
}
