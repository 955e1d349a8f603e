using System;
using ZenbeRio.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260806171719_AddPreInwardSurvey")]
    public partial class AddPreInwardSurvey : Migration
    {
        /// <summary>
        /// Adds pre-inward survey headers. A survey item may now belong to a header (SurveyId) and
        /// may have no gate-in pass yet (InPassId nullable). The reverse of Down in
        /// AddPreInwardSurvey.Down.cs.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AlterColumn<int>(
                name: "InPassId",
                table: "SurveyItems",
                type: "int",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            migrationBuilder.AddColumn<int>(
                name: "SurveyId",
                table: "SurveyItems",
                type: "int",
                nullable: true);

            migrationBuilder.CreateTable(
                name: "SurveyHeaders",
                columns: table => new
                {
                    SurveyId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ContainerNo = table.Column<string>(type: "nvarchar(11)", maxLength: 11, nullable: false),
                    SizeTypeId = table.Column<int>(type: "int", nullable: true),
                    SurveyDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Surveyor = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    InPassId = table.Column<int>(type: "int", nullable: true),
                    Status = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    Remarks = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    CreatedBy = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    CreatedOn = table.Column<DateTime>(type: "datetime2", nullable: false),
                    ModifiedBy = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    CancelledBy = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    CancelledOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    LinkedBy = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    LinkedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SurveyHeaders", x => x.SurveyId);
                    table.ForeignKey(
                        name: "FK_SurveyHeaders_SizeAndTypes_SizeTypeId",
                        column: x => x.SizeTypeId,
                        principalTable: "SizeAndTypes",
                        principalColumn: "SizetypeId");
                });

            migrationBuilder.CreateIndex(
                name: "IX_SurveyItems_SurveyId",
                table: "SurveyItems",
                column: "SurveyId");

            migrationBuilder.CreateIndex(
                name: "IX_SurveyHeaders_ContainerNo_Status",
                table: "SurveyHeaders",
                columns: new[] { "ContainerNo", "Status" });

            migrationBuilder.CreateIndex(
                name: "IX_SurveyHeaders_InPassId",
                table: "SurveyHeaders",
                column: "InPassId");

            migrationBuilder.CreateIndex(
                name: "IX_SurveyHeaders_SizeTypeId",
                table: "SurveyHeaders",
                column: "SizeTypeId");

            // Restrict: a header that still has items cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_SurveyItems_SurveyHeaders_SurveyId",
                table: "SurveyItems",
                column: "SurveyId",
                principalTable: "SurveyHeaders",
                principalColumn: "SurveyId",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
