/*
 * Creates the SQLite schema: four tables for changed identifiers, field changes, previous tail
 * updates and queue records. Each table has an auto-incrementing 64-bit key and one composite
 * index. SQLite has no native Guid or DateTime type, so ExecutionId, PageId and Changed are stored
 * as TEXT, as are the ChangeType and RecordType columns. Down drops the four tables, and since no
 * foreign keys link them, the order of the drops does not matter.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MelveVia.ADSync.Data.EF.Sqlite.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // FilterId and ChangeType are required here, while Value may be null.
            migrationBuilder.CreateTable(
                name: "ChangedIdentifiers",
                columns: table => new
                {
                    ChangedIdentifierId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    FilterId = table.Column<int>(type: "INTEGER", nullable: false),
                    ChangeType = table.Column<string>(type: "TEXT", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ChangedIdentifiers", x => x.ChangedIdentifierId);
                });

            // Changed is a non-null DateTime, so every row carries a timestamp, while Hash and the
            // other text columns may be null.
            migrationBuilder.CreateTable(
                name: "FieldChanges",
                columns: table => new
                {
                    FieldChangeId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Category = table.Column<string>(type: "TEXT", nullable: true),
                    Field = table.Column<string>(type: "TEXT", nullable: true),
                    Identifier = table.Column<string>(type: "TEXT", nullable: true),
                    Changed = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Hash = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FieldChanges", x => x.FieldChangeId);
                });

            // Every column except the key may be null, including ChangeType, which is required in
            // ChangedIdentifiers.
            migrationBuilder.CreateTable(
                name: "PreviousTailUpdates",
                columns: table => new
                {
                    PreviousTailUpdateId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ClientField = table.Column<string>(type: "TEXT", nullable: true),
                    Source = table.Column<string>(type: "TEXT", nullable: true),
                    Value = table.Column<string>(type: "TEXT", nullable: true),
                    ChangeType = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PreviousTailUpdates", x => x.PreviousTailUpdateId);
                });

            // Each queue record belongs to one ExecutionId and RecordType and carries its size in
            // bytes. PageId is nullable because a record has no page until a checkout stamps one.
            migrationBuilder.CreateTable(
                name: "QueueRecords",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ExecutionId = table.Column<Guid>(type: "TEXT", nullable: false),
                    RecordType = table.Column<string>(type: "TEXT", nullable: false),
                    ChangeId = table.Column<long>(type: "INTEGER", nullable: false),
                    SizeBytes = table.Column<int>(type: "INTEGER", nullable: false),
                    PageId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Contents = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_QueueRecords", x => x.Id);
                });

            // Column order matters in a composite index: lookups on ChangeType alone, or on
            // ChangeType with FilterId, can use it, but lookups on FilterId alone cannot.
            migrationBuilder.CreateIndex(
                name: "IX_ChangedIdentifiers_ChangeType_FilterId",
                table: "ChangedIdentifiers",
                columns: new[] { "ChangeType", "FilterId" });

            migrationBuilder.CreateIndex(
                name: "IX_FieldChanges_Category_Identifier",
                table: "FieldChanges",
                columns: new[] { "Category", "Identifier" });

            // Because ClientField leads, lookups by ClientField alone or together with Source can
            // use this index.
            migrationBuilder.CreateIndex(
                name: "IX_PreviousTailUpdates_ClientField_Source",
                table: "PreviousTailUpdates",
                columns: new[] { "ClientField", "Source" });

            // Covers the GetPageAsync filter, which uses RecordType, ExecutionId and PageId in
            // that order, with Id as the last column.
            migrationBuilder.CreateIndex(
                name: "IX_QueueRecords_RecordType_ExecutionId_PageId_Id",
                table: "QueueRecords",
                columns: new[] { "RecordType", "ExecutionId", "PageId", "Id" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // In SQLite, dropping a table also drops its indexes, so Down needs no DropIndex
            // calls.
            migrationBuilder.DropTable(
                name: "ChangedIdentifiers");

            migrationBuilder.DropTable(
                name: "FieldChanges");

            migrationBuilder.DropTable(
                name: "PreviousTailUpdates");

            migrationBuilder.DropTable(
                name: "QueueRecords");
        }
    }
}
