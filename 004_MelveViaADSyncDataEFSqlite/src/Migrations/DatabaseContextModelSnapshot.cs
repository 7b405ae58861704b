#nullable disable

using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace MelveVia.ADSync.Data.EF.Sqlite.Migrations
{
    /// <summary>
    /// Current model snapshot; EF Core diffs the live model against this to generate the next
    /// migration, so it must not be hand-edited apart from the model it reflects.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DbContext(typeof(DatabaseContext))]
    internal class DatabaseContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Product version annotation records the EF Core tooling that wrote this file, not the
            // runtime target of the project.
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

                    // DateTime is kept as TEXT in SQLite, so date comparisons in queries work on
                    // the stored string format.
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

            // Names for this entity are resolved through ResourceStringCache; they must resolve to
            // the same values as in the migration's target model, or a spurious migration is
            // generated.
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

                    b.Property<Guid>("ResourceId")
                        .HasColumnType("TEXT");

                    // Nullable Guid; rows with null ResourceTypeCode still enter the Queue index,
                    // and SQLite treats each null as distinct in comparisons.
                    b.Property<Guid?>("ResourceTypeCode")
                        .HasColumnType("TEXT");

                    // Required, so every queued row has a status and the leading index column is
                    // never null.
                    b.Property<string>("SyncStatus")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("SyncVersion")
                        .HasColumnType("INTEGER");

                    b.HasKey("QueueId");

                    // Must stay identical to the index created in AmendedQueueRecordIndex.Up; any
                    // difference makes the next diff emit another index change.
                    b.HasIndex("SyncStatus", "ResourceId", "ResourceTypeCode", "QueueId");

                    b.ToTable("Queue");
                });
#pragma warning restore 612, 618
        }
    }
}
