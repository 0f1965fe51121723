/*
 * Probes mail servers for which ports, protocols and security modes answer, and opens sessions for
 * callbacks, using the Mail.dll Imap, Pop3 and Smtp clients. GetSupportedProtocols walks a
 * DataTable of candidate ports and writes back what GetPossibility finds; GetPossibility probes
 * each connection mode, then reconnects in a working mode to test STARTTLS. ImapConnect,
 * Pop3Connect and SmtpConnect connect by MailConfig.Encryption (1 SSL, above 1 plain plus
 * STARTTLS, else plain), log in, run the action and close; the ...With variants return the
 * action's result. The Connect, ConnectSSL and StartTLS overloads turn chosen library failures
 * into false.
 */
using System.Net.Mail;

using Limilabs.Client.IMAP;
using Limilabs.Client.SMTP;
using Limilabs.Client.POP3;
using System;
using NLog;
using System.Data;

namespace _elmeVik.Mail
{
    /// <summary>
    /// Summary description for MailProtocols
    /// </summary>
    public static class MailProtocols
    {
        /// <summary>
        /// NLog logger named mail.dll; it is written only by the IMAP check in GetPossibility and
        /// by the Imap and Smtp ConnectSSL helpers.
        /// </summary>
        private static NLog.Logger logger = LogManager.GetLogger("mail.dll");

        public static string GetLicensePath()
        {
            return Limilabs.Mail.Licensing.LicenseHelper.GetLicensePath();
        }

        /// <summary>
        /// True only when Mail.dll reports the status Valid; every other status gives false.
        /// </summary>
        public static bool LicenseValid
        {
            get
            {
                return (Limilabs.Mail.Licensing.LicenseHelper.GetLicenseStatus() == Limilabs.Mail.Licensing.LicenseStatus.Valid);
            }
        }

        #region "GetPossibilities"
        /// <summary>
        /// Each row of poorten needs an int poort column, a protocol text column, and writable
        /// Protocol, Beveiliging and Result columns; rows are updated in place. Progress starts at
        /// 0, then reports the share of rows done as a whole percent, e.g. 33, 66 and 100 for 3
        /// rows; the last argument is always 0. An empty table gets only the starting call, so the
        /// division by max is never reached.
        /// </summary>
        public static void GetSupportedProtocols(string serverNaam, System.Action<int, string, int> onProgress, ref DataTable poorten, int timeOut)
        {
            var progressed = 0;
            var max = poorten.Rows.Count;

            onProgress?.Invoke(0, $"gestart met {serverNaam}", 0);

            foreach (var row in poorten.AsEnumerable())
            {
                var result = GetPossibility(serverNaam, row, timeOut, true);
                // A null result clears only Protocol, leaving Beveiliging and Result as they were.
                // Result gets the error text from slot 3, or an empty string when there is none.
                if (result != null)
                {
                    row["Protocol"] = result[1];
                    row["Beveiliging"] = result[2];
                    row["Result"] = result[3]?.ToString() ?? "";
                }
                else
                {
                    row["Protocol"] = string.Empty;
                }
                onProgress?.Invoke((int)((++progressed / (double)max) * 100), $"bezig met {serverNaam}", 0);
            }

        }
        #endregion

        #region "Getpossibilty"
        /// <summary>
        /// Returns an object[4] of port, protocol text, security summary and, for IMAP only, an
        /// error text in slot 3. Returns null when the protocol text matches none of IMAP, POP and
        /// SMTP or when no connection mode answered. The text is tested case-insensitively in that
        /// order, so "imap4" takes the IMAP branch. poort must hold a boxed int, because it is
        /// unboxed with a direct cast.
        /// </summary>
        public static object[] GetPossibility(string serverNaam, DataRow possibility, int timeOut, bool secure)
        {
            var result = new MailConfig()
            {
                Server = serverNaam,
                Port = (int)possibility["poort"]
            };

            var count = 0;
            var rij = new object[4];

            if (possibility["protocol"].ToString().Contains("IMAP", StringComparison.OrdinalIgnoreCase))
            {
                // Both probes run in full on separate clients with the timeout in seconds, so a
                // port can count as both SSL and plain.
                var imapSecure = SecureIMAPDomain(result, timeOut);
                var imapUnsecured = UnsecureIMAPDomain(result, timeOut);
                var tls = false;

                if ((imapSecure | imapUnsecured))
                {
                    // This reconnect has no timeout and prefers SSL; it only serves to test
                    // STARTTLS on an open session.
                    using (Imap imap = new Imap())
                    {
                        try
                        {
                            if (imapSecure)
                            {
                                ConnectSSL(imap, result.Server, result.Port);
                            }
                            else
                            {
                                Connect(imap, result.Server, result.Port);
                            }
                            if (StartTLS(imap))
                            {
                                tls = true;
                            }
                            imap.Close();
                        }
                        catch (Limilabs.Client.ServerException ex)
                        {
                            // A ServerException thrown from Imap.Close is recognised by its stack
                            // trace and ignored, so a failing Close neither records an error nor
                            // clears the TLS result.
                            if (!ex.StackTrace.Contains("Limilabs.Client.IMAP.Imap.Close()"))
                            {
                                logger.Error(ex, $"probleem bij controle {result.Server}/ {result.Port}");
                                rij[3] = $"probleem bij controle {result.Server}/ {result.Port}: {ex.Message}";
                                tls = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex, $"probleem bij controle {result.Server}/ {result.Port}");
                            rij[3] = $"probleem bij controle {result.Server}/ {result.Port}: {ex.Message}";
                            tls = false;
                        }
                    }
                }

                // An exception during the STARTTLS check still yields a row, carrying the error
                // text in slot 3 and no TLS entry.
                if (!(imapSecure) && !(imapUnsecured))
                {
                    return null;
                    //weggooien
                }
                else
                {
                    rij[count++] = (int)possibility["poort"];
                    rij[count++] = possibility["protocol"].ToString();

                    var s = string.Empty;
                    if (imapUnsecured)
                    {
                        s += "Geen,";
                    }
                    if (imapSecure)
                    {
                        s += "SSL,";
                    }
                    if (tls)
                    {
                        s += "TLS,";
                    }
                    // At least one of the two probe flags is true in this branch, so s is never
                    // empty and Remove drops only the trailing comma, e.g. plain plus STARTTLS
                    // gives "Geen,TLS," and then "Geen,TLS beveiliging".
                    s = s.Remove(s.Length - 1) + " beveiliging";
                    rij[count++] = s;
                    return rij;
                }

            }
            else if (possibility["protocol"].ToString().Contains("POP", StringComparison.OrdinalIgnoreCase))
            {
                // Probes as in the IMAP branch, but the reconnect and STARTTLS need no try because
                // the Pop3 helpers catch every exception themselves; only Close is guarded here.
                var pop3Secure = SecurePOP3Domain(result, timeOut);
                var pop3Unsecured = UnsecurePOP3Domain(result, timeOut);

                var tls = false;

                if ((pop3Secure | pop3Unsecured))
                {
                    using (Pop3 pop3 = new Pop3())
                    {
                        if (pop3Secure)
                        {
                            ConnectSSL(pop3, result.Server, result.Port);
                        }
                        else
                        {
                            Connect(pop3, result.Server, result.Port);
                        }
                        if (StartTLS(pop3))
                        {
                            tls = true;
                        }

                        try
                        {
                            pop3.Close();
                        }
                        catch 
						{ }
                    }
                }

                // When neither probe answered, the branch falls through to the final return null.
                if ((pop3Secure | pop3Unsecured))
                {
                    rij[count++] = (int)possibility["poort"];
                    rij[count++] = possibility["protocol"].ToString();
                    var s = string.Empty;
                    if (pop3Unsecured)
                        s += "Geen,";
                    if (pop3Secure)
                        s += "SSL,";
                    if (tls)
                        s += "TLS,";
                    s = s.Remove(s.Length - 1) + " beveiliging";
                    rij[count++] = s;
                    return rij;
                }
            }
            else if (possibility["protocol"].ToString().Contains("SMTP", StringComparison.OrdinalIgnoreCase))
            {
                // SMTP has no timed probes: the first client tries SSL and the second tries plain
                // only if SSL failed, so smtpSecure and smtpUnsecure are never both true and the
                // summary never lists both Geen and SSL.
                var smtpSecure = false;
                var smtpUnsecure = false;
                var tls = false;

                using (Smtp smtp = new Smtp())
                {
                    if (ConnectSSL(smtp, result.Server, result.Port))
                    {
                        smtpSecure = true;
                    }
                    try
                    {
                        smtp.Close();
                    }
                    catch { }
                }

                using (Smtp smtp = new Smtp())
                {
                    if (!smtpSecure)
                    {
                        // Connect(Smtp) catches only server and socket errors, so any other
                        // failure here propagates out of GetPossibility and GetSupportedProtocols.
                        if (Connect(smtp, result.Server, result.Port))
                        {
                            smtpUnsecure = true;
                        }
                    }
                    try
                    {
                        smtp.Close();
                    }
                    catch { }
                }

                if ((smtpSecure | smtpUnsecure))
                {
                    // A third client reconnects in the mode that worked and tries STARTTLS on it.
                    using (Smtp smtp = new Smtp())
                    {

                        if (smtpSecure)
                        {
                            ConnectSSL(smtp, result.Server, result.Port);
                        }
                        else
                        {
                            Connect(smtp, result.Server, result.Port);
                        }

                        if (StartTLS(smtp))
                        {
                            tls = true;
                        }

                        try
                        {
                            smtp.Close();
                        }
                        catch { }
                    }
                }

                if ((smtpSecure | smtpUnsecure))
                {
                    rij[count++] = (int)possibility["poort"];
                    rij[count++] = possibility["protocol"].ToString();
                    var s = string.Empty;
                    if (smtpUnsecure)
                        s += "Geen,";
                    if (smtpSecure)
                        s += "SSL,";
                    if (tls)
                        s += "TLS,";
                    s = s.Remove(s.Length - 1) + " beveiliging";
                    rij[count++] = s;
                    return rij;
                }
            }
            // Reached for unrecognised protocol text, or for a POP or SMTP row where no mode
            // answered.
            return null;
        }
        #endregion


        /// <summary>
        /// Reports whether a plain IMAP connection to the configured server and port opens. timeOut
        /// is in seconds: 0 connects synchronously with no limit of its own, any other value bounds
        /// the wait, e.g. 5 becomes 5000 ms.
        /// </summary>
        public static bool UnsecureIMAPDomain(MailConfig config, int timeOut = 0)
        {
            bool connected = false;
            using (Imap imap = new Imap())
            {
                // In the untimed path Connect(Imap) swallows only socket, IMAP response and server
                // errors; other exceptions leave this method.
                if (timeOut == 0)
                {
                    if (Connect(imap, config.Server, config.Port))
                    {
                        connected = true;
                    }
                }
                else
                {

                    var handler = imap.BeginConnect(config.Server, config.Port);
                    timeOut *= 1000;

                    connected = handler.AsyncWaitHandle.WaitOne(timeOut, true);

                    // If the wait runs out first, false is returned at once and the using block
                    // disposes the pending client.
                    if (!connected)
                    {
                        return false;
                    }

                    // The socket state is read before EndConnect, which then raises any error from
                    // the connect attempt and sends control to the catch.
                    connected = imap.Socket.Connected;

                    try
                    {
                        imap.EndConnect(handler);
                    }
                    catch
                            (Exception)
                    {
                        try
                        {
                            // The return sits inside this try, so if Close throws, the method
                            // falls through and returns the socket state read above.
                            imap.Close();
                            return false;
                        }
                        catch (Exception) { }
                    }
                }
                // Close is guarded here, so a server error on Close does not propagate from this
                // probe.
                try
                {
                    imap.Close();
                }
                catch (Exception) { }
            }
            return connected;
        }

        /// <summary>
        /// SSL variant of the plain IMAP probe with the same timing rules; here a failed EndConnect
        /// returns false even when Close throws, and the untimed ConnectSSL(Imap) logs and swallows
        /// any exception.
        /// </summary>
        public static bool SecureIMAPDomain(MailConfig config, int timeOut = 0)
        {
            bool connected = false;
            using (Imap imap = new Imap())
            {
                if (timeOut == 0)
                {
                    if (ConnectSSL(imap, config.Server, config.Port))
                    {
                        connected = true;
                    }
                }
                else
                {
                    timeOut *= 1000;

                    var handler = imap.BeginConnectSSL(config.Server, config.Port);
                    connected = handler.AsyncWaitHandle.WaitOne(timeOut, true);
                    if (!connected)
                    {
                        return false;
                    }

                    connected = imap.Socket.Connected;

                    try
                    {
                        imap.EndConnect(handler);
                    }
                    catch
                            (Exception)
                    {
                        try
                        {
                            imap.Close();
                        }
                        catch (Exception) { }
                        return false;
                    }
                }
                try
                {
                    imap.Close();
                }
                catch (Exception) { }
            }
            return connected;
        }

        /// <summary>
        /// SSL probe for POP3 with the same timing rules as the IMAP probes; the untimed path uses
        /// the Pop3 ConnectSSL helper, which turns every exception into false.
        /// </summary>
        public static bool SecurePOP3Domain(MailConfig config, int timeOut = 0)
        {
            bool connected = false;
            using (Pop3 pop3 = new Pop3())
            {
                if (timeOut == 0)
                {
                    if (ConnectSSL(pop3, config.Server, config.Port))
                    {
                        connected = true;
                    }
                }
                else
                {
                    timeOut *= 1000;

                    var handler = pop3.BeginConnectSSL(config.Server, config.Port);
                    connected = handler.AsyncWaitHandle.WaitOne(timeOut, true);

                    if (!connected)
                    {
                        return false;
                    }

                    connected = pop3.Socket.Connected;

                    try
                    {
                        pop3.EndConnect(handler);
                    }
                    catch
                            (Exception)
                    {
                        try
                        {
                            pop3.Close();
                        }
                        catch (Exception) { }
                        return false;
                    }
                }
                try
                {
                    pop3.Close();
                }
                catch (Exception) { }
            }
            return connected;
        }

        /// <summary>
        /// Plain POP3 probe following UnsecureIMAPDomain, including its fall-through to the earlier
        /// socket state when Close throws after a failed EndConnect.
        /// </summary>
        public static bool UnsecurePOP3Domain(MailConfig config, int timeOut = 0)
        {
            bool connected = false;
            using (Pop3 pop3 = new Pop3())
            {
                if (timeOut == 0)
                {
                    if (Connect(pop3, config.Server, config.Port))
                    {
                        connected = true;
                    }
                }
                else
                {
                    timeOut *= 1000;

                    var handler = pop3.BeginConnect(config.Server, config.Port);
                    connected = handler.AsyncWaitHandle.WaitOne(timeOut, true);

                    if (!connected)
                    {
                        return false;
                    }

                    connected = pop3.Socket.Connected;

                    try
                    {
                        pop3.EndConnect(handler);
                    }
                    catch
                            (Exception)
                    {
                        try
                        {
                            pop3.Close();
                            return false;
                        }
                        catch (Exception) { }
                    }
                }
                // Close is guarded here, as in the secure POP3 probe.
                try
                {
                    pop3.Close();
                }
                catch (Exception) { }
            }
            return connected;
        }

        #region "IMAP"
        /// <summary>
        /// Turns socket, IMAP response and server errors into false; other exception types still
        /// reach the caller.
        /// </summary>
        public static bool Connect(Imap imap, string server, int port)
        {
            try
            {
                imap.Connect(server, port);

                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
            catch (ImapResponseException)
            {
                return false;
            }
            catch (Limilabs.Client.ServerException)
            {
                return false;
            }
        }
        /// <summary>
        /// Unlike Connect(Imap), catches every exception, logging the kinds other than server and
        /// socket errors under the server name before returning false.
        /// </summary>
        public static bool ConnectSSL(Imap imap, string server, int port)
        {
            try
            {
                imap.ConnectSSL(server, port);
                return true;
            }
            catch (Limilabs.Client.ServerException)
            {
                return false;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error ConnectSSL for imap server " + server);
                return false;
            }
        }

        /// <summary>
        /// Connection or STARTTLS failure returns without running action, so action only ever runs
        /// on a connected session.
        /// </summary>
        public static void ImapConnect(MailConfig config, Action<Imap> action)
        {
            using (Imap imap = new Imap())
            {
                var connected = false;

                if (config.Encryption == 1)
                {
                    connected = ConnectSSL(imap, config.Server, config.Port);
                }
                else
                {
                    connected = Connect(imap, config.Server, config.Port);
                }

                if (!connected)
                {
                    return;
                }

                //TLS is super hierom
                if (config.Encryption > 1)
                {
                    // The upgrade is tried only when the server advertises STARTTLS; a missing
                    // extension or failed upgrade ends the method before login.
                    if (!imap.SupportedExtensions().Contains(ImapExtension.StartTLS) || !StartTLS(imap))
                    {
                        return;
                    }
                }

                // Login is skipped when user or password equals "", while null values differ from
                // "" and are still passed on. A failed login is swallowed by UseBestLogin and
                // action runs anyway.
                if (config.User != "" && config.Password != "")
                {
                    UseBestLogin(imap, config.User, config.Password);
                }

                // An exception from action propagates and skips Close, though the using block
                // still disposes the client.
                action(imap);
                try
                {
                    imap.Close();
                }
                catch (Limilabs.Client.ServerException)
                {
                    //meestal crashed het hier als de login not allowed is geweest
                }
            }
        }
        /// <summary>
        /// Collects the action's result through the closure; when ImapConnect returns before
        /// calling action, default(T) comes back, e.g. 0 for int or null for a reference type.
        /// </summary>
        public static T ImapConnectWith<T>(MailConfig config, Func<Imap, T> action)
        {
            T returnItem = default(T);
            ImapConnect(config, client => returnItem = action(client));
            return returnItem;
        }



        /// <summary>
        /// Any exception from the upgrade becomes false.
        /// </summary>
        private static bool StartTLS(Imap imap)
        {
            try
            {
                imap.StartTLS();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Any login exception becomes false; ImapConnect ignores the returned value.
        /// </summary>
        private static bool UseBestLogin(Imap imap, string user, string password)
        {
            try
            {
                imap.UseBestLogin(user, password);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

		#endregion

		/// <summary>
		/// Each Pop3 helper catches every exception, unlike the Imap and Smtp Connect overloads.
		/// </summary>
		private static bool ConnectSSL(Pop3 pop3, string server, int port)
        {
            try
            {
                pop3.ConnectSSL(server, port);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool Connect(Pop3 pop3, string server, int port)
        {
            try
            {
                pop3.Connect(server, port);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private static bool StartTLS(Pop3 pop3)
        {
            try
            {
                pop3.StartTLS();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private static bool UseBestLogin(Pop3 pop3, string gebruiker, string wachtwoord)
        {
            try
            {
                pop3.UseBestLogin(gebruiker, wachtwoord);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the same Encryption rule as ImapConnect but calls the client directly, so
        /// connection, STARTTLS and login failures throw instead of returning quietly, and Close is
        /// unguarded.
        /// </summary>
        public static void Pop3Connect(MailConfig config, Action<Pop3> action)
        {
            using (Pop3 pop3 = new Pop3())
            {
                if (config.Encryption == 1)
                {
                    pop3.ConnectSSL(config.Server, config.Port);
                }
                else
                {
                    pop3.Connect(config.Server, config.Port);
                }

                if (config.Encryption > 1)
                {
                    pop3.StartTLS();
                }

                pop3.UseBestLogin(config.User, config.Password);

                action(pop3);

                pop3.Close();
            }
        }
        /// <summary>
        /// Any failure inside Pop3Connect throws, so a returned value always comes from action
        /// itself.
        /// </summary>
        public static T Pop3ConnectWith<T>(MailConfig config, Func<Pop3, T> action)
        {
            T returnItem = default(T);
            Pop3Connect(config, client => returnItem = action(client));
            return returnItem;
        }

        /// <summary>
        /// Catches only server and socket errors; other exception types reach the caller.
        /// </summary>
        public static bool Connect(Smtp smtp, string server, int port)
        {
            try
            {
                smtp.Connect(server, port);
                return true;
            }
            catch (Limilabs.Client.ServerException)
            {
                return false;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Every exception becomes false; kinds other than server and socket errors are logged with
        /// the server name.
        /// </summary>
        public static bool ConnectSSL(Smtp smtp, string server, int port)
        {
            try
            {
                smtp.ConnectSSL(server, port);
                return true;
            }
            catch (Limilabs.Client.ServerException)
            {
                return false;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error ConnectSSL for smtp server " + server);
                return false;
            }
        }

        #region "SMTP"
        /// <summary>
        /// Same connect, STARTTLS and login order as Pop3Connect, with every failure thrown to the
        /// caller and Close unguarded.
        /// </summary>
        public static void SmtpConnect(MailConfig config, Action<Smtp> action)
        {
            using (Smtp smtp = new Smtp())
            {
                if (config.Encryption == 1)
                {
                    smtp.ConnectSSL(config.Server, config.Port);
                }
                else
                {
                    smtp.Connect(config.Server, config.Port);
                }

                if (config.Encryption > 1)
                {
                    smtp.StartTLS();
                }

                smtp.UseBestLogin(config.User, config.Password);

                action(smtp);

                smtp.Close();
            }
        }
        /// <summary>
        /// As with Pop3ConnectWith, SmtpConnect has no quiet exit, so the result is always the
        /// action's own return value.
        /// </summary>
        public static T SmtpConnectWith<T>(MailConfig config, Func<Smtp, T> action)
        {
            T returnItem = default(T);
            SmtpConnect(config, client => returnItem = action(client));
            return returnItem;
        }


        /// <summary>
        /// Called only by the probe in GetPossibility; SmtpConnect calls smtp.StartTLS directly so
        /// failures throw there.
        /// </summary>
        private static bool StartTLS(Smtp smtp)
        {
            try
            {
                smtp.StartTLS();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


		#endregion

		#region authentication
		/// <summary>
		/// For IMAP, lists each supported method's Name, adds a separate "CramMD5" entry when
		/// CramMD5 is supported, then appends every capability string, so entries can repeat. POP3
		/// gets the names and the CramMD5 entry but no capabilities, and any other protocol gets an
		/// empty list. A failed IMAP connection also yields an empty list, while a POP3 failure
		/// throws from Pop3Connect.
		/// </summary>
		public static System.Collections.Generic.List<string> GetSupportedAuthenticationMethods(MailConfig config)
        {

            var supported = new System.Collections.Generic.List<string>();
            if (config.Protocol == MailProtocol.IMAP)
            {
                ImapConnect(config, client =>
                {
                    foreach (var item in client.SupportedAuthenticationMethods())
                    {
                        supported.Add(item.Name);
                    }
                    var cramMd5 = client.SupportedAuthenticationMethods().Contains(ImapAuthenticationMethod.CramMD5);
                    if (cramMd5) { supported.Add("CramMD5"); }
                    foreach (var item in client.Capability())
                    {
                        supported.Add(item);
                    }
                });

            }
            else if (config.Protocol == MailProtocol.POP3)
            {
                Pop3Connect(config, client =>
                {
                    foreach (var item in client.SupportedAuthenticationMethods())
                    {
                        supported.Add(item.Name);
                    }
                    var cramMd5 = client.SupportedAuthenticationMethods().Contains(Pop3AuthenticationMethod.CramMD5);
                    if (cramMd5) { supported.Add("CramMD5"); }
                });
            }
            return supported;
        }

		#endregion

		//accepteer certificaat als er geen errors zijn
		private static void Validate(object sender, Limilabs.Client.ServerCertificateValidateEventArgs e)
        {
            // Any SslPolicyErrors flag at all marks the certificate invalid.
            if (e.SslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
            {
                e.IsValid = true;
            }
            else
                e.IsValid = false;
        }
    }
}
