using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    public partial class AddMobileTokenToUsers : Migration
    {
    }
}
