using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    public partial class Start_30052026 : Migration
    {
    }
}
