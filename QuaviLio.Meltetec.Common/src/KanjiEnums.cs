/*
 * Enums describing how much kanji a user knows, how a series is grouped, and which predefined
 * kanji set is chosen.
 */
namespace QuaviLio.Meltetec.Common
{
    public enum KanjiKnowledge
    {
        NotSet = 0,
        /// <summary>
        /// Members after NotSet take implicit values 1 to 4, so inserting a member shifts every
        /// later number.
        /// </summary>
        All,
        Some,
        None,
        NotApplicable
    }

    public enum SeriesGrouping
    {
        None = 0,
        Difficulty = 1
    }

    public enum KanjiNamedSet
    {
        NotSet = 0,
        None = 1,
        Custom = 2,

        /// <summary>
        /// Named sets are numbered in blocks of a hundred per family: school years 101–112,
        /// frequency 201–205, JLPT 301–305, then 401–411, with Jouyou alone at 1000.
        /// </summary>
        ElementarySchoolYear1 = 101,
        ElementarySchoolYear2 = 102,
        ElementarySchoolYear3 = 103,
        ElementarySchoolYear4 = 104,
        ElementarySchoolYear5 = 105,
        ElementarySchoolYear6 = 106,
        MiddleSchoolYear1 = 107,
        MiddleSchoolYear2 = 108,
        MiddleSchoolYear3 = 109,
        HighSchoolYear1 = 110,
        HighSchoolYear2 = 111,
        HighSchoolYear3 = 112,

        Frequency500 = 201,
        Frequency1000 = 202,
        Frequency1500 = 203,
        Frequency2000 = 204,
        Frequency2500 = 205,

        JlptN5 = 301,
        JlptN4 = 302,
        JlptN3 = 303,
        JlptN2 = 304,
        JlptN1 = 305,

        HumanJapaneseIntermediate = 401,
        Genki1 = 410,
        Genki2 = 411,

        Jouyou = 1000
    }
}
