/*
 * Seeds four lookup tables with fixed code lists: location codes, equipment components with their
 * group, damage codes and repair codes. Each Load method inserts its list only when its table has
 * no rows at all and saves right away, so calling it again, or on a partly filled table, changes
 * nothing. LoadDefaultsAsync runs all four in turn. Each Reload method first deletes every row of
 * one table and saves, which is what lets the following Load call find the table empty and insert
 * the list again. All work goes through one injected ZenbeRioDbContext, whose pending changes
 * every method shares.
 */
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Services
{

    /// <summary>
    /// The class keeps no state besides the context, and it neither creates nor disposes that
    /// context, so the context's lifetime belongs to the caller.
    /// </summary>
    public class RepairMasters
    {
        private readonly ZenbeRioDbContext _context;

        public RepairMasters(ZenbeRioDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The four tables are independent, so the order only decides which seed runs first. Each
        /// Load already saves its own rows, so the closing SaveChangesAsync writes only changes the
        /// caller left pending on the same context.
        /// </summary>
        public async Task LoadDefaultsAsync()
        {
            await LoadLocationCodesAsync();
            await LoadComponentsAsync();
            await LoadDamageCodesAsync();
            await LoadRepairCodesAsync();

            await _context.SaveChangesAsync();
        }

        public async Task LoadLocationCodesAsync()
        {


            // The check is all-or-nothing: a table holding even one row, including one entered by
            // hand, gets none of the ten codes below. Any() runs as a synchronous query against
            // the database and does not see rows that were only added in memory.
            if (!_context.Locations.Any())
            {
                // The ten location codes are distinct within this list. The same code text, such
                // as "RP", may also appear in another of these tables, since each table is
                // separate.
                _context.Locations.AddRange(new[]
                {
                    new Location { LocationId = "RP", LocationName = "Roof Panel" },
                    new Location { LocationId = "RSP", LocationName = "Right Side Panel" },
                    new Location { LocationId = "LSP", LocationName = "Left Side Panel" },
                    new Location { LocationId = "FRP", LocationName = "Front Panel" },
                    new Location { LocationId = "DRL", LocationName = "Door Left" },
                    new Location { LocationId = "DRR", LocationName = "Door Right" },
                    new Location { LocationId = "BTM", LocationName = "Bottom Rail" },
                    new Location { LocationId = "TRL", LocationName = "Top Rail" },
                    new Location { LocationId = "COR", LocationName = "Corner Post" },
                    new Location { LocationId = "FLR", LocationName = "Floor" }
                });
                await _context.SaveChangesAsync();
            }

        }

        public async Task LoadComponentsAsync()
        {


            // The same emptiness rule applies as for locations: one existing row blocks the whole
            // list of 28 components.
            if (!_context.Components.Any())
            {
                // Besides a code and a name, each component carries a group label, so several
                // components share one group such as "Door Assembly".
                _context.Components.AddRange(new[]
                {
                    new Component { CompId = "DR",  CompName = "Door",                    Group = "Door Assembly" },
                    new Component { CompId = "DP",  CompName = "Door Panel",              Group = "Door Assembly" },
                    new Component { CompId = "DG",  CompName = "Door Gasket",             Group = "Door Assembly" },
                    new Component { CompId = "DH",  CompName = "Door Hinge",              Group = "Door Assembly" },
                    new Component { CompId = "DL",  CompName = "Door Locking Rod",        Group = "Door Assembly" },
                    new Component { CompId = "CK",  CompName = "Cam Keeper",              Group = "Door Assembly" },
                    new Component { CompId = "LSW", CompName = "Left Side Wall",          Group = "Side Panel Assembly" },
                    new Component { CompId = "RSW", CompName = "Right Side Wall",         Group = "Side Panel Assembly" },
                    new Component { CompId = "BR",  CompName = "Bottom Rail",             Group = "Side Panel Assembly" },
                    new Component { CompId = "CP",  CompName = "Corner Post",             Group = "Side Panel Assembly" },
                    new Component { CompId = "FW",  CompName = "Front Wall",              Group = "Front & Rear Assembly" },
                    new Component { CompId = "RW",  CompName = "Rear Wall (Door End)",    Group = "Front & Rear Assembly" },
                    new Component { CompId = "RF",  CompName = "Roof Panel",              Group = "Roof Assembly" },
                    new Component { CompId = "FL",  CompName = "Floor",                   Group = "Floor Assembly" },
                    new Component { CompId = "CM",  CompName = "Cross Member",            Group = "Floor Assembly" },
                    new Component { CompId = "FP",  CompName = "Forklift Pocket",         Group = "Under Frame Assembly" },
                    new Component { CompId = "GT",  CompName = "Gooseneck Tunnel",        Group = "Under Frame Assembly" },
                    new Component { CompId = "VP",  CompName = "Vent Panel",              Group = "Interior Assembly" },
                    new Component { CompId = "IN",  CompName = "Interior Panel",          Group = "Interior Assembly" },
                    new Component { CompId = "PT",  CompName = "Partition",               Group = "Interior Assembly" },
                    new Component { CompId = "CSC", CompName = "CSC Plate",               Group = "Markings & Plates" },
                    new Component { CompId = "MRK", CompName = "Markings & Labels",       Group = "Markings & Plates" },
                    new Component { CompId = "RU",  CompName = "Reefer Unit",             Group = "Specialized (Reefer/Tank/Flat Rack)" },
                    new Component { CompId = "EV",  CompName = "Evaporator",              Group = "Specialized (Reefer/Tank/Flat Rack)" },
                    new Component { CompId = "CN",  CompName = "Condenser",               Group = "Specialized (Reefer/Tank/Flat Rack)" },
                    new Component { CompId = "TK",  CompName = "Tank Shell",              Group = "Specialized (Reefer/Tank/Flat Rack)" },
                    new Component { CompId = "FR",  CompName = "Flat Rack Beam",          Group = "Specialized (Reefer/Tank/Flat Rack)" },
                    new Component { CompId = "TW",  CompName = "Twist Lock Housing",      Group = "Specialized (Reefer/Tank/Flat Rack)" }

                });
                await _context.SaveChangesAsync();
            }

        }
        public async Task LoadDamageCodesAsync()
        {

            // This method uses the asynchronous AnyAsync, unlike the other three Load methods, but
            // the rule is the same: only an empty table is seeded.
            var exists = await _context.Damages.AnyAsync();

            if (!exists)
            {
                // There are 34 damage codes here, each distinct within this list.
                _context.Damages.AddRange(new[]
                {

                    new Damage { DamageId = "AB",  DamageName = "Abrasion" },
                    new Damage { DamageId = "BE",  DamageName = "Bent" },
                    new Damage { DamageId = "BL",  DamageName = "Blister" },
                    new Damage { DamageId = "BR",  DamageName = "Broken" },
                    new Damage { DamageId = "BU",  DamageName = "Buckled" },
                    new Damage { DamageId = "CA",  DamageName = "Caved" },
                    new Damage { DamageId = "CO",  DamageName = "Contaminated" },
                    new Damage { DamageId = "CR",  DamageName = "Crack" },
                    new Damage { DamageId = "CT",  DamageName = "Cut" },
                    new Damage { DamageId = "DA",  DamageName = "Delaminated" },
                    new Damage { DamageId = "DE",  DamageName = "Dent" },
                    new Damage { DamageId = "FO",  DamageName = "Fouled" },
                    new Damage { DamageId = "GA",  DamageName = "Gouged" },
                    new Damage { DamageId = "HO",  DamageName = "Hole" },
                    new Damage { DamageId = "IN",  DamageName = "Insecure" },
                    new Damage { DamageId = "LA",  DamageName = "Lacerated" },
                    new Damage { DamageId = "LO",  DamageName = "Loose" },
                    new Damage { DamageId = "MA",  DamageName = "Malfunction" },
                    new Damage { DamageId = "MI",  DamageName = "Missing" },
                    new Damage { DamageId = "NE",  DamageName = "Not Equipped" },
                    new Damage { DamageId = "OB",  DamageName = "Obstructed" },
                    new Damage { DamageId = "PA",  DamageName = "Paint Damage" },
                    new Damage { DamageId = "PE",  DamageName = "Perished" },
                    new Damage { DamageId = "PO",  DamageName = "Popped" },
                    new Damage { DamageId = "RE",  DamageName = "Repaired" },
                    new Damage { DamageId = "RU",  DamageName = "Rust" },
                    new Damage { DamageId = "SC",  DamageName = "Scratched" },
                    new Damage { DamageId = "SE",  DamageName = "Seal Broken" },
                    new Damage { DamageId = "SH",  DamageName = "Shifted" },
                    new Damage { DamageId = "SM",  DamageName = "Smudged" },
                    new Damage { DamageId = "SO",  DamageName = "Soiled" },
                    new Damage { DamageId = "SP",  DamageName = "Split" },
                    new Damage { DamageId = "TI",  DamageName = "Torn" },
                    new Damage { DamageId = "UN",  DamageName = "Unacceptable" }
                });
                await _context.SaveChangesAsync();
            }



        }

        public async Task LoadRepairCodesAsync()
        {


            // An empty table receives the 18 repair codes below, and any existing row blocks them
            // all.
            if (!_context.Repairs.Any())
            {
                _context.Repairs.AddRange(new[]
                {
                    new Repair { RepairId = "CL", RepairName = "Clean" },
                    new Repair { RepairId = "RP", RepairName = "Replace" },
                    new Repair { RepairId = "RE", RepairName = "Repair" },
                    new Repair { RepairId = "PT", RepairName = "Paint" },
                    new Repair { RepairId = "IN", RepairName = "Install" },
                    new Repair { RepairId = "RM", RepairName = "Remove" },
                    new Repair { RepairId = "AD", RepairName = "Adjust" },
                    new Repair { RepairId = "GR", RepairName = "Grinding" },
                    new Repair { RepairId = "SE", RepairName = "Seal" },
                    new Repair { RepairId = "WE", RepairName = "Weld" },
                    new Repair { RepairId = "CA", RepairName = "Calibrate" },
                    new Repair { RepairId = "CO", RepairName = "Correct" },
                    new Repair { RepairId = "SP", RepairName = "Scrap & Replace" },
                    new Repair { RepairId = "ST", RepairName = "Straighten" },
                    new Repair { RepairId = "TE", RepairName = "Test" },
                    new Repair { RepairId = "PW", RepairName = "Patch Weld" },
                    new Repair { RepairId = "WF", RepairName = "Welding Fix" },
                    new Repair { RepairId = "RB", RepairName = "Rebuild" }
                });
                await _context.SaveChangesAsync();
            }

        }

        public async Task ReloadLocationCodesAsync()
        {

            // Passing the DbSet itself enumerates it, so every location row is read from the
            // database and tracked before it is marked for deletion.
            _context.Locations.RemoveRange(_context.Locations);

            // The delete must be saved before the reseed, because LoadLocationCodesAsync asks the
            // database whether rows exist. With the delete still pending, it would find the old
            // rows and insert nothing. The delete and the insert are saved separately, so a
            // failure in the second save leaves the table empty.
            await _context.SaveChangesAsync();
            await LoadLocationCodesAsync();
            // LoadLocationCodesAsync has already saved its rows, so this call writes only changes
            // left pending elsewhere on the context.
            await _context.SaveChangesAsync();


        }
        public async Task ReloadComponentsAsync()
        {

            // Every component row is read and tracked, then marked for deletion.
            _context.Components.RemoveRange(_context.Components);

            // The delete is saved first so that LoadComponentsAsync finds the table empty and
            // reseeds it.
            await _context.SaveChangesAsync();
            await LoadComponentsAsync();
            await _context.SaveChangesAsync();


        }
        public async Task ReloadDamageCodesAsync()
        {

            // As with the other tables, all damage rows are loaded and marked deleted, and the
            // delete is saved before LoadDamageCodesAsync checks for existing rows.
            _context.Damages.RemoveRange(_context.Damages);

            await _context.SaveChangesAsync();
            await LoadDamageCodesAsync();
            await _context.SaveChangesAsync();


        }
        /// <summary>
        /// Same delete-then-reseed order, applied to repair codes.
        /// </summary>
        public async Task ReloadRepairCodesAsync()
        {
            // Every repair row is loaded into the context and marked deleted.
            _context.Repairs.RemoveRange(_context.Repairs);
            await _context.SaveChangesAsync();
            // The 18 repair codes are inserted only because the save above emptied the table.
            await LoadRepairCodesAsync();
            await _context.SaveChangesAsync();


        }


    }
}
