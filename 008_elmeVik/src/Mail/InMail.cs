/*
 * Turns a parsed mail library message into an InMail: sender and recipient lists, subject, date,
 * priority and an HTML or text body, plus the raw message kept as Original. FromIMail is the
 * single entry point that ImportFromEml and GetMailFromEmlFile feed. It tries the cases in order:
 * S/MIME signature check and extraction, then S/MIME decryption, then PGP decryption when a key is
 * given, and finally plain parsing. Each successful branch ends in ParseIMail, which fills the
 * instance. The PGP helpers turn an armored or binary OpenPGP payload back into raw EML bytes,
 * which MailBuilder or MailFactory then parses again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Limilabs.Client.IMAP;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Utilities.IO;

namespace _elmeVik.Mail;

public static class StringExtensions
{
    // ReSharper disable once MemberCanBePrivate.Global
    internal static bool Contains(this string source, string toCheck, StringComparison comp)
    {
        // A null source makes the null-conditional expression null, and null >= 0 is false, so a
        // missing string counts as not containing anything.
        return source?.IndexOf(toCheck, comp) >= 0;
    }
}

public class InMail : MailBase
{
    /// <summary>
    /// Set to true once the S/MIME signature check passes, and to false when that check throws. It
    /// stays false for unsigned messages.
    /// </summary>
    public bool IsSignedCorrect { get; set; }
    /// <summary>
    /// Nothing in this class reads or writes this value.
    /// </summary>
    public int SpamRule { get; set; }
    /// <summary>
    /// Holds the result of GetPriority: 1 for high priority, otherwise 0.
    /// </summary>
    public int Priority { get; set; }
    public DateTime Date { get; set; }
    /// <summary>
    /// Set by ParseIMail and never null after FromIMail returns. The computed properties below read
    /// it on every access.
    /// </summary>
    public IMail Original { get; set; }
    public ProviderMessageIdentifier ProviderMessageId { get; set; }

    /// <summary>
    /// A new list of wrappers is built on every read, so edits to the returned list are not kept.
    /// </summary>
    public List<MailMimeData> Attachments => Original.Attachments.Select(x => new MailMimeData(x)).ToList();


    /// <summary>
    /// Header names are lowercased. ConcatHeaders prints the keys in this form.
    /// </summary>
    public Dictionary<string, string> Headers => Original.Document.Headers.AllKeys.ToDictionary(x => x.ToLower(), v => Original.Document.Headers[v]);
    public ReadOnlyCollection<MimeMessageDispositionNotification> ReadReceipts => Original.ReadReceipts;


    public List<MailMimeData> Visuals => Original.Visuals.Select(x => new MailMimeData(x)).ToList();

    public bool IsEncrypted => Original.IsEncrypted;

    public bool IsPGPEncrypted { get; set; }
    /// <summary>
    /// True as soon as the message names at least one address for a disposition notification.
    /// </summary>
    public bool IsReadReceiptRequested => Original.GetReadReceiptAddresses().Any();
    public bool IsSigned => Original.IsSigned;
    public List<MailMimeData> NonVisuals => Original.NonVisuals.Select(x => new MailMimeData(x)).ToList();

    public List<string> ReadReceiptAddresses => Original.GetReadReceiptAddresses().Select(x => x.Address).ToList();

    /// <summary>
    /// Uses a default MailBuilder, so the library's own automatic S/MIME handling applies here,
    /// unlike in GetMailFromEmlFile.
    /// </summary>
    public static InMail ImportFromEml(byte[] eml)
    {
        var mb = new MailBuilder();
        var imail = mb.CreateFromEml(eml);
        return FromIMail(imail, null, new ProviderMessageIdentifier());
    }

    /// <summary>
    /// The key is only used on the PGP branch. The null messageInfo passed by both callers in this
    /// class is handed on to ParseIMail, which does not read it.
    /// </summary>
    public static InMail FromIMail(IMail iMail, MessageInfo messageInfo,
        ProviderMessageIdentifier providerMessageId, PGPKey key = null)
    {
        Logger.Info("Getting email");
        var inMail = new InMail();
        if (iMail.IsSigned)
        {
            // The flag is set optimistically before the check. Any of the three caught exception
            // types resets it to false, and control then falls through to the encryption and plain
            // paths below.
            inMail.IsSignedCorrect = true;
            try
            {
                // Throws on a bad signature, which sends control to the catch blocks before any
                // parsing of the signed content happens.
                iMail.CheckSignature(true);
                IMail mail;
                // When signed content is wrapped, the inner message is extracted and parsed
                // instead of the envelope.
                if (iMail.NeedsSignedExtraction)
                    mail = iMail.ExtractSigned();
                else
                {
                    mail = iMail;
                }

                ParseIMail(mail, messageInfo, inMail, providerMessageId);
                // The extracted inner message may carry no Subject header, so the envelope's
                // subject is used instead.
                if (inMail.Subject == null) inMail.Subject = iMail.Subject;
                // An inner part without a From header leaves the address lists empty after
                // ParseIMail. The envelope then supplies the sender, recipients, Message-ID and
                // date.
                if (mail.From.Count == 0)
                {
                    foreach (MailBox m in iMail.From)
                        inMail.From.Add(new MailBase.Person(m.Address, m.Name));
                    foreach (MailAddress a in iMail.To)
                    foreach (MailBox m in a.GetMailboxes())
                        inMail.To.Add(new MailBase.Person(m.Address, m.Name));
                    foreach (var c in iMail.Cc.SelectMany(x => x.GetMailboxes()))
                    {
                        // SelectMany yields the base address type, so each entry is cast to
                        // MailBox to reach Address and Name.
                        var t = (MailBox)c;
                        inMail.CC.Add(new MailBase.Person(t.Address, t.Name));
                    }

                    foreach (var c in iMail.Bcc.SelectMany(x => x.GetMailboxes()))
                    {
                        var t = (MailBox)c;
                        inMail.BCC.Add(new MailBase.Person(t.Address, t.Name));
                    }

                    inMail.MessageId = iMail.MessageID;
                    inMail.Date = iMail.Date ?? DateTime.Now;
                }

                return inMail;
            }
            catch (MailException)
            {
                inMail.IsSignedCorrect = false; //problem, if no in content, missing if pec 
            }
            catch (SignatureException)
            {
                inMail.IsSignedCorrect = false; //problem, if no in content, missing if pec 
            }
            catch (CryptographicException)
            {
                inMail.IsSignedCorrect = false; //problem, if no in content, missing if pec 
            }
        }

        // S/MIME decryption applies only when the library reports that the content still needs
        // decrypting. Otherwise the message goes on to the PGP tests.
        if (iMail.IsEncrypted)
            if (iMail.NeedsDecryption)
            {
                //qui entra anche se messaggio non ceriticato, se non firmato
                IMail mail = iMail.Decrypt();
                ParseIMail(mail, messageInfo, inMail, providerMessageId);
                return inMail;
            }

        // The first test is case-sensitive: it only matches header names that contain lowercase
        // "pgp".
        var isPgpEncripted = iMail.Headers.AllKeys.Any(s => s.Contains("pgp"));
        // A second heuristic also marks a message as PGP. All three conditions must hold: an
        // X-MS-Exchange header, a multipart/mixed root, and an attachment whose content type
        // mentions pgp. This catches encrypted mail that has lost its multipart/encrypted wrapper.
        if (iMail.Headers.AllKeys.Any(s => s.Contains("X-MS-Exchange", StringComparison.InvariantCultureIgnoreCase)) &&
            iMail.Document.Root.Headers["content-type"]
                .Contains("multipart/mixed", StringComparison.InvariantCultureIgnoreCase) &&
            iMail.Attachments.Any(s => s.ContentType.ToString().Contains("pgp", StringComparison.InvariantCultureIgnoreCase)))
            isPgpEncripted = true;
        // If decryption throws for any reason, the raw message is parsed instead. IsPGPEncrypted
        // stays true even then. A null result from Decrypt also ends here, because ParseIMail
        // throws on it.
        if (key != null && isPgpEncripted)
            try
            {
                inMail.IsPGPEncrypted = true;
                var mail = Decrypt(iMail, key);
                ParseIMail(mail, messageInfo, inMail, providerMessageId);
                return inMail;
            }
            catch (Exception)
            {
                ParseIMail(iMail, messageInfo, inMail, providerMessageId);
                return inMail;
            }

        ParseIMail(iMail, messageInfo, inMail, providerMessageId);

        return inMail;
    }

    /// <summary>
    /// Appends to the From, To, CC and BCC lists without clearing them first. It therefore expects
    /// a fresh or partly filled InMail from FromIMail.
    /// </summary>
    private static void ParseIMail(IMail iMail, MessageInfo messageInfo, InMail inMail, ProviderMessageIdentifier providerMessageId)
    {
        inMail.Original = iMail;
        inMail.ProviderMessageId = providerMessageId;
        //mittenti e destinatari
        foreach (MailBox m in iMail.From) inMail.From.Add(new MailBase.Person(m.Address, m.Name));

        foreach (MailAddress a in iMail.To)
        foreach (MailBox m in a.GetMailboxes())
            inMail.To.Add(new MailBase.Person(m.Address, m.Name));
        foreach (MailBox m in iMail.Cc.SelectMany(x => x.GetMailboxes())) inMail.CC.Add(new MailBase.Person(m.Address, m.Name));
        foreach (MailBox m in iMail.Bcc.SelectMany(x => x.GetMailboxes())) inMail.BCC.Add(new MailBase.Person(m.Address, m.Name));

        //estraggo principalmente la parte che è stata interpretata come "messaggio"
        foreach (MimeData o in iMail.Visuals) inMail.Visuals.Add(new MailMimeData(o));

        inMail.Subject = iMail.Subject;

        inMail.MessageId = iMail.MessageID;
        // Converts the library's generic priority into this class's 0/1 scale.
        inMail.Priority = GetPriority(iMail.GetGenericPriority());
        // Falls back to the local current time when the message has no Date header.
        inMail.Date = iMail.Date ?? DateTime.Now;

        //estraggo il corpo
        if (iMail.IsHtml)
        {
            inMail.IsHtml = true;
            try
            {
                // This is the charset the MIME part was decoded with. It is compared below with
                // the charset declared inside the HTML itself.
                var currentcs = iMail.HtmlData.Encoding.WebName;
                var cs = string.Empty;
                // Captures the value after charset=. The run stops at whitespace, a backslash, a
                // quote, a semicolon or a '>'. For content="text/html; charset=iso-8859-1" the
                // captured group is iso-8859-1.
                var match =
                    Regex.Match(iMail.Html, @"charset\s?=\s?([^\s^\\^""^'^;^>]+)", RegexOptions.IgnoreCase);

                if (match.Success) cs = match.Groups[1].Value;
                // The HTML is re-decoded only when the declared charset is present, differs from
                // the MIME charset, and the MIME charset is not utf-8. Example: MIME says
                // windows-1252 and the meta tag says iso-8859-1, so the raw bytes are decoded
                // again as iso-8859-1.
                if (!currentcs.Equals(cs, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(cs) &&
                    currentcs != "utf-8") //currentcs (windows-1252) e cs (iso-8859-1)
                {
                    // A fresh text part takes the original bytes and transfer encoding but uses
                    // the declared encoding. Reading Text then decodes with that charset.
                    var b = new MimeFactory().CreateMimeText();
                    b.ContentTransferEncoding = iMail.HtmlData.ContentTransferEncoding;
                    b.ContentType = iMail.HtmlData.ContentType;
                    b.Encoding = Encoding.GetEncoding(cs);
                    b.Data = iMail.HtmlData.Data; //byte array
                    // The body is now a .NET string, so the meta declaration is rewritten to utf-8
                    // so it matches later output.
                    inMail.Body = b.Text.Replace("charset=" + cs, "charset=utf-8");
                }
                else
                {
                    if (currentcs.Contains("utf-8", StringComparison.OrdinalIgnoreCase))
                        inMail.Body = iMail.GetBodyAsHtml(true);
                    else
                        inMail.Body = iMail.GetBodyAsHtml(true).Replace("charset=" + cs, "charset=utf-8");
                }
            }
            catch (Exception)
            {
                // This is the fallback for any failure, for example when Encoding.GetEncoding does
                // not know the declared charset name. The library's decoded HTML is used as is.
                inMail.Body = iMail.Html;
            }
        }
        else
        {
            inMail.Body = iMail.Text;
        }

        // Visual parts are appended after the main body. An attached message is added with a
        // horizontal-rule separator, but only when both it and the outer body are HTML. Plain MIME
        // text parts are appended directly.
        foreach (MimeData o in iMail.Visuals)
        {
            if (o is IMailContainer container)
            {
                var mail = container.Message;
                if (inMail.IsHtml && mail.IsHtml)
                    inMail.Body = inMail.Body + "<br><hr><br>" + mail.GetBodyAsHtml(true);
            }
            else
            {
                if (o is MimeText text) inMail.Body += text.Text;
            }
        }
    }

    /// <summary>
    /// Writes the raw original message, not the parsed fields, to the cleaned path.
    /// </summary>
    public void Export(string path)
    {
        Original.Save(FileNameHelper.CleanFileName(path));
    }


    /// <summary>
    /// Low, Normal and any unlisted value all give 0. Only High gives 1.
    /// </summary>
    private static int GetPriority(GenericPriority priority)
    {
        switch (priority)
        {
            case GenericPriority.Low:
            case GenericPriority.Normal: return 0;
            case GenericPriority.High:
                return 1;
            default: return 0;
        }
    }


    /// <summary>
    /// Expects a multipart root; any other root makes the cast throw, and FromIMail's catch handles
    /// that. In a PGP/MIME layout the encrypted payload follows a control part. With two parts it
    /// is the second, with three parts it is the third. Any other count returns the message
    /// unchanged.
    /// </summary>
    private static IMail Decrypt(IMail encrypted, PGPKey key)
    {
        var message = (MimeMultipart)encrypted.Document.Root;
        MimeData data = null;
        if (message.Parts.Count == 2)
        {
            data = (MimeData)message.Parts[1];
        }
        else if (message.Parts.Count == 3)
        {
            data = (MimeData)message.Parts[2];
        }

        if (data == null) return encrypted;
        using (var s = data.GetMemoryStream())
        {
            // The key comes from a file path with a password. The payload stream is disposed once
            // decryption finishes.
            return DecryptFile(s, key.FileName, key.Password.ToCharArray());
        }
    }

    /**
     * decrypt the passed in message stream
     */
    private static IMail DecryptFile(Stream inputStream, string keyFileName, char[] passwd)
    {
        // Opens the secret-key file only for the length of one decryption.
        using (Stream keyIn = File.OpenRead(keyFileName))
        {
            return DecryptFile(inputStream, keyIn, passwd);
        }
    }

    /**
     * decrypt the passed in message stream
     */
    private static IMail DecryptFile(
        Stream inputStream,
        Stream keyIn,
        char[] passwd)
    {
        // GetDecoderStream accepts both ASCII-armored and binary input.
        using (var input = PgpUtilities.GetDecoderStream(inputStream))
        {
            try
            {
                var pgpF = new PgpObjectFactory(input);
                PgpEncryptedDataList enc;

                // The first packet may be a PGP marker packet. In that case the encrypted data
                // list is the next object.
                var o = pgpF.NextPgpObject();
                if (o is PgpEncryptedDataList) enc = (PgpEncryptedDataList)o;
                else enc = (PgpEncryptedDataList)pgpF.NextPgpObject();

                PgpPrivateKey sKey = null;
                PgpPublicKeyEncryptedData pbe = null;
                using (Stream pgpSec = PgpUtilities.GetDecoderStream(keyIn))
                {
                    var pgpSec1 = new PgpSecretKeyRingBundle(pgpSec);
                    // Picks the first recipient entry whose key ID is present in the secret key
                    // ring and whose private key can be extracted. Its data packet is the one that
                    // gets decrypted.
                    foreach (PgpPublicKeyEncryptedData pked in enc.GetEncryptedDataObjects())
                    {
                        sKey = FindSecretKey(pgpSec1, pked.KeyId, passwd);

                        if (sKey != null)
                        {
                            pbe = pked;
                            break;
                        }
                    }

                    // This ArgumentException is not caught by the PgpException handler below, so
                    // it reaches the caller.
                    if (sKey == null)
                        throw new ArgumentException("secret key for message not found.");

                    using (Stream clear = pbe.GetDataStream(sKey))
                    {
                        var pgpFact = new PgpObjectFactory(clear);
                        var message = pgpFact.NextPgpObject();
                        // Compressed payloads are unwrapped once before the literal data is read.
                        if (message is PgpCompressedData)
                        {
                            pgpFact = new PgpObjectFactory(((PgpCompressedData)message).GetDataStream());
                            message = pgpFact.NextPgpObject();
                        }

                        var fOut = new MemoryStream();

                        if (message is PgpLiteralData)
                        {
                            using (var unc = ((PgpLiteralData)message).GetDataStream())
                            {
                                Streams.PipeAll(unc, fOut);
                            }

                            // The integrity check runs only after the whole plaintext has been
                            // read, because Verify needs the stream to be fully consumed.
                            if (pbe.IsIntegrityProtected() && !pbe.Verify())
                                throw new PgpException("message failed integrity check");
                            return new MailBuilder().CreateFromEml(fOut.ToArray());
                        }

                        // In a signed-then-encrypted payload the one-pass signature list comes
                        // first. It is stepped past to reach the literal data, and no signature is
                        // checked here.
                        if (message is PgpOnePassSignatureList)
                        {
                            message = pgpFact.NextPgpObject();
                            PgpLiteralData ld = null;


                            ld = (PgpLiteralData)message;

                            using (var unc = ld.GetInputStream())
                            {
                                Streams.PipeAll(unc, fOut);
                            }

                            if (pbe.IsIntegrityProtected() && !pbe.Verify())
                                throw new PgpException("message failed integrity check");
                            return new MailBuilder().CreateFromEml(fOut.ToArray());
                        }

                        throw new PgpException("message is not a simple encrypted file - type unknown.");
                    }
                }
            }
            catch (PgpException e)
            {
                // PGP failures are written to standard error and the method returns null instead
                // of throwing.
                Console.Error.WriteLine(e);
                var underlyingException = e.InnerException;
                if (underlyingException != null)
                {
                    Console.Error.WriteLine(underlyingException.Message);
                    Console.Error.WriteLine(underlyingException.StackTrace);
                }
            }
        }

        return null;
    }

    /**
    * decrypt the passed in message stream
    */
    public static IMail DecryptAndVerify(Stream input, Stream publicKeyIn, Stream secretKeyIn, char[] passwd)
    {
        // Unlike DecryptFile, this returns a mail only when at least one signature is verified
        // against the given public keys. Every failure path throws ArgumentException.
        input = PgpUtilities.GetDecoderStream(input);

        var pgpF = new PgpObjectFactory(input);
        PgpEncryptedDataList enc;

        var o = pgpF.NextPgpObject();
        // the first object might be a PGP marker packet.
        if (o is PgpEncryptedDataList) enc = (PgpEncryptedDataList)o;
        else enc = (PgpEncryptedDataList)pgpF.NextPgpObject();

        

        PgpPrivateKey sKey = null;
        PgpPublicKeyEncryptedData pbe = null;
        var pgpSec = new PgpSecretKeyRingBundle(
            PgpUtilities.GetDecoderStream(secretKeyIn));

        //
        // find the secret key
        foreach (PgpPublicKeyEncryptedData pked in enc.GetEncryptedDataObjects())
        {
            pbe = pked;
            sKey = FindSecretKey(pgpSec, pked.KeyId, passwd);

            if (sKey != null)
            {
                pbe = pked;
                break;
            }
        }

        if (sKey == null)
            throw new ArgumentException("Unable to find secret key to decrypt the message");

        var clear = pbe.GetDataStream(sKey);

        var pgpFact = new PgpObjectFactory(clear);
        PgpOnePassSignatureList signaturesPass = null;
        PgpSignatureList signature = null;

        var message = pgpFact.NextPgpObject();
        var bOut = new MemoryStream();
        // Reads every packet to the end, so that literal data, one-pass signature lists and
        // trailing signature lists are all collected. A compressed packet switches the factory to
        // its inner stream.
        while (message != null)
        {
            if (message is PgpCompressedData)
            {
                var cData = (PgpCompressedData)message;
                pgpFact = new PgpObjectFactory(
                    cData.GetDataStream());

                message = pgpFact.NextPgpObject();
            }

            if (message is PgpLiteralData)
                Streams.PipeAll(((PgpLiteralData)message).GetInputStream(), bOut);
            else if (message is PgpOnePassSignatureList)
                signaturesPass = (PgpOnePassSignatureList)message;
            else if (message is PgpSignatureList)
                signature = (PgpSignatureList)message;
            else
                throw new ArgumentException("message unknown message type.");
            message = pgpFact.NextPgpObject();
        }

        bOut.Close();
        PgpPublicKey publicKay = null;
        var res = bOut.ToArray();
        if (signaturesPass == null || signature == null)
            throw new ArgumentException("Poor PGP. Signatures not found.");
        // Each one-pass entry needs a matching trailing signature, so fewer signatures than
        // one-pass entries counts as missing signatures.
        if (signature.Count < signaturesPass.Count)
            throw new ArgumentException("Poor PGP. Signatures not found.");

        var pgpRing = new PgpPublicKeyRingBundle(
            PgpUtilities.GetDecoderStream(publicKeyIn));
        var verifiedCount = 0;
        // Signers whose key is not in the public ring are skipped. Any signature that fails to
        // verify throws at once.
        for (var i = 0; i < signaturesPass.Count; i++)
        {
            var ops = signaturesPass[i];

            //Ottengi la chiave pubblica con la keyId
            var signerKey = pgpRing.GetPublicKey(ops.KeyId);

            if (signerKey != null)
            {
                ops.InitVerify(signerKey);
                ops.Update(res);

                // Trailing signatures are stored in the reverse order of the one-pass entries.
                // With two signers, entry 0 pairs with signature 1 and entry 1 pairs with
                // signature 0.
                var sig = signature[signaturesPass.Count - 1 - i];
                if (ops.Verify(sig))
                {
                    publicKay = signerKey;
                    verifiedCount++;
                }
                else
                {
                    throw new ArgumentException("Signature verification failed");
                }
            }
        }

        // Zero verified signatures later leads to the "Signature not found" exception, even when
        // decryption itself worked.
        if (verifiedCount == 0) publicKay = null;

        if (pbe.IsIntegrityProtected())
            if (!pbe.Verify())
            {
                throw new ArgumentException("Data is integrity protected but integrity is lost.");
            }

        if (publicKay == null) throw new ArgumentException("Signature not found");
        return new MailFactory().CreateMail(res);
    }


    /// <summary>
    /// Copies from the stream's current position to its end.
    /// </summary>
    public static byte[] ReadFully(Stream input)
    {
        using (var ms = new MemoryStream())
        {
            input.CopyTo(ms);
            return ms.ToArray();
        }
    }

    // search a secret key ring collection for a secret key corresponding to
    // keyID if it exists.
    private static PgpPrivateKey FindSecretKey(PgpSecretKeyRingBundle pgpSec, long keyID, char[] pass)
    {
        // A key ID that is not in the bundle gives null, so the caller moves on to the next
        // recipient entry.
        var pgpSecKey = pgpSec.GetSecretKey(keyID);

        if (pgpSecKey == null)
            return null;


        return pgpSecKey.ExtractPrivateKey(pass);
    }


    /// <summary>
    /// A directory path yields only its top-level files. The extension check is an exact,
    /// case-sensitive match on ".eml".
    /// </summary>
    public static List<InMail> GetMailFromEmlFile(string path, PGPKey key = null)
    {
        var result = new List<InMail>();
        // Turns on the mail library's logging and forwards each line to the application's trace
        // log.
        Log.Enabled = true;
        Log.WriteLine += line => Logger.Trace(line);
        path = FileNameHelper.CleanFileName(path);
        var att = File.GetAttributes(path);
        string[] files;

        if (att.HasFlag(FileAttributes.Directory)) files = Directory.GetFiles(path);
        else files = new[] { path };
        foreach (var file in files)
        {
            if (Path.GetExtension(file) != ".eml") continue;
            var mb = new MailBuilder();
            // Automatic S/MIME extraction and decryption are turned off so that FromIMail sees the
            // signed or encrypted structure and makes those steps itself.
            mb.SMIMEConfiguration.ExtractSignedAutomatically = false;
            mb.SMIMEConfiguration.DecryptAutomatically = false;

            result.Add(FromIMail(mb.CreateFromEmlFile(file), null, new ProviderMessageIdentifier(), key));
        }

        return result;
    }


    public string ConcatHeaders()
    {
        var headers = new StringBuilder();
        // Writes one "name: value" line per header, using the lowercased names from Headers.
        foreach (var keyValuePair in Headers) headers.AppendLine(keyValuePair.Key + ": " + keyValuePair.Value);

        return headers.ToString();
    }

    public void SetAsHam()
    {
        // Trains the Bayesian filter with the whole original message, not only the parsed body.
        MyBayesionMailFilter.LearnHam(Original);
    }

    public void SetAsSpam()
    {
        MyBayesionMailFilter.LearnSpam(Original);
    }

    /// <summary>
    /// Unlike the call in FromIMail, this one passes false and does not catch any exception it
    /// throws.
    /// </summary>
    public void CheckSignature()
    {
        Original.CheckSignature(false);
    }

    /// <summary>
    /// Starts as an empty list, so callers can add to it without a null check.
    /// </summary>
    public List<Flag> Flags { get; set; } = new List<Flag>();
}
