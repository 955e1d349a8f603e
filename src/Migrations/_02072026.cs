/*
 * Moves the Outwards foreign key to Destinations from the PlaceId column to the DestId column, and
 * Down mirrors Up so the migration can be applied or rolled back. Up drops the old constraint,
 * indexes DestId and then adds the new constraint, while Down undoes these steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZenbeRio.Data;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260702155924_02072026")]
    public partial class _02072026 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old constraint is dropped first, and the PlaceId column itself stays in the
            // table.
            migrationBuilder.DropForeignKey(
                name: "FK_Outwards_Destinations_PlaceId",
                table: "Outwards");

            migrationBuilder.CreateIndex(
                name: "IX_Outwards_DestId",
                table: "Outwards",
                column: "DestId");

            // With cascade, deleting a Destinations row also deletes every Outwards row whose
            // DestId matches it.
            migrationBuilder.AddForeignKey(
                name: "FK_Outwards_Destinations_DestId",
                table: "Outwards",
                column: "DestId",
                principalTable: "Destinations",
                principalColumn: "DestId",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_Outwards_Destinations_DestId",
                table: "Outwards");

            // The constraint is dropped before this index because some databases refuse to drop an
            // index that a foreign key still uses.
            migrationBuilder.DropIndex(
                name: "IX_Outwards_DestId",
                table: "Outwards");

            migrationBuilder.AddForeignKey(
                name: "FK_Outwards_Destinations_PlaceId",
                table: "Outwards",
                column: "PlaceId",
                principalTable: "Destinations",
                principalColumn: "DestId",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
