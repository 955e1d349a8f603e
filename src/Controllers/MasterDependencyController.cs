/*
 * Answers whether a master record may be deleted by looking for any row in another entity that
 * references it. A master name is mapped to its entity type. EF Core metadata then supplies the
 * single-column primary key and the foreign keys that point at that type. For each foreign key a
 * predicate is built as an expression tree and run as a Queryable.Any database query. The first
 * foreign key with a match ends the search and names its dependent type in the message.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Controllers
{
    [ApiController]
    [Route("api/master-dependency")]
    public class MasterDependencyController : ControllerBase
    {
        private readonly ZenbeRioDbContext _context;
        /// <summary>
        /// Keys are the master names the client sends, matched ignoring case. A name missing here
        /// is rejected with a 400, so a new master needs an entry before it can be checked.
        /// </summary>
        private static readonly Dictionary<string, Type> MasterTypes = new(StringComparer.OrdinalIgnoreCase)
        {
            ["Customers"] = typeof(Customer),
            ["Liners"] = typeof(Liner),
            ["Drivers"] = typeof(Driver),
            ["Places"] = typeof(Place),
            ["Shippers"] = typeof(Shipper),
            ["Transporters"] = typeof(Transporter),
            ["Vessels"] = typeof(Vessel),
            ["Voyages"] = typeof(VesselVoy),
            ["Users"] = typeof(User),
            ["ContDepot"] = typeof(ContainerDepot),
            ["SizeAndTypes"] = typeof(SizeAndType),
            ["Destinations"] = typeof(Destination),
            ["StockItems"] = typeof(StockItem),
            ["Units"] = typeof(Unit),
            ["Components"] = typeof(Component),
            ["Damages"] = typeof(Damage),
            ["Locations"] = typeof(Location),
            ["Repairs"] = typeof(Repair)
        };

        public MasterDependencyController(ZenbeRioDbContext context)
        {
            _context = context;
        }

        [HttpGet("check")]
        public IActionResult Check(string master, string id)
        {
            if (!MasterTypes.TryGetValue(master, out var clrType) || string.IsNullOrWhiteSpace(id))
                return BadRequest(new { error = "Invalid master record." });

            var entityType = _context.Model.FindEntityType(clrType);
            var primaryKey = entityType?.FindPrimaryKey();
            // Composite keys are refused because id carries a single value.
            if (entityType == null || primaryKey == null || primaryKey.Properties.Count != 1)
                return BadRequest(new { error = "Master key could not be resolved." });

            object principalId;
            try
            {
                // Convert.ChangeType cannot target Nullable<T>, so an int? key is converted as
                // int. For example, id "42" becomes 42, while "abc" throws and yields a 400.
                var keyType = Nullable.GetUnderlyingType(primaryKey.Properties[0].ClrType) ?? primaryKey.Properties[0].ClrType;
                principalId = Convert.ChangeType(id, keyType);
            }
            catch
            {
                return BadRequest(new { error = "Invalid master record ID." });
            }

            // Find returns an already tracked instance if there is one, otherwise it queries the
            // database. An unknown id is reported as not used rather than as an error.
            var principal = _context.Find(clrType, principalId);
            if (principal == null)
                return Ok(new { used = false });

            // Foreign keys are visited in metadata order and the loop stops at the first one with
            // a dependent row, so the message names only that type.
            foreach (var foreignKey in entityType.GetReferencingForeignKeys())
            {
                if (HasDependentRecord(foreignKey, principal))
                {
                    var dependentName = foreignKey.DeclaringEntityType.ClrType.Name;
                    return Ok(new
                    {
                        used = true,
                        message = $"This {GetFriendlyName(master)} is already used in {SplitWords(dependentName)} records and cannot be deleted."
                    });
                }
            }

            return Ok(new { used = false });
        }

        private bool HasDependentRecord(Microsoft.EntityFrameworkCore.Metadata.IForeignKey foreignKey, object principal)
        {
            var dependentType = foreignKey.DeclaringEntityType.ClrType;
            // The generic definition with no parameters is Set<TEntity>(). The parameter-count
            // filter keeps Single from matching any other Set overload.
            var setMethod = typeof(DbContext).GetMethods()
                .Single(m => m.Name == "Set" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
                .MakeGenericMethod(dependentType);
            var query = (IQueryable)setMethod.Invoke(_context, null)!;
            var parameter = Expression.Parameter(dependentType, "record");
            Expression? filter = null;

            // Builds record => record.Fk1 == key1 && record.Fk2 == key2 …, pairing foreign and
            // principal properties by position. Foreign properties without a CLR property are
            // skipped and add no condition.
            for (var i = 0; i < foreignKey.Properties.Count; i++)
            {
                var foreignProperty = foreignKey.Properties[i].PropertyInfo;
                var principalProperty = foreignKey.PrincipalKey.Properties[i];
                if (foreignProperty == null)
                    continue;

                // The principal's value is read through the change tracker by property name, which
                // also works when the principal key is not a CLR property.
                var value = _context.Entry(principal).Property(principalProperty.Name).CurrentValue;
                var left = Expression.Property(parameter, foreignProperty);
                // Typing the constant as the foreign property's type lets a nullable foreign key
                // such as int? be compared with a non-nullable key value.
                var right = Expression.Constant(value, left.Type);
                var equals = Expression.Equal(left, right);
                filter = filter == null ? equals : Expression.AndAlso(filter, equals);
            }

            // If every foreign property was skipped there is nothing to filter on, and this
            // foreign key counts as unused.
            if (filter == null)
                return false;

            var lambdaType = typeof(Func<,>).MakeGenericType(dependentType, typeof(bool));
            var lambda = Expression.Lambda(lambdaType, filter, parameter);
            // The two-parameter Queryable.Any is the predicate overload; invoking it runs the
            // query against the database.
            var anyMethod = typeof(Queryable).GetMethods()
                .Single(m => m.Name == "Any" && m.GetParameters().Length == 2)
                .MakeGenericMethod(dependentType);

            return (bool)anyMethod.Invoke(null, new object[] { query, lambda })!;
        }

        private static string GetFriendlyName(string master)
        {
            // Example: "StockItems" loses its trailing s and becomes "stock item". TrimEnd removes
            // every trailing s, and the match is case-sensitive, so "contdepot" takes the default
            // arm and stays "contdepot".
            return master switch
            {
                "SizeAndTypes" => "size and type",
                "ContDepot" => "container depot",
                _ => SplitWords(master.TrimEnd('s')).ToLowerInvariant()
            };
        }

        private static string SplitWords(string value)
        {
            // Inserts a space only where a lowercase letter is followed by an uppercase one.
            // "VesselVoy" becomes "Vessel Voy", while runs of capitals stay together.
            return System.Text.RegularExpressions.Regex.Replace(value, "([a-z])([A-Z])", "$1 $2");
        }
    }
}
