/*
 * Maps the application's tables and database views onto EF Core entity sets, and holds the
 * password helpers used with User rows. The host builds the options, so the provider and
 * connection come from outside this class. OnModelCreating runs when the model is first built. It
 * applies separate configuration classes, sets keys, column types, foreign keys and delete rules,
 * maps keyless view types, and seeds lookup rows that migrations then insert. New passwords are
 * stored as salted Identity hashes, and VerifyPassword also accepts plain SHA-256 Base64 strings,
 * so stored values in either form still verify.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.ViewModels;
using ZenbeRio.Data.Views;
using ZenbeRio.Data.Config;


namespace ZenbeRio.Data
{
    /// <summary>
    /// EF Core finds entity types from the DbSet properties below. It also finds them from the
    /// types configured in OnModelCreating, such as ZimEdiRow and ContStackEntry, which have no
    /// DbSet here.
    /// </summary>
    public class ZenbeRioDbContext : DbContext
    {
        /// <summary>
        /// Passing the options to base is what binds the provider and connection; without it the
        /// context could not reach a database.
        /// </summary>
        public ZenbeRioDbContext(DbContextOptions<ZenbeRioDbContext> options) : base(options) { }

        /// <summary>
        /// The = null! initialisers only quiet nullable warnings. DbContext assigns every DbSet
        /// property itself when the context is constructed, so these are set before any use.
        /// </summary>
        public DbSet<User> Users { get; set; } = null!;
        /// <summary>
        /// Only WhatsAppMessage gets extra mapping, through WhatsAppMessageConfiguration in
        /// OnModelCreating. The other WhatsApp sets follow EF Core conventions.
        /// </summary>
        public DbSet<WhatsAppSetting> WhatsAppSettings { get; set; } = null!;
        public DbSet<WhatsAppTemplate> WhatsAppTemplates { get; set; } = null!;
		public DbSet<WhatsAppQueue> WhatsAppQueues { get; set; } = null!;
		public DbSet<WhatsAppAttachment> WhatsAppAttachments { get; set; } = null!;
		public DbSet<WhatsAppMessage> WhatsAppMessages { get; set; } = null!; 
		public DbSet<LoginHistory> LoginHistories { get; set; } = null!;
        public DbSet<EdiQueue> EdiQueues { get; set; } = null!;
        public DbSet<Customer> Customers { get; set; } = null!;
        public DbSet<AccTran> AccTrans { get; set; } = null!;
        public DbSet<Location> Locations { get; set; } = null!;
        public DbSet<Repair> Repairs { get; set; } = null!;
        public DbSet<Component> Components { get; set; } = null!;
        public DbSet<Damage> Damages { get; set; } = null!;
        public DbSet<Destination> Destinations { get; set; } = null!;
        public DbSet<Liner> Liners { get; set; } = null!;
        public DbSet<SizeAndType> SizeAndTypes { get; set; } = null!;
        public DbSet<Transporter> Transporters { get; set; } = null!;
        public DbSet<Vessel> Vessels { get; set; } = null!;
        public DbSet<Place> Places { get; set; } = null!;
        public DbSet<Shipper> Shippers { get; set; } = null!;
        public DbSet<Driver> Drivers { get; set; } = null!;
        public DbSet<VesselVoy> VesselVoys { get; set; } = null!;
        public DbSet<ContainerDepot> ContainerDepots { get; set; } = null!;
        public DbSet<GstRate> GstRates { get; set; } = null!;
        public DbSet<Tariff> Tariffs { get; set; } = null!;
        public DbSet<Movement> Movements { get; set; } = null!;
        public DbSet<AvStatus> AVStatuses { get; set; } = null!;
        public DbSet<Inward> Inwards { get; set; } = null!;
        public DbSet<Outward> Outwards { get; set; } = null!;
        public DbSet<RemeConfig> RemeConfigs { get; set; } = null!;
        public DbSet<InTran> InTrans { get; set; } = null!;
        public DbSet<OutTran> OutTrans { get; set; } = null!;
        public DbSet<Receipt> Receipts { get; set; } = null!;
        public DbSet<PtiStatus> PtiStatuses { get; set; } = null!;
        public DbSet<ContStatus> ContStatuses { get; set; } = null!;
        public DbSet<WashType> WashTypes { get; set; } = null!;
        public DbSet<Booking> Bookings { get; set; } = null!;
        public DbSet<Email> Emails { get; set; } = null!;
        public DbSet<BoxToken> BoxTokens { get; set; } = null!;
        public DbSet<Seal> Seals { get; set; } = null!;
        public DbSet<SurveyItem> SurveyItems { get; set; } = null!;
        public DbSet<SurveyHeader> SurveyHeaders { get; set; } = null!;
        public DbSet<Estimate> Estimates { get; set; } = null!;
        public DbSet<EstimateItem> EstimateItems { get; set; } = null!;
        public DbSet<SurveyImage> SurveyImages { get; set; } = null!;
        public DbSet<BaseTemplate> BaseTemplates { get; set; } = null!;
        public DbSet<RepTemplate> RepTemplates { get; set; } = null!;
        public DbSet<LinerEdi> LinerEdis { get; set; }=null!;
        /// <summary>
        /// V_Inwards, V_Bookings, V_Outwards, LineStockSummaryDetails and Stocks are backed by
        /// views that OnModelCreating marks keyless. They can be queried, but the change tracker
        /// never tracks or saves them.
        /// </summary>
        public DbSet<V_Inwards> V_Inwards { get; set; } = null!;
        public DbSet<V_Booking> V_Bookings { get; set; } = null!;
        public DbSet<StockItem> StockItems { get; set; } = null!;
        public DbSet<Unit> Units { get; set; } = null!;
        public DbSet<DoOrder> DoOrders { get; set; } = null!;
        public DbSet<StockGroup> StockGroups { get; set; } = null!;
        public DbSet<V_Outwards> V_Outwards { get; set; } = null!;
        /// <summary>
        /// The property name, the entity name and the view name LineStocks set in OnModelCreating
        /// all differ. Queries in code use this property, while SQL reads only from the view.
        /// </summary>
        public DbSet<LinerStockSummaryDetail> LineStockSummaryDetails { get; set; } = null!;
        public DbSet<SizeStocks> Stocks { get; set; } = null!;

        // A salted PBKDF2 hash (ASP.NET Core Identity's format), a new salt each time.
        public static string HashPassword(string password) => new PasswordHasher<User>().HashPassword(null!, password);

        // Reads the salted hashes HashPassword makes and the plain SHA-256 ones stored before them
        // (the migration's Admin row among them).
        public static bool VerifyPassword(string? stored, string password)
        {
            // A null or empty stored value returns false before any hashing, so a row with no
            // stored password never verifies. An empty password argument is still hashed and
            // compared in the normal way.
            if (string.IsNullOrEmpty(stored)) return false;
            // The older form is the UTF-8 bytes of the password run through SHA-256 and written as
            // Base64. The 32-byte digest becomes a 44-character string that ends in one '='.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(password);
            byte[] hash = System.Security.Cryptography.SHA256.HashData(bytes);
            // The exact string match is tried first, and only when it fails is the stored value
            // checked as an Identity hash. Any result other than Failed counts as a match,
            // SuccessRehashNeeded included. Nothing here rewrites the stored value, so a SHA-256
            // row keeps that form until a new HashPassword value is saved for it.
            return stored == Convert.ToBase64String(hash)
                || new PasswordHasher<User>().VerifyHashedPassword(null!, stored, password) != PasswordVerificationResult.Failed;
        }


        /// <summary>
        /// EF Core calls this once per context type when the model is first needed, not once per
        /// instance. Schema or seed changes made here reach the database only through a new
        /// migration.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Customer gets no collection of AccTrans. Restrict means a Customer that any AccTran
            // refers to cannot be deleted until those rows are removed or point elsewhere.
            modelBuilder.Entity<AccTran>().HasOne(x => x.Customer).WithMany().HasForeignKey(x => x.CustId).OnDelete(DeleteBehavior.Restrict);
            // EdiQueue's mapping lives in EdiQueueConfig and is applied into this same builder.
            // BoxToken and WhatsAppMessage use the same pattern below.
            modelBuilder.ApplyConfiguration(new EdiQueueConfig());

            // Table / relationship configuration
            modelBuilder.Entity<SurveyItem>().ToTable("SurveyItems");
            modelBuilder.Entity<SurveyHeader>().ToTable("SurveyHeaders");
            // ContainerNo leads this composite index. Lookups by container number alone, or by
            // container and status together, can use it, but a filter on Status alone cannot.
            modelBuilder.Entity<SurveyHeader>().HasIndex(x => new { x.ContainerNo, x.Status });
            // A separate non-unique index lets a survey be found by its InPassId.
            modelBuilder.Entity<SurveyHeader>().HasIndex(x => x.InPassId);
            // Each SurveyItem belongs to one SurveyHeader through SurveyId. With Restrict,
            // deleting a header that still has items fails, so the items must be deleted first.
            modelBuilder.Entity<SurveyItem>().HasOne(x => x.SurveyHeader)
              .WithMany(x => x.SurveyItems)
              .HasForeignKey(x => x.SurveyId)
              .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.ApplyConfiguration(new ZenbeRio.Data.Configurations.BoxTokenConfiguration());

            modelBuilder.ApplyConfiguration(new WhatsAppMessageConfiguration());
			// decimal(5,2) holds at most 999.99. A rate such as 18.00 fits, but any value of 1000
			// or more does not.
			modelBuilder.Entity<StockItem>()
    .Property(s => s.GstRate)
    .HasColumnType("decimal(5,2)");

			// ShortName allows 5 characters, which fits seeded values such as SQFT. GstUqc allows
			// 3, so every seeded GstUqc, for example SQF for Square Feet or BO for Bolt, must stay
			// at three characters or fewer. UnitName and ShortName are required, but GstUqc is
			// not.
			modelBuilder.Entity<Unit>(entity =>
			{
				entity.ToTable("Units");
				entity.HasKey(u => u.UnitId);
				entity.Property(u => u.UnitName).IsRequired().HasMaxLength(50);
				entity.Property(u => u.ShortName).IsRequired().HasMaxLength(5);
				entity.Property(u => u.GstUqc).HasMaxLength(3);
			});




			// Category is written through a conversion to string, in a column capped at 15
			// characters. The text form of every value must fit in 15 characters, or it will not
			// fit the column.
			modelBuilder.Entity<StockItem>()
        .Property(s => s.Category)
        .HasConversion<string>()
        .HasMaxLength(15);

            // StockItem reaches its unit through UnitId, and Unit gets no collection back. No
            // delete rule is given, so EF Core's convention decides it from whether UnitId is
            // nullable.
            modelBuilder.Entity<StockItem>()
    .HasOne(s => s.Units)
    .WithMany()
    .HasForeignKey(s => s.UnitId);

            // Stock groups are linked the same way, through StkGroupId with no collection on the
            // group side and the conventional delete rule.
            modelBuilder.Entity<StockItem>()
   .HasOne(s => s.StockGroups)              // uses FK relationship
   .WithMany()
   .HasForeignKey(s => s.StkGroupId);


            // A scale of 0 stores whole seconds only. Fractional seconds on InPassDate are not
            // kept, so a value read back can differ from the one in memory by under a second.
            modelBuilder.Entity<Inward>()
    .Property(o => o.InPassDate)
    .HasColumnType("datetime2(0)");   // SQL Server datetime2 with 0 seconds scale

            // OutPassDate has the same whole-second limit as InPassDate.
            modelBuilder.Entity<Outward>()
    .Property(o => o.OutPassDate)
    .HasColumnType("datetime2(0)");   // SQL Server datetime2 with 0 seconds scale



            // ZimEdiRow is keyless and has no DbSet. It can be queried, for example through
            // Set<ZimEdiRow>() with raw SQL, but the change tracker never inserts or updates it.
            modelBuilder.Entity<ZimEdiRow>().HasNoKey();
            modelBuilder.Entity<GstRate>().ToTable("GstRates");
            modelBuilder.Entity<DoOrder>().ToTable("DoOrders");
            // The database never generates DoOrderId, so the caller must assign a unique value
            // before SaveChanges. A key left at its default value is inserted as that value, and a
            // second such row collides with it.
            modelBuilder.Entity<DoOrder>()
  .Property(e => e.DoOrderId)
  .ValueGeneratedNever();

            modelBuilder.Entity<LinerEdi>()
  .ToTable("LinerEdis");
            // LineId is likewise supplied by the application, never generated, so each LinerEdi
            // must be given a distinct LineId before it is saved.
            modelBuilder.Entity<LinerEdi>()
  .Property(e => e.LineId)
  .ValueGeneratedNever();

            // Both view types are keyless and mapped with ToView. Migrations do not create them,
            // so the views must already exist in the database.
            modelBuilder.Entity<V_Inwards>().HasNoKey().ToView("V_Inwards");
            modelBuilder.Entity<V_Outwards>().HasNoKey().ToView("V_Outwards");

            modelBuilder.Entity<BaseTemplate>(entity =>
            {
                // BaseId is the key. The ValueGeneratedNever setting further down means the
                // application supplies it.
                entity.HasKey(bt => bt.BaseId);
            });

            modelBuilder.Entity<RepTemplate>().ToTable("reptemplates");

            modelBuilder.Entity<RepTemplate>(entity =>
            {
                // The key is the pair (BaseId, LineId), so a base template has at most one
                // RepTemplate per LineId. For example, (5, 2) and (5, 3) are two valid rows, but a
                // second (5, 2) is rejected.
                entity.HasKey(rt => new { rt.BaseId, rt.LineId });

                // BaseId is both part of the key and the foreign key to BaseTemplate, so a
                // RepTemplate cannot exist without its base row. Key columns cannot be null, which
                // makes the relationship required. With no delete rule given, EF Core's convention
                // for a required relationship, cascade, applies.
                entity.HasOne(rt => rt.BaseTemplate)
                      .WithMany(bt => bt.RepTemplates)
                      .HasForeignKey(rt => rt.BaseId)
                      .HasPrincipalKey(bt => bt.BaseId); 
            });


            // The view is named LineStocks, and SQL reads from that name. Like the other views, it
            // is keyless and not created by migrations.
            modelBuilder.Entity<LinerStockSummaryDetail>()
	.HasNoKey()
	.ToView("LineStocks");


            // V_Booking is read from the V_Bookings view and is never saved.
            modelBuilder.Entity<V_Booking>()
  .HasNoKey()
  .ToView("V_Bookings");


            // SizeStocks is mapped to a view of the same name and is keyless and read-only.
            modelBuilder.Entity<SizeStocks>().HasNoKey().ToView("SizeStocks");

            // HasPrecision(10, 2) allows up to eight digits before the point. For example,
            // 12345678.99 fits and 123456789.00 does not.
            modelBuilder.Entity<WashType>()
			.Property(w => w.Cost20)
			.HasPrecision(10, 2);

			// Cost40 has the same limits as Cost20.
			modelBuilder.Entity<WashType>()
				.Property(w => w.Cost40)
				.HasPrecision(10, 2);

            
			// All of Inward's links to lookup tables use Restrict. A Liner, Customer, Shipper,
			// Movement, Vessel, Transporter or Driver that any Inward refers to cannot be deleted.
			// None of these lookups gets a collection of Inwards.
			modelBuilder.Entity<Inward>()
    .HasOne(i => i.Liner)
    .WithMany()
    .HasForeignKey(i => i.LineId)
    .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<Inward>()
                .HasOne(i => i.Customer)
                .WithMany()
                .HasForeignKey(i => i.CustId)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<Inward>()
                .HasOne(i => i.Shipper)
                .WithMany()
                .HasForeignKey(i => i.ShipperId)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<Inward>()
                .HasOne(i => i.Movement)
                .WithMany()
                .HasForeignKey(i => i.MoveId)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<Inward>()
                .HasOne(i => i.Vessel)
                .WithMany()
                .HasForeignKey(i => i.VesselId)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<Inward>()
                .HasOne(i => i.Transporter)
                .WithMany()
                .HasForeignKey(i => i.TransId)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<Inward>()
                .HasOne(i => i.Driver)
                .WithMany()
                .HasForeignKey(i => i.DriverId)
                .OnDelete(DeleteBehavior.Restrict);


            // InPassId is never generated, so every new Inward needs a unique value set before it
            // is saved. Survey headers and ContStatus rows refer to the same number.
            modelBuilder.Entity<Inward>()
       .Property(i => i.InPassId)
       .ValueGeneratedNever();

            // ReceiptId is also supplied by the application and must be unique before each insert.
            modelBuilder.Entity<Receipt>()
       .Property(i => i.ReceiptId)
       .ValueGeneratedNever();







			// On VesselVoy, VoyageNo is a required, non-Unicode column of at most 10 characters.
			// The NIL seed below fits within it.
			modelBuilder.Entity<VesselVoy>(entity =>
			{
				entity.Property(e => e.VoyageNo)
					  .HasColumnType("varchar(10)")
					  .IsRequired();
			});

			// On Inward, VoyageNo has the same 10-character cap but is optional, so an Inward may
			// be saved with no voyage.
			modelBuilder.Entity<Inward>(entity =>
			{
				entity.Property(e => e.VoyageNo)
					  .HasMaxLength(10)
					  .IsRequired(false);
			});


			// DbContext's own OnModelCreating adds nothing to the model. The configuration after
			// this call still applies, because the same builder is used until the method returns.
			base.OnModelCreating(modelBuilder);

           



            // ContStatus links to an Inward through InPassId, with no navigation on either side,
            // and to its InTran through InTranId. Deleting an Inward is blocked while statuses
            // refer to it, but deleting an InTran also deletes its ContStatus rows.
            modelBuilder.Entity<ContStatus>(entity =>
            {
                entity.HasKey(c => c.ContStatusId);

                entity.HasOne<Inward>()
                       .WithMany()
                       .HasForeignKey(c => c.InPassId)
                       .OnDelete(DeleteBehavior.Restrict);

                entity.HasOne(c => c.InTrans)
                       .WithMany()
                       .HasForeignKey(c => c.InTranId)
                       .OnDelete(DeleteBehavior.Cascade);



            });

            // Vessel holds a VesselVoys collection, so voyages can be loaded from either end. The
            // foreign key is VesselId.
            modelBuilder.Entity<VesselVoy>()   
                .HasOne(vv => vv.Vessel)
                .WithMany(v => v.VesselVoys)
                .HasForeignKey(vv => vv.VesselId);





            // ContStackEntry configuration
            modelBuilder.Entity<ContStackEntry>()
                .HasMany(c => c.StatusHistory)
                .WithOne()
                .HasForeignKey("StackEntryId")  // Shadow property or real property
                .OnDelete(DeleteBehavior.Cascade);
            // StackEntryId is the key of ContStackEntry and also the foreign key that each status
            // history row holds.
            modelBuilder.Entity<ContStackEntry>()
    .HasKey(e => e.StackEntryId);

            // Each history row belongs to one stack entry through StackEntryId and can reach it
            // through its StackEntry reference.
            modelBuilder.Entity<ContStackEntry>()
    .HasMany(e => e.StatusHistory)
    .WithOne(s => s.StackEntry)
    .HasForeignKey(s => s.StackEntryId);

            modelBuilder.Entity<BaseTemplate>()
       .Property(b => b.BaseId)
       .ValueGeneratedNever();



            // Seed data
            modelBuilder.Entity<Vessel>().HasData(new Vessel { VesselId = 99999, VesselName = "NIL" });
            // The NIL voyage points at the NIL vessel seeded on the line above, through VesselId
            // 99999. Both rows must be seeded for the foreign key to hold.
            modelBuilder.Entity<VesselVoy>().HasData(new VesselVoy {  VoyageNo = "NIL", VesselId = 99999 });

            // The seeded Password is an unsalted SHA-256 Base64 value, which VerifyPassword
            // accepts through its exact-match branch. Changing any field here makes the next
            // migration update this row.
            modelBuilder.Entity<User>().HasData(new User
            {
                UserId = 1,             
                UserName = "Admin",
                Password = "jGr40jIJWIS80Oh2Ha7Q47Gbmetb/Oj4kR0kWmVAbQg=", // SHA-256 of "admin", as the first migration stores it
                UserRole = "Admin",
                EmailId = "admin@depot.example"
            });

            // Movements are split by MoveType into IN (ids 1 to 6) and OUT (ids 7 to 13). MscMc
            // values repeat; for example, ids 1 and 3 both use MIR. A lookup by MscMc can
            // therefore return more than one movement.
            modelBuilder.Entity<Movement>().HasData(
                new Movement { MoveId = 1, MoveName = "By Road", MoveType = "IN", MscMc = "MIR" },
                new Movement { MoveId = 2, MoveName = "By Wagon", MoveType = "IN", MscMc = "MIP" },
                new Movement { MoveId = 3, MoveName = "From Vessel", MoveType = "IN", MscMc = "MIR" },
                new Movement { MoveId = 4, MoveName = "HDS", MoveType = "IN", MscMc = "MTIN" },
                new Movement { MoveId = 5, MoveName = "FDS", MoveType = "IN", MscMc = "DVAN" },
                new Movement { MoveId = 6, MoveName = "Return", MoveType = "IN", MscMc = "RET" },

                new Movement { MoveId = 7, MoveName = "LEASE", MoveType = "OUT", MscMc = "DEV" },
                new Movement { MoveId = 8, MoveName = "OFF HIRE", MoveType = "OUT", MscMc = "FST" },
                new Movement { MoveId = 9, MoveName = "HS", MoveType = "OUT", MscMc = "VAN" },
                new Movement { MoveId = 10, MoveName = "TO ROAD", MoveType = "OUT", MscMc = "MOR" },
                new Movement { MoveId = 11, MoveName = "TO WAGON", MoveType = "OUT", MscMc = "MOT" },
                new Movement { MoveId = 12, MoveName = "TO VESSEL", MoveType = "OUT", MscMc = "MOR" },
                new Movement { MoveId = 13, MoveName = "TO WAGON", MoveType = "OUT", MscMc = "MOT" }
            );




			// WashType seed data
			modelBuilder.Entity<WashType>().HasData(
			new WashType { WashTypeId = 1, WashTypeName = "CW",Description="Chemial Wash" },
			new WashType { WashTypeId = 2, WashTypeName = "DC", Description = "Damage+Chemial Wash" },
			new WashType { WashTypeId = 3, WashTypeName = "DS", Description = "Dmage+Sweep" },
         new WashType { WashTypeId = 4, WashTypeName = "DW", Description = "Damage+Water Wash" },
			new WashType { WashTypeId = 5, WashTypeName = "HD", Description = "Heavy Datamage" },
			new WashType { WashTypeId = 6, WashTypeName = "SP", Description = "Sweep Only" },
			new WashType { WashTypeId = 7, WashTypeName = "WW", Description = "Water Wash" }
			);




            // PtiStatus is keyless, so its rows can be read but are never tracked, and changes to
            // them cannot be saved through this context.
            modelBuilder.Entity<PtiStatus>().HasNoKey();

            modelBuilder.Entity<PtiStatus>().ToTable("PtiStatuses");
            modelBuilder.Entity<ContStatus>().ToTable("ContStatuses");

            // The index on ContainerNo is not unique, so one container can have many InTran rows,
            // and lookups by container number can use the index.
            modelBuilder.Entity<InTran>()
       .HasIndex(x => x.ContainerNo);



            // Deleting an Estimate also deletes all of its EstimateItems.
            modelBuilder.Entity<Estimate>()
  .HasMany(e => e.EstimateItems)
  .WithOne(i => i.Estimate)
  .HasForeignKey(i => i.EstimateId)
  .OnDelete(DeleteBehavior.Cascade);

            // An EstimateItem may refer to one SurveyItem, which gets no collection back. Restrict
            // blocks deleting a survey item that an estimate item still references. Together with
            // the SurveyItem rule above, a survey header can only be removed after those estimate
            // items, and then its survey items, are gone.
            modelBuilder.Entity<EstimateItem>()
                .HasOne(i => i.SurveyItem)
                .WithMany()                 // no back reference
                .HasForeignKey(i => i.SurveyItemId)
                .OnDelete(DeleteBehavior.Restrict);

            // Component seeds use text keys such as CFG. HasData matches seed rows by key between
            // migrations, so changing a CompId deletes that row and inserts a new one rather than
            // renaming it.
            modelBuilder.Entity<Component>().HasData(
                          new Component { CompId = "CFG", CompName = "Corner Casting", Group = "Corner" },
             new Component { CompId = "CPI", CompName = "Corner Post - Inner", Group = "Corner" },
             new Component { CompId = "CPO", CompName = "Corner Post - Outer", Group = "Corner" },
             new Component { CompId = "CPA", CompName = "Corner Post Assembly", Group = "Corner" },
             new Component { CompId = "DAH", CompName = "Door Complete - With Hardware", Group = "Door" },
             new Component { CompId = "DAA", CompName = "Door Complete - Without Hardware", Group = "Door" },
             new Component { CompId = "DHC", CompName = "Handle Catch", Group = "Door" },
             new Component { CompId = "DHR", CompName = "Handle Retainer", Group = "Door" },
             new Component { CompId = "LBA", CompName = "Locking Bar Assembly", Group = "Locking" },
             new Component { CompId = "LBR", CompName = "Locking Bar Tube/Rod", Group = "Locking" },
             new Component { CompId = "DHL", CompName = "Locking Handle Assembly", Group = "Locking" },
             new Component { CompId = "PAA", CompName = "Panel", Group = "Panel" },
             new Component { CompId = "PSC", CompName = "Roof Steel Corrugated Complete", Group = "Panel" },
             new Component { CompId = "RAA", CompName = "Roof Steel Flat Complete", Group = "Panel" },
             new Component { CompId = "FWA", CompName = "Floor - Plywood Assembly", Group = "Floor" },
             new Component { CompId = "FPB", CompName = "Floor - Plank", Group = "Floor" },
             new Component { CompId = "FLP", CompName = "Floor - Laminated", Group = "Floor" },
             new Component { CompId = "FSP", CompName = "Floor - Steel Plate", Group = "Floor" },
             new Component { CompId = "RLA", CompName = "Rail Assembly", Group = "Rail" },
             new Component { CompId = "BRL", CompName = "Bottom Rail Assembly", Group = "Rail" },
             new Component { CompId = "RRT", CompName = "Top Rail - Swinging", Group = "Rail" },
             new Component { CompId = "GTO", CompName = "Gasket", Group = "Gasket" },
             new Component { CompId = "GTA", CompName = "Gasket Assembly", Group = "Gasket" },
             new Component { CompId = "CMA", CompName = "Crossmember Assembly", Group = "Structure" },
             new Component { CompId = "FSA", CompName = "Floor Support Angle", Group = "Structure" },
             new Component { CompId = "LSB", CompName = "Lashing Bar", Group = "Lashing" },
             new Component { CompId = "LSR", CompName = "Lashing Rings", Group = "Lashing" },
             new Component { CompId = "TUA", CompName = "Tunnel Assembly", Group = "Tunnel" },
             new Component { CompId = "TUB", CompName = "Bolster", Group = "Tunnel" },
             new Component { CompId = "MCE", CompName = "ACEP", Group = "Marking" },
             new Component { CompId = "MCA", CompName = "Caution Marking", Group = "Marking" },
             new Component { CompId = "MCC", CompName = "Country Code", Group = "Marking" },
             new Component { CompId = "MFS", CompName = "All Markings", Group = "Marking" },
             new Component { CompId = "VRA", CompName = "Ventilator Assembly", Group = "Accessory" },
             new Component { CompId = "RBO", CompName = "Roof Bow", Group = "Roof" },
             new Component { CompId = "RBH", CompName = "Roof Bow Holder", Group = "Roof" }
      );


            // Damage seeds are keyed by two-letter codes. Some codes, such as GT, also appear as
            // Repair ids, but the tables are separate, so the same code names different rows in
            // each.
            modelBuilder.Entity<Damage>().HasData(
           new Damage { DamageId = "BT", DamageName = "Bent" },
           new Damage { DamageId = "BW", DamageName = "Bowed" },
           new Damage { DamageId = "BR", DamageName = "Broken/Split" },
           new Damage { DamageId = "BN", DamageName = "Burned" },
           new Damage { DamageId = "CT", DamageName = "Contaminated" },
           new Damage { DamageId = "CO", DamageName = "Corroded/Rusted" },
           new Damage { DamageId = "CK", DamageName = "Cracked" },
           new Damage { DamageId = "CU", DamageName = "Cut" },
           new Damage { DamageId = "DB", DamageName = "Debris/Dunage" },
           new Damage { DamageId = "DL", DamageName = "Delaminated" },
           new Damage { DamageId = "DT", DamageName = "Dent" },
           new Damage { DamageId = "DY", DamageName = "Dirty" },
           new Damage { DamageId = "ML", DamageName = "Foreign Marking(s)" },
           new Damage { DamageId = "GD", DamageName = "Gouged" },
           new Damage { DamageId = "HO", DamageName = "Holed" },
           new Damage { DamageId = "IR", DamageName = "Improper Repair" },
           new Damage { DamageId = "LO", DamageName = "Loose Component" },
           new Damage { DamageId = "MS", DamageName = "Missing/Lost Component" },
           new Damage { DamageId = "NL", DamageName = "Nails In Floor" },
           new Damage { DamageId = "ZZ", DamageName = "No Damage Code" },
           new Damage { DamageId = "OR", DamageName = "Odor" },
           new Damage { DamageId = "OL", DamageName = "Oil - Saturated" },
           new Damage { DamageId = "OS", DamageName = "Oil - Stains" },
           new Damage { DamageId = "OD", DamageName = "Out of Inspection Date" },
           new Damage { DamageId = "PF", DamageName = "Paint Failure" },
           new Damage { DamageId = "GT", DamageName = "Remove Glue & Tape" },
           new Damage { DamageId = "RO", DamageName = "Rotted" },
           new Damage { DamageId = "SA", DamageName = "Scratched/Abraded" },
           new Damage { DamageId = "FZ", DamageName = "Seized, Frozen" },
           new Damage { DamageId = "WT", DamageName = "Wear and Tear" },
           new Damage { DamageId = "WM", DamageName = "Wrong Material" },
           new Damage { DamageId = "PI", DamageName = "Pushed In" },
           new Damage { DamageId = "PO", DamageName = "Pushed Out" }
       );


            // HasData needs every RepairId in this list to be distinct. A repeated key would make
            // the model fail to build.
            modelBuilder.Entity<Repair>().HasData(
           new Repair { RepairId = "AB", RepairName = "Abrasive Clean and Paint" },
           new Repair { RepairId = "CC", RepairName = "Chemical Cleaning" },
           new Repair { RepairId = "DO", RepairName = "Deodorize" },
           new Repair { RepairId = "FR", RepairName = "Free Seized Component(s)" },
           new Repair { RepairId = "GW", RepairName = "Grind and Weld" },
           new Repair { RepairId = "IT", RepairName = "Insert" },
           new Repair { RepairId = "LC", RepairName = "Lubricate" },
           new Repair { RepairId = "PA", RepairName = "Paint" },
           new Repair { RepairId = "PR", RepairName = "Refurbishment" },
           new Repair { RepairId = "PT", RepairName = "Patch" },
           new Repair { RepairId = "VM", RepairName = "Preventive Maintenance" },
           new Repair { RepairId = "RC", RepairName = "Recondition/Refurbish" },
           new Repair { RepairId = "FT", RepairName = "Refit" },
           new Repair { RepairId = "RR", RepairName = "Remove and Refit" },
           new Repair { RepairId = "RP", RepairName = "Remove and Replace Component(s)" },
           new Repair { RepairId = "RM", RepairName = "Remove Component (without replacement)" },
           new Repair { RepairId = "GT", RepairName = "Remove Glue and/or Tape" },
           new Repair { RepairId = "MV", RepairName = "Remove Marks/Nails" },
           new Repair { RepairId = "RE", RepairName = "Resecure" },
           new Repair { RepairId = "SD", RepairName = "Sand" },
           new Repair { RepairId = "SE", RepairName = "Seal or Reseal/Caulk or Recaulk" },
           new Repair { RepairId = "SN", RepairName = "Section" },
           new Repair { RepairId = "SC", RepairName = "Steam Clean" },
           new Repair { RepairId = "GS", RepairName = "Straighten" },
           new Repair { RepairId = "RS", RepairName = "Straighten and Secure component(s)" },
           new Repair { RepairId = "WD", RepairName = "Weld" },
           new Repair { RepairId = "PS", RepairName = "Surface Preparation (Grind) and Paint" },
           new Repair { RepairId = "WP", RepairName = "Sweep" },
           new Repair { RepairId = "WW", RepairName = "Water Wash" },
           new Repair { RepairId = "RA", RepairName = "Straighten or Realign" },
           new Repair { RepairId = "ST", RepairName = "Straighten" }
       );

            // Location codes are mostly three letters; RP for Roof Panel is the exception. Some
            // codes, such as BRL and LBA, equal Component ids, but the two live in separate
            // tables.
            modelBuilder.Entity<Location>().HasData(
           new Location { LocationId = "RP", LocationName = "Roof Panel" },
           new Location { LocationId = "RSP", LocationName = "Right Side Panel" },
           new Location { LocationId = "LSP", LocationName = "Left Side Panel" },
           new Location { LocationId = "FRP", LocationName = "Front Panel" },
           new Location { LocationId = "DRP", LocationName = "Door Panel" },
           new Location { LocationId = "DRL", LocationName = "Door Left" },
           new Location { LocationId = "DRR", LocationName = "Door Right" },
           new Location { LocationId = "DRA", LocationName = "Door Assembly" },
           new Location { LocationId = "TRL", LocationName = "Top Rail" },
           new Location { LocationId = "BRL", LocationName = "Bottom Rail" },
           new Location { LocationId = "SRL", LocationName = "Side Rail" },
           new Location { LocationId = "FLR", LocationName = "Floor" },
           new Location { LocationId = "FRA", LocationName = "Floor Area" },
           new Location { LocationId = "COR", LocationName = "Corner Post" },
           new Location { LocationId = "FLC", LocationName = "Front Left Corner" },
           new Location { LocationId = "FRC", LocationName = "Front Right Corner" },
           new Location { LocationId = "RLC", LocationName = "Rear Left Corner" },
           new Location { LocationId = "RRC", LocationName = "Rear Right Corner" },
           new Location { LocationId = "FRM", LocationName = "Frame" },
           new Location { LocationId = "FRT", LocationName = "Front Frame" },
           new Location { LocationId = "RRF", LocationName = "Roof Frame" },
           new Location { LocationId = "RBO", LocationName = "Roof Bow Area" },
           new Location { LocationId = "GSK", LocationName = "Gasket Area" },
           new Location { LocationId = "SEA", LocationName = "Seal Area" },
           new Location { LocationId = "LOC", LocationName = "Locking Area" },
           new Location { LocationId = "LBA", LocationName = "Locking Bar Area" },
           new Location { LocationId = "LHA", LocationName = "Handle Area" },
           new Location { LocationId = "HNG", LocationName = "Hinge Area" },
           new Location { LocationId = "STR", LocationName = "Structural Area" },
           new Location { LocationId = "UND", LocationName = "Under Structure" },
           new Location { LocationId = "TUN", LocationName = "Tunnel Area" },
           new Location { LocationId = "LSH", LocationName = "Lashing Area" },
           new Location { LocationId = "MRK", LocationName = "Marking Area" },
           new Location { LocationId = "ACC", LocationName = "Accessories Area" }
       );

            

			// Unit seed data
			modelBuilder.Entity<Unit>().HasData(

		new Unit { UnitId = 1, UnitName = "Piece", ShortName = "PCS", GstUqc = "PCS" },
		new Unit { UnitId = 2, UnitName = "Numbers", ShortName = "NOS", GstUqc = "NOS" },
		new Unit { UnitId = 3, UnitName = "Square Feet", ShortName = "SQFT", GstUqc = "SQF" },
		new Unit { UnitId = 4, UnitName = "Feet", ShortName = "FT", GstUqc = "OTH" },
		new Unit { UnitId = 5, UnitName = "Set", ShortName = "SET", GstUqc = "SET"},
		new Unit { UnitId = 6, UnitName = "Hour", ShortName = "HRS" ,GstUqc="OTH"},
		new Unit { UnitId = 7, UnitName = "Job Work", ShortName = "JOB" ,GstUqc="OTH"},

		new Unit { UnitId = 10, UnitName = "Bag", ShortName = "BAG" ,GstUqc = "BAG" },
		new Unit { UnitId = 11, UnitName = "Bale", ShortName = "BAL",GstUqc = "BAL" },
		new Unit { UnitId = 12, UnitName = "Bundle", ShortName = "BDL",GstUqc = "BDL" },
		new Unit { UnitId = 13, UnitName = "Block", ShortName = "BLK",GstUqc = "BLK" },
		new Unit { UnitId = 14, UnitName = "Bolt", ShortName = "BO",GstUqc = "BO" },
		new Unit { UnitId = 15, UnitName = "Bottle", ShortName = "BTL" ,GstUqc="BTL"},
		new Unit { UnitId = 16, UnitName = "Box", ShortName = "BOX" ,GstUqc="BOX"},
		new Unit { UnitId = 17, UnitName = "Bunch", ShortName = "BUN",GstUqc = "BUN" },
		new Unit { UnitId = 18, UnitName = "Can", ShortName = "CAN" ,GstUqc="CAN"},
		new Unit { UnitId = 19, UnitName = "Cartons", ShortName = "CTN",GstUqc="CTN" },
		new Unit { UnitId = 20, UnitName = "Cubic Meter", ShortName = "CBM" , GstUqc = "CBM" },
		new Unit { UnitId = 21, UnitName = "Cubic Centimeter", ShortName = "CCM" ,GstUqc="CCM"},
		new Unit { UnitId = 22, UnitName = "Dozen", ShortName = "DOZ" ,GstUqc="DOZ"},
		new Unit { UnitId = 23, UnitName = "Drum", ShortName = "DRM",GstUqc="DRM" },
		new Unit { UnitId = 24, UnitName = "Gross", ShortName = "GRS",GstUqc="GRS" },
		new Unit { UnitId = 25, UnitName = "Gram", ShortName = "GMS" ,GstUqc="GMS"},
		new Unit { UnitId = 26, UnitName = "Kilogram", ShortName = "KGS" ,GstUqc="KGS"},
		new Unit { UnitId = 27, UnitName = "Litre", ShortName = "LTR" ,GstUqc="LTR"},
		new Unit { UnitId = 28, UnitName = "Millilitre", ShortName = "MLT",GstUqc="MLT" },
		new Unit { UnitId = 29, UnitName = "Meter", ShortName = "MTR" ,GstUqc="MTR"},
		new Unit { UnitId = 30, UnitName = "Metric Ton", ShortName = "MTS",GstUqc="MTS" },
		new Unit { UnitId = 31, UnitName = "Pack", ShortName = "PAC",GstUqc="PAC" },
		new Unit { UnitId = 32, UnitName = "Pairs", ShortName = "PRS",GstUqc="PRS" },
		new Unit { UnitId = 33, UnitName = "Quintal", ShortName = "QTL",GstUqc="QTL" },
		new Unit { UnitId = 34, UnitName = "Roll", ShortName = "ROL",GstUqc= "ROL" },
		new Unit { UnitId = 35, UnitName = "Square Meter", ShortName = "SQM" ,GstUqc="SQM"},
		new Unit { UnitId = 36, UnitName = "Tablet", ShortName = "TBS" ,GstUqc ="TBS"},
		new Unit { UnitId = 37, UnitName = "Tin", ShortName = "TIN",GstUqc= "TIN" },
		new Unit { UnitId = 38, UnitName = "Tube", ShortName = "TUB" ,GstUqc="TUB"},
		new Unit { UnitId = 39, UnitName = "Unit", ShortName = "UNT" ,GstUqc = "UNT" },
		new Unit { UnitId = 40, UnitName = "Yard", ShortName = "YDS" ,GstUqc="YDS"},
		new Unit { UnitId = 50, UnitName = "Others", ShortName = "OTH" ,GstUqc="OTH"});
			
		}

	

    }

}
