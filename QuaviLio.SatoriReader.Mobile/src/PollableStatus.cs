using System.Collections.Concurrent;

namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// A status that a page asks for by its slot, rather than being told of.
    /// </summary>
    public class PollableStatus
    {
        public string SlotID { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public static class PollableStatusManager
    {
        private static readonly ConcurrentDictionary<string, PollableStatus> statusesBySlotID = new ConcurrentDictionary<string, PollableStatus>();

        public static void PostStatus(PollableStatus status)
        {
            statusesBySlotID[status.SlotID] = status;
        }

        /// <summary>
        /// The latest status of the slot; null when nothing was posted to it.
        /// </summary>
        public static PollableStatus PollStatus(string slotID)
        {
            PollableStatus status;
            return slotID != null && statusesBySlotID.TryGetValue(slotID, out status) ? status : null;
        }
    }
}
