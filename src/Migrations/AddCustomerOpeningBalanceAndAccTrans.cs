/*
 * Adds a required OpeningBalance column to Customers and creates AccTrans, a table of per-customer
 * debit and credit entries, with an index on CustId. Down removes both in reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    public partial class AddCustomerOpeningBalanceAndAccTrans : Migration
    {
        /// <summary>
        /// Adds the customers' opening balance (0 for existing rows) and the customer account
        /// transactions table. A customer that has transactions cannot be deleted (Restrict).
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // numeric(18,2) keeps two places after the point; because the column is NOT NULL, the
            // default is what lets it be added to a table that already holds rows.
            migrationBuilder.AddColumn<decimal>(
                name: "OpeningBalance",
                table: "Customers",
                type: "numeric(18,2)",
                nullable: false,
                defaultValue: 0m);

            // TransId is an identity starting at 1 and stepping by 1, so inserts must not set it.
            // Debit and Credit are both required, so an entry with only one side must store 0 in
            // the other.
            migrationBuilder.CreateTable(
                name: "AccTrans",
                columns: table => new
                {
                    TransId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CustId = table.Column<int>(type: "int", nullable: false),
                    TransDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Description = table.Column<string>(type: "nvarchar(250)", maxLength: 250, nullable: false),
                    Reference = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Debit = table.Column<decimal>(type: "numeric(18,2)", nullable: false),
                    Credit = table.Column<decimal>(type: "numeric(18,2)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AccTrans", x => x.TransId);
                    // Links each entry to Customers.CustId, so an entry cannot name a customer
                    // that does not exist.
                    table.ForeignKey(
                        name: "FK_AccTrans_Customers_CustId",
                        column: x => x.CustId,
                        principalTable: "Customers",
                        principalColumn: "CustId",
                        onDelete: ReferentialAction.Restrict);
                });

            // Indexes CustId so finding one customer's entries does not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_AccTrans_CustId",
                table: "AccTrans",
                column: "CustId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The table goes first, reversing Up, and dropping it discards every recorded entry.
            migrationBuilder.DropTable(
                name: "AccTrans");

            // Dropping the column discards every stored opening balance; running Up again brings
            // the column back only as 0.
            migrationBuilder.DropColumn(
                name: "OpeningBalance",
                table: "Customers");
        }
    }
}
