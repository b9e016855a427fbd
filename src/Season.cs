/*
 * The chosen season, shared program-wide, which is SUMMER until set.
 */
namespace Talvibex
{
    public enum SeasonEnum { SUMMER, WINTER }

    public static class Season
    {
        public static SeasonEnum selectedSeason;
    }
}
