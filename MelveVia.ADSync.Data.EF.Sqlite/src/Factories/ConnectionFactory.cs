/*
 * Builds an unopened SQLite connection whose file path and password come from the arguments or,
 * failing those, from the SqliteOptions configuration section.
 */
using MelveVia.Framework.Extensions;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using System.Runtime.Versioning;

namespace MelveVia.ADSync.Data.EF.Sqlite.Factories;
[SupportedOSPlatform("windows")]
internal static class ConnectionFactory {
    public static SqliteConnection BuildSqliteConnection(IConfiguration configuration, string dbPath, string? password) {
        // Precedence for the path: dbPath, then SqliteOptions:DataPath, then adsync.db in the working folder.
        var path = dbPath.IsNotNullOrEmpty() ? dbPath : configuration.GetValue<string>("SqliteOptions:DataPath") ?? "adsync.db";
        // Only a null password falls back to SqliteOptions:Password, because ?? ignores empty
        // strings, so an empty password argument is passed on unchanged.
        return new SqliteConnection(new SqliteConnectionStringBuilder {
            DataSource = path,
            Password = password ?? configuration.GetValue<string>("SqliteOptions:Password")
        }.ToString()
       );
    }
}
