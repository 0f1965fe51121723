/*
 * Numbered outcomes of a value check; zero means valid, others name the failure.
 */
namespace _velneRel
{
    public enum ValidationResult : int
    {
        IsValid = 0,
        ValueMissing = 1,
        ValueTooSmall = 2,
        ValueTooBig = 3,
        ValueFailsModule97Check = 4,
        CountryCodeNotKnown = 5,
    }
}
