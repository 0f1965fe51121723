/*
 * Claims a record for a user by inserting a row of user, reference and record into a lock table,
 * and treats an existing row for the same reference and record as a lock held elsewhere. TryLock
 * retries the insert every 100 ms until the wait runs out and returns this same object, whose
 * Dispose deletes the row when Locked is set, so it suits a using block. The table is a3lock for
 * the XP destination and udrecordlock otherwise.
 */
using _selraLio.Attributes;
using _selraLio.Enums;
using _selraLio.Interfaces;
using System;
using System.Threading;

namespace _selraLio
{
    public class RecordLock : IDisposable
    {
        public bool Failed { get; set; } = false;
        public bool Locked { get; set; } = false;
        [Column("gebruikerid")]
        public int UserID { get; set; } = 0;
        [Column("tekst")]
        public string Reference { get; set; }
        [Column("record")]
        public int Record { get; set; } = 0;

        private readonly object InternalLockObject = new object();
        private string lockTable = "udrecordlock";
        private readonly ISqlBase sqlBase;

        public RecordLock(ISqlBase sqlBase, VelravexVersions destination = VelravexVersions.CEE)
        {
            this.sqlBase = sqlBase;

            if (destination == VelravexVersions.XP)
                lockTable = "a3lock";
        }

        public RecordLock(int user, string id, int record, ISqlBase sqlBase, VelravexVersions destination = VelravexVersions.CEE)
           : this(sqlBase, destination)
        {
            UserID = user;
            Reference = id;
            Record = record;
        }

        public RecordLock TryLock(int userId, string reference, int record, int wait)
        {
            // wait is in seconds; at 100 ms per retry, wait 3 gives one immediate try plus up to
            // 30 retries.
            wait *= 10;

            if (TrySetLock(userId, reference, record))
            {
                Locked = true;
                return this;
            }

            while (wait > 0)
            {
                Thread.Sleep(100);

                if (TrySetLock(userId, reference, record))
                {
                    Locked = true;
                    return this;
                }

                wait--;
            }

            // Failed marks a timeout; the caller checks it or Locked, as no exception is thrown.
            Failed = true;
            Locked = false;

            return this;
        }

        private static string Escape(string value)
        {
            // Doubles single quotes so a reference can sit inside the quoted SQL literals below;
            // null stays null.
            return value?.Replace("'", "''");
        }

        private bool TrySetLock(int userId, string reference, int record)
        {
            bool result = false;
            // The check and the insert run under this instance's monitor, so two calls on one
            // object cannot both see the record free.
            lock (InternalLockObject)
            {
                if (!IsLocked(reference, record))
                {
                    result = sqlBase.ExecuteQuery(string.Format("INSERT Into {0}(gebruikerid, tekst, record) Values({1}, '{2}', {3})", lockTable, userId, Escape(reference), record), "", true) > 0;
                    if (result)
                    {
                        UserID = userId;
                        Reference = reference;
                        Record = record;
                    }
                }
                return result;
            }
        }

        public void DeleteLock()
        {
            if (Locked)
            {
                sqlBase.ExecuteQuery(string.Format("DELETE FROM {0} WHERE  tekst = '{1}' AND record = {2}", lockTable, Escape(Reference), Record), "", true);
            }
        }

        public bool IsLocked(string reference, int record)
        {
            return sqlBase.RetrieveDataTable(string.Format("Select top 1 gebruikerid FROM {0} where tekst='{1}' and record = {2}", lockTable, Escape(reference), record), 40, "", true).Rows.Count > 0;
        }

        public void UpdateLock(int record)
        {
            // Moves the lock row found by user and reference to another record; Record changes
            // only when exactly one row was updated.
            int result = sqlBase.ExecuteQuery(string.Format("UPDATE {0} SET record = {1} WHERE gebruikerid = {2} AND tekst='{3}'", lockTable, record, UserID, Escape(Reference)), "", true);
            if (result == 1)
            {
                Record = record;
            }
        }
        
        public void CleanupLocks(int userId)
        {
            // Removes every row of this user in the table, whatever this object holds, and leaves
            // Locked unchanged.
            sqlBase.ExecuteQuery(string.Format("DELETE FROM {0} WHERE gebruikerid = {1}", lockTable, userId), out _, "", true);
        }

        public void Dispose()
        {
            if (Locked)
            {
                sqlBase.ExecuteQuery(string.Format("DELETE FROM {0} WHERE  tekst = '{1}' AND record = {2}", lockTable, Escape(Reference), Record), out _, "", true);
            }
        }
    }
}
