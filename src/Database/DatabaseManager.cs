/*
 * Creates and upgrades the local SQLite database and hands out connections to it. Initialize uses
 * one connection for three ordered steps: create the eight tables if absent, try to add columns
 * that older databases may lack, then seed an 'admin' user. Each step needs the tables from the
 * one before. Other callers take a fresh connection from GetConnection and open and dispose it
 * themselves.
 */
using Microsoft.Data.Sqlite;

namespace SelreTia.Database
{
    public static class DatabaseManager
    {
        /// <summary>
        /// A relative file name; with the default open mode SQLite creates the file on first open
        /// if it is missing.
        /// </summary>
        private static readonly string ConnectionString =
            "Data Source=evtanix.db";

        /// <summary>
        /// Returns a new, unopened connection on every call; the caller owns it.
        /// </summary>
        public static SqliteConnection GetConnection()
        {
            return new SqliteConnection(ConnectionString);
        }

        public static void Initialize()
        {
            using var conn = GetConnection();
            conn.Open();

            string tables = @"
            CREATE TABLE IF NOT EXISTS users (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                username TEXT NOT NULL UNIQUE,
                password TEXT NOT NULL,
                role TEXT NOT NULL,
                active INTEGER DEFAULT 1
            );

            CREATE TABLE IF NOT EXISTS products (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                barcode TEXT,
                name TEXT NOT NULL,
                category TEXT,
                unit TEXT,
                vat_rate REAL DEFAULT 20,
                critical_stock INTEGER DEFAULT 5,
                buy_price REAL DEFAULT 0,
                sale_price REAL DEFAULT 0,
                stock INTEGER DEFAULT 0
            );

            CREATE TABLE IF NOT EXISTS customers (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                fullname TEXT NOT NULL,
                phone TEXT,
                address TEXT
            );

            CREATE TABLE IF NOT EXISTS customer_transactions (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                customer_id INTEGER,
                type TEXT,
                description TEXT,
                amount REAL,
                created_at TEXT
            );

            CREATE TABLE IF NOT EXISTS suppliers (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                name TEXT NOT NULL,
                phone TEXT,
                address TEXT
            );

            CREATE TABLE IF NOT EXISTS cash_transactions (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                type TEXT,
                payment_type TEXT,
                amount REAL,
                description TEXT,
                created_at TEXT
            );

            CREATE TABLE IF NOT EXISTS sales (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                total REAL,
                payment_type TEXT,
                customer_id INTEGER,
                created_at TEXT
            );

            CREATE TABLE IF NOT EXISTS sale_items (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                sale_id INTEGER,
                product_id INTEGER,
                product_name TEXT,
                quantity INTEGER,
                price REAL,
                total REAL
            );
            ";

            // IF NOT EXISTS makes reruns leave existing tables and their rows untouched.
            using var cmd = new SqliteCommand(tables, conn);
            cmd.ExecuteNonQuery();

            // Adds columns to tables made by an older schema. On a fresh database they already
            // exist, so each ALTER fails and the error is swallowed. In an old products table,
            // adding vat_rate fills existing rows with its default 20.
            EnsureColumn(conn, "products", "category", "TEXT");
            EnsureColumn(conn, "products", "unit", "TEXT");
            EnsureColumn(conn, "products", "vat_rate", "REAL DEFAULT 20");
            EnsureColumn(conn, "products", "critical_stock", "INTEGER DEFAULT 5");
            EnsureColumn(conn, "users", "active", "INTEGER DEFAULT 1");
            EnsureColumn(conn, "cash_transactions", "payment_type", "TEXT");

            // Runs last because its insert sets users.active, which the lines above ensure exists.
            EnsureDefaultAdmin(conn);
        }

        private static void EnsureColumn(
            SqliteConnection connection,
            string table,
            string column,
            string type)
        {
            // Every exception is ignored, so an existing column, or any other failure, leaves the
            // table as it was and Initialize continues.
            try
            {
                using var cmd = new SqliteCommand(
                    $"ALTER TABLE {table} ADD COLUMN {column} {type}",
                    connection);

                cmd.ExecuteNonQuery();
            }
            catch { }
        }

        private static void EnsureDefaultAdmin(SqliteConnection connection)
        {
            using var cmd = new SqliteCommand(
                "SELECT COUNT(*) FROM users WHERE username='admin'",
                connection);

            // SQLite returns COUNT(*) as a 64-bit integer, hence the long cast; ?? 0L covers a
            // null result.
            long count = (long)(cmd.ExecuteScalar() ?? 0L);

            // An existing 'admin' row is never touched, even if its password or active flag was
            // changed.
            if (count == 0)
            {
                using var insert = new SqliteCommand(@"
INSERT INTO users(username,password,role,active)
VALUES('admin','1234','Admin',1)",
                    connection);

                insert.ExecuteNonQuery();
            }
        }
    }
}
