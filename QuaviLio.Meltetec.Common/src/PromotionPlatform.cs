/*
 * Platforms as bit values, so All, 15, equals Web|Android|iOS|Windows.
 */
namespace QuaviLio.Meltetec.Common
{
    public enum PromotionPlatform
    {
        NotSpecified = 0,
        Web = 1,
        Android = 2,
        iOS = 4,
        Windows = 8,

        All = 15
    }
}
