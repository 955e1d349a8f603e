/*
 * Adds a non-nullable MobileAppAccess bit column to the Users table, and removes it again when the
 * migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace ZenbeRio.Migrations
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(ZenbeRio.Data.ZenbeRioDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260802190000_AddMobileAppAccessToUsers")]
    /// <inheritdoc />
    public partial class AddMobileAppAccessToUsers : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // The false default fills the new column for rows that already exist, which a
            // non-nullable column needs on a table that already has data.
            migrationBuilder.AddColumn<bool>(
                name: "MobileAppAccess",
                table: "Users",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored MobileAppAccess value, so applying Up
            // again resets them all to false.
            migrationBuilder.DropColumn(
                name: "MobileAppAccess",
                table: "Users");
        }
    }
}
