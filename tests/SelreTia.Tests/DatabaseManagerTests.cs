/*
 * Checks that DatabaseManager.Initialize creates or upgrades the database file in the current
 * folder. The first test runs it on an empty folder, checks all eight tables and a single active
 * admin, then runs it again to show a second run adds no user. The second test builds an older
 * schema by hand and checks that missing columns are added and existing rows get their defaults.
 * All access goes through helpers that open a fresh connection per call and bind values as $p0,
 * $p1 and so on.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using SelreTia.Database;
using Xunit;

namespace SelreTia.Tests
{
    public class DatabaseManagerTests : TempFolderTest
    {
        [Fact]
        public void Initialize_OnEmptyFolder_CreatesTablesAndOneAdmin_AndCanRunAgain()
        {
            DatabaseManager.Initialize();

            Assert.True(File.Exists("evtanix.db"));
            foreach (var table in new[] { "users", "products", "customers", "customer_transactions",
                         "suppliers", "cash_transactions", "sales", "sale_items" })
            {
                // COUNT comes back from SQLite as a 64-bit integer, so the expected value must be
                // 1L, not 1.
                Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=$p0", table));
            }

            AssertSingleActiveAdmin();
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM users WHERE username=$p0 AND password=$p1 AND role=$p2", "admin", "1234", "Admin"));

            // A second run on the now-complete file must neither fail nor seed another admin.
            DatabaseManager.Initialize();

            AssertSingleActiveAdmin();
        }

        [Fact]
        public void Initialize_OnOlderFile_AddsMissingColumnsWithDefaults_AndNoSecondAdmin()
        {
            // This schema lacks products.category, unit, vat_rate and critical_stock,
            // cash_transactions.payment_type and users.active, so Initialize must add each of
            // them.
            Execute(@"
CREATE TABLE users (id INTEGER PRIMARY KEY AUTOINCREMENT, username TEXT NOT NULL UNIQUE, password TEXT NOT NULL, role TEXT NOT NULL);
CREATE TABLE products (id INTEGER PRIMARY KEY AUTOINCREMENT, barcode TEXT, name TEXT NOT NULL, buy_price REAL DEFAULT 0, sale_price REAL DEFAULT 0, stock INTEGER DEFAULT 0);
CREATE TABLE cash_transactions (id INTEGER PRIMARY KEY AUTOINCREMENT, type TEXT, amount REAL, description TEXT, created_at TEXT);");
            // An admin with a different password already exists, so Initialize must leave the
            // single user as it is rather than insert the default admin.
            Execute("INSERT INTO users(username,password,role) VALUES($p0,$p1,$p2)", "admin", "old", "Admin");
            Execute("INSERT INTO products(name) VALUES($p0)", "Çay");

            DatabaseManager.Initialize();

            var productColumns = Columns("products");
            foreach (var column in new[] { "category", "unit", "vat_rate", "critical_stock" })
                Assert.Contains(column, productColumns);
            Assert.Contains("payment_type", Columns("cash_transactions"));
            // The row inserted before the upgrade must receive the new column defaults; REAL comes
            // back as a double, so 20.0 is compared.
            Assert.Equal(20.0, Scalar("SELECT vat_rate FROM products WHERE name=$p0", "Çay"));
            Assert.Equal(5L, Scalar("SELECT critical_stock FROM products WHERE name=$p0", "Çay"));
            AssertSingleActiveAdmin();
        }

        private static void AssertSingleActiveAdmin()
        {
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM users"));
            // The active column must read 1 for the admin, whether it was seeded or added by the
            // upgrade.
            Assert.Equal(1L, Scalar("SELECT active FROM users WHERE username=$p0", "admin"));
        }

        private static List<string> Columns(string table)
        {
            var columns = new List<string>();

            using var connection = DatabaseManager.GetConnection();
            connection.Open();

            using var reader = Command(connection, "SELECT name FROM pragma_table_info($p0)", new object[] { table }).ExecuteReader();
            while (reader.Read())
                columns.Add(reader.GetString(0));

            return columns;
        }

        /// <summary>
        /// Each helper opens its own connection and disposes it on return, so no connection
        /// outlives the call.
        /// </summary>
        private static object Scalar(string sql, params object[] values)
        {
            using var connection = DatabaseManager.GetConnection();
            connection.Open();
            return Command(connection, sql, values).ExecuteScalar();
        }

        private static void Execute(string sql, params object[] values)
        {
            using var connection = DatabaseManager.GetConnection();
            connection.Open();
            Command(connection, sql, values).ExecuteNonQuery();
        }

        /// <summary>
        /// Binds the values in order as $p0, $p1, ...
        /// </summary>
        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] values)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("$p" + i, values[i]);
            return command;
        }
    }
}
