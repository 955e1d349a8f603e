/*
 * Builds the starting SQL Server schema as one Entity Framework Core migration, whose id from the
 * Migration attribute is what EF records once Up has run. Up first creates lookup and master
 * tables, then the tables whose foreign keys point at them, so every principal table exists before
 * a constraint names it. It then seeds code lists and placeholder rows, and finally indexes the
 * foreign-key columns and a few lookup columns. Down undoes all of this by dropping each table
 * before any table it references. The delete rules chosen here decide whether removing a master
 * row cascades into the pass, survey and estimate rows that use it, or is blocked by them.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZenbeRio.Data;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZenbeRio.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZenbeRioDbContext))]
    [Migration("20260530000000_Start_30052026")]
    public partial class Start_30052026 : Migration
    {
        /// <summary>
        /// Creates the 48 tables of the first schema with their keys, foreign keys and indexes, and
        /// inserts the seed rows. The later migrations add the WhatsApp tables, AccTrans, the
        /// customer opening balance, the users' mobile columns and the pre-inward survey, and move
        /// the SurveyItems and Outwards foreign keys. No Designer file goes with this migration, so
        /// every InsertData names its column types.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // BaseId has no identity annotation, so every insert must supply the key itself, and
            // the primary key rejects a duplicate BaseId. The three text columns are unlimited
            // nvarchar(max) and may be null.
            migrationBuilder.CreateTable(
                name: "BaseTemplates",
                columns: table => new
                {
                    BaseId = table.Column<int>(type: "int", nullable: false),
                    RepName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RepField = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DispName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // This key is the principal for reptemplates.BaseId, so BaseTemplates has to
                    // be created before reptemplates in this method.
                    table.PrimaryKey("PK_BaseTemplates", x => x.BaseId);
                });

            // CompId is a code of at most four characters chosen by whoever inserts the row.
            // SurveyItems.CompId and EstimateItems.ComponentId point here and are also declared
            // nvarchar(4), because a foreign key column has to match the type of the key it
            // references. Widening this column therefore means widening those two as well.
            migrationBuilder.CreateTable(
                name: "Components",
                columns: table => new
                {
                    CompId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    CompName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Group = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Because the code itself is the key, two rows with the same code cannot
                    // coexist. The seed list below must name each code once, or the whole
                    // multi-row insert fails.
                    table.PrimaryKey("PK_Components", x => x.CompId);
                });

            // SQL Server generates DepotId, starting at 1 and rising by 1 per row. Inwards,
            // Outwards and remeconfig each carry a DepotId column, but none of them has a foreign
            // key to this table, so the database accepts depot ids there that have no row here.
            // DepotName, DisplayName and Emailid are the only required text columns.
            migrationBuilder.CreateTable(
                name: "ContainerDepots",
                columns: table => new
                {
                    DepotId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    City = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ContactName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ContactNo = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: true),
                    DepotName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    Depotadd01 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Depotadd02 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Depotadd03 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    DisplayName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    Emailid = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    Gstno = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    Panno = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    State = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    Zipcode = table.Column<string>(type: "nvarchar(6)", maxLength: 6, nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ContainerDepots", x => x.DepotId);
                });

            // Each row pairs a container number with an int Level and a required PlacedOn time.
            // ContainerNo is nvarchar(max) here rather than the 11-character width used in
            // InTrans, OutTrans, SurveyItems and Estimates. An nvarchar(max) column cannot be an
            // index key column in SQL Server, so indexing it would first need a fixed length.
            migrationBuilder.CreateTable(
                name: "ContStackEntry",
                columns: table => new
                {
                    StackEntryId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ContainerNo = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Level = table.Column<int>(type: "int", nullable: false),
                    PlacedOn = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    // StackEntryId is the principal for AVStatuses, whose rows are removed by
                    // cascade when their stack entry is deleted.
                    table.PrimaryKey("PK_ContStackEntry", x => x.StackEntryId);
                });

            // Emailid is required with up to 200 characters, and CCEmailid is optional at the same
            // width. Gstno allows 20 characters here, while ContainerDepots.Gstno allows 15;
            // Zipcode allows 6 in both. The four audit columns are nullable with no defaults, so
            // they stay null unless the writer fills them.
            migrationBuilder.CreateTable(
                name: "Customers",
                columns: table => new
                {
                    CustId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CCEmailid = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    City = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ContactName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ContactNo = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: true),
                    CustName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    Custadd01 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Custadd02 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Custadd03 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Emailid = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    Gstno = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    Panno = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    State = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    Zipcode = table.Column<string>(type: "nvarchar(6)", maxLength: 6, nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // CustId is the principal of three foreign keys, each with a different delete
                    // rule: Bookings use no action, Outwards cascade and Inwards restrict.
                    // Deleting a customer therefore deletes its Outwards rows and, through them,
                    // their OutTrans lines. The whole statement is rejected, however, while any
                    // Bookings or Inwards row still names the customer.
                    table.PrimaryKey("PK_Customers", x => x.CustId);
                });

            // Damage codes of at most four characters. SurveyItems cascade from this table, while
            // EstimateItems reference it with no delete action. Deleting a damage code therefore
            // removes the survey lines that use it only when no estimate line points at the code
            // or at one of those survey lines.
            migrationBuilder.CreateTable(
                name: "Damages",
                columns: table => new
                {
                    DamageId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    DamageName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Damages", x => x.DamageId);
                });

            // The creation-time audit column is spelled UserCreateOn here, as in Users and
            // AVStatuses, while most tables use UserCreatedOn. Code that maps audit fields by name
            // has to use each table's own spelling. Description and DestName are both required, up
            // to 100 characters.
            migrationBuilder.CreateTable(
                name: "Destinations",
                columns: table => new
                {
                    DestId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    DestName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    EdiId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreateOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Destinations", x => x.DestId);
                });

            // All four descriptive columns of a driver are required strings: AadhaarNo, ContactNo
            // and LicenseNo up to 30 characters, DriverName up to 100. Inwards reference drivers
            // with restrict and Outwards with no action, so a driver named on any inward or
            // outward pass cannot be deleted.
            migrationBuilder.CreateTable(
                name: "Drivers",
                columns: table => new
                {
                    DriverId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    AadhaarNo = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    ContactNo = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    DriverName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    LicenseNo = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Drivers", x => x.DriverId);
                });

            // The key is a bigint identity. CreatedDate defaults to GETDATE(), the server's local
            // time, and IsSent defaults to false; those defaults apply only when an INSERT leaves
            // the column out. RetryCount is a required int without a default. LastError and
            // MessageContent are nvarchar(max), the first optional and the second required.
            migrationBuilder.CreateTable(
                name: "EdiQueue",
                columns: table => new
                {
                    Id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ContainerNo = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false, defaultValueSql: "GETDATE()"),
                    InPassId = table.Column<long>(type: "bigint", nullable: true),
                    IsSent = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    LastError = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    MessageContent = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    MessageType = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    OutPassId = table.Column<long>(type: "bigint", nullable: true),
                    RetryCount = table.Column<int>(type: "int", nullable: false),
                    SentDate = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // InPassId and OutPassId are nullable bigint here, whereas Inwards.InPassId
                    // and Outwards.OutPassId are int. No foreign key joins them, so a queue row
                    // can exist without the pass it names, before it or after it.
                    table.PrimaryKey("PK_EdiQueue", x => x.Id);
                });

            // The key is the address string as nvarchar(450). At two bytes per character that is
            // 900 bytes, the SQL Server size limit for a clustered index key. SmtpPort and
            // ImapPort are required ints, and EnableSsl and ImapEnableSsl are required bits, none
            // with a default, so every row stores values for both the sending and the receiving
            // settings.
            migrationBuilder.CreateTable(
                name: "Emails",
                columns: table => new
                {
                    EmailId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    DisplayName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EnableSsl = table.Column<bool>(type: "bit", nullable: false),
                    ImapEnableSsl = table.Column<bool>(type: "bit", nullable: false),
                    ImapPort = table.Column<int>(type: "int", nullable: false),
                    ImapServer = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Password = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Signature = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SmtpPort = table.Column<int>(type: "int", nullable: false),
                    SmtpServer = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Emails", x => x.EmailId);
                });

            // ContainerNo, InPassId and LinerId are plain columns with no foreign key, so the
            // database accepts an estimate for a pass or liner that has no row. TotalAssessable,
            // TotalGst and GrandTotal are stored decimal(18,2) values, not computed columns, so
            // the database does not keep them equal to the sums of EstimateItems. Status is a
            // required 20-character string with no default.
            migrationBuilder.CreateTable(
                name: "Estimates",
                columns: table => new
                {
                    EstimateId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ContainerNo = table.Column<string>(type: "nvarchar(11)", maxLength: 11, nullable: false),
                    CreatedOn = table.Column<DateTime>(type: "datetime2", nullable: false),
                    EstimateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    EstimateNo = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    GrandTotal = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    InPassId = table.Column<int>(type: "int", nullable: false),
                    LinerId = table.Column<int>(type: "int", nullable: false),
                    ModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Status = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    TotalAssessable = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    TotalGst = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true)
                },
                constraints: table =>
                {
                    // Deleting an estimate cascades to its EstimateItems through
                    // FK_EstimateItems_Estimates_EstimateId, which is declared on that table.
                    table.PrimaryKey("PK_Estimates", x => x.EstimateId);
                });

            // Each rate is decimal(5,2): three digits before the point and two after, giving a
            // range of -999.99 to 999.99. The four percentages are stored independently. Nothing
            // checks that GstPer equals CGstPer plus SGstPer, or that it equals IGstPer.
            migrationBuilder.CreateTable(
                name: "GstRates",
                columns: table => new
                {
                    GstId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CGstPer = table.Column<decimal>(type: "decimal(5,2)", nullable: false),
                    GstPer = table.Column<decimal>(type: "decimal(5,2)", nullable: false),
                    IGstPer = table.Column<decimal>(type: "decimal(5,2)", nullable: false),
                    SGstPer = table.Column<decimal>(type: "decimal(5,2)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_GstRates", x => x.GstId);
                });

            // LineId is the key but has no identity and no foreign key to Liners.LineId. The
            // writer picks the value, the database does not require a matching liner, and there
            // can be at most one row per LineId. The four code columns allow 15 characters each.
            migrationBuilder.CreateTable(
                name: "LinerEdis",
                columns: table => new
                {
                    LineId = table.Column<int>(type: "int", nullable: false),
                    LineName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    LocationId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    OperatorId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    PortId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    ReceiverId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LinerEdis", x => x.LineId);
                });

            // LineId is an identity. AuthorId and LineName are required, and CustId is a required
            // int with no foreign key to Customers. ManHourRate, Rate20 and Rate40 are nullable
            // decimal(18,2), so a liner can exist with no rates set. IsoCheck is a three-character
            // string, and IsLinerEdi is a required bit with no default.
            migrationBuilder.CreateTable(
                name: "Liners",
                columns: table => new
                {
                    LineId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    AuthorId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: false),
                    ContactNo = table.Column<string>(type: "nvarchar(25)", maxLength: 25, nullable: true),
                    ContactPerson = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    CustId = table.Column<int>(type: "int", nullable: false),
                    EmailId = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    IsLinerEdi = table.Column<bool>(type: "bit", nullable: false),
                    IsoCheck = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true),
                    LineName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    ManHourRate = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Rate20 = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Rate40 = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    SealPreFix = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SealSuffix = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // Liners is the principal for seven foreign keys. Bookings, DoOrders, Seals,
                    // Tariffs and Outwards cascade; Inwards restricts; boxtoken has no delete
                    // action. Deleting a liner thus deletes its Bookings, DoOrders, Seals, Tariffs
                    // and Outwards rows, plus the OutTrans rows of those Outwards. The whole
                    // delete is rejected while any Inwards or boxtoken row names the liner.
                    table.PrimaryKey("PK_Liners", x => x.LineId);
                });

            // Location codes of up to four characters. SurveyItems.LocationId references this
            // table with cascade, but EstimateItems.LocationId has no foreign key at all, so an
            // estimate line may hold a location code that is not in this table.
            migrationBuilder.CreateTable(
                name: "Locations",
                columns: table => new
                {
                    LocationId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    LocationName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Locations", x => x.LocationId);
                });

            // UserId is a plain int with no foreign key to Users, and UserName is stored beside
            // it, so history rows remain when the user row is deleted or renamed. Every text
            // column is required nvarchar(max), so an insert with a null Browser, ComputerName,
            // IPAddress or UserName fails.
            migrationBuilder.CreateTable(
                name: "LoginHistories",
                columns: table => new
                {
                    LoginId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Browser = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    ComputerName = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    IPAddress = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    LoginTime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UserId = table.Column<int>(type: "int", nullable: false),
                    UserName = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LoginHistories", x => x.LoginId);
                });

            // MoveId is an identity column, yet the seed below writes ids 1 to 13 explicitly.
            // MoveType holds up to three characters and MscMc up to five.
            migrationBuilder.CreateTable(
                name: "Movements",
                columns: table => new
                {
                    MoveId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    MoveName = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    MoveType = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true),
                    MscMc = table.Column<string>(type: "nvarchar(5)", maxLength: 5, nullable: true)
                },
                constraints: table =>
                {
                    // Inwards.MoveId is required and restricts; Outwards.MoveId is required and
                    // cascades. Deleting a movement deletes the Outwards rows on it and their
                    // OutTrans, unless an Inwards row uses it, in which case nothing is deleted.
                    table.PrimaryKey("PK_Movements", x => x.MoveId);
                });

            // PlaceName and Description are required. IsCfs is a three-character string, and the
            // three Edi columns hold up to 15 characters each. Outwards reference PlaceId with
            // cascade, and Inwards reference it with no delete action.
            migrationBuilder.CreateTable(
                name: "Places",
                columns: table => new
                {
                    PlaceId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    EdiCfsOutId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    EdiInId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    EdiOutId = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    IsCfs = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true),
                    PlaceName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // Deleting a place deletes the Outwards rows on it, together with their
                    // OutTrans, but fails if an Inwards row has that PlaceId.
                    table.PrimaryKey("PK_Places", x => x.PlaceId);
                });

            // The constraints block is empty, so the table has no primary key and no unique index.
            // Two rows with the same InPassId and StatusDate are both kept, and readers must
            // decide which one counts. InPassId has no foreign key to Inwards.
            migrationBuilder.CreateTable(
                name: "PtiStatuses",
                columns: table => new
                {
                    InPassId = table.Column<int>(type: "int", nullable: false),
                    PtiHours = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    PtiTemp = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    StatusDate = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                });

            // ReceiptId has no identity, so each receipt number comes from the writer, and the
            // primary key rejects a repeat. Amounts are decimal(18,2) except ROff, which is
            // decimal(5,2) and so limited to -999.99 through 999.99. InPassId and OutPassId are
            // both nullable, and neither they nor CustId has a foreign key. PayRef allows 10
            // characters here, while Inwards and Outwards allow 16.
            migrationBuilder.CreateTable(
                name: "Receipts",
                columns: table => new
                {
                    ReceiptId = table.Column<int>(type: "int", nullable: false),
                    AssValue = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    CGstAmt = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    CGstPer = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    CustId = table.Column<int>(type: "int", nullable: false),
                    IGstAmt = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    IGstPer = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    InPassId = table.Column<int>(type: "int", nullable: true),
                    LiftOff20 = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    LiftOff40 = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    LiftOn20 = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    LiftOn40 = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    MoveType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    NettAmt = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    OutPassId = table.Column<int>(type: "int", nullable: true),
                    PayMode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    PayRef = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    ROff = table.Column<decimal>(type: "decimal(5,2)", nullable: false),
                    ReceiptDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    SGstAmt = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    SGstPer = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    Tot20 = table.Column<int>(type: "int", nullable: false),
                    Tot40 = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Receipts", x => x.ReceiptId);
                });

            // Settings rows keyed by an identity. ModuleName, ConfigGroup, ConfigKey and
            // ConfigValue are required; DepotId is nullable with no foreign key; IsActive is a
            // required bit with no default. No unique index covers the key columns, so the same
            // ConfigKey can appear twice for one module, group and depot, and a reader must choose
            // between them.
            migrationBuilder.CreateTable(
                name: "remeconfig",
                columns: table => new
                {
                    RemeConfigId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ConfigGroup = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    ConfigKey = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    ConfigValue = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    DepotId = table.Column<int>(type: "int", nullable: true),
                    DisplayName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    IsActive = table.Column<bool>(type: "bit", nullable: false),
                    ModuleName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_remeconfig", x => x.RemeConfigId);
                });

            // Repair codes of up to four characters. Delete behaviour matches Damages: SurveyItems
            // cascade from here, and EstimateItems block the delete through their no-action
            // reference.
            migrationBuilder.CreateTable(
                name: "Repairs",
                columns: table => new
                {
                    RepairId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    RepairName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Repairs", x => x.RepairId);
                });

            // ShipperName is required and Description optional. Outwards cascade from ShipperId
            // and Inwards restrict, so deleting a shipper removes its Outwards rows and their
            // OutTrans unless an Inwards row names it.
            migrationBuilder.CreateTable(
                name: "Shippers",
                columns: table => new
                {
                    ShipperId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    ShipperName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Shippers", x => x.ShipperId);
                });

            // IsoName (4 characters), InLength and InHeight (5 each), SizeType (15) and
            // SizeTypeDesc (50) are all required strings. OutTrans.SizeTypeId has a no-action
            // foreign key to this table, while InTrans.SizeTypeId has none, so only outward lines
            // are checked against existing size types.
            migrationBuilder.CreateTable(
                name: "SizeAndTypes",
                columns: table => new
                {
                    SizetypeId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    InHeight = table.Column<string>(type: "nvarchar(5)", maxLength: 5, nullable: false),
                    InLength = table.Column<string>(type: "nvarchar(5)", maxLength: 5, nullable: false),
                    IsoName = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    SizeType = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: false),
                    SizeTypeDesc = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SizeAndTypes", x => x.SizetypeId);
                });

            // Both text columns are optional nvarchar(max). StockItems cascade from StkGroupId, so
            // deleting a group deletes every stock item in it.
            migrationBuilder.CreateTable(
                name: "StockGroups",
                columns: table => new
                {
                    StkGroupId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    GroupDesc = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    StkGroupName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_StockGroups", x => x.StkGroupId);
                });

            // TransName is required, up to 50 characters, and EdiId is nvarchar(max). As with
            // Shippers, Outwards cascade from TransId and Inwards restrict, so a transporter named
            // on an inward pass cannot be deleted.
            migrationBuilder.CreateTable(
                name: "Transporters",
                columns: table => new
                {
                    TransId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ContactNo = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    ContactPerson = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    EdiId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TransName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Transporters", x => x.TransId);
                });

            // UnitId is an identity, but the seed assigns its ids explicitly. ShortName (5
            // characters) and UnitName (50) are required; GstUqc is an optional three-character
            // code.
            migrationBuilder.CreateTable(
                name: "Units",
                columns: table => new
                {
                    UnitId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    GstUqc = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true),
                    ShortName = table.Column<string>(type: "nvarchar(5)", maxLength: 5, nullable: false),
                    UnitName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false)
                },
                constraints: table =>
                {
                    // StockItems and SurveyItems reference Units with cascade, and EstimateItems
                    // reference it with no action. Deleting a unit deletes its stock items and
                    // survey lines, along with those lines' SurveyImages. The delete is rejected
                    // if an EstimateItems row points at the unit or at one of the survey lines
                    // being removed.
                    table.PrimaryKey("PK_Units", x => x.UnitId);
                });

            // Login state is kept on the user row: IsLoggedIn, LastLogInTime, LastLogoutTime and a
            // 50-character SessionToken. SignImage is varbinary(max), with FileName and
            // ContentType beside it. EmailId, UserName and UserRole are required, but no unique
            // index covers EmailId or UserName, so the database does not stop two users from
            // sharing one.
            migrationBuilder.CreateTable(
                name: "Users",
                columns: table => new
                {
                    UserId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ContentType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EmailId = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: false),
                    FileName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsLoggedIn = table.Column<bool>(type: "bit", nullable: false),
                    LastLogInTime = table.Column<DateTime>(type: "datetime2", nullable: true),
                    LastLogoutTime = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Password = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    SessionToken = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    SignImage = table.Column<byte[]>(type: "varbinary(max)", nullable: true),
                    UserName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    UserRole = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreateOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Users", x => x.UserId);
                });

            // VesselName is required; AgentName and EdiId are optional. The seed below adds
            // VesselId 99999 named NIL, and the NIL voyage in VesselVoys references that row.
            migrationBuilder.CreateTable(
                name: "Vessels",
                columns: table => new
                {
                    VesselId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    AgentName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    EdiId = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    VesselName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // VesselVoys references VesselId with cascade, Inwards with restrict and
                    // Outwards with no action. Deleting the NIL vessel would also delete the NIL
                    // voyage. It is rejected if any pass names the vessel, or if any Inwards row
                    // names that voyage through VesselVoyVoyageNo.
                    table.PrimaryKey("PK_Vessels", x => x.VesselId);
                });

            // Cost20 and Cost40 are nullable decimal(10,2), with precision and scale also passed
            // separately. The seed leaves both null on every row, so readers of these costs must
            // allow null. WashTypeName allows four characters.
            migrationBuilder.CreateTable(
                name: "WashTypes",
                columns: table => new
                {
                    WashTypeId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Cost20 = table.Column<decimal>(type: "decimal(10,2)", precision: 10, scale: 2, nullable: true),
                    Cost40 = table.Column<decimal>(type: "decimal(10,2)", precision: 10, scale: 2, nullable: true),
                    Description = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    WashTypeName = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: true)
                },
                constraints: table =>
                {
                    // InTrans.WashTypeId references this key with no delete action, so a wash type
                    // used by any container line cannot be deleted.
                    table.PrimaryKey("PK_WashTypes", x => x.WashTypeId);
                });

            // Like PtiStatuses, this table is created with no primary key. Id is a nullable int
            // without identity, so the database neither numbers nor deduplicates these rows. Dt is
            // the only required column.
            migrationBuilder.CreateTable(
                name: "ZimEdiRow",
                columns: table => new
                {
                    MoveType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Dt = table.Column<DateTime>(type: "datetime2", nullable: false),
                    ContainerNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    MoveName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Type = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RefNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    BookingNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SealNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Id = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                });

            // BaseId and LineId are both required and together form the key. RepName, RepField and
            // DispName repeat the BaseTemplates columns, and SerialNo is a required int.
            migrationBuilder.CreateTable(
                name: "reptemplates",
                columns: table => new
                {
                    BaseId = table.Column<int>(type: "int", nullable: false),
                    LineId = table.Column<int>(type: "int", nullable: false),
                    RepName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SerialNo = table.Column<int>(type: "int", nullable: false),
                    RepField = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DispName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key allows at most one row per pair: (BaseId 3, LineId 7) can
                    // appear once, while (3, 8) is a different row. BaseId leads the key, so
                    // lookups by BaseId can use this index, and the migration creates no separate
                    // index for it.
                    table.PrimaryKey("PK_reptemplates", x => new { x.BaseId, x.LineId });
                    // Cascade: deleting a BaseTemplates row deletes all of its reptemplates rows,
                    // across every LineId. LineId itself has no foreign key to Liners.
                    table.ForeignKey(
                        name: "FK_reptemplates_BaseTemplates_BaseId",
                        column: x => x.BaseId,
                        principalTable: "BaseTemplates",
                        principalColumn: "BaseId",
                        onDelete: ReferentialAction.Cascade);
                });

            // StackEntryId is required, and ContainerNo is limited to 11 characters. InPassId is a
            // required int without a foreign key. ContStatus is free text in nvarchar(max).
            migrationBuilder.CreateTable(
                name: "AVStatuses",
                columns: table => new
                {
                    AvStatusId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ContStatus = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ContainerNo = table.Column<string>(type: "nvarchar(11)", maxLength: 11, nullable: false),
                    InPassId = table.Column<int>(type: "int", nullable: false),
                    StackEntryId = table.Column<int>(type: "int", nullable: false),
                    StatusTime = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreateOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AVStatuses", x => x.AvStatusId);
                    // Deleting a ContStackEntry row deletes its AVStatuses rows.
                    table.ForeignKey(
                        name: "FK_AVStatuses_ContStackEntry_StackEntryId",
                        column: x => x.StackEntryId,
                        principalTable: "ContStackEntry",
                        principalColumn: "StackEntryId",
                        onDelete: ReferentialAction.Cascade);
                });

            // BookingNo is a required nvarchar(max) and is not unique, so two bookings can share a
            // number. UserCreatedOn is required here, unlike the nullable audit dates in most
            // tables, and has no default, so every insert must set it.
            migrationBuilder.CreateTable(
                name: "Bookings",
                columns: table => new
                {
                    BookingId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    BookingDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    BookingNo = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    CustId = table.Column<int>(type: "int", nullable: true),
                    LineId = table.Column<int>(type: "int", nullable: false),
                    Tot20 = table.Column<int>(type: "int", nullable: true),
                    Tot40 = table.Column<int>(type: "int", nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UserModified = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Bookings", x => x.BookingId);
                    // CustId is nullable, so a booking may have no customer. With no delete
                    // action, a customer that still has bookings cannot be deleted.
                    table.ForeignKey(
                        name: "FK_Bookings_Customers_CustId",
                        column: x => x.CustId,
                        principalTable: "Customers",
                        principalColumn: "CustId");
                    // Cascade from Liners: a liner's bookings are deleted with it.
                    table.ForeignKey(
                        name: "FK_Bookings_Liners_LineId",
                        column: x => x.LineId,
                        principalTable: "Liners",
                        principalColumn: "LineId",
                        onDelete: ReferentialAction.Cascade);
                });

            // Three columns have database defaults: IsCancelled false, Status 'PENDING' and
            // UserCreatedOn GETDATE(); each applies only when an INSERT omits that column. TokenNo
            // and VehicleNo are required 20-character strings, and TokenSlNo is a required int,
            // but no unique index covers them, so the database does not reject duplicate token
            // numbers. The key is a bigint identity.
            migrationBuilder.CreateTable(
                name: "boxtoken",
                columns: table => new
                {
                    BoxTokenId = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DriverMobile = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    DriverName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    EntryOn = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsCancelled = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    LineId = table.Column<int>(type: "int", nullable: true),
                    OutPassNo = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    OutPassOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Remarks = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: true),
                    Status = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false, defaultValue: "PENDING"),
                    TokenDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    TokenNo = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    TokenSlNo = table.Column<int>(type: "int", nullable: false),
                    VehicleNo = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: false, defaultValueSql: "GETDATE()"),
                    UserModified = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_boxtoken", x => x.BoxTokenId);
                    // LineId is nullable and the key has no delete action. A token may name no
                    // liner, and a liner named by any token cannot be deleted.
                    table.ForeignKey(
                        name: "FK_boxtoken_Liners_LineId",
                        column: x => x.LineId,
                        principalTable: "Liners",
                        principalColumn: "LineId");
                });

            // The key is a writer-supplied string of up to 450 characters, the widest nvarchar
            // that fits the 900-byte key limit. DoDate, LineId and UserCreatedOn are required;
            // Tot20 and Tot40 are nullable ints.
            migrationBuilder.CreateTable(
                name: "DoOrders",
                columns: table => new
                {
                    DoOrderId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    DoDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    LineId = table.Column<int>(type: "int", nullable: false),
                    Tot20 = table.Column<int>(type: "int", nullable: true),
                    Tot40 = table.Column<int>(type: "int", nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UserModified = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DoOrders", x => x.DoOrderId);
                    // Cascade: deleting a liner deletes its DoOrders rows.
                    table.ForeignKey(
                        name: "FK_DoOrders_Liners_LineId",
                        column: x => x.LineId,
                        principalTable: "Liners",
                        principalColumn: "LineId",
                        onDelete: ReferentialAction.Cascade);
                });

            // Qnty is a required int and SealDate a required date; Remarks holds up to 150
            // characters.
            migrationBuilder.CreateTable(
                name: "Seals",
                columns: table => new
                {
                    SealId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    LineId = table.Column<int>(type: "int", nullable: false),
                    Qnty = table.Column<int>(type: "int", nullable: false),
                    Remarks = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: true),
                    SealDate = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Seals", x => x.SealId);
                    // Cascade: a liner's seal rows are deleted with it.
                    table.ForeignKey(
                        name: "FK_Seals_Liners_LineId",
                        column: x => x.LineId,
                        principalTable: "Liners",
                        principalColumn: "LineId",
                        onDelete: ReferentialAction.Cascade);
                });

            // The fourteen rate columns are all required decimal(10,2), paired by 20 and 40
            // suffixes; decimal(10,2) holds values up to 99,999,999.99. FreeDays20 and FreeDays40
            // are decimals too, so a fractional value such as 2.5 is accepted.
            migrationBuilder.CreateTable(
                name: "Tariffs",
                columns: table => new
                {
                    TariffId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ChemWash20 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    ChemWash40 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    FreeDays20 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    FreeDays40 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    LiftOff20 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    LiftOff40 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    LiftOn20 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    LiftOn40 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    LineId = table.Column<int>(type: "int", nullable: false),
                    Rental20 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    Rental40 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    Sweep20 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    Sweep40 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    WaterWash20 = table.Column<decimal>(type: "decimal(10,2)", nullable: false),
                    WaterWash40 = table.Column<decimal>(type: "decimal(10,2)", nullable: false)
                },
                constraints: table =>
                {
                    // IX_Tariffs_LineId, created further down, is not unique, so a liner can have
                    // several tariff rows, and a reader must choose one.
                    table.PrimaryKey("PK_Tariffs", x => x.TariffId);
                    // Cascade: a liner's tariffs are deleted with it.
                    table.ForeignKey(
                        name: "FK_Tariffs_Liners_LineId",
                        column: x => x.LineId,
                        principalTable: "Liners",
                        principalColumn: "LineId",
                        onDelete: ReferentialAction.Cascade);
                });

            // ItemName and Category are required. GstRate is a decimal(5,2) stored on the item
            // itself, with no link to GstRates, so a change in GstRates does not alter any item's
            // rate.
            migrationBuilder.CreateTable(
                name: "StockItems",
                columns: table => new
                {
                    ItemId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Category = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: false),
                    DisplayName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    GstRate = table.Column<decimal>(type: "decimal(5,2)", nullable: false),
                    HSNCode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    ItemName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    PartNo = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    StkGroupId = table.Column<int>(type: "int", nullable: false),
                    UnitId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_StockItems", x => x.ItemId);
                    // StockItems cascade from StockGroups here and from Units on the next key, so
                    // deleting either principal removes the stock items that use it.
                    table.ForeignKey(
                        name: "FK_StockItems_StockGroups_StkGroupId",
                        column: x => x.StkGroupId,
                        principalTable: "StockGroups",
                        principalColumn: "StkGroupId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_StockItems_Units_UnitId",
                        column: x => x.UnitId,
                        principalTable: "Units",
                        principalColumn: "UnitId",
                        onDelete: ReferentialAction.Cascade);
                });

            // OutPassId has no identity, so the writer supplies each pass number, and the key
            // rejects a repeat. OutPassDate is datetime2(0), which keeps whole seconds only,
            // unlike the datetime2 audit columns with seven fractional digits. VehicleNo is
            // required, up to 10 characters. TokenNo is a required int, while boxtoken.TokenNo is
            // nvarchar(20), and no foreign key joins the two.
            migrationBuilder.CreateTable(
                name: "Outwards",
                columns: table => new
                {
                    OutPassId = table.Column<int>(type: "int", nullable: false),
                    BookedAt = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    BookingNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CargoDesc = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    CustId = table.Column<int>(type: "int", nullable: false),
                    DepotId = table.Column<int>(type: "int", nullable: true),
                    DestId = table.Column<int>(type: "int", nullable: false),
                    DriverContact = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    DriverId = table.Column<int>(type: "int", nullable: true),
                    LineId = table.Column<int>(type: "int", nullable: false),
                    MoveId = table.Column<int>(type: "int", nullable: false),
                    OutPassDate = table.Column<DateTime>(type: "datetime2(0)", nullable: false),
                    PayMode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    PayRef = table.Column<string>(type: "nvarchar(16)", maxLength: 16, nullable: true),
                    PlaceId = table.Column<int>(type: "int", nullable: false),
                    ShipperId = table.Column<int>(type: "int", nullable: false),
                    TokenNo = table.Column<int>(type: "int", nullable: false),
                    TransId = table.Column<int>(type: "int", nullable: false),
                    VehicleNo = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    VesselId = table.Column<int>(type: "int", nullable: true),
                    VoyageNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // OutTrans cascade from OutPassId, so deleting an outward pass also deletes
                    // its lines.
                    table.PrimaryKey("PK_Outwards", x => x.OutPassId);
                    table.ForeignKey(
                        name: "FK_Outwards_Customers_CustId",
                        column: x => x.CustId,
                        principalTable: "Customers",
                        principalColumn: "CustId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_Outwards_Destinations_PlaceId",
                        column: x => x.PlaceId,
                        principalTable: "Destinations",
                        principalColumn: "DestId",
                        onDelete: ReferentialAction.Cascade);
                    // DriverId is optional. With no delete action, a driver on any outward pass
                    // cannot be deleted.
                    table.ForeignKey(
                        name: "FK_Outwards_Drivers_DriverId",
                        column: x => x.DriverId,
                        principalTable: "Drivers",
                        principalColumn: "DriverId");
                    // Cascade from Liners: a liner delete removes its outward passes, and through
                    // OutTrans their lines, provided no restricting reference elsewhere blocks the
                    // statement.
                    table.ForeignKey(
                        name: "FK_Outwards_Liners_LineId",
                        column: x => x.LineId,
                        principalTable: "Liners",
                        principalColumn: "LineId",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from Movements: a movement delete reaches the outward passes on it,
                    // unless an Inwards row on the same movement blocks the statement.
                    table.ForeignKey(
                        name: "FK_Outwards_Movements_MoveId",
                        column: x => x.MoveId,
                        principalTable: "Movements",
                        principalColumn: "MoveId",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from Places on PlaceId: deleting a place deletes the outward passes
                    // on it.
                    table.ForeignKey(
                        name: "FK_Outwards_Places_PlaceId",
                        column: x => x.PlaceId,
                        principalTable: "Places",
                        principalColumn: "PlaceId",
                        onDelete: ReferentialAction.Cascade);
                    // Shippers here, and Transporters on the next key, also cascade into Outwards,
                    // and each of these cascades continues into OutTrans.
                    table.ForeignKey(
                        name: "FK_Outwards_Shippers_ShipperId",
                        column: x => x.ShipperId,
                        principalTable: "Shippers",
                        principalColumn: "ShipperId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_Outwards_Transporters_TransId",
                        column: x => x.TransId,
                        principalTable: "Transporters",
                        principalColumn: "TransId",
                        onDelete: ReferentialAction.Cascade);
                    // VesselId is nullable with no delete action. An outward pass may name no
                    // vessel, and a vessel named by one cannot be deleted.
                    table.ForeignKey(
                        name: "FK_Outwards_Vessels_VesselId",
                        column: x => x.VesselId,
                        principalTable: "Vessels",
                        principalColumn: "VesselId");
                });

            // The key is the voyage number itself, as varchar(10), a non-Unicode type unlike the
            // nvarchar columns around it. Since VoyageNo alone is the key, a voyage number can
            // belong to only one vessel. BerthedOn and the two 15-character job numbers are
            // optional.
            migrationBuilder.CreateTable(
                name: "VesselVoys",
                columns: table => new
                {
                    VoyageNo = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false),
                    BerthedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Injobno = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    Outjobno = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    VesselId = table.Column<int>(type: "int", nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // Inwards.VesselVoyVoyageNo is declared varchar(10) to reference this key,
                    // because the foreign key column must have the same type. Inwards.VoyageNo is
                    // nvarchar(10) and is not a foreign key.
                    table.PrimaryKey("PK_VesselVoys", x => x.VoyageNo);
                    // Cascade: deleting a vessel deletes its voyages.
                    table.ForeignKey(
                        name: "FK_VesselVoys_Vessels_VesselId",
                        column: x => x.VesselId,
                        principalTable: "Vessels",
                        principalColumn: "VesselId",
                        onDelete: ReferentialAction.Cascade);
                });

            // All five code columns and UnitId are required, so every survey line must name a
            // component, damage, location, repair and unit that exist in their tables. Length,
            // Width and Qty are decimal(18,3), with three places after the point, such as 2.125.
            // InPassId and ContainerNo are plain columns with no foreign key to Inwards or
            // InTrans. Responsibility is at most two characters.
            migrationBuilder.CreateTable(
                name: "SurveyItems",
                columns: table => new
                {
                    SurveyItemId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CompId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    ContainerNo = table.Column<string>(type: "nvarchar(11)", maxLength: 11, nullable: false),
                    CreatedOn = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DamageId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    InPassId = table.Column<int>(type: "int", nullable: false),
                    Length = table.Column<decimal>(type: "decimal(18,3)", nullable: false),
                    LocationId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    Qty = table.Column<decimal>(type: "decimal(18,3)", nullable: false),
                    Remarks = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    RepairId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: false),
                    Responsibility = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: true),
                    SerialNo = table.Column<int>(type: "int", nullable: false),
                    UnitId = table.Column<int>(type: "int", nullable: false),
                    Width = table.Column<decimal>(type: "decimal(18,3)", nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true)
                },
                constraints: table =>
                {
                    // SurveyImages cascade from this key and EstimateItems restrict. A survey line
                    // with estimate lines cannot be deleted, while a line that has only images
                    // takes them with it.
                    table.PrimaryKey("PK_SurveyItems", x => x.SurveyItemId);
                    // All five code references cascade. Deleting a Components, Damages, Repairs,
                    // Units or Locations row deletes every survey line using it, which in turn
                    // deletes their SurveyImages. The statement is rejected if an EstimateItems
                    // row points at any of those lines.
                    table.ForeignKey(
                        name: "FK_SurveyItems_Components_CompId",
                        column: x => x.CompId,
                        principalTable: "Components",
                        principalColumn: "CompId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SurveyItems_Damages_DamageId",
                        column: x => x.DamageId,
                        principalTable: "Damages",
                        principalColumn: "DamageId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SurveyItems_Repairs_RepairId",
                        column: x => x.RepairId,
                        principalTable: "Repairs",
                        principalColumn: "RepairId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SurveyItems_Units_UnitId",
                        column: x => x.UnitId,
                        principalTable: "Units",
                        principalColumn: "UnitId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SurveyItems_Locations_LocationId",
                        column: x => x.LocationId,
                        principalTable: "Locations",
                        principalColumn: "LocationId",
                        onDelete: ReferentialAction.Cascade);
                });

            // Cbm, LORate and PayLoad are float, SQL Server's binary floating point, so decimal
            // fractions like 0.1 are stored approximately and should not be compared for exact
            // equality. PayLoad is the only required one of the three. InPassId is required but
            // has no foreign key. ContainerNo is nullable here and, unlike InTrans, has no unique
            // index, so one container can appear on many outward lines.
            migrationBuilder.CreateTable(
                name: "OutTrans",
                columns: table => new
                {
                    OutTranId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Cbm = table.Column<double>(type: "float", nullable: true),
                    ContainerNo = table.Column<string>(type: "nvarchar(11)", maxLength: 11, nullable: true),
                    InPassId = table.Column<int>(type: "int", nullable: false),
                    LORate = table.Column<double>(type: "float", nullable: true),
                    MailSent = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true),
                    MailSentOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    OutPassId = table.Column<int>(type: "int", nullable: false),
                    PayLoad = table.Column<double>(type: "float", nullable: false),
                    Remarks = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: true),
                    SealNo = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    Serial = table.Column<int>(type: "int", nullable: false),
                    SizeTypeId = table.Column<int>(type: "int", nullable: true),
                    Status = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OutTrans", x => x.OutTranId);
                    // Cascade: an outward pass's lines are deleted with it.
                    table.ForeignKey(
                        name: "FK_OutTrans_Outwards_OutPassId",
                        column: x => x.OutPassId,
                        principalTable: "Outwards",
                        principalColumn: "OutPassId",
                        onDelete: ReferentialAction.Cascade);
                    // SizeTypeId is optional. With no delete action, a size type used on any
                    // outward line cannot be deleted.
                    table.ForeignKey(
                        name: "FK_OutTrans_SizeAndTypes_SizeTypeId",
                        column: x => x.SizeTypeId,
                        principalTable: "SizeAndTypes",
                        principalColumn: "SizetypeId");
                });

            // InPassId has no identity, so the writer supplies each inward pass number. InPassDate
            // is datetime2(0), whole seconds only. MoveId and TokenNo are required, while every
            // other reference column is nullable, so an inward pass can be saved before its
            // customer, liner, vehicle or vessel is filled in. VoyageNo and VesselVoyVoyageNo are
            // separate columns, and only the second is checked against VesselVoys.
            migrationBuilder.CreateTable(
                name: "Inwards",
                columns: table => new
                {
                    InPassId = table.Column<int>(type: "int", nullable: false),
                    BLNo = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    CargoDesc = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    CustId = table.Column<int>(type: "int", nullable: true),
                    DepotId = table.Column<int>(type: "int", nullable: true),
                    DoDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DoNumber = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    DriverContact = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    DriverId = table.Column<int>(type: "int", nullable: true),
                    InPassDate = table.Column<DateTime>(type: "datetime2(0)", nullable: false),
                    LineId = table.Column<int>(type: "int", nullable: true),
                    MoveId = table.Column<int>(type: "int", nullable: false),
                    PayMode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    PayRef = table.Column<string>(type: "nvarchar(16)", maxLength: 16, nullable: true),
                    PlaceId = table.Column<int>(type: "int", nullable: true),
                    ShipperId = table.Column<int>(type: "int", nullable: true),
                    TokenNo = table.Column<int>(type: "int", nullable: false),
                    TransId = table.Column<int>(type: "int", nullable: true),
                    VehicleNo = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    VesselId = table.Column<int>(type: "int", nullable: true),
                    VoyageNo = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    UserCreated = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    UserModified = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    UserModifiedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    VesselVoyVoyageNo = table.Column<string>(type: "varchar(10)", nullable: true)
                },
                constraints: table =>
                {
                    // InTrans and ContStatuses reference this key, and neither uses cascade. An
                    // inward pass with lines or status rows cannot be deleted until those rows no
                    // longer point at it.
                    table.PrimaryKey("PK_Inwards", x => x.InPassId);
                    // Seven of the nine keys here use Restrict, and the other two, to Places and
                    // VesselVoys, name no action. SQL Server has no RESTRICT, and EF Core writes
                    // both as NO ACTION, so each of the nine blocks deleting a referenced row
                    // while an inward pass names it.
                    table.ForeignKey(
                        name: "FK_Inwards_Customers_CustId",
                        column: x => x.CustId,
                        principalTable: "Customers",
                        principalColumn: "CustId",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_Inwards_Drivers_DriverId",
                        column: x => x.DriverId,
                        principalTable: "Drivers",
                        principalColumn: "DriverId",
                        onDelete: ReferentialAction.Restrict);
                    // Restrict from Liners: this is the reference that makes a liner delete fail
                    // even though its other dependents would cascade.
                    table.ForeignKey(
                        name: "FK_Inwards_Liners_LineId",
                        column: x => x.LineId,
                        principalTable: "Liners",
                        principalColumn: "LineId",
                        onDelete: ReferentialAction.Restrict);
                    // MoveId is the one required reference here. Every inward pass must name an
                    // existing movement, and that movement then cannot be deleted.
                    table.ForeignKey(
                        name: "FK_Inwards_Movements_MoveId",
                        column: x => x.MoveId,
                        principalTable: "Movements",
                        principalColumn: "MoveId",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_Inwards_Places_PlaceId",
                        column: x => x.PlaceId,
                        principalTable: "Places",
                        principalColumn: "PlaceId");
                    table.ForeignKey(
                        name: "FK_Inwards_Shippers_ShipperId",
                        column: x => x.ShipperId,
                        principalTable: "Shippers",
                        principalColumn: "ShipperId",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_Inwards_Transporters_TransId",
                        column: x => x.TransId,
                        principalTable: "Transporters",
                        principalColumn: "TransId",
                        onDelete: ReferentialAction.Restrict);
                    // This key joins on VesselVoyVoyageNo, not on VoyageNo. A non-null value must
                    // equal an existing VesselVoys key, such as the seeded 'NIL'.
                    table.ForeignKey(
                        name: "FK_Inwards_VesselVoys_VesselVoyVoyageNo",
                        column: x => x.VesselVoyVoyageNo,
                        principalTable: "VesselVoys",
                        principalColumn: "VoyageNo");
                    // Restrict from Vessels on the nullable VesselId: a vessel named by an inward
                    // pass cannot be deleted, and that includes its cascade into VesselVoys.
                    table.ForeignKey(
                        name: "FK_Inwards_Vessels_VesselId",
                        column: x => x.VesselId,
                        principalTable: "Vessels",
                        principalColumn: "VesselId",
                        onDelete: ReferentialAction.Restrict);
                });

            // Money columns are decimal(18,2) and GstPercent is decimal(5,2); Length, Width and
            // Qty are decimal(18,3), as in SurveyItems. LabourCost, MaterialCost, GstAmount and
            // GrandTotal are stored values, so the database does not recompute them from
            // ManHourRate, ManHoursUsed, MaterialQty, MaterialRate or GstPercent. The code columns
            // and SurveyItemId are nullable here, unlike in SurveyItems, so an estimate line may
            // stand without a survey line. IsApproved is a required bit without a default.
            migrationBuilder.CreateTable(
                name: "EstimateItems",
                columns: table => new
                {
                    EstimateItemId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    AssessableValue = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    ComponentId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: true),
                    DamageId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: true),
                    EstimateId = table.Column<int>(type: "int", nullable: false),
                    GrandTotal = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    GstAmount = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    GstPercent = table.Column<decimal>(type: "decimal(5,2)", nullable: false),
                    IsApproved = table.Column<bool>(type: "bit", nullable: false),
                    LabourCost = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    Length = table.Column<decimal>(type: "decimal(18,3)", nullable: false),
                    LocationId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: true),
                    ManHourRate = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    ManHoursUsed = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    MaterialCost = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    MaterialQty = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    MaterialRate = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    Qty = table.Column<decimal>(type: "decimal(18,3)", nullable: false),
                    RepairId = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: true),
                    Responsibility = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: true),
                    SurveyItemId = table.Column<int>(type: "int", nullable: true),
                    UnitId = table.Column<int>(type: "int", nullable: true),
                    Width = table.Column<decimal>(type: "decimal(18,3)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_EstimateItems", x => x.EstimateItemId);
                    // The component, damage, repair and unit references here all have no delete
                    // action, so any code used on an estimate line cannot be deleted.
                    table.ForeignKey(
                        name: "FK_EstimateItems_Components_ComponentId",
                        column: x => x.ComponentId,
                        principalTable: "Components",
                        principalColumn: "CompId");
                    table.ForeignKey(
                        name: "FK_EstimateItems_Damages_DamageId",
                        column: x => x.DamageId,
                        principalTable: "Damages",
                        principalColumn: "DamageId");
                    // Cascade: an estimate's lines are deleted with it.
                    table.ForeignKey(
                        name: "FK_EstimateItems_Estimates_EstimateId",
                        column: x => x.EstimateId,
                        principalTable: "Estimates",
                        principalColumn: "EstimateId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_EstimateItems_Repairs_RepairId",
                        column: x => x.RepairId,
                        principalTable: "Repairs",
                        principalColumn: "RepairId");
                    // Restrict on SurveyItemId: a survey line used by an estimate line cannot be
                    // deleted, whether directly or through the cascades from the code tables into
                    // SurveyItems.
                    table.ForeignKey(
                        name: "FK_EstimateItems_SurveyItems_SurveyItemId",
                        column: x => x.SurveyItemId,
                        principalTable: "SurveyItems",
                        principalColumn: "SurveyItemId",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_EstimateItems_Units_UnitId",
                        column: x => x.UnitId,
                        principalTable: "Units",
                        principalColumn: "UnitId");
                });

            // IsDeleted, DeletedBy and DeletedOn let an image be flagged while its row stays. Rows
            // are also removed, without any flag, when their survey line is deleted through the
            // cascade below. ImageFileName (200 characters), ImagePath (300) and ImageSource (20)
            // are required. The database stores only the path string, so deleting a row does not
            // touch any file it names.
            migrationBuilder.CreateTable(
                name: "SurveyImages",
                columns: table => new
                {
                    SurveyImageId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CapturedBy = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    CapturedOn = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DeletedBy = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    DeletedOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    ImageFileName = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    ImagePath = table.Column<string>(type: "nvarchar(300)", maxLength: 300, nullable: false),
                    ImageSource = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SurveyItemId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SurveyImages", x => x.SurveyImageId);
                    // Cascade: a survey line's image rows are deleted with it.
                    table.ForeignKey(
                        name: "FK_SurveyImages_SurveyItems_SurveyItemId",
                        column: x => x.SurveyItemId,
                        principalTable: "SurveyItems",
                        principalColumn: "SurveyItemId",
                        onDelete: ReferentialAction.Cascade);
                });

            // Weights, Cbm, LORate and WashCost are float, and LORate is the only required one.
            // MfgMonth and MfgYear are unchecked ints, so 0 or 13 is accepted. InPassId and
            // OutPassId are nullable, and only InPassId has a foreign key; BookingId and
            // SizeTypeId are plain ints as well. Status allows four characters here, against three
            // in OutTrans.
            migrationBuilder.CreateTable(
                name: "InTrans",
                columns: table => new
                {
                    InTranId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    BookingId = table.Column<int>(type: "int", nullable: true),
                    Cbm = table.Column<double>(type: "float", nullable: true),
                    ContainerNo = table.Column<string>(type: "nvarchar(11)", maxLength: 11, nullable: true),
                    DLRemarks = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: true),
                    DontLift = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true),
                    DontLiftOff = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DontLiftOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    GOHDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Grade = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: true),
                    GrossWt = table.Column<double>(type: "float", nullable: true),
                    InPassId = table.Column<int>(type: "int", nullable: true),
                    LORate = table.Column<double>(type: "float", nullable: false),
                    LORemarks = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: true),
                    Location = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    MailSent = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true),
                    MailSentOn = table.Column<DateTime>(type: "datetime2", nullable: true),
                    MfgMonth = table.Column<int>(type: "int", nullable: true),
                    MfgYear = table.Column<int>(type: "int", nullable: true),
                    OutPassId = table.Column<int>(type: "int", nullable: true),
                    PTIDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    PTIHours = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PTITemp = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Remarks = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: true),
                    SealNo = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: true),
                    Serial = table.Column<int>(type: "int", nullable: false),
                    SizeTypeId = table.Column<int>(type: "int", nullable: true),
                    Status = table.Column<string>(type: "nvarchar(4)", maxLength: 4, nullable: true),
                    TareWt = table.Column<double>(type: "float", nullable: true),
                    WashCost = table.Column<double>(type: "float", nullable: true),
                    WashDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    WashTypeId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // ContStatuses cascade from InTranId, so deleting an InTrans line deletes its
                    // status rows.
                    table.PrimaryKey("PK_InTrans", x => x.InTranId);
                    // No delete action: an inward pass with lines cannot be deleted until each
                    // line is removed, or detached by setting its nullable InPassId to null.
                    table.ForeignKey(
                        name: "FK_InTrans_Inwards_InPassId",
                        column: x => x.InPassId,
                        principalTable: "Inwards",
                        principalColumn: "InPassId");
                    // WashTypeId is optional. With no delete action, a wash type in use cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_InTrans_WashTypes_WashTypeId",
                        column: x => x.WashTypeId,
                        principalTable: "WashTypes",
                        principalColumn: "WashTypeId");
                });

            // BoxStatus is a required two-character code, and ContainerNo is a required
            // nvarchar(max). InPassId and InTranId are both required, so every status row names an
            // inward pass and a line. The two are checked independently, each against its own
            // table.
            migrationBuilder.CreateTable(
                name: "ContStatuses",
                columns: table => new
                {
                    ContStatusId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    BoxStatus = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: false),
                    ContainerNo = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    InPassId = table.Column<int>(type: "int", nullable: false),
                    InTranId = table.Column<int>(type: "int", nullable: false),
                    StatusDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    UserCreated = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserCreatedOn = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ContStatuses", x => x.ContStatusId);
                    // Cascade from InTrans and restrict from Inwards: a line's statuses are
                    // deleted with the line, but an inward pass with status rows cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_ContStatuses_InTrans_InTranId",
                        column: x => x.InTranId,
                        principalTable: "InTrans",
                        principalColumn: "InTranId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ContStatuses_Inwards_InPassId",
                        column: x => x.InPassId,
                        principalTable: "Inwards",
                        principalColumn: "InPassId",
                        onDelete: ReferentialAction.Restrict);
                });

            // Seeds run as one multi-row INSERT per table, after all tables exist. Each code fits
            // nvarchar(4) and appears once, as the key requires. Group is free text with repeated
            // values such as Rail, Corner and Door; it is not a reference to another table.
            migrationBuilder.InsertData(
                table: "Components",
                columns: new[] { "CompId", "CompName", "Group" },
                columnTypes: new[] { "nvarchar(4)", "nvarchar(100)", "nvarchar(max)" },
                values: new object[,]
                {
                    { "BRL", "Bottom Rail Assembly", "Rail" },
                    { "CFG", "Corner Casting", "Corner" },
                    { "CMA", "Crossmember Assembly", "Structure" },
                    { "CPA", "Corner Post Assembly", "Corner" },
                    { "CPI", "Corner Post - Inner", "Corner" },
                    { "CPO", "Corner Post - Outer", "Corner" },
                    { "DAA", "Door Complete - Without Hardware", "Door" },
                    { "DAH", "Door Complete - With Hardware", "Door" },
                    { "DHC", "Handle Catch", "Door" },
                    { "DHL", "Locking Handle Assembly", "Locking" },
                    { "DHR", "Handle Retainer", "Door" },
                    { "FLP", "Floor - Laminated", "Floor" },
                    { "FPB", "Floor - Plank", "Floor" },
                    { "FSA", "Floor Support Angle", "Structure" },
                    { "FSP", "Floor - Steel Plate", "Floor" },
                    { "FWA", "Floor - Plywood Assembly", "Floor" },
                    { "GTA", "Gasket Assembly", "Gasket" },
                    { "GTO", "Gasket", "Gasket" },
                    { "LBA", "Locking Bar Assembly", "Locking" },
                    { "LBR", "Locking Bar Tube/Rod", "Locking" },
                    { "LSB", "Lashing Bar", "Lashing" },
                    { "LSR", "Lashing Rings", "Lashing" },
                    { "MCA", "Caution Marking", "Marking" },
                    { "MCC", "Country Code", "Marking" },
                    { "MCE", "ACEP", "Marking" },
                    { "MFS", "All Markings", "Marking" },
                    { "PAA", "Panel", "Panel" },
                    { "PSC", "Roof Steel Corrugated Complete", "Panel" },
                    { "RAA", "Roof Steel Flat Complete", "Panel" },
                    { "RBH", "Roof Bow Holder", "Roof" },
                    { "RBO", "Roof Bow", "Roof" },
                    { "RLA", "Rail Assembly", "Rail" },
                    { "RRT", "Top Rail - Swinging", "Rail" },
                    { "TUA", "Tunnel Assembly", "Tunnel" },
                    { "TUB", "Bolster", "Tunnel" },
                    { "VRA", "Ventilator Assembly", "Accessory" }
                });

            // Two-letter codes, one per row. SurveyItems.DamageId is required and checked against
            // this table, so any code a survey line uses, ZZ included, must be in this list or
            // added later.
            migrationBuilder.InsertData(
                table: "Damages",
                columns: new[] { "DamageId", "DamageName" },
                columnTypes: new[] { "nvarchar(4)", "nvarchar(100)" },
                values: new object[,]
                {
                    { "BN", "Burned" },
                    { "BR", "Broken/Split" },
                    { "BT", "Bent" },
                    { "BW", "Bowed" },
                    { "CK", "Cracked" },
                    { "CO", "Corroded/Rusted" },
                    { "CT", "Contaminated" },
                    { "CU", "Cut" },
                    { "DB", "Debris/Dunage" },
                    { "DL", "Delaminated" },
                    { "DT", "Dent" },
                    { "DY", "Dirty" },
                    { "FZ", "Seized, Frozen" },
                    { "GD", "Gouged" },
                    { "GT", "Remove Glue & Tape" },
                    { "HO", "Holed" },
                    { "IR", "Improper Repair" },
                    { "LO", "Loose Component" },
                    { "ML", "Foreign Marking(s)" },
                    { "MS", "Missing/Lost Component" },
                    { "NL", "Nails In Floor" },
                    { "OD", "Out of Inspection Date" },
                    { "OL", "Oil - Saturated" },
                    { "OR", "Odor" },
                    { "OS", "Oil - Stains" },
                    { "PF", "Paint Failure" },
                    { "PI", "Pushed In" },
                    { "PO", "Pushed Out" },
                    { "RO", "Rotted" },
                    { "SA", "Scratched/Abraded" },
                    { "WM", "Wrong Material" },
                    { "WT", "Wear and Tear" },
                    { "ZZ", "No Damage Code" }
                });

            // Codes of two or three letters. Some strings, such as BRL, LBA and RBO, also appear
            // as component codes, but the two tables are separate, and each code is checked only
            // against its own table.
            migrationBuilder.InsertData(
                table: "Locations",
                columns: new[] { "LocationId", "LocationName" },
                columnTypes: new[] { "nvarchar(4)", "nvarchar(100)" },
                values: new object[,]
                {
                    { "ACC", "Accessories Area" },
                    { "BRL", "Bottom Rail" },
                    { "COR", "Corner Post" },
                    { "DRA", "Door Assembly" },
                    { "DRL", "Door Left" },
                    { "DRP", "Door Panel" },
                    { "DRR", "Door Right" },
                    { "FLC", "Front Left Corner" },
                    { "FLR", "Floor" },
                    { "FRA", "Floor Area" },
                    { "FRC", "Front Right Corner" },
                    { "FRM", "Frame" },
                    { "FRP", "Front Panel" },
                    { "FRT", "Front Frame" },
                    { "GSK", "Gasket Area" },
                    { "HNG", "Hinge Area" },
                    { "LBA", "Locking Bar Area" },
                    { "LHA", "Handle Area" },
                    { "LOC", "Locking Area" },
                    { "LSH", "Lashing Area" },
                    { "LSP", "Left Side Panel" },
                    { "MRK", "Marking Area" },
                    { "RBO", "Roof Bow Area" },
                    { "RLC", "Rear Left Corner" },
                    { "RP", "Roof Panel" },
                    { "RRC", "Rear Right Corner" },
                    { "RRF", "Roof Frame" },
                    { "RSP", "Right Side Panel" },
                    { "SEA", "Seal Area" },
                    { "SRL", "Side Rail" },
                    { "STR", "Structural Area" },
                    { "TRL", "Top Rail" },
                    { "TUN", "Tunnel Area" },
                    { "UND", "Under Structure" }
                });

            // Ids 1 to 6 carry MoveType IN and ids 7 to 13 carry OUT; at three characters, OUT is
            // exactly as wide as MoveType allows. MscMc values repeat across rows (MIR for ids 1
            // and 3, for example), and neither MoveName nor MscMc is unique.
            migrationBuilder.InsertData(
                table: "Movements",
                columns: new[] { "MoveId", "MoveName", "MoveType", "MscMc" },
                columnTypes: new[] { "int", "nvarchar(20)", "nvarchar(3)", "nvarchar(5)" },
                values: new object[,]
                {
                    { 1, "By Road", "IN", "MIR" },
                    { 2, "By Wagon", "IN", "MIP" },
                    { 3, "From Vessel", "IN", "MIR" },
                    { 4, "HDS", "IN", "MTIN" },
                    { 5, "FDS", "IN", "DVAN" },
                    { 6, "Return", "IN", "RET" },
                    { 7, "LEASE", "OUT", "DEV" },
                    { 8, "OFF HIRE", "OUT", "FST" },
                    { 9, "HS", "OUT", "VAN" },
                    { 10, "TO ROAD", "OUT", "MOR" },
                    { 11, "TO WAGON", "OUT", "MOT" },
                    { 12, "TO VESSEL", "OUT", "MOR" },
                    { 13, "TO WAGON", "OUT", "MOT" }
                });

            // Two-letter repair codes within the four-character key. GT appears both here and in
            // Damages, as a separate key in each table.
            migrationBuilder.InsertData(
                table: "Repairs",
                columns: new[] { "RepairId", "RepairName" },
                columnTypes: new[] { "nvarchar(4)", "nvarchar(100)" },
                values: new object[,]
                {
                    { "AB", "Abrasive Clean and Paint" },
                    { "CC", "Chemical Cleaning" },
                    { "DO", "Deodorize" },
                    { "FR", "Free Seized Component(s)" },
                    { "FT", "Refit" },
                    { "GS", "Straighten" },
                    { "GT", "Remove Glue and/or Tape" },
                    { "GW", "Grind and Weld" },
                    { "IT", "Insert" },
                    { "LC", "Lubricate" },
                    { "MV", "Remove Marks/Nails" },
                    { "PA", "Paint" },
                    { "PR", "Refurbishment" },
                    { "PS", "Surface Preparation (Grind) and Paint" },
                    { "PT", "Patch" },
                    { "RA", "Straighten or Realign" },
                    { "RC", "Recondition/Refurbish" },
                    { "RE", "Resecure" },
                    { "RM", "Remove Component (without replacement)" },
                    { "RP", "Remove and Replace Component(s)" },
                    { "RR", "Remove and Refit" },
                    { "RS", "Straighten and Secure component(s)" },
                    { "SC", "Steam Clean" },
                    { "SD", "Sand" },
                    { "SE", "Seal or Reseal/Caulk or Recaulk" },
                    { "SN", "Section" },
                    { "ST", "Straighten" },
                    { "VM", "Preventive Maintenance" },
                    { "WD", "Weld" },
                    { "WP", "Sweep" },
                    { "WW", "Water Wash" }
                });

            // Ids are given explicitly, with gaps: 1 to 7, 10 to 40, then 50. GstUqc values fit
            // three characters (BO uses only two), and OTH appears on several rows because that
            // column is not unique. ShortName allows five characters; SQFT, at four, is the
            // longest seeded value.
            migrationBuilder.InsertData(
                table: "Units",
                columns: new[] { "UnitId", "GstUqc", "ShortName", "UnitName" },
                columnTypes: new[] { "int", "nvarchar(3)", "nvarchar(5)", "nvarchar(50)" },
                values: new object[,]
                {
                    { 1, "PCS", "PCS", "Piece" },
                    { 2, "NOS", "NOS", "Numbers" },
                    { 3, "SQF", "SQFT", "Square Feet" },
                    { 4, "OTH", "FT", "Feet" },
                    { 5, "SET", "SET", "Set" },
                    { 6, "OTH", "HRS", "Hour" },
                    { 7, "OTH", "JOB", "Job Work" },
                    { 10, "BAG", "BAG", "Bag" },
                    { 11, "BAL", "BAL", "Bale" },
                    { 12, "BDL", "BDL", "Bundle" },
                    { 13, "BLK", "BLK", "Block" },
                    { 14, "BO", "BO", "Bolt" },
                    { 15, "BTL", "BTL", "Bottle" },
                    { 16, "BOX", "BOX", "Box" },
                    { 17, "BUN", "BUN", "Bunch" },
                    { 18, "CAN", "CAN", "Can" },
                    { 19, "CTN", "CTN", "Cartons" },
                    { 20, "CBM", "CBM", "Cubic Meter" },
                    { 21, "CCM", "CCM", "Cubic Centimeter" },
                    { 22, "DOZ", "DOZ", "Dozen" },
                    { 23, "DRM", "DRM", "Drum" },
                    { 24, "GRS", "GRS", "Gross" },
                    { 25, "GMS", "GMS", "Gram" },
                    { 26, "KGS", "KGS", "Kilogram" },
                    { 27, "LTR", "LTR", "Litre" },
                    { 28, "MLT", "MLT", "Millilitre" },
                    { 29, "MTR", "MTR", "Meter" },
                    { 30, "MTS", "MTS", "Metric Ton" },
                    { 31, "PAC", "PAC", "Pack" },
                    { 32, "PRS", "PRS", "Pairs" },
                    { 33, "QTL", "QTL", "Quintal" },
                    { 34, "ROL", "ROL", "Roll" },
                    { 35, "SQM", "SQM", "Square Meter" },
                    { 36, "TBS", "TBS", "Tablet" },
                    { 37, "TIN", "TIN", "Tin" },
                    { 38, "TUB", "TUB", "Tube" },
                    { 39, "UNT", "UNT", "Unit" },
                    { 40, "YDS", "YDS", "Yard" },
                    { 50, "OTH", "OTH", "Others" }
                });

            // Inserts one row with UserId 1, UserName and UserRole both Admin, IsLoggedIn false
            // and every optional column null. The Password value is inserted as the literal shown,
            // with no transformation by the migration. A single-row InsertData takes a
            // one-dimensional object array.
            migrationBuilder.InsertData(
                table: "Users",
                columns: new[] { "UserId", "ContentType", "EmailId", "FileName", "IsLoggedIn", "LastLogInTime", "LastLogoutTime", "Password", "SessionToken", "SignImage", "UserCreateOn", "UserCreated", "UserModified", "UserModifiedOn", "UserName", "UserRole" },
                columnTypes: new[] { "int", "nvarchar(max)", "nvarchar(150)", "nvarchar(max)", "bit", "datetime2", "datetime2", "nvarchar(100)", "nvarchar(50)", "varbinary(max)", "datetime2", "nvarchar(30)", "nvarchar(30)", "datetime2", "nvarchar(100)", "nvarchar(50)" },
                values: new object[] { 1, null, "admin@depot.example", null, false, null, null, "jGl25bVBBBW96Qi9Te4V37Fnqchz/Eu4qB9vKrRIqRg=", null, null, null, null, null, null, "Admin", "Admin" });

            // This insert must come before the VesselVoys seed, whose row references VesselId
            // 99999 through FK_VesselVoys_Vessels_VesselId. In the other order, that insert would
            // be rejected.
            migrationBuilder.InsertData(
                table: "Vessels",
                columns: new[] { "VesselId", "AgentName", "EdiId", "UserCreated", "UserCreatedOn", "UserModified", "UserModifiedOn", "VesselName" },
                columnTypes: new[] { "int", "nvarchar(100)", "nvarchar(100)", "nvarchar(30)", "datetime2", "nvarchar(30)", "datetime2", "nvarchar(100)" },
                values: new object[] { 99999, null, null, null, null, null, null, "NIL" });

            // Seven rows, ids 1 to 7. The two-letter WashTypeName values fit the four-character
            // column and each Description fits 30 characters; Cost20 and Cost40 start null.
            migrationBuilder.InsertData(
                table: "WashTypes",
                columns: new[] { "WashTypeId", "Cost20", "Cost40", "Description", "WashTypeName" },
                columnTypes: new[] { "int", "decimal(10,2)", "decimal(10,2)", "nvarchar(30)", "nvarchar(4)" },
                values: new object[,]
                {
                    { 1, null, null, "Chemial Wash", "CW" },
                    { 2, null, null, "Damage+Chemial Wash", "DC" },
                    { 3, null, null, "Dmage+Sweep", "DS" },
                    { 4, null, null, "Damage+Water Wash", "DW" },
                    { 5, null, null, "Heavy Datamage", "HD" },
                    { 6, null, null, "Sweep Only", "SP" },
                    { 7, null, null, "Water Wash", "WW" }
                });

            // The NIL voyage gives Inwards.VesselVoyVoyageNo a valid value to point at. Every
            // column except VoyageNo and VesselId is null.
            migrationBuilder.InsertData(
                table: "VesselVoys",
                columns: new[] { "VoyageNo", "BerthedOn", "Injobno", "Outjobno", "UserCreated", "UserCreatedOn", "UserModified", "UserModifiedOn", "VesselId" },
                columnTypes: new[] { "varchar(10)", "datetime2", "nvarchar(15)", "nvarchar(15)", "nvarchar(30)", "datetime2", "nvarchar(30)", "datetime2", "int" },
                values: new object[] { "NIL", null, null, null, null, null, null, null, 99999 });

            // Indexes are added last: one per foreign-key column, plus a few lookup columns. SQL
            // Server does not index foreign-key columns on its own, and without these indexes a
            // delete from a principal table would scan the dependent table to check or cascade its
            // references.
            migrationBuilder.CreateIndex(
                name: "IX_AVStatuses_StackEntryId",
                table: "AVStatuses",
                column: "StackEntryId");

            // CustId is nullable, and null values are indexed as well, so a query for bookings
            // with no customer can use this index.
            migrationBuilder.CreateIndex(
                name: "IX_Bookings_CustId",
                table: "Bookings",
                column: "CustId");

            migrationBuilder.CreateIndex(
                name: "IX_Bookings_LineId",
                table: "Bookings",
                column: "LineId");

            // EntryOn, Status and VehicleNo are indexed for filtering even though none of them is
            // a foreign key; all three indexes are non-unique.
            migrationBuilder.CreateIndex(
                name: "IX_boxtoken_EntryOn",
                table: "boxtoken",
                column: "EntryOn");

            migrationBuilder.CreateIndex(
                name: "IX_boxtoken_LineId",
                table: "boxtoken",
                column: "LineId");

            migrationBuilder.CreateIndex(
                name: "IX_boxtoken_Status",
                table: "boxtoken",
                column: "Status");

            migrationBuilder.CreateIndex(
                name: "IX_boxtoken_VehicleNo",
                table: "boxtoken",
                column: "VehicleNo");

            // Used when an inward pass is deleted, to find status rows that still name it and
            // reject the delete.
            migrationBuilder.CreateIndex(
                name: "IX_ContStatuses_InPassId",
                table: "ContStatuses",
                column: "InPassId");

            migrationBuilder.CreateIndex(
                name: "IX_ContStatuses_InTranId",
                table: "ContStatuses",
                column: "InTranId");

            migrationBuilder.CreateIndex(
                name: "IX_DoOrders_LineId",
                table: "DoOrders",
                column: "LineId");

            migrationBuilder.CreateIndex(
                name: "IX_EstimateItems_ComponentId",
                table: "EstimateItems",
                column: "ComponentId");

            migrationBuilder.CreateIndex(
                name: "IX_EstimateItems_DamageId",
                table: "EstimateItems",
                column: "DamageId");

            // Used by the cascade from Estimates to find an estimate's lines.
            migrationBuilder.CreateIndex(
                name: "IX_EstimateItems_EstimateId",
                table: "EstimateItems",
                column: "EstimateId");

            migrationBuilder.CreateIndex(
                name: "IX_EstimateItems_RepairId",
                table: "EstimateItems",
                column: "RepairId");

            // Used by the restrict check when a survey line is deleted, including deletions
            // cascaded from the code tables.
            migrationBuilder.CreateIndex(
                name: "IX_EstimateItems_SurveyItemId",
                table: "EstimateItems",
                column: "SurveyItemId");

            migrationBuilder.CreateIndex(
                name: "IX_EstimateItems_UnitId",
                table: "EstimateItems",
                column: "UnitId");

            // Unique with the filter [ContainerNo] IS NOT NULL: at most one InTrans row in the
            // whole table may hold a given container number, while any number of rows may leave it
            // null. A second line for a container already present is rejected even under a
            // different inward pass, so reusing a number needs the old row's ContainerNo cleared
            // or the row removed first.
            migrationBuilder.CreateIndex(
                name: "IX_InTrans_ContainerNo",
                table: "InTrans",
                column: "ContainerNo",
                unique: true,
                filter: "[ContainerNo] IS NOT NULL");

            // Used to find the lines of an inward pass, and by the no-action check when a pass is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_InTrans_InPassId",
                table: "InTrans",
                column: "InPassId");

            migrationBuilder.CreateIndex(
                name: "IX_InTrans_WashTypeId",
                table: "InTrans",
                column: "WashTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_Inwards_CustId",
                table: "Inwards",
                column: "CustId");

            migrationBuilder.CreateIndex(
                name: "IX_Inwards_DriverId",
                table: "Inwards",
                column: "DriverId");

            migrationBuilder.CreateIndex(
                name: "IX_Inwards_LineId",
                table: "Inwards",
                column: "LineId");

            migrationBuilder.CreateIndex(
                name: "IX_Inwards_MoveId",
                table: "Inwards",
                column: "MoveId");

            migrationBuilder.CreateIndex(
                name: "IX_Inwards_PlaceId",
                table: "Inwards",
                column: "PlaceId");

            migrationBuilder.CreateIndex(
                name: "IX_Inwards_ShipperId",
                table: "Inwards",
                column: "ShipperId");

            migrationBuilder.CreateIndex(
                name: "IX_Inwards_TransId",
                table: "Inwards",
                column: "TransId");

            migrationBuilder.CreateIndex(
                name: "IX_Inwards_VesselId",
                table: "Inwards",
                column: "VesselId");

            // Supports the join from inward passes to VesselVoys and the check made when a voyage
            // is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Inwards_VesselVoyVoyageNo",
                table: "Inwards",
                column: "VesselVoyVoyageNo");

            // Used by the cascade from Outwards to find a pass's lines.
            migrationBuilder.CreateIndex(
                name: "IX_OutTrans_OutPassId",
                table: "OutTrans",
                column: "OutPassId");

            migrationBuilder.CreateIndex(
                name: "IX_OutTrans_SizeTypeId",
                table: "OutTrans",
                column: "SizeTypeId");

            // Used by the cascade from Customers into Outwards.
            migrationBuilder.CreateIndex(
                name: "IX_Outwards_CustId",
                table: "Outwards",
                column: "CustId");

            migrationBuilder.CreateIndex(
                name: "IX_Outwards_DriverId",
                table: "Outwards",
                column: "DriverId");

            migrationBuilder.CreateIndex(
                name: "IX_Outwards_LineId",
                table: "Outwards",
                column: "LineId");

            migrationBuilder.CreateIndex(
                name: "IX_Outwards_MoveId",
                table: "Outwards",
                column: "MoveId");

            migrationBuilder.CreateIndex(
                name: "IX_Outwards_PlaceId",
                table: "Outwards",
                column: "PlaceId");

            migrationBuilder.CreateIndex(
                name: "IX_Outwards_ShipperId",
                table: "Outwards",
                column: "ShipperId");

            migrationBuilder.CreateIndex(
                name: "IX_Outwards_TransId",
                table: "Outwards",
                column: "TransId");

            migrationBuilder.CreateIndex(
                name: "IX_Outwards_VesselId",
                table: "Outwards",
                column: "VesselId");

            migrationBuilder.CreateIndex(
                name: "IX_Seals_LineId",
                table: "Seals",
                column: "LineId");

            // Used by the cascades from StockGroups and, on the next index, from Units.
            migrationBuilder.CreateIndex(
                name: "IX_StockItems_StkGroupId",
                table: "StockItems",
                column: "StkGroupId");

            migrationBuilder.CreateIndex(
                name: "IX_StockItems_UnitId",
                table: "StockItems",
                column: "UnitId");

            // Used by the cascade from SurveyItems to find a survey line's images.
            migrationBuilder.CreateIndex(
                name: "IX_SurveyImages_SurveyItemId",
                table: "SurveyImages",
                column: "SurveyItemId");

            // This index and the four that follow back the five cascading code references of
            // SurveyItems.
            migrationBuilder.CreateIndex(
                name: "IX_SurveyItems_CompId",
                table: "SurveyItems",
                column: "CompId");

            migrationBuilder.CreateIndex(
                name: "IX_SurveyItems_DamageId",
                table: "SurveyItems",
                column: "DamageId");

            migrationBuilder.CreateIndex(
                name: "IX_SurveyItems_RepairId",
                table: "SurveyItems",
                column: "RepairId");

            migrationBuilder.CreateIndex(
                name: "IX_SurveyItems_LocationId",
                table: "SurveyItems",
                column: "LocationId");

            migrationBuilder.CreateIndex(
                name: "IX_SurveyItems_UnitId",
                table: "SurveyItems",
                column: "UnitId");

            // Not unique, so several tariff rows per liner are allowed.
            migrationBuilder.CreateIndex(
                name: "IX_Tariffs_LineId",
                table: "Tariffs",
                column: "LineId");

            // Used by the cascade from Vessels into VesselVoys.
            migrationBuilder.CreateIndex(
                name: "IX_VesselVoys_VesselId",
                table: "VesselVoys",
                column: "VesselId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table also drops its keys, indexes and seed rows, so no separate
            // DropIndex, DropForeignKey or DeleteData calls are needed. Each table is dropped
            // before every table it references; moving a drop ahead of a table that still
            // references it would make SQL Server refuse the drop. Running Down deletes all data
            // in these tables, not only the seeds.
            migrationBuilder.DropTable(
                name: "AVStatuses");

            migrationBuilder.DropTable(
                name: "Bookings");

            migrationBuilder.DropTable(
                name: "boxtoken");

            migrationBuilder.DropTable(
                name: "ContainerDepots");

            // ContStatuses references InTrans and Inwards, so it is dropped before both.
            migrationBuilder.DropTable(
                name: "ContStatuses");

            migrationBuilder.DropTable(
                name: "DoOrders");

            migrationBuilder.DropTable(
                name: "EdiQueue");

            migrationBuilder.DropTable(
                name: "Emails");

            // EstimateItems is dropped before Estimates, SurveyItems and the code tables it
            // references.
            migrationBuilder.DropTable(
                name: "EstimateItems");

            migrationBuilder.DropTable(
                name: "GstRates");

            migrationBuilder.DropTable(
                name: "LinerEdis");

            migrationBuilder.DropTable(
                name: "LoginHistories");

            // OutTrans is dropped before Outwards and SizeAndTypes.
            migrationBuilder.DropTable(
                name: "OutTrans");

            migrationBuilder.DropTable(
                name: "PtiStatuses");

            migrationBuilder.DropTable(
                name: "Receipts");

            migrationBuilder.DropTable(
                name: "remeconfig");

            // reptemplates is dropped before BaseTemplates, its principal.
            migrationBuilder.DropTable(
                name: "reptemplates");

            migrationBuilder.DropTable(
                name: "Seals");

            migrationBuilder.DropTable(
                name: "StockItems");

            // SurveyImages is dropped before SurveyItems.
            migrationBuilder.DropTable(
                name: "SurveyImages");

            migrationBuilder.DropTable(
                name: "Tariffs");

            migrationBuilder.DropTable(
                name: "Users");

            migrationBuilder.DropTable(
                name: "ZimEdiRow");

            // ContStackEntry can be dropped now that AVStatuses, its only dependent, is gone.
            migrationBuilder.DropTable(
                name: "ContStackEntry");

            // InTrans can be dropped once ContStatuses is gone, and must go before Inwards and
            // WashTypes.
            migrationBuilder.DropTable(
                name: "InTrans");

            migrationBuilder.DropTable(
                name: "Estimates");

            // Outwards is dropped after OutTrans and before all nine tables it references, from
            // Customers to Vessels.
            migrationBuilder.DropTable(
                name: "Outwards");

            // SizeAndTypes can be dropped now that OutTrans, the only table with a key to it, is
            // gone.
            migrationBuilder.DropTable(
                name: "SizeAndTypes");

            migrationBuilder.DropTable(
                name: "BaseTemplates");

            migrationBuilder.DropTable(
                name: "StockGroups");

            // SurveyItems is dropped after EstimateItems and SurveyImages, which reference it, and
            // before its five code tables.
            migrationBuilder.DropTable(
                name: "SurveyItems");

            // Inwards is dropped after InTrans and ContStatuses and before its principals,
            // VesselVoys included.
            migrationBuilder.DropTable(
                name: "Inwards");

            // WashTypes can be dropped after InTrans, its only dependent.
            migrationBuilder.DropTable(
                name: "WashTypes");

            migrationBuilder.DropTable(
                name: "Destinations");

            migrationBuilder.DropTable(
                name: "Components");

            migrationBuilder.DropTable(
                name: "Damages");

            migrationBuilder.DropTable(
                name: "Locations");

            migrationBuilder.DropTable(
                name: "Repairs");

            // Units is dropped only after StockItems, SurveyItems and EstimateItems, all of which
            // reference it.
            migrationBuilder.DropTable(
                name: "Units");

            // Customers is dropped after Bookings, Outwards and Inwards.
            migrationBuilder.DropTable(
                name: "Customers");

            migrationBuilder.DropTable(
                name: "Drivers");

            // Liners is dropped only after Bookings, boxtoken, DoOrders, Seals, Tariffs, Outwards
            // and Inwards are gone.
            migrationBuilder.DropTable(
                name: "Liners");

            migrationBuilder.DropTable(
                name: "Movements");

            migrationBuilder.DropTable(
                name: "Places");

            migrationBuilder.DropTable(
                name: "Shippers");

            migrationBuilder.DropTable(
                name: "Transporters");

            // VesselVoys is dropped after Inwards, which references it, and before Vessels.
            migrationBuilder.DropTable(
                name: "VesselVoys");

            // Vessels is dropped last, because VesselVoys, Inwards and Outwards all reference it.
            migrationBuilder.DropTable(
                name: "Vessels");
        }
    }
}
