/*
 * Holds one bank account as read in: its identifiers, first and last dates, download details and
 * its BankStatement list, with one derived identifier.
 */
using System;
using System.Collections.Generic;

namespace _velneRel.BankStatement
{
	public class BankAccount
	{

        public int BankPk { get; set; }

		public int ExtraDays { get; set; }

        public string AccountId { get; set; }

        public string IBAN { get; set; }

		public string BIC { get; set; }

		public string OtherId { get; set; }

		/// <summary>
		/// Returns OtherId when IBAN is null or empty, so the result is still null when both are
		/// missing.
		/// </summary>
		public string IBANOrOtherId => string.IsNullOrEmpty(IBAN) ? OtherId : IBAN;

		public DateTime FirstDate { get; set; }

		public DateTime LastDate { get; set; }

		public string InleesLabel { get; set; }

		public List<BankStatement> Statements { get; set; }

		public int Status { get; set; }

		public string Bank { get; set; }

		public string Id { get; set; }

		public DateTime DownLoadDate { get; set; }

	}
}
