/*
 * Twelve zodiac sign values, in order from Aries to Pisces.
 */
namespace PuzzleE
{
    public enum Signs
    {
        Aries, 
        Taurus,
        Gemini, 
        Cancer, 
        Leo, 
        Virgo, 
        Libra, 
        Scorpio, 
        Sagittarius, 
        Capricorn,
        Aquarius,
        Pisces
    }
}
