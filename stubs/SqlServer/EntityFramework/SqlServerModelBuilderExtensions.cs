// Stand-in for SQL Server's EF Core provider (SqlServerModelBuilderExtensions /
// SqlServerPropertyBuilderExtensions, called by the migration designer files) running on
// MariaDB: identity columns become MariaDB AUTO_INCREMENT columns.
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerModelBuilderExtensions
    {
        /// <summary>
        /// Makes identity the default for key columns. On MariaDB the provider already treats
        /// integer keys generated on add as AUTO_INCREMENT; seed and increment are kept as annotations.
        /// </summary>
        public static ModelBuilder UseIdentityColumns(this ModelBuilder modelBuilder, long seed = 1, int increment = 1)
        {
            ArgumentNullException.ThrowIfNull(modelBuilder);
            modelBuilder.HasAnnotation("SqlServer:IdentitySeed", seed);
            modelBuilder.HasAnnotation("SqlServer:IdentityIncrement", increment);
            return modelBuilder;
        }
    }

    public static class SqlServerPropertyBuilderExtensions
    {
        /// <summary>An identity column: AUTO_INCREMENT on MariaDB.</summary>
        public static PropertyBuilder UseIdentityColumn(this PropertyBuilder propertyBuilder, long seed = 1, int increment = 1)
        {
            ArgumentNullException.ThrowIfNull(propertyBuilder);
            propertyBuilder.ValueGeneratedOnAdd();
            propertyBuilder.UseMySqlIdentityColumn();
            return propertyBuilder;
        }

        public static PropertyBuilder<TProperty> UseIdentityColumn<TProperty>(this PropertyBuilder<TProperty> propertyBuilder, long seed = 1, int increment = 1)
            => (PropertyBuilder<TProperty>)UseIdentityColumn((PropertyBuilder)propertyBuilder, seed, increment);
    }
}
