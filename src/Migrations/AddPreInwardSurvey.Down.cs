using ZenbeRio.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace ZenbeRio.Migrations
{
    public partial class AddPreInwardSurvey : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_SurveyItems_SurveyHeaders_SurveyId",
                table: "SurveyItems");

            migrationBuilder.DropTable(
                name: "SurveyHeaders");

            migrationBuilder.DropIndex(
                name: "IX_SurveyItems_SurveyId",
                table: "SurveyItems");

            migrationBuilder.DropColumn(
                name: "SurveyId",
                table: "SurveyItems");

            migrationBuilder.AlterColumn<int>(
                name: "InPassId",
                table: "SurveyItems",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);
        }
    }
}
