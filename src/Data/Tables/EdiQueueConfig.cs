/*
 * Configures the EdiQueue table for Entity Framework Core. Rows carry a required container number,
 * message type and unbounded content, plus a sent flag and a creation time that the database fills
 * in by default.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZenbeRio.Data.Tables
{
    public class EdiQueueConfig : IEntityTypeConfiguration<EdiQueue>
    {
        public void Configure(EntityTypeBuilder<EdiQueue> builder)
        {
            builder.ToTable("EdiQueue");

            builder.HasKey(x => x.Id);

            builder.Property(x => x.ContainerNo)
                .HasMaxLength(20)
                .IsRequired();

            builder.Property(x => x.MessageType)
                .HasMaxLength(20)
                .IsRequired();

            builder.Property(x => x.MessageContent)
                .HasColumnType("nvarchar(max)")
                .IsRequired();

            builder.Property(x => x.IsSent)
                .HasDefaultValue(false);

            // SQL Server evaluates GETDATE() on insert using the server clock, so the application
            // never sets this value itself.
            builder.Property(x => x.CreatedDate)
                .HasDefaultValueSql("GETDATE()");
        }
    }
}
