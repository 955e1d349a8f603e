using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZenbeRio.Migrations
{
    [DbContext(typeof(ZenbeRio.Data.ZenbeRioDbContext))]
    [Migration("20260730141918_30072026")]
    public partial class _30072026 : Migration { }
}
