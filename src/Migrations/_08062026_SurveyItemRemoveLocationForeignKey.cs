/*
 * Removes the database link between SurveyItems and Locations while keeping the LocationId column
 * and its values. Down restores the link in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZenbeRio.Data;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260608034035_08062026_SurveyItemRemoveLocationForeignKey")]
    public partial class _08062026_SurveyItemRemoveLocationForeignKey : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the constraint means the database no longer checks that a SurveyItems
            // LocationId matches an existing Locations row. The key is dropped before its index.
            migrationBuilder.DropForeignKey(
                name: "FK_SurveyItems_Locations_LocationId",
                table: "SurveyItems");

            // After this step, lookups by LocationId are no longer indexed.
            migrationBuilder.DropIndex(
                name: "IX_SurveyItems_LocationId",
                table: "SurveyItems");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is recreated before the key, undoing Up in reverse order.
            migrationBuilder.CreateIndex(
                name: "IX_SurveyItems_LocationId",
                table: "SurveyItems",
                column: "LocationId");

            // With Cascade, deleting a Locations row also deletes the SurveyItems rows that
            // reference it. Re-adding the key fails if any existing LocationId has no matching
            // Locations row.
            migrationBuilder.AddForeignKey(
                name: "FK_SurveyItems_Locations_LocationId",
                table: "SurveyItems",
                column: "LocationId",
                principalTable: "Locations",
                principalColumn: "LocationId",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
