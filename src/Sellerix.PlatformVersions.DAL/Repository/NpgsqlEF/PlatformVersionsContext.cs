using Microsoft.EntityFrameworkCore;
using Sellerix.PlatformVersions.DAL.Models;
using System.Configuration;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF
{
    /// <summary>
    /// The PlatformVersions database (schema.sql), reached through the connection string "PlatformVersions" of the config file.
    /// </summary>
    public class PlatformVersionsContext : DbContext
    {
        public DbSet<Platform> Platforms { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // A missing "PlatformVersions" entry makes the indexer give null, and reading
            // ConnectionString then throws NullReferenceException.
            optionsBuilder.UseNpgsql(ConfigurationManager.ConnectionStrings["PlatformVersions"].ConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The table and column names are lower case, as in the database.
            modelBuilder.Entity<Platform>().ToTable("platforms").Property(x => x.Id).HasColumnName("id");
        }
    }
}
