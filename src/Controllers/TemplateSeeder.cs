/*
 * Fills the BaseTemplates table with a fixed catalogue of report columns the first time the table
 * is found empty. Each row ties a report name (Inward, Outward, Stock or AVList) to a field name
 * in RepField and to the caption shown for that field in DispName. The one method first asks
 * whether any rows exist, then queues every row on the given context, then commits them all with a
 * single SaveChanges. Nothing here runs on its own: a caller has to invoke Seed with a live
 * context.
 */
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Controllers
{
    /// <summary>
    /// Static and without fields, so it keeps no state between calls. Everything it touches comes
    /// through the context passed to Seed. Calling it again on a seeded database costs only the
    /// existence query and changes nothing.
    /// </summary>
    public static class TemplateSeeder
    {
        /// <summary>
        /// Takes the context from the caller and never disposes it, so the caller keeps ownership
        /// and decides its lifetime. The work is synchronous: the existence query and the save both
        /// block the calling thread. A null context fails on the first member access, before
        /// anything is queued or written.
        /// </summary>
        public static void Seed(ZenbeRioDbContext _db)
        {
            // The guard covers the whole table, not each report or each BaseId. If even one row
            // exists, for any report, the entire list below is skipped. Rows added to this list
            // later therefore never reach a database that was already seeded, and a table holding
            // only part of the catalogue stays partial. For example, a table holding only BaseId 1
            // receives none of the other rows.
            if (!_db.BaseTemplates.Any())
            {
                // Rows are only tracked for insertion here, and nothing is sent until SaveChanges.
                // BaseId values are set by hand in separate blocks per report: Inward uses 1 to
                // 25, Outward 31 to 55, Stock 71 to 93 and AVList 101 to 118. Some numbers inside
                // a block are left out, such as 6, 36, 76 and 106. Stock and AVList follow
                // Inward's offsets, so BaseId 71 and 101 carry the same field as 1, InPassId. One
                // RepField can appear under several reports, and its caption can differ by report:
                // PlaceName reads Place From for Inward but Place To for Outward.
                _db.BaseTemplates.AddRange(
                // Inward
                new BaseTemplate { BaseId = 1, RepName = "Inward", RepField = "InPassId", DispName = "In Pass No" },
                new BaseTemplate { BaseId = 2, RepName = "Inward", RepField = "InDate", DispName = "In Date" },
                new BaseTemplate { BaseId = 3, RepName = "Inward", RepField = "InPassDate", DispName = "In Date & Time" },
                new BaseTemplate { BaseId = 4, RepName = "Inward", RepField = "CustName", DispName = "Customer Name" },
                new BaseTemplate { BaseId = 5, RepName = "Inward", RepField = "ShipperName", DispName = "Shipper Name" },
                new BaseTemplate { BaseId = 7, RepName = "Inward", RepField = "MoveName", DispName = "Movement Type" },
                new BaseTemplate { BaseId = 8, RepName = "Inward", RepField = "PlaceName", DispName = "Place From" },
                new BaseTemplate { BaseId = 9, RepName = "Inward", RepField = "VesselName", DispName = "Vessel Name" },
                new BaseTemplate { BaseId = 10, RepName = "Inward", RepField = "VoyageNo", DispName = "Voy. No" },
                new BaseTemplate { BaseId = 11, RepName = "Inward", RepField = "ContainerNo", DispName = "Container No." },
                new BaseTemplate { BaseId = 12, RepName = "Inward", RepField = "SizeType", DispName = "Iso Name" },
                new BaseTemplate { BaseId = 13, RepName = "Inward", RepField = "SizeNo", DispName = "Size" },
                new BaseTemplate { BaseId = 14, RepName = "Inward", RepField = "MfgDate", DispName = "Mfg Year" },
                new BaseTemplate { BaseId = 15, RepName = "Inward", RepField = "Grade", DispName = "Grade" },
                new BaseTemplate { BaseId = 16, RepName = "Inward", RepField = "Status", DispName = "Status" },
                new BaseTemplate { BaseId = 17, RepName = "Inward", RepField = "StatusOn", DispName = "Status On" },
                new BaseTemplate { BaseId = 18, RepName = "Inward", RepField = "BlNo", DispName = "Bl No" },
                new BaseTemplate { BaseId = 19, RepName = "Inward", RepField = "GrossWt", DispName = "Gross Wt" },
                new BaseTemplate { BaseId = 20, RepName = "Inward", RepField = "TareWt", DispName = "Tare Wt" },
                new BaseTemplate { BaseId = 21, RepName = "Inward", RepField = "TransName", DispName = "Transporter" },
                new BaseTemplate { BaseId = 22, RepName = "Inward", RepField = "VehicleNo", DispName = "Vehicle No" },
                new BaseTemplate { BaseId = 23, RepName = "Inward", RepField = "CargoDesc", DispName = "Import Cgo" },
                new BaseTemplate { BaseId = 24, RepName = "Inward", RepField = "DoDate", DispName = "DO Date" },
                new BaseTemplate { BaseId = 25, RepName = "Inward", RepField = "location", DispName = "Location" },


                // Outward
                new BaseTemplate { BaseId = 31, RepName = "Outward", RepField = "OutPassId", DispName = "Out Pass No" },
                new BaseTemplate { BaseId = 32, RepName = "Outward", RepField = "OutDate", DispName = "Out Date" },
                new BaseTemplate { BaseId = 33, RepName = "Outward", RepField = "OutPassDate", DispName = "Out Date & Time" },
                new BaseTemplate { BaseId = 34, RepName = "Outward", RepField = "CustName", DispName = "Customer Name" },
                new BaseTemplate { BaseId = 35, RepName = "Outward", RepField = "ShipperName", DispName = "Shipper Name" },
                new BaseTemplate { BaseId = 37, RepName = "Outward", RepField = "MoveName", DispName = "Movement Type" },
                new BaseTemplate { BaseId = 38, RepName = "Outward", RepField = "PlaceName", DispName = "Place To" },
                new BaseTemplate { BaseId = 39, RepName = "Outward", RepField = "DestName", DispName = "Dest. Port" },
                new BaseTemplate { BaseId = 40, RepName = "Outward", RepField = "VesselName", DispName = "Vessel Name" },
                new BaseTemplate { BaseId = 41, RepName = "Outward", RepField = "VoyageNo", DispName = "Voy. No" },
                new BaseTemplate { BaseId = 42, RepName = "Outward", RepField = "TransName", DispName = "Transporter" },
                new BaseTemplate { BaseId = 43, RepName = "Outward", RepField = "VehicleNo", DispName = "Truck No" },
                new BaseTemplate { BaseId = 44, RepName = "Outward", RepField = "DriverContact", DispName = "Driver Contact" },
                new BaseTemplate { BaseId = 45, RepName = "Outward", RepField = "DriverName", DispName = "Driver Name" },
                new BaseTemplate { BaseId = 46, RepName = "Outward", RepField = "BookingNo", DispName = "Booking No" },
                new BaseTemplate { BaseId = 47, RepName = "Outward", RepField = "ContainerNo", DispName = "Container No." },
                new BaseTemplate { BaseId = 48, RepName = "Outward", RepField = "IsoName", DispName = "Iso Name" },
                new BaseTemplate { BaseId = 49, RepName = "Outward", RepField = "SizeNo", DispName = "Size" },
                new BaseTemplate { BaseId = 50, RepName = "Outward", RepField = "PayLoad", DispName = "PayLoad" },
                new BaseTemplate { BaseId = 51, RepName = "Outward", RepField = "Cbm", DispName = "Cbm" },
                new BaseTemplate { BaseId = 52, RepName = "Outward", RepField = "SealNo", DispName = "Seal No" },
                new BaseTemplate { BaseId = 53, RepName = "Outward", RepField = "Status", DispName = "Status" },
                new BaseTemplate { BaseId = 54, RepName = "Outward", RepField = "CargoDesc", DispName = "Export Cargo" },
                new BaseTemplate { BaseId = 55, RepName = "Outward", RepField = "InDate", DispName = "In Date" },

                // Stock
                new BaseTemplate { BaseId = 71, RepName = "Stock", RepField = "InPassId", DispName = "In Pass No" },
                new BaseTemplate { BaseId = 72, RepName = "Stock", RepField = "InDate", DispName = "In Date" },
                new BaseTemplate { BaseId = 73, RepName = "Stock", RepField = "InPassDate", DispName = "In Date & Time" },
                new BaseTemplate { BaseId = 74, RepName = "Stock", RepField = "CustName", DispName = "Customer Name" },
                new BaseTemplate { BaseId = 75, RepName = "Stock", RepField = "ShipperName", DispName = "Shipper Name" },
                new BaseTemplate { BaseId = 77, RepName = "Stock", RepField = "MoveName", DispName = "Movement Type" },
                new BaseTemplate { BaseId = 78, RepName = "Stock", RepField = "PlaceName", DispName = "Place From" },
                new BaseTemplate { BaseId = 79, RepName = "Stock", RepField = "VesselName", DispName = "Vessel Name" },
                new BaseTemplate { BaseId = 80, RepName = "Stock", RepField = "VoyageNo", DispName = "Voy. No" },
                new BaseTemplate { BaseId = 81, RepName = "Stock", RepField = "ContainerNo", DispName = "Container No." },
                new BaseTemplate { BaseId = 82, RepName = "Stock", RepField = "SizeType", DispName = "Iso Name" },
                new BaseTemplate { BaseId = 83, RepName = "Stock", RepField = "SizeNo", DispName = "Size" },
                new BaseTemplate { BaseId = 84, RepName = "Stock", RepField = "MfgDate", DispName = "Mfg Year" },
                new BaseTemplate { BaseId = 85, RepName = "Stock", RepField = "Grade", DispName = "Grade" },
                new BaseTemplate { BaseId = 86, RepName = "Stock", RepField = "Status", DispName = "Status" },
                new BaseTemplate { BaseId = 87, RepName = "Stock", RepField = "WashTypeName", DispName = "Wash Type" },
                new BaseTemplate { BaseId = 88, RepName = "Stock", RepField = "GrossWt", DispName = "Gross Wt" },
                new BaseTemplate { BaseId = 89, RepName = "Stock", RepField = "TareWt", DispName = "Tare Wt" },
                new BaseTemplate { BaseId = 90, RepName = "Stock", RepField = "Status", DispName = "Status" },
                new BaseTemplate { BaseId = 91, RepName = "Stock", RepField = "StatusOn", DispName = "Status On" },
                new BaseTemplate { BaseId = 92, RepName = "Stock", RepField = "Location", DispName = "Location" },
                new BaseTemplate { BaseId = 93, RepName = "Stock", RepField = "Remarks", DispName = "Remarks" },

                // AVList
                new BaseTemplate { BaseId = 101, RepName = "AVList", RepField = "InPassId", DispName = "In Pass No" },
                new BaseTemplate { BaseId = 102, RepName = "AVList", RepField = "InDate", DispName = "In Date" },
                new BaseTemplate { BaseId = 103, RepName = "AVList", RepField = "InPassDate", DispName = "In Date & Time" },
                new BaseTemplate { BaseId = 104, RepName = "AVList", RepField = "CustName", DispName = "Customer Name" },
                new BaseTemplate { BaseId = 105, RepName = "AVList", RepField = "ShipperName", DispName = "Shipper Name" },
                new BaseTemplate { BaseId = 107, RepName = "AVList", RepField = "MoveName", DispName = "Movement Type" },
                new BaseTemplate { BaseId = 108, RepName = "AVList", RepField = "PlaceName", DispName = "Place From" },
                new BaseTemplate { BaseId = 109, RepName = "AVList", RepField = "VesselName", DispName = "Vessel Name" },
                new BaseTemplate { BaseId = 110, RepName = "AVList", RepField = "VoyageNo", DispName = "Voy. No" },
                new BaseTemplate { BaseId = 111, RepName = "AVList", RepField = "ContainerNo", DispName = "Container No." },
                new BaseTemplate { BaseId = 112, RepName = "AVList", RepField = "SizeType", DispName = "Iso Name" },
                new BaseTemplate { BaseId = 113, RepName = "AVList", RepField = "SizeNo", DispName = "Size" },
                new BaseTemplate { BaseId = 114, RepName = "AVList", RepField = "MfgDate", DispName = "Mfg Year" },
                new BaseTemplate { BaseId = 115, RepName = "AVList", RepField = "Grade", DispName = "Grade" },
                new BaseTemplate { BaseId = 116, RepName = "AVList", RepField = "Status", DispName = "Status" },
                new BaseTemplate { BaseId = 117, RepName = "AVList", RepField = "StatusOn", DispName = "Status On" },
                new BaseTemplate { BaseId = 118, RepName = "AVList", RepField = "WashTypeName", DispName = "Wash Type" }
                );

                // One call writes the entire batch, so with a relational EF Core provider the
                // inserts share a single transaction and either all land or none do. If the call
                // throws, the rows stay tracked as Added on this context. A later SaveChanges on
                // the same context would then try to insert them again.
                _db.SaveChanges();
            }

        }
    }
}
