#nullable disable

using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace MelveVia.ADSync.Data.EF.Sqlite.Migrations
{
    /// <summary>
    /// Migration that swaps the Queue table's index for one led by SyncStatus; EF Core applies it
    /// after earlier migrations in order of the timestamp in the id.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DbContext(typeof(DatabaseContext))]
    [Migration("20220303141220_AmendedQueueRecordIndex")]
    public class AmendedQueueRecordIndex : Migration
    {
        /// <summary>
        /// The old index must be dropped before the new one is created; reversing the order would
        /// leave both in place for a moment and add write cost with no gain.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IDX_UQ_ResourceCode_ResourceId_SyncStatus_ResourceTypeCode",
                table: "Queue");

            // The name still reads "UQ", yet no IsUnique call is made, so duplicate rows stay
            // allowed; the name lists columns that are not the indexed ones.
            migrationBuilder.CreateIndex(
                name: "IDX_UQ_ActionCode_ResourceCode_ResourceId_SyncStatus_ResourceTypeCode",
                table: "Queue",
                columns: new[] { "SyncStatus", "ResourceId", "ResourceTypeCode", "QueueId" });
        }

        /// <summary>
        /// Restores the earlier three-column index; it must mirror Up exactly so a rollback leaves
        /// the schema as the previous migration expected.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IDX_UQ_ActionCode_ResourceCode_ResourceId_SyncStatus_ResourceTypeCode",
                table: "Queue");

            // Without SyncStatus leading, lookups by status alone cannot seek on this index and
            // fall back to a table scan.
            migrationBuilder.CreateIndex(
                name: "IDX_UQ_ResourceCode_ResourceId_SyncStatus_ResourceTypeCode",
                table: "Queue",
                columns: new[] { "ResourceId", "ResourceTypeCode", "QueueId" });
        }

        /// <summary>
        /// Records the full model as it stood after this migration; EF Core compares against it, so
        /// it must match the snapshot below.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.1");

            modelBuilder.Entity("MelveVia.ADSync.Data.Api.Models.Action", b =>
                {
                    b.Property<long>("ActionId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ActionCode")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("ActionPriority")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.HasKey("ActionId");

                    b.HasIndex("ActionCode", "ActionPriority");

                    b.ToTable("Actions");
                });

            modelBuilder.Entity("MelveVia.ADSync.Data.Api.Models.ConfigValue", b =>
                {
                    b.Property<long>("ConfigValueId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ConfigArea")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("ConfigDate")
                        .HasColumnType("TEXT");

                    b.Property<string>("ConfigDateAsString")
                        .HasColumnType("TEXT");

                    b.Property<string>("ConfigDescription")
                        .HasColumnType("TEXT");

                    b.Property<string>("ConfigKey")
                        .HasColumnType("TEXT");

                    b.HasKey("ConfigValueId");

                    b.HasIndex("ConfigArea", "ConfigKey");

                    b.ToTable("ConfigValues");
                });

            // Entity, key, index and table names here come from ResourceStringCache at run time
            // rather than literals, unlike the other entities.
            modelBuilder.Entity(ResourceStringCache.GetString(1290176446), b =>
                {
                    b.Property<long>(ResourceStringCache.GetString(1290176125))
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ActionCode")
                        .HasColumnType("TEXT");

                    b.Property<string>(ResourceStringCache.GetString(1290176022))
                        .HasColumnType("TEXT");

                    b.Property<string>(ResourceStringCache.GetString(1290176040))
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.HasKey(ResourceStringCache.GetString(1290176125));

                    b.HasIndex(ResourceStringCache.GetString(1290176022), ResourceStringCache.GetString(1290176040));

                    b.ToTable(ResourceStringCache.GetString(1290176055));
                });

            modelBuilder.Entity("MelveVia.ADSync.Data.Api.Models.Queue", b =>
                {
                    b.Property<long>("QueueId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long>("ExecutionAttempts")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ResourceCode")
                        .HasColumnType("TEXT");

                    // Guid values are stored as TEXT in SQLite, so ordering and comparison in the
                    // index follow the string form.
                    b.Property<Guid>("ResourceId")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("ResourceTypeCode")
                        .HasColumnType("TEXT");

                    b.Property<string>("SyncStatus")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("SyncVersion")
                        .HasColumnType("INTEGER");

                    b.HasKey("QueueId");

                    // Column order matters: SyncStatus first serves status filters, then
                    // ResourceId narrows, and QueueId last keeps rows of one resource in insertion
                    // order.
                    b.HasIndex("SyncStatus", "ResourceId", "ResourceTypeCode", "QueueId");

                    b.ToTable("Queue");
                });
#pragma warning restore 612, 618
        }
    }
}
