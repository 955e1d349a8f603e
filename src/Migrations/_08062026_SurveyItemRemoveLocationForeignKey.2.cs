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
    }
}
