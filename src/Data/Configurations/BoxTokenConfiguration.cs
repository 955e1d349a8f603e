/*
 * Maps BoxToken to the boxtoken table with Entity Framework's fluent API. It sets a
 * database-generated key, required and length-limited text columns, and database defaults for
 * Status, IsCancelled and UserCreatedOn. It also adds single-column indexes on EntryOn, LineId,
 * Status and VehicleNo and an optional link to Liner through LineId.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Data.Configurations
{
    public class BoxTokenConfiguration : IEntityTypeConfiguration<BoxToken>
    {
        public void Configure(EntityTypeBuilder<BoxToken> builder)
        {
            builder.ToTable("boxtoken");

            builder.HasKey(x => x.BoxTokenId);

            // The database generates the key on insert, so a new object leaves BoxTokenId at 0
            // until it is saved.
            builder.Property(x => x.BoxTokenId)
                .ValueGeneratedOnAdd();

            builder.Property(x => x.VehicleNo)
                .IsRequired()
                .HasMaxLength(20);

            builder.Property(x => x.TokenNo)
                .IsRequired()
                .HasMaxLength(20);

            // New tokens wait for an out pass; the database fills PENDING when no status is given.
            builder.Property(x => x.Status)
                .IsRequired()
                .HasMaxLength(20)
                .HasDefaultValue("PENDING");

            builder.Property(x => x.IsCancelled)
                .HasDefaultValue(false);

            // GETDATE() is the database server's local time. It fills the column when the insert
            // leaves UserCreatedOn out, which EF does while the property still holds
            // default(DateTime).
            builder.Property(x => x.UserCreatedOn)
                .HasDefaultValueSql("GETDATE()");

            builder.Property(x => x.DriverName)
                .HasMaxLength(100);

            builder.Property(x => x.DriverMobile)
                .HasMaxLength(20);

            builder.Property(x => x.OutPassNo)
                .HasMaxLength(50);

            builder.Property(x => x.Remarks)
                .HasMaxLength(500);

            builder.Property(x => x.UserCreated)
                .HasMaxLength(50);

            builder.Property(x => x.UserModified)
                .HasMaxLength(50);

            // Each HasIndex call makes a separate one-column index, not a composite one.
            builder.HasIndex(x => x.EntryOn);
            builder.HasIndex(x => x.LineId);
            builder.HasIndex(x => x.Status);
            builder.HasIndex(x => x.VehicleNo);

            // IsRequired(false) matches the nullable LineId, so a token may have no liner.
            // WithMany() without an argument gives Liner no collection of tokens.
            builder.HasOne(x => x.Liner)
                .WithMany()
                .HasForeignKey(x => x.LineId)
                .IsRequired(false);
        }
    }
}
