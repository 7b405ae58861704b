/*
 * Starts the service in process and posts an unsigned ClearDataCache request, expecting a 500
 * response. It then opens the SQLite database directly to check that start-up created the four
 * cache tables, even though the request was refused.
 */
using System.Net;
using Microsoft.Data.Sqlite;

namespace MelveVia.ADSync.Tests.EndToEnd;

public class StartTests
{
    [Fact]
    public async Task Start_CreatesTheCacheAndRefusesAnUnsignedRequest()
    {
        using var service = new Service();
        var client = service.CreateClient();

        // No WWW-Authenticate header is sent, so the request carries no authorization.
        var response = await client.PostAsync("/", new StringContent("<request><actions><action type=\"ClearDataCache\" /></actions></request>"));

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        using var connection = new SqliteConnection($"Data Source={service.DatabasePath}");
        connection.Open();
        var command = connection.CreateCommand();
        // The sqlite_master table lists every table in the file.
        command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table'";
        var tables = new List<string>();
        using (var reader = command.ExecuteReader())
            while (reader.Read()) tables.Add(reader.GetString(0));
        // Subset requires the four cache tables to be among the tables found; other tables may
        // also exist.
        Assert.Subset(tables.ToHashSet(), new HashSet<string> { "ChangedIdentifiers", "FieldChanges", "PreviousTailUpdates", "QueueRecords" });
    }
}
