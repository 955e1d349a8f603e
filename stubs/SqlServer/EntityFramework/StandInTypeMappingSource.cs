// Stand-in for SQL Server's EF Core provider running on MariaDB: EF type mapping that reads
// SQL Server store types (nvarchar(max), datetime2(0), bit, …) as their MariaDB equivalents
// before Pomelo's MySQL type mapping looks them up.
using Microsoft.EntityFrameworkCore.Storage;
using Pomelo.EntityFrameworkCore.MySql.Infrastructure.Internal;
using Pomelo.EntityFrameworkCore.MySql.Storage.Internal;

namespace SqlServerStandIn.EntityFramework
{
    public class StandInTypeMappingSource : MySqlTypeMappingSource
    {
        public StandInTypeMappingSource(
            TypeMappingSourceDependencies dependencies,
            RelationalTypeMappingSourceDependencies relationalDependencies,
            IMySqlOptions options)
            : base(dependencies, relationalDependencies, options)
        {
        }

        protected override RelationalTypeMapping? FindMapping(in RelationalTypeMappingInfo mappingInfo)
        {
            var storeType = mappingInfo.StoreTypeName;
            if (storeType != null
                && SqlServerTypes.TryGetMappingParts(storeType, out var mapped, out var baseName, out var size, out var precision, out var scale)
                && !string.Equals(mapped, storeType, StringComparison.OrdinalIgnoreCase))
            {
                var info = mappingInfo with
                {
                    StoreTypeName = mapped,
                    StoreTypeNameBase = baseName,
                    Size = size,
                    Precision = precision,
                    Scale = scale,
                };
                return base.FindMapping(info);
            }
            return base.FindMapping(mappingInfo);
        }
    }
}
