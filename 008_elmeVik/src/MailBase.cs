/*
 * Plain data holder for one mail message: sender and recipient lists of Person entries, subject,
 * body and flags. Person becomes a Limilabs MailBox, with the display name used only when it is
 * not empty, either through ToMailBox or implicitly wherever a MailBox is expected. Each Add
 * method appends one Person to the matching list, with or without a name.
 */
using Limilabs.Mail.Headers;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace _elmeVik
{
    public class MailBase
    {
        /// <summary>
        /// Cache for Text; null until Text is first read.
        /// </summary>
        private string _text = null;

        public class Person
        {
            public string Mail { get; set; }
            public string Name { get; set; }

            public Person(string mail, string name = "")
            {
                Mail = mail;
                Name = name;
            }

            public MailBox ToMailBox()
            {
                if (!string.IsNullOrEmpty(Name))
                    return new MailBox(Mail, Name);
                else
                    return new MailBox(Mail);
            }

            public static implicit operator MailBox(Person p)
            {
                if (!string.IsNullOrEmpty(p.Name))
                    return new MailBox(p.Mail, p.Name);
                else
                    return new MailBox(p.Mail);
            }
        }

        public List<Person> From { get; set; }
        public List<Person> To { get; set; }
        public List<Person> CC { get; set; }
        public List<Person> BCC { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Removes script and style blocks with their content, then any other tag, putting a space
        /// in each place: "&lt;p&gt;Hi&lt;/p&gt;" gives " Hi ". The result is cached on first read,
        /// so later changes to Body do not show, and a null Body makes Regex.Replace throw.
        /// </summary>
        public string Text { get {
                if (_text == null) _text = Regex.Replace(Body,
                    @"(<script\b[^<]*(?:(?!<\/script>)<[^<]*)*<\/script>)|(<style\b[^<]*(?:(?!<\/style>)<[^<]*)*<\/style>)|(<[^>]*>)",
                    " ", RegexOptions.Compiled);
                return _text;
            }
        }
        public bool IsHtml { get; set; }
        public string MessageId { get; set; }

        /// <summary>
        /// All four lists start empty, so the Add methods work straight away.
        /// </summary>
        public MailBase()
        {
            From = new List<Person>();
            To = new List<Person>();
            CC = new List<Person>();
            BCC = new List<Person>();
        }

        public void AddFromPerson(string mail, string name)
        {
            From.Add(new Person(mail, name));
        }

        public void AddFrom(string mail)
        {
            From.Add(new Person(mail));
        }
        public void AddToPerson(string mail, string name )
        {
            To.Add(new Person(mail, name));
        }

        public void AddTo(string mail)
        {
            To.Add(new Person(mail));
        }

        public void AddCCPerson(string mail, string name)
        {
            CC.Add(new Person(mail, name));
        }

        public void AddCC(string mail)
        {
            CC.Add(new Person(mail));
        }

        public void AddBCCPerson(string mail, string name)
        {
            BCC.Add(new Person(mail, name));
        }

        public void AddBCC(string mail)
        {
            BCC.Add(new Person(mail));
        }

    }
}
