/*
 * Defines the CAMT (ISO 20022 bank statement) XML shapes that XmlSerializer reads into objects;
 * each property names its element or attribute tag, and nesting the types rebuilds the tree, e.g.
 * TransactionDetail to RelatedParties to Debtor to OrgIdentification. Amount-like nodes share one
 * pattern: a Ccy attribute plus decimal element text. A missing reference-type element leaves
 * null, while a missing int, decimal, double or DateTime keeps its default, such as 0. Child
 * elements with no matching property are skipped by XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using _velneRel.CAMT.Attributes;

namespace _velneRel.CAMT.SubElements
{

    /// <summary>
    /// The text is parsed as an invariant xs:decimal, so "1234.56" reads the same on any machine
    /// culture, while a comma separator makes deserialization fail.
    /// </summary>
    public class BalanceAmount
    {
        [XmlAttribute("Ccy")]
        public string Currency { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    public class BalanceType
    {
        [XmlElement("CdOrPrtry")]
        public CodeOrPropietary CodeOrPropietary { get; set; }
    }

    /// <summary>
    /// Amt maps straight to a double, so the amount is the element text and any Ccy attribute on it
    /// is not kept; CdtDbtInd gives the direction as a plain string.
    /// </summary>
    public class Charge
    {
        [XmlElement("Amt")]
        public double Amount { get; set; }

        [XmlElement("CdtDbtInd")]
        public string CreditDebitIndication { get; set; }

    }

    /// <summary>
    /// Captures only Cd, so a CdOrPrtry holding just a proprietary child leaves Code null.
    /// </summary>
    public class CodeOrPropietary
    {
        [XmlElement("Cd")]
        public string Code { get; set; }
    }

    public class ContactDetails
    {
        [Optional, XmlElement("Tp")]
        public string Type { get; set; }
    }

    /// <summary>
    /// Same three members as Debtor; Id goes through OrgIdentification, so only organisation
    /// identifiers are read here.
    /// </summary>
    public class Creditor
    {
        [Optional, XmlElement("Nm")]
        public string Name { get; set; }

        [Optional, XmlElement("PstlAdr")]
        public Address PostalAddress { get; set; }

        [Optional, XmlElement("Id")]
        public OrgIdentification Identification { get; set; }
    }

    /// <summary>
    /// The account id is read as either IBAN or Othr/Id through Identification, the same way
    /// DebtorAccount does.
    /// </summary>
    public class CreditorAccount
    {
        [XmlElement("Id")]
        public Identification Identification { get; set; }
    }

    public class CreditorReferenceInformation
    {
        [XmlElement("Tp")]
        public CreditorReferenceType CreditorReferenceType { get; set; }

        [XmlElement("Ref")]
        public string Reference { get; set; }
    }

    public class CreditorReferenceType
    {
        [XmlElement("CdOrPrtry")]
        public CodeOrPropietary CodeOrPropietary { get; set; }

        [XmlElement("Issr")]
        public string Issuer { get; set; }
    }

    /// <summary>
    /// XchgRate is read into Amount as a double, next to the SrcCcy string.
    /// </summary>
    public class CurrencyExchange
    {
        [XmlElement("SrcCcy")]
        public string SourceCurrency { get; set; }

        [XmlElement("XchgRate")]
        public double Amount { get; set; }

    }

    public class Debtor
    {
        [Optional, XmlElement("Nm")]
        public string Name { get; set; }

        [Optional, XmlElement("PstlAdr")]
        public Address PostalAddress { get; set; }

        [Optional, XmlElement("Id")] 
        public OrgIdentification Identification { get; set; }
    }

    public class DebtorAccount
    {
        [XmlElement("Id")]
        public Identification Identification { get; set; }


    }

    /// <summary>
    /// Standard bank transaction code: Domn/Cd, then Fmly/Cd and Fmly/SubFmlyCd through Family.
    /// </summary>
    public class Domain
    {
        [XmlElement("Cd")]
        public string Code { get; set; }

        [XmlElement("Fmly")]
        public Family Family { get; set; }
    }

    /// <summary>
    /// Flat counterpart of TotalEntriesPerBank with the same elements; TransactionSum uses this
    /// type for its per-code totals. A missing NbOfNtries, Sum or TtlNetNtryAmt reads as 0,
    /// indistinguishable from a real zero.
    /// </summary>
    public class EntriesPerBankTransactionCode
    {
        [Optional, XmlElement("NbOfNtries")]
        public int NumberOfEntries { get; set; }

        [Optional, XmlElement("Sum")]
        public double Sum { get; set; }

        [Optional, XmlElement("TtlNetNtryAmt")]
        public decimal TotalNetEntryAmount { get; set; }

        [Optional, XmlElement("CdtDbtInd")]
        public string CreditDebitIndicator { get; set; }

        [Optional, XmlElement("BkTxCd")]
        public BankTransactionCode SBankTransactionCodeum { get; set; }   
    }

    /// <summary>
    /// Each TxDtls child becomes one TransactionDetail, in document order.
    /// </summary>
    public class EntryDetail
    {
        [XmlElement("TxDtls")]
        public List<TransactionDetail> TransactionDetails { get; set; }
    }

    public class Family
    {
        [XmlElement("Cd")]
        public string Code { get; set; }

        [XmlElement("SubFmlyCd")]
        public string SubFamily { get; set; }
    }

    public class FinanicialInstitutionIdentification
    {
        [Optional, XmlElement("BIC")]
        public string BIC { get; set; }
    }

    /// <summary>
    /// Member set is identical to Party; Id runs PartyIdentification to PrivateIdentification to
    /// OtherIdentification, so a private id ends up in Identication.Type.Identification.
    /// </summary>
    public class InitiatingParty
    {
        [Optional, XmlElement("Nm")]
        public string Name { get; set; }

        [Optional, XmlElement("PstlAdr")]
        public PostalAddress PostalAddress { get; set; }

        [Optional, XmlElement("Id")]
        public PartyIdentification Identification { get; set; }

        [Optional, XmlElement("CtryOfRes")]
        public string CountryOfResidence { get; set; }

        [Optional, XmlElement("CtctDtls")]
        public ContactDetails ContactDetails { get; set; }
    }

    /// <summary>
    /// Unlike Othr, this keeps SchmeNm next to the Id, so callers can tell which scheme the id
    /// belongs to.
    /// </summary>
    public class OtherIdentification
    {
        [XmlElement("Id")]
        public string Identification { get; set; }

        [XmlElement("SchmeNm")]
        public SchemeName SchemaName { get; set; }
    }

    public class PartyIdentification
    {
        [XmlElement("PrvtId")]
        public PrivateIdentification Identication { get; set; }

    }

    public class PrivateIdentification
    {
        [XmlElement("Othr")]
        public OtherIdentification Type { get; set; }
    }

    /// <summary>
    /// An account is identified by IBAN or by Othr/Id; whichever element is absent stays null, so
    /// readers must check both.
    /// </summary>
    public class Identification
    {
        [XmlElement("IBAN")]
        public string IBAN { get; set; }

        [XmlElement("Othr")]
        public Othr Other { get; set; }
    }

    /// <summary>
    /// DataType "date" parses Dt as xs:date, a calendar date without a time of day; an absent Dt
    /// leaves default(DateTime).
    /// </summary>
    public class Date
    {
        [XmlElement("Dt", DataType = "date")]
        public DateTime DateVal { get; set; }
    }

    /// <summary>
    /// Holds the structured Domn code, the proprietary Cd/Issr pair, or both; XmlSerializer accepts
    /// either one being absent.
    /// </summary>
    public class BankTransactionCode
    {
        [Optional, XmlElement("Domn")]
        public Domain Domain { get; set; }

        [XmlElement("Prtry")]
        public Propietary Propietary { get; set; }
    }

    /// <summary>
    /// Base of TotalEntries; a missing NbOfNtries or Sum reads as 0, so 0 can mean absent or zero.
    /// </summary>
    public class Entries
    {
        [Optional, XmlElement("NbOfNtries")]
        public int NumberOfEntries { get; set; }

        [Optional, XmlElement("Sum")]
        public double Sum { get; set; }
    }

    public class Party
    {
        [Optional, XmlElement("Nm")]
        public string Name { get; set; }

        [Optional, XmlElement("PstlAdr")]
        public PostalAddress PostalAddress { get; set; }

        [Optional, XmlElement("Id")]
        public PartyIdentification Identification { get; set; }

        [Optional, XmlElement("CtryOfRes")]
        public string CountryOfResidence { get; set; }

        [Optional, XmlElement("CtctDtls")]
        public ContactDetails ContactDetails { get; set; }
    }

    /// <summary>
    /// Only Tp is captured from PstlAdr; any other child is skipped.
    /// </summary>
    public class PostalAddress
    {
        [Optional, XmlElement("Tp")]
        public string Type { get; set; }
    }

    public class PropietaryParty2
    {

        [Optional, XmlElement("Tp")]
        public string Type { get; set; }

        [Optional, XmlElement("Pty")]
        public Party Party { get; set; }
    }

    public class ProprietaryAmount
    {
        [Optional, XmlElement("Tp")]
        public string Type { get; set; }

        [Optional, XmlElement("Amt")]
        public Amount Amount { get; set; }
    }

    public class Reason
    {
        [XmlElement("Cd")]
        public string Code { get; set; }
    }

    /// <summary>
    /// Same shape as BalanceAmount: Ccy attribute plus decimal text, parsed the same way; reused by
    /// ProprietaryAmount, InstructedAmount and TransActionAmount.
    /// </summary>
    public class Amount
    {
        [XmlAttribute("Ccy")]
        public string Currency { get; set; }

        [XmlText]
        public decimal Value { get; set; }

    }

    /// <summary>
    /// LastPgInd is parsed as xs:boolean, so "true", "false", "1" and "0" are accepted; a missing
    /// element reads as false and a missing PgNb as 0.
    /// </summary>
    public class MessagePage
    {
        [XmlElement("PgNb")]
        public int PageNumber { get; set; }

        [XmlElement("LastPgInd")]
        public bool IsLastPage { get; set; }
    }

    public class InstructedAmount
    {
        [XmlElement("Amt")]
        public Amount Amount { get; set; }

       
        [Optional, XmlElement("CcyXchg")]
        public CurrencyExchange CurrencyExchange { get; set; }
       
    }

    /// <summary>
    /// BICOrBEI or Othr/Id; the latter reuses Othr, so only the id string is kept.
    /// </summary>
    public class OrganisationIdentification
    {
        [Optional, XmlElement("BICOrBEI")]
        public string BICOrBEI { get; set; }

        [Optional, XmlElement("Othr")]
        public Othr Others { get; set; }
    }

    public class OrgIdentification
    {
        [XmlElement("OrgId")]
        public OrganisationIdentification OrganisationIdentification { get; set; }
    }

    public class Othr
    {
        [XmlElement("Id")]
        public string ID { get; set; }

    }

    public class Propietary
    {
        [Optional, XmlElement("Cd")]
        public string Code { get; set; }

        [Optional, XmlElement("Issr")]
        public string Issuer { get; set; }

    }

    public class Purpose
    {
        [XmlElement("Cd")]
        public string Code { get; set; }

        [Optional, XmlElement("Prtry")]
        public string Propietary { get; set; }
    }

    /// <summary>
    /// All six references are plain strings left null when their element is absent; none of them is
    /// parsed or checked.
    /// </summary>
    public class References
    {
        [Optional, XmlElement("AcctSvcrRef")]
        public string AccountServicerReference { get; set; }

        [Optional, XmlElement("PmtInfId")]
        public string PaymentInformationIdentification { get; set; }

        [Optional, XmlElement("InstrId")]
        public string InstructionIdentification { get; set; }

        [Optional, XmlElement("EndToEndId")]
        public string EndToEndIdentification { get; set; }

        [Optional, XmlElement("TxId")]
        public string TransactionIdentification { get; set; }

        [Optional, XmlElement("MndtId")]
        public string MandateIdentification { get; set; }
    }

    public class RelatedAgents
    {

        [Optional, XmlElement("DbtrAgt")]
        public Agent DebtorAgent { get; set; }
        [Optional, XmlElement("CdtrAgt")]
        public Agent CreditorAgent { get; set; }
    }

    /// <summary>
    /// When IntrBkSttlmDt is absent the property keeps default(DateTime) rather than null, since
    /// DateTime is a value type.
    /// </summary>
    public class RelatedDates
    {
        [Optional, XmlElement("IntrBkSttlmDt", DataType = "date")]
        public DateTime InternetbankSettlementDate { get; set; }
    }

    /// <summary>
    /// Debtor side (Dbtr, DbtrAcct, UltmtDbtr) and creditor side (Cdtr, CdtrAcct, UltmtCdtr) are
    /// separate members, plus InitgPty and Prtry; any of them can be null.
    /// </summary>
    public class RelatedParties
    {
        [Optional, XmlElement("InitgPty")]
        public InitiatingParty InitiatingParty { get; set; }

        [Optional, XmlElement("Dbtr")]
        public Debtor Debtor { get; set; }

        [Optional, XmlElement("DbtrAcct")]
        public DebtorAccount DebtorAccount { get; set; }

        [Optional, XmlElement("UltmtDbtr")]
        public Ultimate UltimateDebitor { get; set; }

        [Optional, XmlElement("Cdtr")]
        public Creditor Creditor { get; set; }

        [Optional, XmlElement("CdtrAcct")]
        public CreditorAccount CreditorAccount { get; set; }

        [Optional, XmlElement("UltmtCdtr")]
        public Ultimate UltimateCreditor { get; set; }

        [Optional, XmlElement("Prtry")]
        public PropietaryParty2 Propietary { get; set; }
    }

    /// <summary>
    /// Every Ustrd line and every Strd block becomes one list entry, in document order.
    /// </summary>
    public class RemittanceInformation
    {
        [Optional, XmlElement("Ustrd")]
        public List<string> Unstructured { get; set; }

        [Optional, XmlElement("Strd")]
        public List<Structured> Structured { get; set; }
    }

    public class ReturnInformation
    {
        [Optional, XmlElement("Rsn")]
        public Reason Reason { get; set; }

        [XmlElement("AddtlInf")]
        public string AdditionalInformation { get; set; }
    }

    public class SchemeName
    {
        [Optional, XmlElement("Cd")]
        public string Code { get; set; }

        [XmlElement("Prtry")]
        public string Propietary { get; set; }
    }

    public class Structured
    {
        [Optional, XmlElement("CdtrRefInf")]
        public CreditorReferenceInformation CreditorReferenceInformation { get; set; }
    }

    /// <summary>
    /// Reads FinInstnId/BIC through the nested FinInstnId class; no other servicer data is mapped.
    /// </summary>
    public class Svcr
    {

        [XmlElement("FinInstnId")]
        public FinInstnId FinancialInstitutionIdentification { get; set; }

        public class FinInstnId
        {
            [XmlElement("BIC")]
            public string BIC { get; set; }
        }
    }

    /// <summary>
    /// Adds TtlNetNtryAmt and CdtDbtInd to the inherited NbOfNtries and Sum, so one object holds
    /// count, sum, net amount and its credit/debit indicator.
    /// </summary>
    public class TotalEntries : Entries
    {
        [Optional, XmlElement("TtlNetNtryAmt")]
        public decimal TotalNetEntryAmount { get; set; }

        [Optional, XmlElement("CdtDbtInd")]
        public string CreditDebitIndicator { get; set; }
    }

    public class TotalEntriesPerBank : TotalEntries
    {
        [XmlElement("BkTxCd")]
        public BankTransactionCode Code { get; set; }
    }

    public class TransActionAmount
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one does no setup, so
        /// Currency and Amount start null.
        /// </summary>
        public TransActionAmount()
        {

        }

        /// <summary>
        /// Ccy on the TxAmt element itself, separate from the Ccy inside Amount; the two are not
        /// reconciled here.
        /// </summary>
        [XmlAttribute("Ccy")]
        public string Currency { get; set; }

        [Optional, XmlElement("Amt")]
        public Amount Amount { get; set; }
    }

    /// <summary>
    /// One TxDtls entry; it repeats many AmountDetails members (BkTxCd, RltdPties, RltdAgts, Purp,
    /// RmtInf, RltdDts, RtrInf) and adds Refs and AmtDtls, so callers may find these nodes at
    /// either level.
    /// </summary>
    public class TransactionDetail
    {

        [Optional, XmlElement("Refs")]
        public References References { get; set; }

        [Optional, XmlElement("AmtDtls")]
        public AmountDetails AmountDetails { get; set; }

        [Optional, XmlElement("BkTxCd")]
        public BankTransactionCode BankTransactionCode { get; set; }

        [Optional, XmlElement("RltdPties")]
        public RelatedParties RelatedParties { get; set; }

        [Optional, XmlElement("RltdAgts")]
        public RelatedAgents RelatedAgents { get; set; }

        [Optional, XmlElement("Purp")]
        public Purpose Purpose { get; set; }

        [Optional, XmlElement("RmtInf")]
        public RemittanceInformation RemittanceInformation { get; set; }

        [Optional, XmlElement("RltdDts")]
        public RelatedDates RelatedDates { get; set; }

        [Optional, XmlElement("RtrInf")]
        public ReturnInformation ReturnInformation { get; set; }

    }

    /// <summary>
    /// deze onderdelen worden niet gebruikt want je krijgt maar een subset
    /// van alle transacties
    /// </summary>
    public class TransactionSum
    {

        [Optional, XmlElement("TtlNtries")]
        public TotalEntries TotalEntries { get; set; }

        [Optional, XmlElement("TtlCdtNtries")]
        public Entries TotalCreditEntries { get; set; }

        [Optional, XmlElement("TtlDbtNtries")]
        public Entries TotalDebitEntries { get; set; }

        /// <summary>
        /// Each TtlNtriesPerBkTxCd element becomes one array entry, in document order.
        /// </summary>
        [Optional, XmlElement("TtlNtriesPerBkTxCd")]
        public EntriesPerBankTransactionCode[] TotalEntriesPerBank { get; set; }
    }

    /// <summary>
    /// Shared by UltmtDbtr and UltmtCdtr: a name plus an organisation id through OrgIdentification.
    /// </summary>
    public class Ultimate
    {
        [Optional, XmlElement("Nm")]
        public string Name { get; set; }

        [Optional, XmlElement("Id")]
        public OrgIdentification Identification { get; set; }
    }

}
