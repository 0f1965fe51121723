/*
 * Holds one booked transaction: references, amount, dates, counterparty name and account, and raw
 * description text, with IBAN preferred over OtherId wherever an account number is derived.
 */
using System;
using System.Linq;

namespace _velneRel.BankStatement
{
	public class BankPost
	{
		public int EndToEndId
		{
			get; set;

		}
		/// <summary>
		/// Onder welk nummer is deze transactie verkregen?
		/// </summary>
		public int ntry;

		public string ReferenceId { get; set; }
		public string PaymentReference { get; set; }

		public string Type { get; set; }

		public decimal Amount { get; set; }

		public string Currency { get; set; }

		/// <summary>
		/// Compatible with mr banks in Euro
		/// </summary>
		public decimal AmountCents => Amount;

		public DateTime BookingDate { get; set; }
		public DateTime ValueDate { get; set; }

		/// <summary>the name of the creditor</summary>
		public string Name { get; set; }

		public string Description { get; set; } = "";

		/// <summary>the second part of the (655) description</summary>
		public string DescriptionRest { get; set; }

		public bool HasIBAN => !string.IsNullOrEmpty(IBAN);

		public string IBAN { get; set; }

		public string OtherId { get; set; }

		/// <summary>
		/// Uses IBAN whenever it is non-empty, else OtherId, which may be null.
		/// </summary>
		public string OtherOrIBAN => HasIBAN ? IBAN : OtherId;

		/// <summary>
		/// Strips spaces and dots first; an id starting with "NL" and longer than ten characters
		/// keeps its last ten ("NL00BANK0123456789" gives "0123456789"), any other letter-led id
		/// gives "", and anything else is left-padded with zeros to ten, e.g. "123.456" gives
		/// "0000123456" and an empty id gives "0000000000".
		/// </summary>
		public string BankID
		{
			get
			{
				if (OtherOrIBAN == null) return "";

				var id = OtherOrIBAN.Replace(" ", "").Replace(".", "");
				if (char.IsLetter(id.FirstOrDefault()))
				{
					if (id.StartsWith("NL"))
					{
						if (id.Length > 10)
							return id.Substring(id.Length - 10, 10);
					}
					return "";
				}

				return id.PadLeft(10, '0');
			}
		}

		public string Raw86 { get; set; }

		public string UniqueId { get; set; }

		public string TransActionCode { get; set; }

		public DateTime Date { get; set; }


		public int BoekRegelId { get; set; }
	}
}
