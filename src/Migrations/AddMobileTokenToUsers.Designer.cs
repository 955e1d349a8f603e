#pragma warning disable CS8618

using System;
using Microsoft.EntityFrameworkCore;

namespace ZenbeRio.Migrations
{
    partial class AddMobileTokenToUsers
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(global::Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.8")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            global::Microsoft.EntityFrameworkCore.SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            modelBuilder.Entity("ZenbeRio.Data.Tables.AccTran", b =>
                {
                    b.Property<int>("TransId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("TransId"), 1L, 1);

                    b.Property<decimal>("Credit")
                        .HasColumnType("numeric(18,2)");

                    b.Property<int>("CustId")
                        .HasColumnType("int");

                    b.Property<decimal>("Debit")
                        .HasColumnType("numeric(18,2)");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)");

                    b.Property<string>("Reference")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<DateTime>("TransDate")
                        .HasColumnType("datetime2");

                    b.HasKey("TransId");

                    b.HasIndex("CustId");

                    b.ToTable("AccTrans");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.AvStatus", b =>
                {
                    b.Property<int>("AvStatusId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("AvStatusId"), 1L, 1);

                    b.Property<string>("ContStatus")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ContainerNo")
                        .IsRequired()
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)");

                    b.Property<int>("InPassId")
                        .HasColumnType("int");

                    b.Property<int>("StackEntryId")
                        .HasColumnType("int");

                    b.Property<DateTime?>("StatusTime")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("UserCreateOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("AvStatusId");

                    b.HasIndex("StackEntryId");

                    b.ToTable("AVStatuses");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.BaseTemplate", b =>
                {
                    b.Property<int>("BaseId")
                        .HasColumnType("int");

                    b.Property<string>("DispName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("RepField")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("RepName")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("BaseId");

                    b.ToTable("BaseTemplates");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Booking", b =>
                {
                    b.Property<int>("BookingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("BookingId"), 1L, 1);

                    b.Property<DateTime>("BookingDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("BookingNo")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("CustId")
                        .HasColumnType("int");

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<int?>("Tot20")
                        .HasColumnType("int");

                    b.Property<int?>("Tot40")
                        .HasColumnType("int");

                    b.Property<string>("UserCreated")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("BookingId");

                    b.HasIndex("CustId");

                    b.HasIndex("LineId");

                    b.ToTable("Bookings");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.BoxToken", b =>
                {
                    b.Property<long>("BoxTokenId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("BoxTokenId"), 1L, 1);

                    b.Property<string>("DriverMobile")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<string>("DriverName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<DateTime>("EntryOn")
                        .HasColumnType("datetime2");

                    b.Property<bool>("IsCancelled")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<int?>("LineId")
                        .HasColumnType("int");

                    b.Property<string>("OutPassNo")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<DateTime?>("OutPassOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("Remarks")
                        .HasMaxLength(500)
                        .HasColumnType("nvarchar(500)");

                    b.Property<string>("Status")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasDefaultValue("PENDING");

                    b.Property<DateTime>("TokenDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("TokenNo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<int>("TokenSlNo")
                        .HasColumnType("int");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<DateTime>("UserCreatedOn")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("GETDATE()");

                    b.Property<string>("UserModified")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("VehicleNo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.HasKey("BoxTokenId");

                    b.HasIndex("EntryOn");

                    b.HasIndex("LineId");

                    b.HasIndex("Status");

                    b.HasIndex("VehicleNo");

                    b.ToTable("boxtoken", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Component", b =>
                {
                    b.Property<string>("CompId")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("CompName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Group")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("CompId");

                    b.ToTable("Components");

                    b.HasData(
                        new
                        {
                            CompId = "CFG",
                            CompName = "Corner Casting",
                            Group = "Corner"
                        },
                        new
                        {
                            CompId = "CPI",
                            CompName = "Corner Post - Inner",
                            Group = "Corner"
                        },
                        new
                        {
                            CompId = "CPO",
                            CompName = "Corner Post - Outer",
                            Group = "Corner"
                        },
                        new
                        {
                            CompId = "CPA",
                            CompName = "Corner Post Assembly",
                            Group = "Corner"
                        },
                        new
                        {
                            CompId = "DAH",
                            CompName = "Door Complete - With Hardware",
                            Group = "Door"
                        },
                        new
                        {
                            CompId = "DAA",
                            CompName = "Door Complete - Without Hardware",
                            Group = "Door"
                        },
                        new
                        {
                            CompId = "DHC",
                            CompName = "Handle Catch",
                            Group = "Door"
                        },
                        new
                        {
                            CompId = "DHR",
                            CompName = "Handle Retainer",
                            Group = "Door"
                        },
                        new
                        {
                            CompId = "LBA",
                            CompName = "Locking Bar Assembly",
                            Group = "Locking"
                        },
                        new
                        {
                            CompId = "LBR",
                            CompName = "Locking Bar Tube/Rod",
                            Group = "Locking"
                        },
                        new
                        {
                            CompId = "DHL",
                            CompName = "Locking Handle Assembly",
                            Group = "Locking"
                        },
                        new
                        {
                            CompId = "PAA",
                            CompName = "Panel",
                            Group = "Panel"
                        },
                        new
                        {
                            CompId = "PSC",
                            CompName = "Roof Steel Corrugated Complete",
                            Group = "Panel"
                        },
                        new
                        {
                            CompId = "RAA",
                            CompName = "Roof Steel Flat Complete",
                            Group = "Panel"
                        },
                        new
                        {
                            CompId = "FWA",
                            CompName = "Floor - Plywood Assembly",
                            Group = "Floor"
                        },
                        new
                        {
                            CompId = "FPB",
                            CompName = "Floor - Plank",
                            Group = "Floor"
                        },
                        new
                        {
                            CompId = "FLP",
                            CompName = "Floor - Laminated",
                            Group = "Floor"
                        },
                        new
                        {
                            CompId = "FSP",
                            CompName = "Floor - Steel Plate",
                            Group = "Floor"
                        },
                        new
                        {
                            CompId = "RLA",
                            CompName = "Rail Assembly",
                            Group = "Rail"
                        },
                        new
                        {
                            CompId = "BRL",
                            CompName = "Bottom Rail Assembly",
                            Group = "Rail"
                        },
                        new
                        {
                            CompId = "RRT",
                            CompName = "Top Rail - Swinging",
                            Group = "Rail"
                        },
                        new
                        {
                            CompId = "GTO",
                            CompName = "Gasket",
                            Group = "Gasket"
                        },
                        new
                        {
                            CompId = "GTA",
                            CompName = "Gasket Assembly",
                            Group = "Gasket"
                        },
                        new
                        {
                            CompId = "CMA",
                            CompName = "Crossmember Assembly",
                            Group = "Structure"
                        },
                        new
                        {
                            CompId = "FSA",
                            CompName = "Floor Support Angle",
                            Group = "Structure"
                        },
                        new
                        {
                            CompId = "LSB",
                            CompName = "Lashing Bar",
                            Group = "Lashing"
                        },
                        new
                        {
                            CompId = "LSR",
                            CompName = "Lashing Rings",
                            Group = "Lashing"
                        },
                        new
                        {
                            CompId = "TUA",
                            CompName = "Tunnel Assembly",
                            Group = "Tunnel"
                        },
                        new
                        {
                            CompId = "TUB",
                            CompName = "Bolster",
                            Group = "Tunnel"
                        },
                        new
                        {
                            CompId = "MCE",
                            CompName = "ACEP",
                            Group = "Marking"
                        },
                        new
                        {
                            CompId = "MCA",
                            CompName = "Caution Marking",
                            Group = "Marking"
                        },
                        new
                        {
                            CompId = "MCC",
                            CompName = "Country Code",
                            Group = "Marking"
                        },
                        new
                        {
                            CompId = "MFS",
                            CompName = "All Markings",
                            Group = "Marking"
                        },
                        new
                        {
                            CompId = "VRA",
                            CompName = "Ventilator Assembly",
                            Group = "Accessory"
                        },
                        new
                        {
                            CompId = "RBO",
                            CompName = "Roof Bow",
                            Group = "Roof"
                        },
                        new
                        {
                            CompId = "RBH",
                            CompName = "Roof Bow Holder",
                            Group = "Roof"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.ContStackEntry", b =>
                {
                    b.Property<int>("StackEntryId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("StackEntryId"), 1L, 1);

                    b.Property<string>("ContainerNo")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("Level")
                        .HasColumnType("int");

                    b.Property<DateTime>("PlacedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("StackEntryId");

                    b.ToTable("ContStackEntry");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.ContStatus", b =>
                {
                    b.Property<int>("ContStatusId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("ContStatusId"), 1L, 1);

                    b.Property<string>("BoxStatus")
                        .IsRequired()
                        .HasMaxLength(2)
                        .HasColumnType("nvarchar(2)");

                    b.Property<string>("ContainerNo")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("InPassId")
                        .HasColumnType("int");

                    b.Property<int>("InTranId")
                        .HasColumnType("int");

                    b.Property<DateTime>("StatusDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserCreated")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("ContStatusId");

                    b.HasIndex("InPassId");

                    b.HasIndex("InTranId");

                    b.ToTable("ContStatuses", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.ContainerDepot", b =>
                {
                    b.Property<int>("DepotId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("DepotId"), 1L, 1);

                    b.Property<string>("City")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("ContactName")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("ContactNo")
                        .HasMaxLength(21)
                        .HasColumnType("nvarchar(21)");

                    b.Property<string>("DepotName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Depotadd01")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Depotadd02")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Depotadd03")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Emailid")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Gstno")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("Panno")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("State")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("Zipcode")
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)");

                    b.HasKey("DepotId");

                    b.ToTable("ContainerDepots");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Customer", b =>
                {
                    b.Property<int>("CustId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("CustId"), 1L, 1);

                    b.Property<string>("CCEmailid")
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)");

                    b.Property<string>("City")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("ContactName")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("ContactNo")
                        .HasMaxLength(21)
                        .HasColumnType("nvarchar(21)");

                    b.Property<string>("CustName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Custadd01")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Custadd02")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Custadd03")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Emailid")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)");

                    b.Property<string>("Gstno")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<decimal>("OpCr")
                        .HasColumnType("numeric(18,2)")
                        .HasColumnName("Op_Cr");

                    b.Property<decimal>("OpDr")
                        .HasColumnType("numeric(18,2)")
                        .HasColumnName("Op_Dr");

                    b.Property<string>("Panno")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("State")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("Zipcode")
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)");

                    b.HasKey("CustId");

                    b.ToTable("Customers");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Damage", b =>
                {
                    b.Property<string>("DamageId")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("DamageName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.HasKey("DamageId");

                    b.ToTable("Damages");

                    b.HasData(
                        new
                        {
                            DamageId = "BT",
                            DamageName = "Bent"
                        },
                        new
                        {
                            DamageId = "BW",
                            DamageName = "Bowed"
                        },
                        new
                        {
                            DamageId = "BR",
                            DamageName = "Broken/Split"
                        },
                        new
                        {
                            DamageId = "BN",
                            DamageName = "Burned"
                        },
                        new
                        {
                            DamageId = "CT",
                            DamageName = "Contaminated"
                        },
                        new
                        {
                            DamageId = "CO",
                            DamageName = "Corroded/Rusted"
                        },
                        new
                        {
                            DamageId = "CK",
                            DamageName = "Cracked"
                        },
                        new
                        {
                            DamageId = "CU",
                            DamageName = "Cut"
                        },
                        new
                        {
                            DamageId = "DB",
                            DamageName = "Debris/Dunage"
                        },
                        new
                        {
                            DamageId = "DL",
                            DamageName = "Delaminated"
                        },
                        new
                        {
                            DamageId = "DT",
                            DamageName = "Dent"
                        },
                        new
                        {
                            DamageId = "DY",
                            DamageName = "Dirty"
                        },
                        new
                        {
                            DamageId = "ML",
                            DamageName = "Foreign Marking(s)"
                        },
                        new
                        {
                            DamageId = "GD",
                            DamageName = "Gouged"
                        },
                        new
                        {
                            DamageId = "HO",
                            DamageName = "Holed"
                        },
                        new
                        {
                            DamageId = "IR",
                            DamageName = "Improper Repair"
                        },
                        new
                        {
                            DamageId = "LO",
                            DamageName = "Loose Component"
                        },
                        new
                        {
                            DamageId = "MS",
                            DamageName = "Missing/Lost Component"
                        },
                        new
                        {
                            DamageId = "NL",
                            DamageName = "Nails In Floor"
                        },
                        new
                        {
                            DamageId = "ZZ",
                            DamageName = "No Damage Code"
                        },
                        new
                        {
                            DamageId = "OR",
                            DamageName = "Odor"
                        },
                        new
                        {
                            DamageId = "OL",
                            DamageName = "Oil - Saturated"
                        },
                        new
                        {
                            DamageId = "OS",
                            DamageName = "Oil - Stains"
                        },
                        new
                        {
                            DamageId = "OD",
                            DamageName = "Out of Inspection Date"
                        },
                        new
                        {
                            DamageId = "PF",
                            DamageName = "Paint Failure"
                        },
                        new
                        {
                            DamageId = "GT",
                            DamageName = "Remove Glue & Tape"
                        },
                        new
                        {
                            DamageId = "RO",
                            DamageName = "Rotted"
                        },
                        new
                        {
                            DamageId = "SA",
                            DamageName = "Scratched/Abraded"
                        },
                        new
                        {
                            DamageId = "FZ",
                            DamageName = "Seized, Frozen"
                        },
                        new
                        {
                            DamageId = "WT",
                            DamageName = "Wear and Tear"
                        },
                        new
                        {
                            DamageId = "WM",
                            DamageName = "Wrong Material"
                        },
                        new
                        {
                            DamageId = "PI",
                            DamageName = "Pushed In"
                        },
                        new
                        {
                            DamageId = "PO",
                            DamageName = "Pushed Out"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Destination", b =>
                {
                    b.Property<int>("DestId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("DestId"), 1L, 1);

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("DestName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("EdiId")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<DateTime?>("UserCreateOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("DestId");

                    b.ToTable("Destinations");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.DoOrder", b =>
                {
                    b.Property<string>("DoOrderId")
                        .HasColumnType("nvarchar(450)");

                    b.Property<DateTime>("DoDate")
                        .HasColumnType("datetime2");

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<int?>("Tot20")
                        .HasColumnType("int");

                    b.Property<int?>("Tot40")
                        .HasColumnType("int");

                    b.Property<string>("UserCreated")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("DoOrderId");

                    b.HasIndex("LineId");

                    b.ToTable("DoOrders", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Driver", b =>
                {
                    b.Property<int>("DriverId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("DriverId"), 1L, 1);

                    b.Property<string>("AadhaarNo")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<string>("ContactNo")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<string>("DriverName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("LicenseNo")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("DriverId");

                    b.ToTable("Drivers");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.EdiQueue", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    b.Property<string>("ContainerNo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<DateTime>("CreatedDate")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("GETDATE()");

                    b.Property<long?>("InPassId")
                        .HasColumnType("bigint");

                    b.Property<bool>("IsSent")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<string>("LastError")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MessageContent")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MessageType")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<long?>("OutPassId")
                        .HasColumnType("bigint");

                    b.Property<int>("RetryCount")
                        .HasColumnType("int");

                    b.Property<DateTime?>("SentDate")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.ToTable("EdiQueue", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Email", b =>
                {
                    b.Property<string>("EmailId")
                        .HasColumnType("nvarchar(450)");

                    b.Property<string>("DisplayName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("EnableSsl")
                        .HasColumnType("bit");

                    b.Property<bool>("ImapEnableSsl")
                        .HasColumnType("bit");

                    b.Property<int>("ImapPort")
                        .HasColumnType("int");

                    b.Property<string>("ImapServer")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Password")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Signature")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("SmtpPort")
                        .HasColumnType("int");

                    b.Property<string>("SmtpServer")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("EmailId");

                    b.ToTable("Emails");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Estimate", b =>
                {
                    b.Property<int>("EstimateId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("EstimateId"), 1L, 1);

                    b.Property<string>("ContainerNo")
                        .IsRequired()
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)");

                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("EstimateDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("EstimateNo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<decimal>("GrandTotal")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int>("InPassId")
                        .HasColumnType("int");

                    b.Property<int>("LinerId")
                        .HasColumnType("int");

                    b.Property<DateTime?>("ModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("Status")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<decimal>("TotalAssessable")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("TotalGst")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.HasKey("EstimateId");

                    b.ToTable("Estimates");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.EstimateItem", b =>
                {
                    b.Property<int>("EstimateItemId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("EstimateItemId"), 1L, 1);

                    b.Property<decimal>("AssessableValue")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("ComponentId")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("DamageId")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<int>("EstimateId")
                        .HasColumnType("int");

                    b.Property<decimal>("GrandTotal")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("GstAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("GstPercent")
                        .HasColumnType("decimal(5,2)");

                    b.Property<bool>("IsApproved")
                        .HasColumnType("bit");

                    b.Property<decimal>("LabourCost")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("Length")
                        .HasColumnType("decimal(18,3)");

                    b.Property<string>("LocationId")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<decimal>("ManHourRate")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("ManHoursUsed")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("MaterialCost")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("MaterialQty")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("MaterialRate")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("Qty")
                        .HasColumnType("decimal(18,3)");

                    b.Property<string>("RepairId")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("Responsibility")
                        .HasMaxLength(2)
                        .HasColumnType("nvarchar(2)");

                    b.Property<int?>("SurveyItemId")
                        .HasColumnType("int");

                    b.Property<int?>("UnitId")
                        .HasColumnType("int");

                    b.Property<decimal>("Width")
                        .HasColumnType("decimal(18,3)");

                    b.HasKey("EstimateItemId");

                    b.HasIndex("ComponentId");

                    b.HasIndex("DamageId");

                    b.HasIndex("EstimateId");

                    b.HasIndex("RepairId");

                    b.HasIndex("SurveyItemId");

                    b.HasIndex("UnitId");

                    b.ToTable("EstimateItems");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.GstRate", b =>
                {
                    b.Property<int>("GstId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("GstId"), 1L, 1);

                    b.Property<decimal>("CGstPer")
                        .HasColumnType("decimal(5,2)");

                    b.Property<decimal>("GstPer")
                        .HasColumnType("decimal(5,2)");

                    b.Property<decimal>("IGstPer")
                        .HasColumnType("decimal(5,2)");

                    b.Property<decimal>("SGstPer")
                        .HasColumnType("decimal(5,2)");

                    b.HasKey("GstId");

                    b.ToTable("GstRates", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.InTran", b =>
                {
                    b.Property<int>("InTranId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("InTranId"), 1L, 1);

                    b.Property<int?>("BookingId")
                        .HasColumnType("int");

                    b.Property<double?>("Cbm")
                        .HasColumnType("float");

                    b.Property<string>("ContainerNo")
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)");

                    b.Property<string>("DLRemarks")
                        .HasMaxLength(150)
                        .HasColumnType("nvarchar(150)");

                    b.Property<string>("DontLift")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.Property<DateTime?>("DontLiftOff")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("DontLiftOn")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("GOHDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("Grade")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<double?>("GrossWt")
                        .HasColumnType("float");

                    b.Property<int?>("InPassId")
                        .HasColumnType("int");

                    b.Property<double>("LORate")
                        .HasColumnType("float");

                    b.Property<string>("LORemarks")
                        .HasMaxLength(150)
                        .HasColumnType("nvarchar(150)");

                    b.Property<string>("Location")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<string>("MailSent")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.Property<DateTime?>("MailSentOn")
                        .HasColumnType("datetime2");

                    b.Property<int?>("MfgMonth")
                        .HasColumnType("int");

                    b.Property<int?>("MfgYear")
                        .HasColumnType("int");

                    b.Property<int?>("OutPassId")
                        .HasColumnType("int");

                    b.Property<DateTime?>("PTIDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("PTIHours")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("PTITemp")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Remarks")
                        .HasMaxLength(150)
                        .HasColumnType("nvarchar(150)");

                    b.Property<string>("SealNo")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<int>("Serial")
                        .HasColumnType("int");

                    b.Property<int?>("SizeTypeId")
                        .HasColumnType("int");

                    b.Property<string>("Status")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<double?>("TareWt")
                        .HasColumnType("float");

                    b.Property<double?>("WashCost")
                        .HasColumnType("float");

                    b.Property<DateTime?>("WashDate")
                        .HasColumnType("datetime2");

                    b.Property<int?>("WashTypeId")
                        .HasColumnType("int");

                    b.HasKey("InTranId");

                    b.HasIndex("ContainerNo")
                        .IsUnique()
                        .HasFilter("[ContainerNo] IS NOT NULL");

                    b.HasIndex("InPassId");

                    b.HasIndex("WashTypeId");

                    b.ToTable("InTrans");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Inward", b =>
                {
                    b.Property<int>("InPassId")
                        .HasColumnType("int");

                    b.Property<string>("BLNo")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("CargoDesc")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<int?>("CustId")
                        .HasColumnType("int");

                    b.Property<int?>("DepotId")
                        .HasColumnType("int");

                    b.Property<DateTime?>("DoDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("DoNumber")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("DriverContact")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<int?>("DriverId")
                        .HasColumnType("int");

                    b.Property<DateTime>("InPassDate")
                        .HasColumnType("datetime2(0)");

                    b.Property<int?>("LineId")
                        .HasColumnType("int");

                    b.Property<int>("MoveId")
                        .HasColumnType("int");

                    b.Property<string>("PayMode")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<string>("PayRef")
                        .HasMaxLength(16)
                        .HasColumnType("nvarchar(16)");

                    b.Property<int?>("PlaceId")
                        .HasColumnType("int");

                    b.Property<int?>("ShipperId")
                        .HasColumnType("int");

                    b.Property<int>("TokenNo")
                        .HasColumnType("int");

                    b.Property<int?>("TransId")
                        .HasColumnType("int");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("VehicleNo")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<int?>("VesselId")
                        .HasColumnType("int");

                    b.Property<string>("VesselVoyVoyageNo")
                        .HasColumnType("varchar(10)");

                    b.Property<string>("VoyageNo")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.HasKey("InPassId");

                    b.HasIndex("CustId");

                    b.HasIndex("DriverId");

                    b.HasIndex("LineId");

                    b.HasIndex("MoveId");

                    b.HasIndex("PlaceId");

                    b.HasIndex("ShipperId");

                    b.HasIndex("TransId");

                    b.HasIndex("VesselId");

                    b.HasIndex("VesselVoyVoyageNo");

                    b.ToTable("Inwards");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Liner", b =>
                {
                    b.Property<int>("LineId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("LineId"), 1L, 1);

                    b.Property<string>("AuthorId")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("ContactNo")
                        .HasMaxLength(25)
                        .HasColumnType("nvarchar(25)");

                    b.Property<string>("ContactPerson")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<int>("CustId")
                        .HasColumnType("int");

                    b.Property<string>("EmailId")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<bool>("IsLinerEdi")
                        .HasColumnType("bit");

                    b.Property<string>("IsoCheck")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.Property<string>("LineName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<decimal?>("ManHourRate")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Rate20")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Rate40")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("SealPreFix")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SealSuffix")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("LineId");

                    b.ToTable("Liners");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.LinerEdi", b =>
                {
                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<string>("LineName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("LocationId")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("OperatorId")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("PortId")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("ReceiverId")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.HasKey("LineId");

                    b.ToTable("LinerEdis", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.LinerStockSummaryDetail", b =>
                {
                    b.Property<int>("In20")
                        .HasColumnType("int");

                    b.Property<int>("In40")
                        .HasColumnType("int");

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<string>("LineName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("Op20")
                        .HasColumnType("int");

                    b.Property<int>("Op40")
                        .HasColumnType("int");

                    b.Property<int>("Out20")
                        .HasColumnType("int");

                    b.Property<int>("Out40")
                        .HasColumnType("int");

                    b.Property<int>("SlNo")
                        .HasColumnType("int");

                    b.Property<int>("Tot20")
                        .HasColumnType("int");

                    b.Property<int>("Tot40")
                        .HasColumnType("int");

                    b.ToTable((string)null);

                    b.ToView("LineStocks", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Location", b =>
                {
                    b.Property<string>("LocationId")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("LocationName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.HasKey("LocationId");

                    b.ToTable("Locations");

                    b.HasData(
                        new
                        {
                            LocationId = "RP",
                            LocationName = "Roof Panel"
                        },
                        new
                        {
                            LocationId = "RSP",
                            LocationName = "Right Side Panel"
                        },
                        new
                        {
                            LocationId = "LSP",
                            LocationName = "Left Side Panel"
                        },
                        new
                        {
                            LocationId = "FRP",
                            LocationName = "Front Panel"
                        },
                        new
                        {
                            LocationId = "DRP",
                            LocationName = "Door Panel"
                        },
                        new
                        {
                            LocationId = "DRL",
                            LocationName = "Door Left"
                        },
                        new
                        {
                            LocationId = "DRR",
                            LocationName = "Door Right"
                        },
                        new
                        {
                            LocationId = "DRA",
                            LocationName = "Door Assembly"
                        },
                        new
                        {
                            LocationId = "TRL",
                            LocationName = "Top Rail"
                        },
                        new
                        {
                            LocationId = "BRL",
                            LocationName = "Bottom Rail"
                        },
                        new
                        {
                            LocationId = "SRL",
                            LocationName = "Side Rail"
                        },
                        new
                        {
                            LocationId = "FLR",
                            LocationName = "Floor"
                        },
                        new
                        {
                            LocationId = "FRA",
                            LocationName = "Floor Area"
                        },
                        new
                        {
                            LocationId = "COR",
                            LocationName = "Corner Post"
                        },
                        new
                        {
                            LocationId = "FLC",
                            LocationName = "Front Left Corner"
                        },
                        new
                        {
                            LocationId = "FRC",
                            LocationName = "Front Right Corner"
                        },
                        new
                        {
                            LocationId = "RLC",
                            LocationName = "Rear Left Corner"
                        },
                        new
                        {
                            LocationId = "RRC",
                            LocationName = "Rear Right Corner"
                        },
                        new
                        {
                            LocationId = "FRM",
                            LocationName = "Frame"
                        },
                        new
                        {
                            LocationId = "FRT",
                            LocationName = "Front Frame"
                        },
                        new
                        {
                            LocationId = "RRF",
                            LocationName = "Roof Frame"
                        },
                        new
                        {
                            LocationId = "RBO",
                            LocationName = "Roof Bow Area"
                        },
                        new
                        {
                            LocationId = "GSK",
                            LocationName = "Gasket Area"
                        },
                        new
                        {
                            LocationId = "SEA",
                            LocationName = "Seal Area"
                        },
                        new
                        {
                            LocationId = "LOC",
                            LocationName = "Locking Area"
                        },
                        new
                        {
                            LocationId = "LBA",
                            LocationName = "Locking Bar Area"
                        },
                        new
                        {
                            LocationId = "LHA",
                            LocationName = "Handle Area"
                        },
                        new
                        {
                            LocationId = "HNG",
                            LocationName = "Hinge Area"
                        },
                        new
                        {
                            LocationId = "STR",
                            LocationName = "Structural Area"
                        },
                        new
                        {
                            LocationId = "UND",
                            LocationName = "Under Structure"
                        },
                        new
                        {
                            LocationId = "TUN",
                            LocationName = "Tunnel Area"
                        },
                        new
                        {
                            LocationId = "LSH",
                            LocationName = "Lashing Area"
                        },
                        new
                        {
                            LocationId = "MRK",
                            LocationName = "Marking Area"
                        },
                        new
                        {
                            LocationId = "ACC",
                            LocationName = "Accessories Area"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.LoginHistory", b =>
                {
                    b.Property<int>("LoginId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("LoginId"), 1L, 1);

                    b.Property<string>("Browser")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ComputerName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("IPAddress")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LoginTime")
                        .HasColumnType("datetime2");

                    b.Property<int>("UserId")
                        .HasColumnType("int");

                    b.Property<string>("UserName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("LoginId");

                    b.ToTable("LoginHistories");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Movement", b =>
                {
                    b.Property<int>("MoveId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("MoveId"), 1L, 1);

                    b.Property<string>("MoveName")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<string>("MoveType")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.Property<string>("MscMc")
                        .HasMaxLength(5)
                        .HasColumnType("nvarchar(5)");

                    b.HasKey("MoveId");

                    b.ToTable("Movements");

                    b.HasData(
                        new
                        {
                            MoveId = 1,
                            MoveName = "By Road",
                            MoveType = "IN",
                            MscMc = "MIR"
                        },
                        new
                        {
                            MoveId = 2,
                            MoveName = "By Wagon",
                            MoveType = "IN",
                            MscMc = "MIP"
                        },
                        new
                        {
                            MoveId = 3,
                            MoveName = "From Vessel",
                            MoveType = "IN",
                            MscMc = "MIR"
                        },
                        new
                        {
                            MoveId = 4,
                            MoveName = "HDS",
                            MoveType = "IN",
                            MscMc = "MTIN"
                        },
                        new
                        {
                            MoveId = 5,
                            MoveName = "FDS",
                            MoveType = "IN",
                            MscMc = "DVAN"
                        },
                        new
                        {
                            MoveId = 6,
                            MoveName = "Return",
                            MoveType = "IN",
                            MscMc = "RET"
                        },
                        new
                        {
                            MoveId = 7,
                            MoveName = "LEASE",
                            MoveType = "OUT",
                            MscMc = "DEV"
                        },
                        new
                        {
                            MoveId = 8,
                            MoveName = "OFF HIRE",
                            MoveType = "OUT",
                            MscMc = "FST"
                        },
                        new
                        {
                            MoveId = 9,
                            MoveName = "HS",
                            MoveType = "OUT",
                            MscMc = "VAN"
                        },
                        new
                        {
                            MoveId = 10,
                            MoveName = "TO ROAD",
                            MoveType = "OUT",
                            MscMc = "MOR"
                        },
                        new
                        {
                            MoveId = 11,
                            MoveName = "TO WAGON",
                            MoveType = "OUT",
                            MscMc = "MOT"
                        },
                        new
                        {
                            MoveId = 12,
                            MoveName = "TO VESSEL",
                            MoveType = "OUT",
                            MscMc = "MOR"
                        },
                        new
                        {
                            MoveId = 13,
                            MoveName = "TO WAGON",
                            MoveType = "OUT",
                            MscMc = "MOT"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.OutTran", b =>
                {
                    b.Property<int>("OutTranId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("OutTranId"), 1L, 1);

                    b.Property<double?>("Cbm")
                        .HasColumnType("float");

                    b.Property<string>("ContainerNo")
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)");

                    b.Property<int>("InPassId")
                        .HasColumnType("int");

                    b.Property<double?>("LORate")
                        .HasColumnType("float");

                    b.Property<string>("MailSent")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.Property<DateTime?>("MailSentOn")
                        .HasColumnType("datetime2");

                    b.Property<int>("OutPassId")
                        .HasColumnType("int");

                    b.Property<double>("PayLoad")
                        .HasColumnType("float");

                    b.Property<string>("Remarks")
                        .HasMaxLength(150)
                        .HasColumnType("nvarchar(150)");

                    b.Property<string>("SealNo")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<int>("Serial")
                        .HasColumnType("int");

                    b.Property<int?>("SizeTypeId")
                        .HasColumnType("int");

                    b.Property<string>("Status")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.HasKey("OutTranId");

                    b.HasIndex("OutPassId");

                    b.HasIndex("SizeTypeId");

                    b.ToTable("OutTrans");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Outward", b =>
                {
                    b.Property<int>("OutPassId")
                        .HasColumnType("int");

                    b.Property<string>("BookedAt")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("BookingNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("CargoDesc")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<int>("CustId")
                        .HasColumnType("int");

                    b.Property<int?>("DepotId")
                        .HasColumnType("int");

                    b.Property<int>("DestId")
                        .HasColumnType("int");

                    b.Property<string>("DriverContact")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<int?>("DriverId")
                        .HasColumnType("int");

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<int>("MoveId")
                        .HasColumnType("int");

                    b.Property<DateTime>("OutPassDate")
                        .HasColumnType("datetime2(0)");

                    b.Property<string>("PayMode")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<string>("PayRef")
                        .HasMaxLength(16)
                        .HasColumnType("nvarchar(16)");

                    b.Property<int>("PlaceId")
                        .HasColumnType("int");

                    b.Property<int>("ShipperId")
                        .HasColumnType("int");

                    b.Property<int>("TokenNo")
                        .HasColumnType("int");

                    b.Property<int>("TransId")
                        .HasColumnType("int");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("VehicleNo")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<int?>("VesselId")
                        .HasColumnType("int");

                    b.Property<string>("VoyageNo")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("OutPassId");

                    b.HasIndex("CustId");

                    b.HasIndex("DestId");

                    b.HasIndex("DriverId");

                    b.HasIndex("LineId");

                    b.HasIndex("MoveId");

                    b.HasIndex("PlaceId");

                    b.HasIndex("ShipperId");

                    b.HasIndex("TransId");

                    b.HasIndex("VesselId");

                    b.ToTable("Outwards");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Place", b =>
                {
                    b.Property<int>("PlaceId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("PlaceId"), 1L, 1);

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("EdiCfsOutId")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("EdiInId")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("EdiOutId")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("IsCfs")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.Property<string>("PlaceName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("PlaceId");

                    b.ToTable("Places");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.PtiStatus", b =>
                {
                    b.Property<int>("InPassId")
                        .HasColumnType("int");

                    b.Property<string>("PtiHours")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<string>("PtiTemp")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<DateTime>("StatusDate")
                        .HasColumnType("datetime2");

                    b.ToTable("PtiStatuses", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Receipt", b =>
                {
                    b.Property<int>("ReceiptId")
                        .HasColumnType("int");

                    b.Property<decimal>("AssValue")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("CGstAmt")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("CGstPer")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int>("CustId")
                        .HasColumnType("int");

                    b.Property<decimal>("IGstAmt")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("IGstPer")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("InPassId")
                        .HasColumnType("int");

                    b.Property<decimal>("LiftOff20")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("LiftOff40")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("LiftOn20")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("LiftOn40")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("MoveType")
                        .HasColumnType("nvarchar(max)");

                    b.Property<decimal>("NettAmt")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("OutPassId")
                        .HasColumnType("int");

                    b.Property<string>("PayMode")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<string>("PayRef")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<decimal>("ROff")
                        .HasColumnType("decimal(5,2)");

                    b.Property<DateTime>("ReceiptDate")
                        .HasColumnType("datetime2");

                    b.Property<decimal>("SGstAmt")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal>("SGstPer")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int>("Tot20")
                        .HasColumnType("int");

                    b.Property<int>("Tot40")
                        .HasColumnType("int");

                    b.HasKey("ReceiptId");

                    b.ToTable("Receipts");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.RemeConfig", b =>
                {
                    b.Property<int>("RemeConfigId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("RemeConfigId"), 1L, 1);

                    b.Property<string>("ConfigGroup")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("ConfigKey")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("ConfigValue")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<int?>("DepotId")
                        .HasColumnType("int");

                    b.Property<string>("DisplayName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<bool>("IsActive")
                        .HasColumnType("bit");

                    b.Property<string>("ModuleName")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.HasKey("RemeConfigId");

                    b.ToTable("remeconfig");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.RepTemplate", b =>
                {
                    b.Property<int>("BaseId")
                        .HasColumnType("int");

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<string>("DispName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("RepField")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("RepName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("SerialNo")
                        .HasColumnType("int");

                    b.HasKey("BaseId", "LineId");

                    b.ToTable("reptemplates", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Repair", b =>
                {
                    b.Property<string>("RepairId")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("RepairName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.HasKey("RepairId");

                    b.ToTable("Repairs");

                    b.HasData(
                        new
                        {
                            RepairId = "AB",
                            RepairName = "Abrasive Clean and Paint"
                        },
                        new
                        {
                            RepairId = "CC",
                            RepairName = "Chemical Cleaning"
                        },
                        new
                        {
                            RepairId = "DO",
                            RepairName = "Deodorize"
                        },
                        new
                        {
                            RepairId = "FR",
                            RepairName = "Free Seized Component(s)"
                        },
                        new
                        {
                            RepairId = "GW",
                            RepairName = "Grind and Weld"
                        },
                        new
                        {
                            RepairId = "IT",
                            RepairName = "Insert"
                        },
                        new
                        {
                            RepairId = "LC",
                            RepairName = "Lubricate"
                        },
                        new
                        {
                            RepairId = "PA",
                            RepairName = "Paint"
                        },
                        new
                        {
                            RepairId = "PR",
                            RepairName = "Refurbishment"
                        },
                        new
                        {
                            RepairId = "PT",
                            RepairName = "Patch"
                        },
                        new
                        {
                            RepairId = "VM",
                            RepairName = "Preventive Maintenance"
                        },
                        new
                        {
                            RepairId = "RC",
                            RepairName = "Recondition/Refurbish"
                        },
                        new
                        {
                            RepairId = "FT",
                            RepairName = "Refit"
                        },
                        new
                        {
                            RepairId = "RR",
                            RepairName = "Remove and Refit"
                        },
                        new
                        {
                            RepairId = "RP",
                            RepairName = "Remove and Replace Component(s)"
                        },
                        new
                        {
                            RepairId = "RM",
                            RepairName = "Remove Component (without replacement)"
                        },
                        new
                        {
                            RepairId = "GT",
                            RepairName = "Remove Glue and/or Tape"
                        },
                        new
                        {
                            RepairId = "MV",
                            RepairName = "Remove Marks/Nails"
                        },
                        new
                        {
                            RepairId = "RE",
                            RepairName = "Resecure"
                        },
                        new
                        {
                            RepairId = "SD",
                            RepairName = "Sand"
                        },
                        new
                        {
                            RepairId = "SE",
                            RepairName = "Seal or Reseal/Caulk or Recaulk"
                        },
                        new
                        {
                            RepairId = "SN",
                            RepairName = "Section"
                        },
                        new
                        {
                            RepairId = "SC",
                            RepairName = "Steam Clean"
                        },
                        new
                        {
                            RepairId = "GS",
                            RepairName = "Straighten"
                        },
                        new
                        {
                            RepairId = "RS",
                            RepairName = "Straighten and Secure component(s)"
                        },
                        new
                        {
                            RepairId = "WD",
                            RepairName = "Weld"
                        },
                        new
                        {
                            RepairId = "PS",
                            RepairName = "Surface Preparation (Grind) and Paint"
                        },
                        new
                        {
                            RepairId = "WP",
                            RepairName = "Sweep"
                        },
                        new
                        {
                            RepairId = "WW",
                            RepairName = "Water Wash"
                        },
                        new
                        {
                            RepairId = "RA",
                            RepairName = "Straighten or Realign"
                        },
                        new
                        {
                            RepairId = "ST",
                            RepairName = "Straighten"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Seal", b =>
                {
                    b.Property<int>("SealId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("SealId"), 1L, 1);

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<int>("Qnty")
                        .HasColumnType("int");

                    b.Property<string>("Remarks")
                        .HasMaxLength(150)
                        .HasColumnType("nvarchar(150)");

                    b.Property<DateTime>("SealDate")
                        .HasColumnType("datetime2");

                    b.HasKey("SealId");

                    b.HasIndex("LineId");

                    b.ToTable("Seals");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Shipper", b =>
                {
                    b.Property<int>("ShipperId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("ShipperId"), 1L, 1);

                    b.Property<string>("Description")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("ShipperName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("ShipperId");

                    b.ToTable("Shippers");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.SizeAndType", b =>
                {
                    b.Property<int>("SizetypeId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("SizetypeId"), 1L, 1);

                    b.Property<string>("InHeight")
                        .IsRequired()
                        .HasMaxLength(5)
                        .HasColumnType("nvarchar(5)");

                    b.Property<string>("InLength")
                        .IsRequired()
                        .HasMaxLength(5)
                        .HasColumnType("nvarchar(5)");

                    b.Property<string>("IsoName")
                        .IsRequired()
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("SizeType")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("SizeTypeDesc")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("SizetypeId");

                    b.ToTable("SizeAndTypes");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.SizeStocks", b =>
                {
                    b.Property<int>("Closing")
                        .HasColumnType("int");

                    b.Property<string>("ISOName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("Inward")
                        .HasColumnType("int");

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<string>("LineName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("Opening")
                        .HasColumnType("int");

                    b.Property<int>("Outward")
                        .HasColumnType("int");

                    b.ToTable((string)null);

                    b.ToView("SizeStocks", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.StockGroup", b =>
                {
                    b.Property<int>("StkGroupId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("StkGroupId"), 1L, 1);

                    b.Property<string>("GroupDesc")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("StkGroupName")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("StkGroupId");

                    b.ToTable("StockGroups");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.StockItem", b =>
                {
                    b.Property<int>("ItemId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("ItemId"), 1L, 1);

                    b.Property<string>("Category")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("DisplayName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<decimal>("GstRate")
                        .HasColumnType("decimal(5,2)");

                    b.Property<string>("HSNCode")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<string>("ItemName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("PartNo")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<int>("StkGroupId")
                        .HasColumnType("int");

                    b.Property<int>("UnitId")
                        .HasColumnType("int");

                    b.HasKey("ItemId");

                    b.HasIndex("StkGroupId");

                    b.HasIndex("UnitId");

                    b.ToTable("StockItems");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.SurveyImage", b =>
                {
                    b.Property<int>("SurveyImageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("SurveyImageId"), 1L, 1);

                    b.Property<string>("CapturedBy")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime>("CapturedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("DeletedBy")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("DeletedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("ImageFileName")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)");

                    b.Property<string>("ImagePath")
                        .IsRequired()
                        .HasMaxLength(300)
                        .HasColumnType("nvarchar(300)");

                    b.Property<string>("ImageSource")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("bit");

                    b.Property<int>("SurveyItemId")
                        .HasColumnType("int");

                    b.HasKey("SurveyImageId");

                    b.HasIndex("SurveyItemId");

                    b.ToTable("SurveyImages");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.SurveyItem", b =>
                {
                    b.Property<int>("SurveyItemId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("SurveyItemId"), 1L, 1);

                    b.Property<string>("CompId")
                        .IsRequired()
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("ContainerNo")
                        .IsRequired()
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)");

                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("DamageId")
                        .IsRequired()
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<int>("InPassId")
                        .HasColumnType("int");

                    b.Property<decimal>("Length")
                        .HasColumnType("decimal(18,3)");

                    b.Property<string>("LocationId")
                        .IsRequired()
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<decimal>("Qty")
                        .HasColumnType("decimal(18,3)");

                    b.Property<string>("Remarks")
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)");

                    b.Property<string>("RepairId")
                        .IsRequired()
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.Property<string>("Responsibility")
                        .HasMaxLength(2)
                        .HasColumnType("nvarchar(2)");

                    b.Property<int>("SerialNo")
                        .HasColumnType("int");

                    b.Property<int>("UnitId")
                        .HasColumnType("int");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<decimal>("Width")
                        .HasColumnType("decimal(18,3)");

                    b.HasKey("SurveyItemId");

                    b.HasIndex("CompId");

                    b.HasIndex("DamageId");

                    b.HasIndex("RepairId");

                    b.HasIndex("UnitId");

                    b.ToTable("SurveyItems", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Tariff", b =>
                {
                    b.Property<int>("TariffId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("TariffId"), 1L, 1);

                    b.Property<decimal>("ChemWash20")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("ChemWash40")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("FreeDays20")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("FreeDays40")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("LiftOff20")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("LiftOff40")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("LiftOn20")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("LiftOn40")
                        .HasColumnType("decimal(10,2)");

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<decimal>("Rental20")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("Rental40")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("Sweep20")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("Sweep40")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("WaterWash20")
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal>("WaterWash40")
                        .HasColumnType("decimal(10,2)");

                    b.HasKey("TariffId");

                    b.HasIndex("LineId");

                    b.ToTable("Tariffs");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Transporter", b =>
                {
                    b.Property<int>("TransId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("TransId"), 1L, 1);

                    b.Property<string>("ContactNo")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<string>("ContactPerson")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("EdiId")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("TransName")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.HasKey("TransId");

                    b.ToTable("Transporters");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Unit", b =>
                {
                    b.Property<int>("UnitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("UnitId"), 1L, 1);

                    b.Property<string>("GstUqc")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.Property<string>("ShortName")
                        .IsRequired()
                        .HasMaxLength(5)
                        .HasColumnType("nvarchar(5)");

                    b.Property<string>("UnitName")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.HasKey("UnitId");

                    b.ToTable("Units", (string)null);

                    b.HasData(
                        new
                        {
                            UnitId = 1,
                            GstUqc = "PCS",
                            ShortName = "PCS",
                            UnitName = "Piece"
                        },
                        new
                        {
                            UnitId = 2,
                            GstUqc = "NOS",
                            ShortName = "NOS",
                            UnitName = "Numbers"
                        },
                        new
                        {
                            UnitId = 3,
                            GstUqc = "SQF",
                            ShortName = "SQFT",
                            UnitName = "Square Feet"
                        },
                        new
                        {
                            UnitId = 4,
                            GstUqc = "OTH",
                            ShortName = "FT",
                            UnitName = "Feet"
                        },
                        new
                        {
                            UnitId = 5,
                            GstUqc = "SET",
                            ShortName = "SET",
                            UnitName = "Set"
                        },
                        new
                        {
                            UnitId = 6,
                            GstUqc = "OTH",
                            ShortName = "HRS",
                            UnitName = "Hour"
                        },
                        new
                        {
                            UnitId = 7,
                            GstUqc = "OTH",
                            ShortName = "JOB",
                            UnitName = "Job Work"
                        },
                        new
                        {
                            UnitId = 10,
                            GstUqc = "BAG",
                            ShortName = "BAG",
                            UnitName = "Bag"
                        },
                        new
                        {
                            UnitId = 11,
                            GstUqc = "BAL",
                            ShortName = "BAL",
                            UnitName = "Bale"
                        },
                        new
                        {
                            UnitId = 12,
                            GstUqc = "BDL",
                            ShortName = "BDL",
                            UnitName = "Bundle"
                        },
                        new
                        {
                            UnitId = 13,
                            GstUqc = "BLK",
                            ShortName = "BLK",
                            UnitName = "Block"
                        },
                        new
                        {
                            UnitId = 14,
                            GstUqc = "BO",
                            ShortName = "BO",
                            UnitName = "Bolt"
                        },
                        new
                        {
                            UnitId = 15,
                            GstUqc = "BTL",
                            ShortName = "BTL",
                            UnitName = "Bottle"
                        },
                        new
                        {
                            UnitId = 16,
                            GstUqc = "BOX",
                            ShortName = "BOX",
                            UnitName = "Box"
                        },
                        new
                        {
                            UnitId = 17,
                            GstUqc = "BUN",
                            ShortName = "BUN",
                            UnitName = "Bunch"
                        },
                        new
                        {
                            UnitId = 18,
                            GstUqc = "CAN",
                            ShortName = "CAN",
                            UnitName = "Can"
                        },
                        new
                        {
                            UnitId = 19,
                            GstUqc = "CTN",
                            ShortName = "CTN",
                            UnitName = "Cartons"
                        },
                        new
                        {
                            UnitId = 20,
                            GstUqc = "CBM",
                            ShortName = "CBM",
                            UnitName = "Cubic Meter"
                        },
                        new
                        {
                            UnitId = 21,
                            GstUqc = "CCM",
                            ShortName = "CCM",
                            UnitName = "Cubic Centimeter"
                        },
                        new
                        {
                            UnitId = 22,
                            GstUqc = "DOZ",
                            ShortName = "DOZ",
                            UnitName = "Dozen"
                        },
                        new
                        {
                            UnitId = 23,
                            GstUqc = "DRM",
                            ShortName = "DRM",
                            UnitName = "Drum"
                        },
                        new
                        {
                            UnitId = 24,
                            GstUqc = "GRS",
                            ShortName = "GRS",
                            UnitName = "Gross"
                        },
                        new
                        {
                            UnitId = 25,
                            GstUqc = "GMS",
                            ShortName = "GMS",
                            UnitName = "Gram"
                        },
                        new
                        {
                            UnitId = 26,
                            GstUqc = "KGS",
                            ShortName = "KGS",
                            UnitName = "Kilogram"
                        },
                        new
                        {
                            UnitId = 27,
                            GstUqc = "LTR",
                            ShortName = "LTR",
                            UnitName = "Litre"
                        },
                        new
                        {
                            UnitId = 28,
                            GstUqc = "MLT",
                            ShortName = "MLT",
                            UnitName = "Millilitre"
                        },
                        new
                        {
                            UnitId = 29,
                            GstUqc = "MTR",
                            ShortName = "MTR",
                            UnitName = "Meter"
                        },
                        new
                        {
                            UnitId = 30,
                            GstUqc = "MTS",
                            ShortName = "MTS",
                            UnitName = "Metric Ton"
                        },
                        new
                        {
                            UnitId = 31,
                            GstUqc = "PAC",
                            ShortName = "PAC",
                            UnitName = "Pack"
                        },
                        new
                        {
                            UnitId = 32,
                            GstUqc = "PRS",
                            ShortName = "PRS",
                            UnitName = "Pairs"
                        },
                        new
                        {
                            UnitId = 33,
                            GstUqc = "QTL",
                            ShortName = "QTL",
                            UnitName = "Quintal"
                        },
                        new
                        {
                            UnitId = 34,
                            GstUqc = "ROL",
                            ShortName = "ROL",
                            UnitName = "Roll"
                        },
                        new
                        {
                            UnitId = 35,
                            GstUqc = "SQM",
                            ShortName = "SQM",
                            UnitName = "Square Meter"
                        },
                        new
                        {
                            UnitId = 36,
                            GstUqc = "TBS",
                            ShortName = "TBS",
                            UnitName = "Tablet"
                        },
                        new
                        {
                            UnitId = 37,
                            GstUqc = "TIN",
                            ShortName = "TIN",
                            UnitName = "Tin"
                        },
                        new
                        {
                            UnitId = 38,
                            GstUqc = "TUB",
                            ShortName = "TUB",
                            UnitName = "Tube"
                        },
                        new
                        {
                            UnitId = 39,
                            GstUqc = "UNT",
                            ShortName = "UNT",
                            UnitName = "Unit"
                        },
                        new
                        {
                            UnitId = 40,
                            GstUqc = "YDS",
                            ShortName = "YDS",
                            UnitName = "Yard"
                        },
                        new
                        {
                            UnitId = 50,
                            GstUqc = "OTH",
                            ShortName = "OTH",
                            UnitName = "Others"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.User", b =>
                {
                    b.Property<int>("UserId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("UserId"), 1L, 1);

                    b.Property<string>("ContentType")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("EmailId")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("nvarchar(150)");

                    b.Property<string>("FileName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("IsLoggedIn")
                        .HasColumnType("bit");

                    b.Property<DateTime?>("LastLogInTime")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("LastLogoutTime")
                        .HasColumnType("datetime2");

                    b.Property<bool>("MobileAppAccess")
                        .HasColumnType("bit");

                    b.Property<string>("MobileToken")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<DateTime?>("MobileTokenExpiry")
                        .HasColumnType("datetime2");

                    b.Property<string>("Password")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("SessionToken")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<byte[]>("SignImage")
                        .HasColumnType("varbinary(max)");

                    b.Property<DateTime?>("UserCreateOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("UserRole")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.HasKey("UserId");

                    b.ToTable("Users");

                    b.HasData(
                        new
                        {
                            UserId = 1,
                            EmailId = "admin@mail.example",
                            IsLoggedIn = false,
                            MobileAppAccess = false,
                            Password = "<ADMIN_PASSWORD_HASH>",
                            UserName = "Admin",
                            UserRole = "Admin"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Vessel", b =>
                {
                    b.Property<int>("VesselId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("VesselId"), 1L, 1);

                    b.Property<string>("AgentName")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("EdiId")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("VesselName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.HasKey("VesselId");

                    b.ToTable("Vessels");

                    b.HasData(
                        new
                        {
                            VesselId = 99999,
                            VesselName = "NIL"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.VesselVoy", b =>
                {
                    b.Property<string>("VoyageNo")
                        .HasMaxLength(10)
                        .HasColumnType("varchar(10)");

                    b.Property<DateTime?>("BerthedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("Injobno")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("Outjobno")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<string>("UserCreated")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserCreatedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("UserModified")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<DateTime?>("UserModifiedOn")
                        .HasColumnType("datetime2");

                    b.Property<int>("VesselId")
                        .HasColumnType("int");

                    b.HasKey("VoyageNo");

                    b.HasIndex("VesselId");

                    b.ToTable("VesselVoys");

                    b.HasData(
                        new
                        {
                            VoyageNo = "NIL",
                            VesselId = 99999
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.WashType", b =>
                {
                    b.Property<int>("WashTypeId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("WashTypeId"), 1L, 1);

                    b.Property<decimal?>("Cost20")
                        .HasPrecision(10, 2)
                        .HasColumnType("decimal(10,2)");

                    b.Property<decimal?>("Cost40")
                        .HasPrecision(10, 2)
                        .HasColumnType("decimal(10,2)");

                    b.Property<string>("Description")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<string>("WashTypeName")
                        .HasMaxLength(4)
                        .HasColumnType("nvarchar(4)");

                    b.HasKey("WashTypeId");

                    b.ToTable("WashTypes");

                    b.HasData(
                        new
                        {
                            WashTypeId = 1,
                            Description = "Chemial Wash",
                            WashTypeName = "CW"
                        },
                        new
                        {
                            WashTypeId = 2,
                            Description = "Damage+Chemial Wash",
                            WashTypeName = "DC"
                        },
                        new
                        {
                            WashTypeId = 3,
                            Description = "Dmage+Sweep",
                            WashTypeName = "DS"
                        },
                        new
                        {
                            WashTypeId = 4,
                            Description = "Damage+Water Wash",
                            WashTypeName = "DW"
                        },
                        new
                        {
                            WashTypeId = 5,
                            Description = "Heavy Datamage",
                            WashTypeName = "HD"
                        },
                        new
                        {
                            WashTypeId = 6,
                            Description = "Sweep Only",
                            WashTypeName = "SP"
                        },
                        new
                        {
                            WashTypeId = 7,
                            Description = "Water Wash",
                            WashTypeName = "WW"
                        });
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.WhatsAppAttachment", b =>
                {
                    b.Property<long>("WhatsappAttachmentId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("WhatsappAttachmentId"), 1L, 1);

                    b.Property<string>("FileName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("FilePath")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("FileType")
                        .HasColumnType("nvarchar(max)");

                    b.Property<long>("WhatsappQueueId")
                        .HasColumnType("bigint");

                    b.HasKey("WhatsappAttachmentId");

                    b.HasIndex("WhatsappQueueId");

                    b.ToTable("WhatsAppAttachments");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.WhatsAppMessage", b =>
                {
                    b.Property<long>("WhatsappMessageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("WhatsappMessageId"), 1L, 1);

                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(1000)
                        .HasColumnType("nvarchar(1000)");

                    b.Property<bool>("IsSuccess")
                        .HasColumnType("bit");

                    b.Property<string>("MessageText")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MobileNo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<string>("SentBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("SentOn")
                        .HasColumnType("datetime2");

                    b.HasKey("WhatsappMessageId");

                    b.ToTable("WhatsappMessages", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.WhatsAppQueue", b =>
                {
                    b.Property<long>("WhatsappQueueId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("WhatsappQueueId"), 1L, 1);

                    b.Property<string>("ErrorMessage")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MessageText")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MobileNo")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("QueuedOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("RecipientName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<long?>("RefId")
                        .HasColumnType("bigint");

                    b.Property<string>("RefType")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("RetryCount")
                        .HasColumnType("int");

                    b.Property<DateTime?>("SentOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("Status")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("WhatsappQueueId");

                    b.ToTable("WhatsAppQueues");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.WhatsAppSetting", b =>
                {
                    b.Property<int>("WhatsAppSettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("WhatsAppSettingId"), 1L, 1);

                    b.Property<string>("ApiKey")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ApiUrl")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("DefaultCountryCode")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("bit");

                    b.HasKey("WhatsAppSettingId");

                    b.ToTable("WhatsAppSettings");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.WhatsAppTemplate", b =>
                {
                    b.Property<int>("WhatsappTemplateId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    global::Microsoft.EntityFrameworkCore.SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("WhatsappTemplateId"), 1L, 1);

                    b.Property<bool>("IsActive")
                        .HasColumnType("bit");

                    b.Property<string>("MessageText")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("TemplateCode")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("TemplateName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("WhatsappTemplateId");

                    b.ToTable("WhatsAppTemplates");
                });

            modelBuilder.Entity("ZenbeRio.Data.Views.V_Booking", b =>
                {
                    b.Property<DateTime>("BookingDate")
                        .HasColumnType("datetime2");

                    b.Property<int>("BookingId")
                        .HasColumnType("int");

                    b.Property<string>("BookingNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ContainerNo")
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)");

                    b.Property<int>("CustId")
                        .HasColumnType("int");

                    b.Property<string>("CustName")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("IsoName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("LineId")
                        .HasColumnType("int");

                    b.Property<string>("LineName")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<int?>("OutTot20")
                        .HasColumnType("int");

                    b.Property<int?>("OutTot40")
                        .HasColumnType("int");

                    b.Property<string>("SealNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("SizeTypeId")
                        .HasColumnType("int");

                    b.Property<int?>("Tot20")
                        .HasColumnType("int");

                    b.Property<int?>("Tot40")
                        .HasColumnType("int");

                    b.ToTable((string)null);

                    b.ToView("V_Bookings", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Views.V_Inwards", b =>
                {
                    b.Property<string>("AuthorId")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("BookingId")
                        .HasColumnType("int");

                    b.Property<string>("BookingNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double?>("Cbm")
                        .HasColumnType("float");

                    b.Property<string>("ContainerNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("CustName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("DLRemarks")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("DepotId")
                        .HasColumnType("int");

                    b.Property<string>("DoDate")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("DoNumber")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("DontLift")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime?>("DontLiftOn")
                        .HasColumnType("datetime2");

                    b.Property<string>("DriverContact")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Grade")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double?>("GrossWt")
                        .HasColumnType("float");

                    b.Property<DateTime?>("InPassDate")
                        .HasColumnType("datetime2");

                    b.Property<int?>("InPassId")
                        .HasColumnType("int");

                    b.Property<int?>("InTranId")
                        .HasColumnType("int");

                    b.Property<bool?>("IsLinerEdi")
                        .HasColumnType("bit");

                    b.Property<string>("IsoName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("LineId")
                        .HasColumnType("int");

                    b.Property<string>("LineName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MailSent")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MfgDate")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MoveName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("OutPassId")
                        .HasColumnType("int");

                    b.Property<DateTime?>("PTIDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("PTIHours")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("PTITemp")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double?>("PayLoad")
                        .HasColumnType("float");

                    b.Property<string>("PlaceName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SealNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ShipperName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SizeNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SizeType")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("SizeTypeId")
                        .HasColumnType("int");

                    b.Property<string>("Status")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime?>("StatusOn")
                        .HasColumnType("datetime2");

                    b.Property<int?>("TokenNo")
                        .HasColumnType("int");

                    b.Property<string>("TransName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("VehicleNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("VesselName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("VoyageNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime?>("WashDate")
                        .HasColumnType("datetime2");

                    b.Property<int?>("WashTypeId")
                        .HasColumnType("int");

                    b.ToTable((string)null);

                    b.ToView("V_Inwards", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Data.Views.V_Outwards", b =>
                {
                    b.Property<string>("AuthorId")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("BookingNo")
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)");

                    b.Property<double?>("Cbm")
                        .HasColumnType("float");

                    b.Property<string>("ContainerNo")
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)");

                    b.Property<string>("CustName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("DepotId")
                        .HasColumnType("int");

                    b.Property<string>("DriverContact")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("DriverName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("IsoName")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<int?>("LineId")
                        .HasColumnType("int");

                    b.Property<string>("LineName")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<int?>("MoveId")
                        .HasColumnType("int");

                    b.Property<string>("MoveName")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<DateTime>("OutPassDate")
                        .HasColumnType("datetime2");

                    b.Property<int?>("OutPassId")
                        .HasColumnType("int");

                    b.Property<int>("OutTranId")
                        .HasColumnType("int");

                    b.Property<double?>("PayLoad")
                        .HasColumnType("float");

                    b.Property<string>("PlaceName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SealNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ShipperName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SizeNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Status")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)");

                    b.Property<string>("TransName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("UserCreated")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("VehicleNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("VesselId")
                        .HasColumnType("int");

                    b.Property<string>("VesselName")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("VoyageNo")
                        .HasColumnType("nvarchar(max)");

                    b.ToTable((string)null);

                    b.ToView("V_Outwards", (string)null);
                });

            modelBuilder.Entity("ZenbeRio.Pages.ViewModels.ZimEdiRow", b =>
                {
                    b.Property<string>("BookingNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ContainerNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("Dt")
                        .HasColumnType("datetime2");

                    b.Property<int?>("Id")
                        .HasColumnType("int");

                    b.Property<string>("MoveName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MoveType")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("RefNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SealNo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Type")
                        .HasColumnType("nvarchar(max)");

                    b.ToTable("ZimEdiRow");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.AccTran", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Customer");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.AvStatus", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.ContStackEntry", "StackEntry")
                        .WithMany("StatusHistory")
                        .HasForeignKey("StackEntryId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("StackEntry");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Booking", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustId");

                    b.HasOne("ZenbeRio.Data.Tables.Liner", "Liner")
                        .WithMany()
                        .HasForeignKey("LineId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Customer");

                    b.Navigation("Liner");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.BoxToken", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Liner", "Liner")
                        .WithMany()
                        .HasForeignKey("LineId");

                    b.Navigation("Liner");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.ContStatus", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Inward", null)
                        .WithMany()
                        .HasForeignKey("InPassId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.InTran", "InTrans")
                        .WithMany()
                        .HasForeignKey("InTranId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("InTrans");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.DoOrder", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Liner", "Liner")
                        .WithMany()
                        .HasForeignKey("LineId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Liner");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.EstimateItem", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Component", "Component")
                        .WithMany()
                        .HasForeignKey("ComponentId");

                    b.HasOne("ZenbeRio.Data.Tables.Damage", "Damage")
                        .WithMany()
                        .HasForeignKey("DamageId");

                    b.HasOne("ZenbeRio.Data.Tables.Estimate", "Estimate")
                        .WithMany("EstimateItems")
                        .HasForeignKey("EstimateId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Repair", "Repair")
                        .WithMany()
                        .HasForeignKey("RepairId");

                    b.HasOne("ZenbeRio.Data.Tables.SurveyItem", "SurveyItem")
                        .WithMany()
                        .HasForeignKey("SurveyItemId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict);

                    b.HasOne("ZenbeRio.Data.Tables.Unit", "Unit")
                        .WithMany()
                        .HasForeignKey("UnitId");

                    b.Navigation("Component");

                    b.Navigation("Damage");

                    b.Navigation("Estimate");

                    b.Navigation("Repair");

                    b.Navigation("SurveyItem");

                    b.Navigation("Unit");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.InTran", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Inward", "Inward")
                        .WithMany()
                        .HasForeignKey("InPassId");

                    b.HasOne("ZenbeRio.Data.Tables.WashType", "WashType")
                        .WithMany()
                        .HasForeignKey("WashTypeId");

                    b.Navigation("Inward");

                    b.Navigation("WashType");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Inward", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict);

                    b.HasOne("ZenbeRio.Data.Tables.Driver", "Driver")
                        .WithMany()
                        .HasForeignKey("DriverId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict);

                    b.HasOne("ZenbeRio.Data.Tables.Liner", "Liner")
                        .WithMany()
                        .HasForeignKey("LineId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict);

                    b.HasOne("ZenbeRio.Data.Tables.Movement", "Movement")
                        .WithMany()
                        .HasForeignKey("MoveId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Place", "Places")
                        .WithMany()
                        .HasForeignKey("PlaceId");

                    b.HasOne("ZenbeRio.Data.Tables.Shipper", "Shipper")
                        .WithMany()
                        .HasForeignKey("ShipperId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict);

                    b.HasOne("ZenbeRio.Data.Tables.Transporter", "Transporter")
                        .WithMany()
                        .HasForeignKey("TransId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict);

                    b.HasOne("ZenbeRio.Data.Tables.Vessel", "Vessel")
                        .WithMany()
                        .HasForeignKey("VesselId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict);

                    b.HasOne("ZenbeRio.Data.Tables.VesselVoy", null)
                        .WithMany("Inwards")
                        .HasForeignKey("VesselVoyVoyageNo");

                    b.Navigation("Customer");

                    b.Navigation("Driver");

                    b.Navigation("Liner");

                    b.Navigation("Movement");

                    b.Navigation("Places");

                    b.Navigation("Shipper");

                    b.Navigation("Transporter");

                    b.Navigation("Vessel");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.OutTran", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Outward", "Outward")
                        .WithMany("OutTranItems")
                        .HasForeignKey("OutPassId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.SizeAndType", "SizeAndType")
                        .WithMany()
                        .HasForeignKey("SizeTypeId");

                    b.Navigation("Outward");

                    b.Navigation("SizeAndType");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Outward", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Destination", "Destination")
                        .WithMany()
                        .HasForeignKey("DestId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Driver", "Driver")
                        .WithMany()
                        .HasForeignKey("DriverId");

                    b.HasOne("ZenbeRio.Data.Tables.Liner", "Liner")
                        .WithMany()
                        .HasForeignKey("LineId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Movement", "Movement")
                        .WithMany()
                        .HasForeignKey("MoveId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Place", "Places")
                        .WithMany()
                        .HasForeignKey("PlaceId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Shipper", "Shipper")
                        .WithMany()
                        .HasForeignKey("ShipperId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Transporter", "Transporter")
                        .WithMany()
                        .HasForeignKey("TransId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Vessel", "Vessel")
                        .WithMany()
                        .HasForeignKey("VesselId");

                    b.Navigation("Customer");

                    b.Navigation("Destination");

                    b.Navigation("Driver");

                    b.Navigation("Liner");

                    b.Navigation("Movement");

                    b.Navigation("Places");

                    b.Navigation("Shipper");

                    b.Navigation("Transporter");

                    b.Navigation("Vessel");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.RepTemplate", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.BaseTemplate", "BaseTemplate")
                        .WithMany("RepTemplates")
                        .HasForeignKey("BaseId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("BaseTemplate");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Seal", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Liner", "Liner")
                        .WithMany()
                        .HasForeignKey("LineId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Liner");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.StockItem", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.StockGroup", "StockGroups")
                        .WithMany()
                        .HasForeignKey("StkGroupId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Unit", "Units")
                        .WithMany()
                        .HasForeignKey("UnitId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("StockGroups");

                    b.Navigation("Units");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.SurveyImage", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.SurveyItem", "SurveyItem")
                        .WithMany()
                        .HasForeignKey("SurveyItemId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("SurveyItem");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.SurveyItem", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Component", "Component")
                        .WithMany()
                        .HasForeignKey("CompId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Damage", "Damage")
                        .WithMany()
                        .HasForeignKey("DamageId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Repair", "Repair")
                        .WithMany()
                        .HasForeignKey("RepairId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("ZenbeRio.Data.Tables.Unit", "Unit")
                        .WithMany()
                        .HasForeignKey("UnitId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Component");

                    b.Navigation("Damage");

                    b.Navigation("Repair");

                    b.Navigation("Unit");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Tariff", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Liner", "Liner")
                        .WithMany()
                        .HasForeignKey("LineId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Liner");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.VesselVoy", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.Vessel", "Vessel")
                        .WithMany("VesselVoys")
                        .HasForeignKey("VesselId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Vessel");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.WhatsAppAttachment", b =>
                {
                    b.HasOne("ZenbeRio.Data.Tables.WhatsAppQueue", "WhatsAppQueue")
                        .WithMany()
                        .HasForeignKey("WhatsappQueueId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("WhatsAppQueue");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.BaseTemplate", b =>
                {
                    b.Navigation("RepTemplates");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.ContStackEntry", b =>
                {
                    b.Navigation("StatusHistory");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Estimate", b =>
                {
                    b.Navigation("EstimateItems");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Outward", b =>
                {
                    b.Navigation("OutTranItems");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.Vessel", b =>
                {
                    b.Navigation("VesselVoys");
                });

            modelBuilder.Entity("ZenbeRio.Data.Tables.VesselVoy", b =>
                {
                    b.Navigation("Inwards");
                });
#pragma warning restore 612, 618
        }
    }
}
