using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using ZenbeRio.Data;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZenbeRio.Migrations
{
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260601163710_01062026_whatsappprovision01")]
    public partial class _01062026_whatsappprovision01 : Migration
    {
    }
}
