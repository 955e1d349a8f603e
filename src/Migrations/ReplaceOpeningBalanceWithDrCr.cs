/*
 * Splits each customer's signed opening balance into separate debit and credit columns, and merges
 * them back into one signed value on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZenbeRio.Data;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260730074345_ReplaceOpeningBalanceWithDrCr")]
    public partial class ReplaceOpeningBalanceWithDrCr : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming rather than copying keeps every existing balance in place, so positive
            // amounts need no further change to count as debit.
            migrationBuilder.RenameColumn(
                name: "OpeningBalance",
                table: "Customers",
                newName: "Op_Dr");

            // The zero default fills existing rows, so only negative balances need the update that
            // follows.
            migrationBuilder.AddColumn<decimal>(
                name: "Op_Cr",
                table: "Customers",
                type: "numeric(18,2)",
                nullable: false,
                defaultValue: 0m);

            // Migrate: negative balances go to Credit column
            migrationBuilder.Sql("UPDATE Customers SET Op_Cr = ABS(Op_Dr), Op_Dr = 0 WHERE Op_Dr < 0");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This must run before Op_Cr is dropped; for example, Op_Dr 0 and Op_Cr 150 become
            // Op_Dr -150.
            migrationBuilder.Sql("UPDATE Customers SET Op_Dr = Op_Dr - Op_Cr");

            migrationBuilder.DropColumn(
                name: "Op_Cr",
                table: "Customers");

            migrationBuilder.RenameColumn(
                name: "Op_Dr",
                table: "Customers",
                newName: "OpeningBalance");
        }
    }
}
