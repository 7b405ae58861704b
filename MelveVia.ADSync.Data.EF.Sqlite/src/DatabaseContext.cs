/*
 * Entity Framework Core context that maps four sync tables (changed identifiers, previous tail
 * updates, field changes and queue records) onto SQLite. Dependency injection normally supplies
 * configured options through the options constructor, and the parameterless constructor leaves
 * OnConfiguring to choose the provider. OnModelCreating makes each table's key database-generated,
 * stores the two type columns as strings and adds a composite index to each table.
 */
using MelveVia.ADSync.Data.EF.Models;
using Microsoft.EntityFrameworkCore;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.ADSync.Data.EF.Sqlite;

[ExcludeFromCodeCoverage]
public class DatabaseContext : DbContext {
    #region DbSets
    public DbSet<ChangedIdentifierEntity>? ChangedIdentifiers { get; set; }
    public DbSet<PreviousTailUpdateEntity>? PreviousTailUpdates { get; set; }
    public DbSet<FieldChangedEntity>? FieldChanges { get; set; }
    public DbSet<QueueRecordEntity>? QueueRecords { get; set; }
    #endregion

    #region Constructors
    public DatabaseContext()
        : base() { }

    public DatabaseContext(DbContextOptions<DatabaseContext> options)
        : base(options) { }
    #endregion

    #region Methods
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) {
        // This branch only runs when no options were supplied, so options from AddSqliteData are
        // left untouched. The fallback sets the provider without a connection string, so a
        // connection must be supplied before the context can open one.
        if(!optionsBuilder.IsConfigured) {
            _ = optionsBuilder.UseSqlite();
        }

        base.OnConfiguring(optionsBuilder);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder) {
        _ = modelBuilder.Entity<ChangedIdentifierEntity>(entity => {
            _ = entity.Property(c => c.ChangedIdentifierId).ValueGeneratedOnAdd();
            _ = entity.Property(c => c.ChangeType).HasConversion<string>();
            _ = entity.HasIndex(c => new { c.ChangeType, c.FilterId });
        });

        _ = modelBuilder.Entity<FieldChangedEntity>(entity => {
            _ = entity.HasIndex(f => new { f.Category, f.Identifier });

            _ = entity.Property(f => f.FieldChangeId).ValueGeneratedOnAdd();
        });

        _ = modelBuilder.Entity<PreviousTailUpdateEntity>(entity => {
            _ = entity.Property(p => p.PreviousTailUpdateId).ValueGeneratedOnAdd();
            _ = entity.HasIndex(p => new { p.ClientField, p.Source });
        });

        _ = modelBuilder.Entity<QueueRecordEntity>(entity => {
            _ = entity.Property(q => q.Id).ValueGeneratedOnAdd();
            _ = entity.Property(q => q.RecordType).HasConversion<string>();
            // Column order matters here: the index serves filters on RecordType, then ExecutionId,
            // and keeps PageId and Id ordered within each group.
            _ = entity.HasIndex(q => new { q.RecordType, q.ExecutionId, q.PageId, q.Id });
        });

        base.OnModelCreating(modelBuilder);
    }
    #endregion
}
