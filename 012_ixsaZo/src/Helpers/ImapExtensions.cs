/*
 * Runs IMAP operations from the Limilabs client over lists of UIDs, splitting them into batches so
 * no single command carries too many UIDs. Header fetches and deletes always split into batches of
 * 250. Message info and seen/unseen flags first try the whole list and split only when the
 * server's error text mentions "command too long". Moves go one UID at a time. Failures are logged
 * through Logger and rethrown, except the caught "command too long" case. ImapUID parses a
 * dot-separated string into folder name, UIDValidity and last UID, using -1 for any part that
 * fails to parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _elmeVik;
using Limilabs.Client.IMAP;

namespace _ixsaZo.Helpers
{
    public static class ImapExtensions
    {
        /// <summary>
        /// n is the batch count rounded up: 600 UIDs give 600/250 = 2, plus 1 for the remainder of
        /// 100, so 3 batches of 250, 250 and 100. An empty list gives n = 0 and an empty result.
        /// </summary>
        public static List<MessageData> GetHeadersByUIDx(this Imap imap, List<long> uids)
        {
            int n, teller;
            List<MessageData> headers = new List<MessageData>();
            try
            {
                n = uids.Count / 250;
                n += uids.Count % 250 > 0 ? 1 : 0;
                List<long> filteredUids;

                for (int i = 0; i < n; i++)
                {
                    // teller counts the UIDs left from this batch's start; capping it at 250 keeps
                    // GetRange inside the list on the last, shorter batch.
                    teller = uids.Count - i * 250;
                    filteredUids = uids.GetRange(i * 250, teller > 250 ? 250 : teller);
                    headers.AddRange(imap.GetHeadersByUID(filteredUids));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error getting headers by UIDx");
                throw;
            }
            return headers;
        }
        public static List<MessageInfo> GetMessageInfoByUIDx(this Imap imap, List<long> uids)
        {
            int n, teller;
            List<MessageInfo> infos = new List<MessageInfo>();
            List<long> filteredUids;
            try
            {
                // The whole list is tried in one command first.
                infos = imap.GetMessageInfoByUID(uids);
            }
            catch (Exception ex)
            {
                // Only an error whose message contains "command too long", in any letter case,
                // triggers batching; any other error is rethrown. infos still holds the initial
                // empty list here because the assignment above never completed.
                if (ex.Message.ToLower().Contains("command too long"))
                {
                    n = uids.Count / 250;
                    n += uids.Count % 250 > 0 ? 1 : 0;
                    for (int i = 0; i < n; i++)
                    {
                        teller = uids.Count - i * 250;
                        filteredUids = uids.GetRange(i * 250, teller > 250 ? 250 : teller);
                        infos.AddRange(imap.GetMessageInfoByUID(filteredUids));
                    }
                }
                else throw;
            }
        return infos;
        }
        /// <summary>
        /// Each UID is moved by its own call. If one call fails, the messages moved before it stay
        /// moved and the exception is logged and rethrown.
        /// </summary>
        public static void MoveByUIDx(this Imap imap, List<long> uids, FolderInfo destinationFolder)
        {
            int n;
            int fragment = 200;
            try
            {
                n = uids.Count / fragment;
                n += uids.Count % fragment > 0 ? 1 : 0;

                // Writes the folder name and count to the console as progress, only when there is
                // something to move.
                if (uids.Count > 0)
                { Console.Write(@">" + destinationFolder.Name + " " + uids.Count.ToString() + @"<"); }

                foreach (long uid in uids)
                {
                    imap.MoveByUID(uid, destinationFolder);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error moving messages by UIDx");
                throw;
            }
        }
        /// <summary>
        /// Always deletes in batches of 250 and writes "D" per batch as progress. A failure in a
        /// later batch leaves the earlier batches already deleted.
        /// </summary>
        public static void DeleteMessageByUIDx(this Imap imap, List<long> uids)
        {
            try
            {
                int n = uids.Count / 250;
                n += uids.Count % 250 > 0 ? 1 : 0;
                int teller;
                List<long> filteredUids;
                for (int i = 0; i < n; i++)
                {
                    Console.Write("D");
                    teller = uids.Count - i * 250;
                    filteredUids = uids.GetRange(i * 250, teller > 250 ? 250 : teller);
                    imap.DeleteMessageByUID(filteredUids);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error deleting messages by UIDx");
                throw;
            }
        }
        /// <summary>
        /// Uses the same try-whole-list-then-split approach as GetMessageInfoByUIDx.
        /// </summary>
        public static void MarkMessageSeenByUIDx(this Imap imap, List<long> uids)
        {
            int teller;
            try
            {
                imap.MarkMessageSeenByUID(uids);
            }
            catch (Exception ex)
            {
                if (ex.Message.ToLower().Contains("command too long"))
                {
                    int n = uids.Count / 250;
                    n += uids.Count % 250 > 0 ? 1 : 0;
                    List<long> filteredUids;
                    for (int i = 0; i < n; i++)
                    {
                        teller = uids.Count - i * 250;
                        filteredUids = uids.GetRange(i * 250, teller > 250 ? 250 : teller);
                        imap.MarkMessageSeenByUID(filteredUids);
                    }
                }
                else throw;
            }
        }
        /// <summary>
        /// Mirrors MarkMessageSeenByUIDx, clearing the seen flag instead of setting it.
        /// </summary>
        public static void MarkMessageUnseenByUIDx(this Imap imap, List<long> uids)
        {
            int teller;
            try
            {
                imap.MarkMessageUnseenByUID(uids);
            }
            catch (Exception ex)
            {
                if (ex.Message.ToLower().Contains("command too long"))
                {
                    int n = uids.Count / 250;
                    n += uids.Count % 250 > 0 ? 1 : 0;
                    List<long> filteredUids;
                    for (int i = 0; i < n; i++)
                    {
                        teller = uids.Count - i * 250;
                        filteredUids = uids.GetRange(i * 250, teller > 250 ? 250 : teller);
                        imap.MarkMessageUnseenByUID(filteredUids);
                    }
                }
                else throw;
            }
        }
    }
    /// <summary>
    /// default(ImapUID) skips the constructor, leaving FolderName null and both numbers 0 rather
    /// than -1.
    /// </summary>
    public struct ImapUID
    {
        public string FolderName { get; set; }
        public Int64 UIDValidity { get; set; }
        public Int64 LastUID { get; set; }

        /// <summary>
        /// Parsing depends on the number of dot-separated parts: "INBOX.123.456" gives folder
        /// INBOX, UIDValidity 123 and LastUID 456; "123.456" gives an empty folder and the two
        /// numbers; "456" sets only LastUID. A folder name that itself contains a dot produces four
        /// or more parts and falls to the default case, where everything is -1.
        /// </summary>
        public ImapUID(string compressedUID = "")
        {
            Int64 n;
            string[] splits = compressedUID.Split('.');
            switch (splits.Length)
            {
                case 1:
                    FolderName = string.Empty;
                    UIDValidity = -1;
                    LastUID = Int64.TryParse(splits[0], out n) ? n : -1;
                    break;
                case 2:
                    FolderName = string.Empty;
                    UIDValidity = Int64.TryParse(splits[0], out n) ? n : -1;
                    LastUID = Int64.TryParse(splits[1], out n) ? n : -1;
                    break;
                case 3:
                    FolderName = splits[0];
                    UIDValidity = Int64.TryParse(splits[1], out n) ? n : -1;
                    LastUID = Int64.TryParse(splits[2], out n) ? n : -1;
                    break;
                default:
                    FolderName = string.Empty;
                    UIDValidity = -1;
                    LastUID = -1;
                    break;
            }
        }
    }
}
