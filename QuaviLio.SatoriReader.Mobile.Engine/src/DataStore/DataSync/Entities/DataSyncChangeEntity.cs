/*
 * Maps sync-framework DataSyncChange objects to and from rows of the DataSyncChangeEntity table,
 * one row per change. FromDataSyncChange stores the operation enum as its name, and
 * ToDataSyncChange parses that name back.
 */
using System;
using System.Linq;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using QuaviLio.DataSyncFramework;
using SQLite;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.DataSync.Entities
{
    [Table("DataSyncChangeEntity")]
    public class DataSyncChangeEntity : SQLiteEntity
    {
        /// <summary>
        /// The indexes on UserID, ChangeID, RecordID and SyncItemName are not unique, so the table
        /// itself does not stop two rows from sharing a ChangeID.
        /// </summary>
        [Indexed]
        public string UserID { get; set; }
        public string SourceID { get; set; }
        [Indexed]
        public string ChangeID { get; set; }
        [Indexed]
        public string RecordID { get; set; }
        [Indexed]
        public string SyncItemName { get; set; }
        public string Payload { get; set; }
        public DateTimeOffset WhenOccurred { get; set; }
        public DateTimeOffset WhenAccepted { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Holds the DataSyncOperation name as text; FromDataSyncChange writes it and
        /// ToDataSyncChange reads it.
        /// </summary>
        public string Operation { get; set; }

        public static DataSyncChangeEntity FromDataSyncChange(DataSyncChange change)
        {
            var entity = new DataSyncChangeEntity()
            {
                UserID = change.UserID,
                SourceID = change.SourceID,
                ChangeID = change.ChangeID,
                RecordID = change.RecordID,
                SyncItemName = change.SyncItemName,
                Payload = change.Payload,
                WhenOccurred = change.WhenOccurred,
                Order = change.Order,
                Operation = change.Operation.ToString()
            };

            return entity;
        }

        public DataSyncChange ToDataSyncChange()
        {
            //we do this in order to have some fallback, we default to unknown.
            var dataSyncOperation = DataSyncOperation.Unknown;
            DataSyncOperation operationParsed;
            // A null, empty or unrecognised name makes TryParse fail, which keeps the Unknown
            // default; this TryParse overload is case-sensitive, and a string of digits parses to
            // that numeric enum value.
            if (Enum.TryParse(Operation, out operationParsed))
            {
                dataSyncOperation = operationParsed;
            }

            var change = new DataSyncChange()
            {
                UserID = UserID,
                SourceID = SourceID,
                ChangeID = ChangeID,
                RecordID = RecordID,
                SyncItemName = SyncItemName,
                Payload = Payload,
                WhenOccurred = WhenOccurred,
                Order = Order,
                Operation = dataSyncOperation,
            };

            return change;
        }
    }
}
