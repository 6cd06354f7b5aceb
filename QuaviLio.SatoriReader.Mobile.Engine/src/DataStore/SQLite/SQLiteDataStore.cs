using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using SQLite;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite
{
    /// <summary>
    /// Represents a SQLite database and provides a base for implementing data stores in conjunction with <see cref="SQLiteEntity"/>.
    /// </summary>
    public class SQLiteDataStore
    {
        /// <summary>
        /// One async connection is shared by every operation on this store.
        /// </summary>
        SQLiteAsyncConnection connection;

        /// <summary>
        /// Creates an instance with the specified path to the sqlite database.
        /// </summary>
        /// <param name="filePathString"></param>
        public SQLiteDataStore(string filePathString)
        {
            // The parent directory is created first because opening with Create only makes the
            // file, not missing folders.
            var fi = new FileInfo(filePathString);

            if (!Directory.Exists(fi.Directory.FullName))
            {
                Directory.CreateDirectory(fi.Directory.FullName);
            }

            // Create makes the database file on first open; SharedCache lets connections in the
            // process share one cache.
            this.connection = new SQLiteAsyncConnection(filePathString, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache);
        }

        /// <summary>
        /// Close connection to the database. Not implemented for async operations as of SQLite 3.8.7, see https://forums.xamarin.com/discussion/33709/async-close-and-dispose-methods-on-sqliteasyncconnection#latest
        /// </summary>
        public void Close()
        {
            if (this.connection != null)
            {
                // Closes the connection underneath the async wrapper.
                this.connection.GetConnection().Close();
            }
        }

        /// <summary>
        /// Get the first instance of the entity that matches the specified perdicate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <returns></returns>
        protected async Task<T> GetFirstAsync<T>(Expression<Func<T, bool>> predicate)
            where T : SQLiteEntity, new()
        {
            // Throws when nothing matches; use GetFirstOrDefaultAsync where absence is expected.
            return await this.PrepareTableQuery(predicate).FirstAsync();
        }

        /// <summary>
        /// Get the first instance of the entity that matches the specified perdicate or <code>null</code> if not found.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <returns></returns>
        protected async Task<T> GetFirstOrDefaultAsync<T>(Expression<Func<T, bool>> predicate)
            where T : SQLiteEntity, new()
        {
            return await this.PrepareTableQuery(predicate).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Get all instances that match the specified perdicate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <returns></returns>
        protected async Task<IEnumerable<T>> GetAllAsync<T>(Expression<Func<T, bool>> predicate)
            where T : SQLiteEntity, new()
        {
            return await this.GetAllAsync(predicate, -1, -1);
        }

        /// <summary>
        /// Get all instances that match the specified perdicate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <returns></returns>
        protected async Task<IEnumerable<T>> GetAllAsync<T>(Expression<Func<T, bool>> predicate, int skip, int take)
            where T : SQLiteEntity, new()
        {
            var q = this.PrepareTableQuery(predicate);

            // Values of zero or less mean no skip, and a take of -1 means no limit.
            if (skip > 0)
            {
                q = q.Skip(skip);
            }

            if (take > -1)
            {
                q = q.Take(take);
            }

            return await q.ToListAsync();
        }

        /// <summary>
        /// Get all instances
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected async Task<IEnumerable<T>> GetAllAsync<T>()
            where T : SQLiteEntity, new()
        {
            return await this.connection.Table<T>().ToListAsync();
        }

        /// <summary>
        /// Get all instances that result from a raw sql query.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected async Task<IEnumerable<T>> GetAllFromQueryAsync<T>(string query, params object[] args)
            where T : SQLiteEntity, new()
        {
            return await this.connection.QueryAsync<T>(query, args);
        }

        /// <summary>
        /// Insert a new instance. If there is a conflict (i.e. another row with the same <seealso cref="SQLiteEntity.ID"/>), it is replaced with this instance.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns>The number of rows added to the table</returns>
        protected async Task<int> InsertOrReplaceAsync<T>(T entity) where T : SQLiteEntity
        {
            return await this.connection.InsertOrReplaceAsync(entity);
        }

        /// <summary>
        /// Inserts all specified objects.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entities"></param>
        /// <param name="fallbackToIndividualInsertOrReplace">set to <code>true</code> if one of the object of teh collection fails to insert to fallback on inserting individually - we don't do this by default was there were concerns about performance as each insert itself is an expensive operation.</param>
        /// <returns>The number of rows added to the table</returns>
        protected async Task<int> InsertAllAsync<T>(IEnumerable<T> entities, bool fallbackToIndividualInsertOrReplace = false) where T : SQLiteEntity
        {
            // All rows are inserted in one transaction, so a failure rolls back the whole batch
            // before any fallback starts.
            try
            {
                return await this.connection.InsertAllAsync(entities, runInTransaction: true);
            }
            catch (Exception ex)
            {
                // Without the fallback, the failure is rethrown and nothing from the batch is
                // stored.
                if (!fallbackToIndividualInsertOrReplace)
                {
                    throw ex;
                }

                var count = 0;

                // Each row is tried alone with replace-on-conflict; rows that still fail are
                // skipped, and the count covers only those that succeeded.
                foreach (var entity in entities)
                {
                    try
                    {
                        count += await this.connection.InsertOrReplaceAsync(entity);
                    }
                    catch
                    {

                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns>The number of rows deleted.</returns>
        protected async Task<int> DeleteAsync<T>(T entity) where T : SQLiteEntity
        {
            return await this.connection.DeleteAsync(entity);
        }

        /// <summary>
        /// Deletes all entities matching the predicate, by finding them and deleting them one by one.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <returns></returns>
        protected async Task DeleteAllAsync<T>(Expression<Func<T, bool>> predicate)
            where T : SQLiteEntity, new()
        {
            // Matches are loaded first, then deleted one statement at a time.
            foreach (var entity in await this.GetAllAsync(predicate))
            {
                await this.DeleteAsync(entity);
            }
        }

        /// <summary>
        /// Creates a table for the specified entity
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected async Task CreateTableAsync<T>()
            where T : SQLiteEntity, new()
        {
            await this.connection.CreateTableAsync<T>();
        }

        /// <summary>
        /// Drops/Destroys a table fr the specified entity.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected async Task DropTableAsync<T>()
            where T : SQLiteEntity, new()
        {
            await this.connection.DropTableAsync<T>();
        }

        /// <summary>
        /// Renames a table.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        protected async Task RenameTableAsync(string oldName, string newName, bool throwExceptionIfNotExists)
        {
            // Checks sqlite_master first so a missing table can be ignored or reported, depending
            // on the flag. Only the rows are counted, so the first column is read as a scalar.
            if ((await this.connection.QueryScalarsAsync<string>("SELECT * FROM sqlite_master WHERE type = 'table' AND tbl_name = ?;", oldName)).Count == 0)
            {
                if (throwExceptionIfNotExists)
                {
                    throw new Exception("The specified table did not exist.");
                }
                else
                {
                    return;
                }
            }

            // Table names cannot be bound as parameters, so both names are quoted and inserted
            // into the SQL text.
            var sql = $"ALTER TABLE {QuoteIdentifier(oldName)} RENAME TO {QuoteIdentifier(newName)};";

            await this.connection.ExecuteAsync(sql);
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any inner quote, so a"b becomes "a""b"; null
        /// becomes "".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
        
        /// <summary>
        /// Prepares a query
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <returns></returns>
        private AsyncTableQuery<T> PrepareTableQuery<T>(Expression<Func<T, bool>> predicate)
              where T : new()
        {
            return this.connection.Table<T>().Where(predicate);
        }
    }
}
