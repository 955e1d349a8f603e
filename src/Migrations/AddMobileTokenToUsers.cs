using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZenbeRio.Data;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260803120000_AddMobileTokenToUsers")]
    public partial class AddMobileTokenToUsers : Migration
    {
        /// <summary>
        /// Adds the mobile app's sign-in token and its expiry to Users; both are empty until a
        /// user signs in from the app.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "MobileToken",
                table: "Users",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "MobileTokenExpiry",
                table: "Users",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "MobileToken",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "MobileTokenExpiry",
                table: "Users");
        }
    }
}
