namespace _selraLio.Enums
{
    using Eval;

    /// <summary>
    /// Validation codes
    /// </summary>
    public enum ValidationTypes
    {
        /// <summary>
        /// Se proves the iban.
        /// </summary>
        [Translate("IBan proef")]
        IBAN = 1, // Se proves the iban.

        /// <summary>
        /// Sets the current date.
        /// </summary>
        [Translate("Date today or greater")]
        CurrentDate = 2, // Sets the current date.
        
        /// <summary>
        /// Must be greater then zero.
        /// </summary>
        [Translate("positief getal")]
        PositiveNumber = 3, // Must be greater then zero.
        
        /// <summary>
        /// Calculates and teest Age from date
        /// </summary>
        [Translate("leeftijd")]
        Age = 4, // Calculates and teest an age from a date

        /// <summary>
        /// Tests not empty
        /// </summary>
        [Translate("niet leeg")]
        NotEmpty = 5, // Tests not empty

        /// <summary>
        /// Date has no summary, only a Translate text.
        /// </summary>
        [Translate("datum")]
        Date = 6, // Tests date input

        /// <summary>
        /// Tests a number; dependent on localize preferenes of comma and point
        /// </summary>
        [Translate("getal")]
        Number = 7, // Tests number; dependend on loculize of comme and point.

        /// <summary>
        /// School rapportcijfer tussen 1 .. 10
        /// </summary>
        [Translate("rapportcijfer")]
        Grade = 8,

        /// <summary>
        /// Calculate age and compare to legal Age... ussually 18
        /// </summary>
        [Translate("geboortedatum")]
        DateOfBirth = 9,

        /// <summary>
        /// This test is ment for proef hoofdstuk 1 if we test not empty unvisible frames will be validataed as well.
        /// </summary>
        [Translate("minstens een hoofdstuk 1")]
        Chapters = 11,

        /// <summary>
        /// if input is 0 delete it by setting to null
        /// </summary>
        [Translate("0 als null")]
        ZeroToNull = 18,

        /// <summary>
        /// proef bsn
        /// </summary>
        [Translate("proef bsn")]
        BSNCheck = 21,

        /// <summary>
        /// Controle op acceptgirokaart volgens de 11-proef
        /// </summary>
        [Translate("11-proef acceptgiro")]
        Check11Proof = 22,

        /// <summary>
        /// Sets the current date if value empty or
        /// test the date if greater or equal then today
        /// </summary>
        [Translate("datum op of na vandaag")]
        CurrentDate1 = 12, // test the date

        /// <summary>
        /// elevenProof (31) is a separate member from Check11Proof (22).
        /// </summary>
        [Translate("11- proef")]
        elevenProof = 31,

        [Translate("Systeem datum")]
        SystemDate=90,

        /// <summary>
        /// Unknown (0) is also the default for an unset field.
        /// </summary>
        [Translate("Geen validatie")]
        Unknown=0


    }
}
