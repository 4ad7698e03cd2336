/*
 * Stores and reads token records in a SQLite table from a platform-provided connection. The
 * constructor opens it and creates the table; every query then runs under one lock shared by all
 * instances, serializing threads. Reads return the first row, or null when empty.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using altevik.Models;
using SQLite;

namespace altevik
{
    public class tokendatabasecontroller
    {
        SQLiteConnection database;
        /// <summary>
        /// Static, so every controller instance serializes on the same lock object.
        /// </summary>
        static object locker = new object();

        public tokendatabasecontroller()
        {
            database = DependencyService.Get<sqlite_interface>().getconnection();
            // CreateTable keeps an existing table, so stored tokens survive constructing again.
            database.CreateTable<sql_token_store>();
        }

        /// <summary>
        /// get the token
        /// </summary>
        public sql_token_store gettoken()
        {
            lock (locker)
            {
                if (database.Table<sql_token_store>().Count() == 0)
                {
                    return null;
                }
                else
                {
                    return database.Table<sql_token_store>().First();
                }
            }
        }


        /// <summary>
        /// save token
        /// </summary>
        public int savetoken(sql_token_store sql_Token_)
        {
            lock (locker)
            {
                // A nonzero Id marks an existing row, updated in place; its Id is returned rather
                // than the row count.
                if (sql_Token_.Id != 0)
                {
                    database.Update(sql_Token_);
                    return sql_Token_.Id;
                }
                else
                {
                    // Id zero means a new record; this returns the row count from InsertOrReplace,
                    // not the new Id.
                    return database.InsertOrReplace(sql_Token_);
                }
            }
        }

        /// <summary>
        /// delete email
        /// </summary>
        public int deleteemail(string email)
        {
            lock (locker)
            {
                return database.Table<sql_token_store>().Delete(t => t.email == email);
            }
        }

        /// <summary>
        /// delete all in records
        /// </summary>
        public int truncatetoken()
        {
            lock (locker)
            {
                return database.DeleteAll<sql_token_store>();
            }
        }

        /// <summary>
        /// delete the token
        /// </summary>
        public int deletetoken(String token)
        {
            lock (locker)
            {
                return database.Table<sql_token_store>().Delete(t => t.token == token);
            }
        }
    }
}
