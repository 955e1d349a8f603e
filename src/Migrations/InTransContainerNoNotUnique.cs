using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZenbeRio.Data;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <summary>
    /// A container gated out comes back through the gate as a new InTrans row, so its number
    /// repeats in InTrans: the index on ContainerNo stays, no longer unique.
    /// </summary>
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260810000000_InTransContainerNoNotUnique")]
    public partial class InTransContainerNoNotUnique : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(name: "IX_InTrans_ContainerNo", table: "InTrans");
            migrationBuilder.CreateIndex(name: "IX_InTrans_ContainerNo", table: "InTrans", column: "ContainerNo");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(name: "IX_InTrans_ContainerNo", table: "InTrans");
            migrationBuilder.CreateIndex(name: "IX_InTrans_ContainerNo", table: "InTrans", column: "ContainerNo",
                unique: true, filter: "[ContainerNo] IS NOT NULL");
        }
    }
}
