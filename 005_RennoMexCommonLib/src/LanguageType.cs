/*
 * Languages numbered 0 to 16 with None as 0; the numbers differ from ErrorLanguage, so
 * (ErrorLanguage)LanguageType.German gives French.
 */
namespace RennoMex.CommonLib
{
    public enum LanguageType
    {

        None = 0,
        English = 1,
        German = 2,
        Spanish = 3,
        French = 4,
        Italian = 5,
        Dutch = 6,
        Portuguese = 7,
        Arabian = 8,
        Chinese = 9,
        Czech = 10,
        Danish = 11,
        Estonian =12,
        Finnish = 13,
        Hungarian = 14,
        Indonesian = 15,
        Norwegian = 16

    }
}
