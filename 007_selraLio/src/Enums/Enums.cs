/*
 * Lists screen kinds and text alignments; Align has no Default member, so zero means Left.
 */
namespace _selraLio.Enums
{
    public enum BossScreenType
    {
        Option,
        SubPanel,
        NieuwDossier,
        BekijkDossiers
    }

    public enum Align
    {
        Left,
        Right,
        Center
    }
}
