/*
 * Process-wide static database plumbing. It reads connection strings and mail settings from the
 * application configuration, derives the provider from the main connection string, and creates
 * commands, parameters and connections for that provider. Connections are spread over a list of
 * configured entries by counting how many are in use, and each connection is mapped to its entry
 * so DestroyConnection can release that count. A thread can pin one connection with
 * OpenConnectionWithLock; nested calls are reference-counted, and the connection can carry a
 * transaction that CloseConnectionWithUnLock commits. OpenConnection, CloseConnection and
 * CreateCommand all consult this per-thread state, so all code on a pinning thread shares one
 * connection and transaction.
 */
namespace Torbetra
{
    using Torbetra.Windows.Forms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.Common;
    using System.Data.Odbc;
    using System.Data.OleDb;
    using System.Data.SQLite;
    using System.Data.SqlClient;
    using System.Threading;

    public class Configuration
    {
        /// <summary>
        /// Maps each created connection to the ConnectionEntry it counts against; it is always
        /// accessed inside connectionLock.
        /// </summary>
        private static Hashtable connectionEntries = new Hashtable();
        private static string connectionString = (ConfigurationManager.ConnectionStrings[""] != null) ? ConfigurationManager.ConnectionStrings[""].ConnectionString : null;
        /// <summary>
        /// Pinned connection and nesting depth for each thread, keyed by managed thread id; both
        /// dictionaries are always accessed inside a lock on threadConnections.
        /// </summary>
        private static Dictionary<int, DbConnection> threadConnections = new Dictionary<int, DbConnection>();
        private static Dictionary<int, int> threadLockCounts = new Dictionary<int, int>();
        /// <summary>
        /// Guards the shared SQLite connection and the entry counters in CreateConnection and
        /// DestroyConnection. Wherever both locks are taken, threadConnections is locked first and
        /// connectionLock second; that order must be kept.
        /// </summary>
        private static object connectionLock = new object();
        /// <summary>
        /// One SQLite connection is handed to every caller while the connection string stays the
        /// same. DestroyConnection skips it, so only FreeAllConnections closes it.
        /// </summary>
        private static DbConnection sqliteConnection = null;
        private static string sqliteConnectionString = null;
        private static object connectionStringsLock = new object();
        private static List<ConnectionEntry> connectionStrings = null;
        private static string logFile = ConfigurationManager.AppSettings[""];
        /// <summary>
        /// Transaction for each connection, set by OpenConnectionWithLock and read by
        /// CreateCommand, so every command created on that connection joins the transaction.
        /// </summary>
        private static Hashtable connectionTransactions = new Hashtable();
        private static string mailServer = ConfigurationManager.AppSettings[""];
        private static string mailPort = ConfigurationManager.AppSettings[""];
        private static string mailUser = ConfigurationManager.AppSettings[""];
        private static string mailPassword = ConfigurationManager.AppSettings[""];
        private static string mailFrom = ConfigurationManager.AppSettings[""];

        private static int CurrentID
        {
            get
            {
                return Thread.CurrentThread.ManagedThreadId;
            }
        }

        /// <summary>
        /// Built lazily under connectionStringsLock. The main ConnectionString, if set, becomes
        /// entry 0, followed by the numbered configuration entries for indexes 0 to 19 that exist.
        /// When no main string is set, entry 0 is the first numbered entry.
        /// </summary>
        private static List<ConnectionEntry> ConnectionStrings
        {
            get
            {
                lock (connectionStringsLock)
                {
                    if (connectionStrings == null)
                    {
                        connectionStrings = new List<ConnectionEntry>();
                        if (ConnectionString != null)
                        {
                            ConnectionEntry item = new ConnectionEntry {
                                Name = "",
                                ConnectionString = ConnectionString
                            };
                            connectionStrings.Add(item);
                        }
                        for (int i = 0; i < 20; i++)
                        {
                            if (ConfigurationManager.ConnectionStrings["" + i] != null)
                            {
                                ConnectionEntry entry = new ConnectionEntry {
                                    Name = "" + i,
                                    ConnectionString = ConfigurationManager.ConnectionStrings["" + i].ConnectionString
                                };
                                connectionStrings.Add(entry);
                            }
                        }
                    }
                    else
                    {
                        // On later reads, a busy entry whose last connection was created more than
                        // 0x493e0 (300000) GetTickCount units ago has its count reset to 0. This
                        // way counts left by connections that were never destroyed stop steering
                        // the selection.
                        foreach (ConnectionEntry entry in connectionStrings)
                        {
                            if (entry.ExecutingCount > 0)
                            {
                                if ((Win32.GetTickCount() - entry.LastTime) > 0x493e0)
                                {
                                    entry.ExecutingCount = 0;
                                }
                            }
                        }
                    }
                    return connectionStrings;
                }
            }
        }

        /// <summary>
        /// A non-null entry adds or replaces the mapping; null removes it.
        /// </summary>
        private static void SetConnectionEntry(DbConnection conn, ConnectionEntry entry)
        {
            if (entry != null)
            {
                if (connectionEntries.ContainsKey(conn))
                {
                    connectionEntries[conn] = entry;
                }
                else
                {
                    connectionEntries.Add(conn, entry);
                }
            }
            else if (connectionEntries.ContainsKey(conn))
            {
                connectionEntries.Remove(conn);
            }
        }

        private static ConnectionEntry GetConnectionEntry(DbConnection conn)
        {
            if (connectionEntries.ContainsKey(conn))
            {
                return (ConnectionEntry) connectionEntries[conn];
            }
            return null;
        }

        public static string ConnectionString
        {
            get
            {
                return connectionString;
            }
            set
            {
                // Drops the cached entry list, so the next access rebuilds it from the new value
                // with every usage counter starting again at 0.
                connectionString = value;
                lock (connectionStringsLock)
                {
                    connectionStrings = null;
                }
            }
        }

        public static bool IsODBC
        {
            get
            {
                if (!string.IsNullOrEmpty(ConnectionString) && ConnectionString.Contains("") && !IsSQLite)
                {
                    return true;
                }
                return false;
            }
        }

        public static bool IsOleDb
        {
            get
            {
                if (!string.IsNullOrEmpty(ConnectionString) && ConnectionString.Contains("") && !IsSQLite)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Decided only by the text Version=3 appearing in the main connection string; IsODBC and
        /// IsOleDb both return false whenever this is true.
        /// </summary>
        public static bool IsSQLite
        {
            get
            {
                if (!string.IsNullOrEmpty(ConnectionString) && ConnectionString.Contains("Version=3"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True exactly when none of the other three checks holds, so a null or empty connection
        /// string also counts as SQL Server.
        /// </summary>
        public static bool IsSqlServer
        {
            get
            {
                if (IsOleDb || IsODBC || IsSQLite)
                {
                    return false;
                }
                return true;
            }
        }

        public static bool IsEnableDeleteTransaction
        {
            get
            {
                return false;
            }
        }

        public static bool IsEnableSaveTransaction
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The provider checks run one after another and the last true one picks the command class,
        /// with SqlCommand as the fallback. CommandTimeout is in seconds. With a connection, the
        /// command is attached to it and to any transaction registered for it.
        /// </summary>
        public static DbCommand CreateCommand(string command, DbConnection conn)
        {
            DbCommand command2 = null;
            if (IsSQLite)
            {
                command2 = new SQLiteCommand(command);
            }
            if (IsODBC)
            {
                command2 = new OdbcCommand(command);
            }
            if (IsOleDb)
            {
                command2 = new OleDbCommand(command);
            }
            if (IsSqlServer)
            {
                command2 = new SqlCommand(command);
            }
            if (command2 == null)
            {
                command2 = new SqlCommand(command);
            }
            command2.CommandTimeout = 300;
            if (conn != null)
            {
                command2.Connection = conn;
                command2.Transaction = GetTransactionForConnection(conn);
            }
            return command2;
        }

        /// <summary>
        /// For SQLite it returns the shared connection, building a new one only when the connection
        /// string differs from the one the current connection was made with. Otherwise it picks an
        /// entry, counts it as busy and records it against the new connection, which is returned
        /// unopened.
        /// </summary>
        public static DbConnection CreateConnection(bool for_modif)
        {
            string connectionString;
            lock (connectionLock)
            {
                connectionString = ConnectionString;
                if (IsSQLite)
                {
                    if (sqliteConnection != null)
                    {
                        if (sqliteConnectionString == connectionString)
                        {
                            return sqliteConnection;
                        }
                    }
                    sqliteConnection = new SQLiteConnection(connectionString + "");
                    sqliteConnectionString = connectionString;
                    return sqliteConnection;
                }
                ConnectionEntry item = null;
                if (ConnectionStrings.Count > 0)
                {
                    item = ConnectionStrings[0];
                    // Writes, and setups with a single entry, always use entry 0. Reads with
                    // several entries take the least busy entry from index 1 on, the first one on
                    // ties, so entry 0 stays free for writes. Example: ExecutingCount values 5, 2,
                    // 0, 2 pick index 2.
                    if (!for_modif && (ConnectionStrings.Count > 1))
                    {
                        item = ConnectionStrings[1];
                        for (int i = 1; i < ConnectionStrings.Count; i++)
                        {
                            ConnectionEntry candidate = ConnectionStrings[i];
                            if (candidate.ExecutingCount < item.ExecutingCount)
                            {
                                item = candidate;
                            }
                        }
                    }
                }
                if (item != null)
                {
                    connectionString = item.ConnectionString;
                    item.TotalExecutedCount++;
                    item.ExecutingCount++;
                    item.LastTime = Win32.GetTickCount();
                }
                // The provider class follows the checks on the main ConnectionString, not the
                // selected entry's text, so every entry must be usable with that same provider.
                DbConnection connection = null;
                if (IsODBC)
                {
                    connection = new OdbcConnection(connectionString);
                }
                else if (IsOleDb)
                {
                    connection = new OleDbConnection(connectionString);
                }
                else
                {
                    connection = new SqlConnection(connectionString);
                }
                SetConnectionEntry(connection, item);
                return connection;
            }
        }

        /// <summary>
        /// Decrements the entry's busy count (never below 0), removes the mapping, closes the
        /// connection if it is open and disposes it. The shared SQLite connection is left
        /// untouched.
        /// </summary>
        public static void DestroyConnection(DbConnection conn)
        {
            lock (connectionLock)
            {
                if (conn != sqliteConnection)
                {
                    ConnectionEntry entry = GetConnectionEntry(conn);
                    if (entry != null)
                    {
                        if (entry.ExecutingCount > 0)
                        {
                            entry.ExecutingCount--;
                        }
                        SetConnectionEntry(conn, null);
                    }
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }
            }
        }

        public static DbParameter CreateParameter()
        {
            DbParameter parameter = null;
            if (IsSQLite)
            {
                parameter = new SQLiteParameter();
            }
            if (IsODBC)
            {
                parameter = new OdbcParameter();
            }
            if (IsOleDb)
            {
                parameter = new OleDbParameter();
            }
            if (IsSqlServer)
            {
                parameter = new SqlParameter();
            }
            if (parameter == null)
            {
                parameter = new SqlParameter();
            }
            return parameter;
        }

        /// <summary>
        /// Returns the thread's pinned connection if there is one, otherwise a new read connection
        /// opened here. The lock is released before creation, so it is not held during Open.
        /// </summary>
        public static DbConnection OpenConnection()
        {
            lock (threadConnections)
            {
                if (threadConnections.ContainsKey(CurrentID))
                {
                    return threadConnections[CurrentID];
                }
            }
            DbConnection conn = CreateConnection(false);
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            return conn;
        }

        /// <summary>
        /// Only reports the pinned connection: it never creates one and returns null when the
        /// thread has none.
        /// </summary>
        public static DbConnection CurrentConnection()
        {
            lock (threadConnections)
            {
                if (threadConnections.ContainsKey(CurrentID))
                {
                    return threadConnections[CurrentID];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false for null and for the thread's pinned connection, which only
        /// CloseConnectionWithUnLock releases; any other connection is destroyed and true is
        /// returned.
        /// </summary>
        public static bool CloseConnection(DbConnection conn)
        {
            if (conn == null)
            {
                return false;
            }
            lock (threadConnections)
            {
                if (threadConnections.ContainsKey(CurrentID) && (threadConnections[CurrentID] == conn))
                {
                    return false;
                }
            }
            DestroyConnection(conn);
            return true;
        }

        public static DbConnection OpenConnectionWithLock()
        {
            return OpenConnectionWithLock(false);
        }

        /// <summary>
        /// The first call on a thread creates a connection, as a write connection when
        /// with_transaction is set, opens it and, if asked, begins a transaction. Nested calls only
        /// raise the count and return the same connection, ignoring with_transaction. Each call
        /// must be matched by CloseConnectionWithUnLock.
        /// </summary>
        public static DbConnection OpenConnectionWithLock(bool with_transaction)
        {
            DbConnection conn;
            lock (threadConnections)
            {
                if (threadConnections.ContainsKey(CurrentID))
                {
                    threadLockCounts[CurrentID] = threadLockCounts[CurrentID] + 1;
                    return threadConnections[CurrentID];
                }
                conn = CreateConnection(with_transaction);
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                Thread currentThread = Thread.CurrentThread;
                // The connection is registered only after Open succeeds, so a failing Open leaves
                // nothing pinned for the thread.
                threadConnections.Add(currentThread.ManagedThreadId, conn);
                threadLockCounts.Add(CurrentID, 1);
                if (with_transaction)
                {
                    DbTransaction trans = conn.BeginTransaction();
                    SetTransactionForConnection(conn, trans);
                }
            }
            return conn;
        }

        /// <summary>
        /// Decrements the thread's count and returns false while outer calls remain. At zero it
        /// unpins the connection, commits any transaction (this method never rolls back), disposes
        /// it while ignoring errors and destroys the connection. A commit failure is rethrown only
        /// after all of that cleanup. Returns false when the thread has nothing pinned.
        /// </summary>
        public static bool CloseConnectionWithUnLock()
        {
            lock (threadConnections)
            {
                if (threadConnections.ContainsKey(CurrentID))
                {
                    threadLockCounts[CurrentID] = threadLockCounts[CurrentID] - 1;
                    if (threadLockCounts[CurrentID] > 0)
                    {
                        return false;
                    }
                    DbConnection conn = threadConnections[CurrentID];
                    threadConnections.Remove(CurrentID);
                    threadLockCounts.Remove(CurrentID);
                    DbTransaction transactionForConnection = GetTransactionForConnection(conn);
                    Exception commitError = null;
                    if (transactionForConnection != null)
                    {
                        try
                        {
                            transactionForConnection.Commit();
                        }
                        catch (Exception exception)
                        {
                            Log.LogException(exception);
                            commitError = exception;
                        }
                        try
                        {
                            transactionForConnection.Dispose();
                        }
                        catch
                        {
                        }
                        SetTransactionForConnection(conn, null);
                    }
                    DestroyConnection(conn);
                    if (commitError != null)
                    {
                        throw commitError;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Closes the shared SQLite connection and every pinned connection, swallowing errors, and
        /// clears both per-thread maps. Registered transactions, connection-to-entry mappings and
        /// entry counters are left in place; stale counters are reset later by the check in
        /// ConnectionStrings.
        /// </summary>
        public static void FreeAllConnections()
        {
            lock (threadConnections)
            {
                try
                {
                    if (sqliteConnection != null)
                    {
                        sqliteConnection.Close();
                        sqliteConnection.Dispose();
                        sqliteConnection = null;
                    }
                }
                catch
                {
                }
                threadLockCounts.Clear();
                foreach (DbConnection connection in threadConnections.Values)
                {
                    try
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                    catch
                    {
                    }
                }
                threadConnections.Clear();
            }
        }

        public static string LogFile
        {
            get
            {
                return logFile;
            }
        }

        private static void SetTransactionForConnection(DbConnection conn, DbTransaction trans)
        {
            if (trans != null)
            {
                if (connectionTransactions.ContainsKey(conn))
                {
                    connectionTransactions[conn] = trans;
                }
                else
                {
                    connectionTransactions.Add(conn, trans);
                }
            }
            else if (connectionTransactions.ContainsKey(conn))
            {
                connectionTransactions.Remove(conn);
            }
        }

        public static DbTransaction GetTransactionForConnection(DbConnection conn)
        {
            if (connectionTransactions.ContainsKey(conn))
            {
                return (DbTransaction) connectionTransactions[conn];
            }
            return null;
        }

        public static string MailServer
        {
            get
            {
                return mailServer;
            }
        }

        /// <summary>
        /// Falls back to 25 (0x19) when the setting is missing or not an integer, since int.Parse
        /// throws in both cases.
        /// </summary>
        public static int MailPort
        {
            get
            {
                try
                {
                    return int.Parse(mailPort);
                }
                catch
                {
                    return 0x19;
                }
            }
        }

        public static string MailUser
        {
            get
            {
                return mailUser;
            }
        }

        public static string MailPassword
        {
            get
            {
                return mailPassword;
            }
        }

        public static string MailFrom
        {
            get
            {
                return mailFrom;
            }
        }

        /// <summary>
        /// Usage record for one connection string. ExecutingCount counts connections created and
        /// not yet destroyed, TotalExecutedCount only grows, and LastTime holds the GetTickCount
        /// value at the latest creation.
        /// </summary>
        private class ConnectionEntry
        {
            public string Name;
            public string ConnectionString;
            public int ExecutingCount;
            public int TotalExecutedCount;
            public uint LastTime;
        }
    }
}
