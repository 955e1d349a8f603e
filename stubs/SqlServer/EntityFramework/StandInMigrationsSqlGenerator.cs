// Stand-in for SQL Server's EF Core provider running on MariaDB: turns the app's SQL Server
// migrations into MariaDB DDL — SQL Server column types, the SqlServer:Identity annotation
// (→ AUTO_INCREMENT), GETDATE() defaults, filtered indexes, names over 64 characters, and
// migrationBuilder.Sql text (through TSqlTranslator) — then lets Pomelo generate the SQL.
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Update;
using Pomelo.EntityFrameworkCore.MySql.Infrastructure.Internal;
using Pomelo.EntityFrameworkCore.MySql.Migrations;

namespace SqlServerStandIn.EntityFramework
{
    /// <summary>
    /// Generate runs every migration operation through Adapt before Pomelo's generator renders it.
    /// Adapt may drop an operation (schema operations), split it into one SqlOperation per
    /// translated statement (raw SQL), or edit it in place: types, identity, defaults, check and
    /// computed expressions, and object names. Create, add and alter columns all share
    /// AdaptColumn's rules.
    /// </summary>
    public class StandInMigrationsSqlGenerator : MySqlMigrationsSqlGenerator
    {
        private const string MySqlStrategy = "MySql:ValueGenerationStrategy";

        public StandInMigrationsSqlGenerator(
            MigrationsSqlGeneratorDependencies dependencies,
            ICommandBatchPreparer commandBatchPreparer,
            IMySqlOptions options)
            : base(dependencies, commandBatchPreparer, options)
        {
        }

        public override IReadOnlyList<MigrationCommand> Generate(
            IReadOnlyList<MigrationOperation> operations,
            IModel? model = null,
            MigrationsSqlGenerationOptions options = MigrationsSqlGenerationOptions.Default)
        {
            var adapted = new List<MigrationOperation>(operations.Count);
            foreach (var op in operations) adapted.AddRange(Adapt(op));
            return base.Generate(adapted, model, options);
        }

        private static IEnumerable<MigrationOperation> Adapt(MigrationOperation op)
        {
            switch (op)
            {
                case SqlOperation sql:
                {
                    var batch = TSqlTranslator.Translate(sql.Sql);
                    foreach (var a in batch.Actions)
                    {
                        if (a is not SqlAction s)
                            throw new TSqlNotSupportedException("stored procedures in migrationBuilder.Sql");
                        yield return new SqlOperation { Sql = s.Sql, SuppressTransaction = sql.SuppressTransaction };
                    }
                    yield break;
                }
                case EnsureSchemaOperation:
                case DropSchemaOperation:
                    // Schema operations produce no SQL here, unlike the SQL Server provider, which
                    // creates and drops schemas.
                    yield break;
                case CreateTableOperation ct:
                    foreach (var c in ct.Columns) AdaptColumn(c);
                    if (ct.PrimaryKey != null) ct.PrimaryKey.Name = ShortName(ct.PrimaryKey.Name);
                    foreach (var fk in ct.ForeignKeys) fk.Name = ShortName(fk.Name);
                    foreach (var uc in ct.UniqueConstraints) uc.Name = ShortName(uc.Name);
                    foreach (var cc in ct.CheckConstraints)
                    {
                        cc.Name = ShortName(cc.Name);
                        cc.Sql = TSqlTranslator.TranslateExpression(cc.Sql);
                    }
                    break;
                case AlterColumnOperation alter:
                    AdaptColumn(alter);
                    AdaptColumn(alter.OldColumn);
                    break;
                case AddColumnOperation add:
                    AdaptColumn(add);
                    break;
                case CreateIndexOperation ci:
                    ci.Name = ShortName(ci.Name);
                    ci.Filter = null; // SQL Server filtered index; MariaDB unique indexes already allow many NULLs
                    break;
                case DropIndexOperation di:
                    di.Name = ShortName(di.Name);
                    break;
                case RenameIndexOperation ri:
                    ri.Name = ShortName(ri.Name);
                    ri.NewName = ShortName(ri.NewName);
                    break;
                case AddForeignKeyOperation afk:
                    afk.Name = ShortName(afk.Name);
                    break;
                case DropForeignKeyOperation dfk:
                    dfk.Name = ShortName(dfk.Name);
                    break;
                case AddPrimaryKeyOperation apk:
                    apk.Name = ShortName(apk.Name);
                    break;
                case DropPrimaryKeyOperation dpk:
                    dpk.Name = ShortName(dpk.Name);
                    break;
                case AddUniqueConstraintOperation auc:
                    auc.Name = ShortName(auc.Name);
                    break;
                case DropUniqueConstraintOperation duc:
                    duc.Name = ShortName(duc.Name);
                    break;
                case AddCheckConstraintOperation acc:
                    acc.Name = ShortName(acc.Name);
                    acc.Sql = TSqlTranslator.TranslateExpression(acc.Sql);
                    break;
                case DropCheckConstraintOperation dcc:
                    dcc.Name = ShortName(dcc.Name);
                    break;
                case InsertDataOperation ins:
                    ins.ColumnTypes = MapTypes(ins.ColumnTypes);
                    break;
                case UpdateDataOperation upd:
                    upd.ColumnTypes = MapTypes(upd.ColumnTypes);
                    upd.KeyColumnTypes = MapTypes(upd.KeyColumnTypes);
                    break;
                case DeleteDataOperation del:
                    del.KeyColumnTypes = MapTypes(del.KeyColumnTypes);
                    break;
            }
            yield return op;
        }

        private static string[]? MapTypes(string[]? types)
            => types?.Select(t => SqlServerTypes.ToColumnType(t) ?? t).ToArray();

        private static void AdaptColumn(ColumnOperation c)
        {
            if (c.ColumnType != null)
                c.ColumnType = SqlServerTypes.ToColumnType(c.ColumnType) ?? c.ColumnType;
            if (c["SqlServer:Identity"] != null && c[MySqlStrategy] == null)
                c.AddAnnotation(MySqlStrategy, MySqlValueGenerationStrategy.IdentityColumn);
            if (c.DefaultValueSql != null)
                c.DefaultValueSql = TranslateDefaultSql(c.DefaultValueSql);
            if (c.ComputedColumnSql != null)
                c.ComputedColumnSql = TSqlTranslator.TranslateExpression(c.ComputedColumnSql);
        }

        /// <summary>A column default written for SQL Server, as MariaDB accepts it.</summary>
        public static string TranslateDefaultSql(string sql)
        {
            var s = sql.Trim();
            while (s.Length > 1 && s[0] == '(' && s[^1] == ')' && Balanced(s[1..^1])) s = s[1..^1].Trim();
            var u = s.ToUpperInvariant().Replace(" ", "");
            switch (u)
            {
                case "GETDATE()":
                case "SYSDATETIME()":
                case "SYSDATETIMEOFFSET()":
                case "CURRENT_TIMESTAMP":
                case "NOW()":
                    return "CURRENT_TIMESTAMP(6)";
                case "GETUTCDATE()":
                case "SYSUTCDATETIME()":
                    return "(UTC_TIMESTAMP(6))";
                case "NEWID()":
                case "NEWSEQUENTIALID()":
                    return "(UUID())";
            }
            var t = TSqlTranslator.TranslateExpression(s);
            var toks = SqlServerStandIn.TSqlLexer.Tokenize(t);
            bool literal = toks.Count == 1 && toks[0].Kind is TokKind.Number or TokKind.String
                           || toks.Count == 1 && toks[0].IsWord("NULL")
                           || toks.Count == 2 && toks[0].IsSym("-") && toks[1].Kind == TokKind.Number;
            return literal ? t : "(" + t + ")";
        }

        private static bool Balanced(string s)
        {
            int depth = 0;
            foreach (var ch in s)
            {
                if (ch == '(') depth++;
                else if (ch == ')' && --depth < 0) return false;
            }
            return depth == 0;
        }

        /// <summary>MariaDB identifiers are at most 64 characters; longer names get a stable short form.</summary>
        public static string ShortName(string name)
        {
            // SQL Server keeps names up to 128 characters, but here longer names are cut. A
            // 70-character name becomes its first 55 characters, an underscore and 8 hex digits of
            // its SHA-1, 64 characters in all, and the same name always gives the same result.
            if (name.Length <= 64) return name;
            var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(name)))[..8].ToLowerInvariant();
            return name[..55] + "_" + hash;
        }
    }
}
