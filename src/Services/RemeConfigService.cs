/*
 * Reports whether a feature is switched on by reading active RemeConfig rows that match group,
 * module and key. A row for the given depot wins; otherwise the depot-less row applies, and no
 * matching row at all means off.
 */
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Services
{
    public class RemeConfigService : IRemeConfigService
    {
        private readonly ZenbeRioDbContext _db;

        public RemeConfigService(ZenbeRioDbContext db)
        {
            _db = db;
        }

        public bool IsEnabled(
            string group,
            string module,
            string key,
            int? depotId = null)
        {
            // The query is deferred, so each FirstOrDefault below runs its own database query with
            // the extra depot filter.
            var query = _db.Set<RemeConfig>()
                .Where(c =>
                    c.IsActive &&
                    c.ConfigGroup == group &&
                    c.ModuleName == module &&
                    c.ConfigKey == key
                );

            // 1️⃣ Try depotId-specific config
            if (depotId != null)
            {
                var depotConfig = query
                    .FirstOrDefault(c => c.DepotId == depotId);

                // A depot row whose value reads as false still returns false here, with no
                // fallback to the default row.
                if (depotConfig != null)
                {
                    return IsTrue(depotConfig.ConfigValue);
                }
            }

            // 2️⃣ Fallback to NULL depotId
            var defaultConfig = query
                .FirstOrDefault(c => c.DepotId == null);

            // With no default row, the answer is false even when no depot was given.
            if (defaultConfig == null)
            {
                return false;
            }

            return IsTrue(defaultConfig.ConfigValue);
        }

        /// <summary>
        /// Only "true" and "yes" in any case, or exactly "1", count as on; null, "0", and padded
        /// values such as " true" are off.
        /// </summary>
        private static bool IsTrue(string? value)
        {
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase)
                   || value == "1"
                   || value?.ToLower() == "yes";
        }
    }
}
