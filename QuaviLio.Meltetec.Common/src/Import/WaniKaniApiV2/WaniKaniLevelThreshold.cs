/*
 * Names three level-progress milestones, valued 0, 1 and 2.
 */
namespace QuaviLio.Meltetec.Common.Import.WaniKaniApiV2
{
    public enum WaniKaniLevelThreshold
    {
        Started = 0,
        Passed = 1,
        Completed = 2
    }
}
