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
    }
}
