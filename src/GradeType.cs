namespace Phonics
{
    /// <summary>
    /// Grade of a score or of a unit item. INVALID means no grade (no data or no score yet); the
    /// other names are shown as they are.
    /// </summary>
    public enum GradeType
    {
        INVALID,
        S,
        A,
        B,
        C,
        D,
    }
}
