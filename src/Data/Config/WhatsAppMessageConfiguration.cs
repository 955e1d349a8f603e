/*
 * Maps WhatsAppMessage to the WhatsappMessages table for Entity Framework Core. The table is keyed
 * on WhatsappMessageId, and the mobile number and error text have length limits.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Data.Config
{
    public class WhatsAppMessageConfiguration : IEntityTypeConfiguration<WhatsAppMessage>
    {
        public void Configure(EntityTypeBuilder<WhatsAppMessage> builder)
        {
            builder.ToTable("WhatsappMessages");

            builder.HasKey(x => x.WhatsappMessageId);

            builder.Property(x => x.MobileNo)
                   .IsRequired()
                   .HasMaxLength(20);

            // Without HasMaxLength the column length is left to the provider's default for
            // strings.
            builder.Property(x => x.MessageText)
                   .IsRequired();

            builder.Property(x => x.ErrorMessage)
                   .HasMaxLength(1000);
        }
    }
}
