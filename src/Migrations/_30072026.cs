using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <summary>
    /// Nothing in the repository shows what this migration changed, so it has no operations; it
    /// keeps its place in the migration history.
    /// </summary>
    [DbContext(typeof(ZenbeRio.Data.ZenbeRioDbContext))]
    [Migration("20260730141918_30072026")]
    public partial class _30072026 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
