/*
 * IMAP folder kinds numbered 0 to 3; Inbox is the default.
 */
namespace _selraLio.Enums;

public enum ImapFolderEnum
{
    Inbox = 0,
    Spam = 1,
    Sent = 2,
    Concept = 3

}
