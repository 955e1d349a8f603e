using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZenbeRio.Data;

#nullable disable

namespace ZenbeRio.Migrations
{
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260729050410_29072026")]
    partial class _29072026
    {
    }
}
