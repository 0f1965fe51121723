/*
 * Plain holder for one balance: currency, decimal amounts, a date and further string and int
 * fields, with no logic.
 */
using System;

namespace _velneRel.BankStatement
{
    public class BankBalance
    {
        public string Balans { get; set; }

        public string Currency { get; set; }

        public decimal Amount { get; set; }

        public DateTime Date { get; set; }

        public string Teken { get; set; }

        public int Bal { get; set; }

        public decimal Bedrag { get; set; }
    }




}
