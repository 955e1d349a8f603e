using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    public partial class Start_30052026 : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables are dropped in reverse dependency order: tables holding foreign keys go
            // first, so no drop fails on a constraint still pointing at the table. A new table
            // that references another must be dropped above it.
            migrationBuilder.DropTable(
                name: "AVStatuses");

            migrationBuilder.DropTable(
                name: "Bookings");

            migrationBuilder.DropTable(
                name: "boxtoken");

            migrationBuilder.DropTable(
                name: "ContainerDepots");

            migrationBuilder.DropTable(
                name: "ContStatuses");

            migrationBuilder.DropTable(
                name: "DoOrders");

            migrationBuilder.DropTable(
                name: "EdiQueue");

            migrationBuilder.DropTable(
                name: "Emails");

            migrationBuilder.DropTable(
                name: "EstimateItems");

            migrationBuilder.DropTable(
                name: "GstRates");

            migrationBuilder.DropTable(
                name: "LinerEdis");

            migrationBuilder.DropTable(
                name: "LoginHistories");

            migrationBuilder.DropTable(
                name: "OutTrans");

            migrationBuilder.DropTable(
                name: "PtiStatuses");

            migrationBuilder.DropTable(
                name: "Receipts");

            migrationBuilder.DropTable(
                name: "remeconfig");

            migrationBuilder.DropTable(
                name: "reptemplates");

            migrationBuilder.DropTable(
                name: "Seals");

            migrationBuilder.DropTable(
                name: "StockItems");

            migrationBuilder.DropTable(
                name: "SurveyImages");

            migrationBuilder.DropTable(
                name: "Tariffs");

            migrationBuilder.DropTable(
                name: "Users");

            migrationBuilder.DropTable(
                name: "ZimEdiRow");

            // From here on, each table is still referenced by a table dropped above it, so these
            // drops must stay after the earlier block.
            migrationBuilder.DropTable(
                name: "ContStackEntry");

            migrationBuilder.DropTable(
                name: "InTrans");

            migrationBuilder.DropTable(
                name: "Estimates");

            migrationBuilder.DropTable(
                name: "Outwards");

            migrationBuilder.DropTable(
                name: "SizeAndTypes");

            migrationBuilder.DropTable(
                name: "BaseTemplates");

            migrationBuilder.DropTable(
                name: "StockGroups");

            migrationBuilder.DropTable(
                name: "SurveyItems");

            // Inwards is dropped only after InTrans, Estimates and SurveyItems, the tables dropped
            // above it that can point at it.
            migrationBuilder.DropTable(
                name: "Inwards");

            migrationBuilder.DropTable(
                name: "WashTypes");

            migrationBuilder.DropTable(
                name: "Destinations");

            migrationBuilder.DropTable(
                name: "Components");

            migrationBuilder.DropTable(
                name: "Damages");

            migrationBuilder.DropTable(
                name: "Locations");

            migrationBuilder.DropTable(
                name: "Repairs");

            migrationBuilder.DropTable(
                name: "Units");

            // The master tables from here down are referenced by the transaction tables above, so
            // they come last. Moving any of them earlier breaks the rollback.
            migrationBuilder.DropTable(
                name: "Customers");

            migrationBuilder.DropTable(
                name: "Drivers");

            migrationBuilder.DropTable(
                name: "Liners");

            migrationBuilder.DropTable(
                name: "Movements");

            migrationBuilder.DropTable(
                name: "Places");

            migrationBuilder.DropTable(
                name: "Shippers");

            migrationBuilder.DropTable(
                name: "Transporters");

            migrationBuilder.DropTable(
                name: "VesselVoys");

            // Vessels goes after VesselVoys, which refers to it, so this is the final drop. Once
            // Down completes, the schema holds none of these tables, and every row in them is
            // gone.
            migrationBuilder.DropTable(
                name: "Vessels");
        }
    }
}
