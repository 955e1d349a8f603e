/*
 * Produces SQL Server scripts for the views and stored procedures that report on container
 * in-passes, out-passes, bookings and stock. Each result is a StoredProcedureItem holding the
 * object name, an optional conditional drop and the create text. Every public method holds one
 * fixed SQL statement and passes it, with the object name and the caller's dropFirst flag, to
 * BuildProcedure. BuildProcedure tells views from procedures and picks the matching drop. No state
 * is kept between calls. The scripts depend on each other: V_StocksSumm and V_Bookings read
 * V_Inwards or V_Outwards, so those two views have to be created before the objects that read
 * them.
 */
using System.Reflection.Metadata;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using static System.Collections.Specialized.BitVector32;

namespace ZenbeRio.Pages.Services
{
    /// <summary>
    /// Stateless holder of script builders; each public method is independent and can be called in
    /// any order, though executing the returned scripts needs the dependency order of the views.
    /// </summary>
    public static class ProcedureFactory
    {
        /// <summary>
        /// Builds a two-line drop for a procedure, joined by CR LF; the 'P' type argument means
        /// OBJECT_ID only matches a stored procedure, so a view or table of the same name is left
        /// alone.
        /// </summary>
        private static string GetDropScript(string procedureName)
        {
            return $"IF OBJECT_ID('dbo.{procedureName}', 'P') IS NOT NULL\r\n" +
                   $"DROP PROCEDURE dbo.{procedureName};";
        }

        private static StoredProcedureItem BuildProcedure(string name, string bodySql, bool dropFirst)
        {
            // The object kind comes from the text, not the name: a case-insensitive whole-word
            // VIEW anywhere in the body selects VIEW. "CREATE VIEW V_Inwards" matches, while "FROM
            // V_Inwards" does not, because the underscore is a word character and V_Inwards counts
            // as one word.
            string objectType = System.Text.RegularExpressions.Regex
                .IsMatch(bodySql, @"\bVIEW\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ? "VIEW" : "PROCEDURE";

            // Stays null when dropFirst is false, so callers must handle an item with no drop
            // script.
            string? dropScript = null;

            if (dropFirst)
            {
                // The OBJECT_ID guard with type 'V' or 'P' makes the drop a no-op when the object
                // is absent, so the same item can be run on a fresh or an existing database.
                dropScript = objectType == "VIEW"
                    ? $"IF OBJECT_ID('dbo.{name}', 'V') IS NOT NULL DROP VIEW [dbo].[{name}];"
                    : $"IF OBJECT_ID('dbo.{name}', 'P') IS NOT NULL DROP PROCEDURE [dbo].[{name}];";
            }

            // Trimming removes the leading newline and indentation left by the verbatim string
            // literals, so the create text starts directly with CREATE.
            string createScript = bodySql.Trim();

            return new StoredProcedureItem
            {
                ProcedureName = name,
                DropScript = dropScript,
                CreateScript = createScript
            };
        }

        public static StoredProcedureItem WriteViewInwards(bool dropFirst)
        {
            // Produces one row per in-pass and container, because InTrans is joined on InPassId.
            // Style 103 formats dates as dd/mm/yyyy text, while the raw InPassDate is kept for
            // filtering and sorting. OutPassId is 0 when no OutTrans row has the same in-pass and
            // container number. The other reports rely on that 0 to mean the box is still in the
            // depot.
            string createSql = @"
            CREATE VIEW V_Inwards AS
            SELECT 
            i.InPassId, ISNULL(ot.OutPassId, 0) AS OutPassId, CONVERT(nvarchar(10), i.InPassDate, 103) AS InDate, i.InPassDate,
            i.TokenNo, i.lineid, l.LineName, l.authorid, c.CustName, l.IsLinerEdi, i.blno, i.DoNumber, i.VehicleNo, i.CargoDesc, convert(nvarchar(10), i.DoDate,103) as DoDate,
            s.ShipperName, m.MoveName, p.PlaceName, vsl.VesselName, i.VoyageNo, t.TransName, it.InTranId, it.ContainerNo,it.mailsent,
            it.SealNo, it.WashDate, it.WashTypeId, w.WashTypeName, w.Description, it.PTIHours, it.PTITemp, it. PTIDate, it.location, it.remarks,
            it.DontLift, it.DontLiftOn, DLRemarks, it.GrossWt, it.TareWt, b.BookingId, b.BookingNo,  i.DriverContact,
            it.SizeTypeId, st.SizeType, st.IsoName, Case 
                        WHEN st.IsoName LIKE '2%' THEN '20'
                        WHEN st.IsoName LIKE '4%' THEN '40'
                        WHEN st.IsoName LIKE 'L%' THEN '40'
                        WHEN st.IsoName LIKE '4%' THEN '40'
                        ELSE '0'
                        END AS SizeNo, 
                        CAST((ISNULL(it.GrossWt, 0) - ISNULL(it.TareWt, 0)) AS FLOAT(53)) AS PayLoad,
						CAST(it.Cbm AS FLOAT(53)) AS Cbm, 
                        CONCAT(CONVERT(nvarchar(2), it.MfgMonth), '/', CONVERT(nvarchar(4), it.MfgYear)) AS MfgDate,
                        it.Grade, i.DepotId, cs.Status, cs.StatusDate AS StatusOn FROM Inwards AS i
            LEFT JOIN Movements as m on m.MoveId = i.MoveId
            LEFT JOIN InTrans AS it ON it.InPassId = i.InPassId
            LEFT JOIN Bookings b ON b.BookingId = it.BookingId            
            LEFT JOIN SizeAndTypes AS st ON st.SizeTypeId = it.SizeTypeId
            LEFT JOIN Liners AS l ON l.LineId = i.LineId
            LEFT JOIN Customers AS c ON c.CustId = i.CustId
            LEFT JOIN Shippers AS s ON s.ShipperId = i.ShipperId
            LEFT JOIN Transporters AS t ON t.TransId = i.TransId
            LEFT JOIN Places AS p ON p.PlaceId = i.PlaceId
            LEFT JOIN WashTypes As W on W.WashTypeId = it.WashTypeId
            LEFT JOIN Vessels AS vsl ON vsl.VesselId = i.VesselId
            LEFT JOIN OutTrans As ot On ot.inpassid = it.inpassid and ot.ContainerNo = it.ContainerNo
			OUTER APPLY ( SELECT TOP 1 cs.BoxStatus AS Status, cs.StatusDate FROM ContStatuses cs
		    WHERE cs.InPassId = i.InPassId AND cs.ContainerNo = it.ContainerNo ORDER BY cs.StatusDate DESC
			) cs;
            ";

            // Passed as a view because the body contains CREATE VIEW; other reports read this
            // name.
            return BuildProcedure("V_Inwards", createSql, dropFirst);
        }

        public static StoredProcedureItem WriteViewOutwards(bool dropFirst)
        {
            // Produces one row per out-pass and container line. The Places table is joined twice,
            // as origin and as destination, so DestName comes from a second alias. InDate looks up
            // the matching in-pass through ot.InPassId and is null when that in-pass is not found.
            string createSql = @"
                CREATE VIEW V_Outwards
AS 
SELECT ot.OutTranId, o.OutPassId, CONVERT(nvarchar(10), o.OutPassDate, 103) AS OutDate, o.OutPassDate, o.TokenNo, o.LineId,
l.LineName, l.authorid, o.CustId, c.CustName, o.ShipperId, s.ShipperName, o.MoveId, m.MoveName, o.PlaceId, p.PlaceName,
o.DestId, d.PlaceName AS DestName, o.VesselId, vsl.VesselName, o.VoyageNo, o.TransId, t.TransName, o.VehicleNo, 
o.DriverContact, o.DriverId, dr.DriverName, o.BookingNo, o.BookedAt, o.CargoDesc, o.PayMode, o.DepotId, o.UserCreated, 
ot.Serial, ot.ContainerNo, ot.SizeTypeId, st.IsoName, CASE WHEN st.IsoName LIKE '2%' THEN '20'
WHEN st.IsoName LIKE '4%' THEN '40' WHEN st.IsoName LIKE 'L%' THEN '40' ELSE '0' END AS SizeNo,
ot.PayLoad, ot.Cbm, ot.SealNo, ot.Status, ot.Remarks, ot.MailSent, ot.MailSentOn, ot.InPassId,
convert(nvarchar(10), iw.InPassDate,103) as InDate
FROM Outwards AS o
LEFT JOIN OutTrans AS ot ON ot.OutPassId = o.OutPassId
LEFT JOIN Inwards as iw On iw.InPassId = ot.InPassId
LEFT JOIN Liners AS l ON l.LineId = o.LineId
LEFT JOIN Customers AS c ON c.CustId = o.CustId
LEFT JOIN Shippers AS s ON s.ShipperId = o.ShipperId
LEFT JOIN Movements AS m ON m.MoveId = o.MoveId
LEFT JOIN Places AS p ON p.PlaceId = o.PlaceId
LEFT JOIN Places AS d ON d.PlaceId = o.DestId
LEFT JOIN Vessels AS vsl ON vsl.VesselId = o.VesselId
LEFT JOIN Transporters AS t ON t.TransId = o.TransId
LEFT JOIN Drivers AS dr ON dr.DriverId = o.DriverId
LEFT JOIN SizeAndTypes AS st ON st.SizeTypeId = ot.SizeTypeId;
            ";

            // Must exist before V_Bookings and V_StocksSumm are created, since both select from
            // V_Outwards.
            return BuildProcedure("V_Outwards", createSql, dropFirst);
        }

        public static StoredProcedureItem WriteViewBookings(bool dropFirst)
        {
            // Produces a row per booking and per in-transaction container linked to it, or a
            // single row with null container fields when none is linked. Outward counts are
            // grouped by BookingNo from V_Outwards and joined on the number, not the id. For
            // example, three outward rows with SizeNo '20' and one with '40' give OutTot20 3 and
            // OutTot40 1. ISNULL turns a booking with no outward rows into zeros.
            string createSql = @"
CREATE VIEW V_Bookings
AS
SELECT 
    b.BookingId, 
    b.BookingNo, 
    b.BookingDate,  
    b.LineId,  
    l.LineName, 
    b.CustId AS CustId,
    c.CustName,  
    b.Tot20,  
    b.Tot40, 
    it.ContainerNo,  
    it.SizeTypeId, 
    st.IsoName,  
    it.SealNo,
    ISNULL(outSummary.OutTot20, 0) AS OutTot20,
    ISNULL(outSummary.OutTot40, 0) AS OutTot40
FROM Bookings b
LEFT JOIN InTrans it ON b.BookingId = it.BookingId
LEFT JOIN Liners l ON l.LineId = b.LineId
LEFT JOIN Customers c ON c.CustId = b.CustId
LEFT JOIN SizeAndTypes st ON it.SizeTypeId = st.SizeTypeId
LEFT JOIN (
    SELECT 
        BookingNo,
        COUNT(CASE WHEN SizeNo = '20' THEN 1 END) AS OutTot20,
        COUNT(CASE WHEN SizeNo = '40' THEN 1 END) AS OutTot40
    FROM V_Outwards
    GROUP BY BookingNo
) outSummary ON b.BookingNo = outSummary.BookingNo;
            ";

            // V_Outwards must already exist when this script runs, because the view reads it.
            return BuildProcedure("V_Bookings", createSql, dropFirst);
        }

        public static StoredProcedureItem WriteViewStocksSumm(bool dropFirst)
        {
            // Turns every inward and outward container row into a dated movement with 0/1
            // counters, stacked with UNION ALL so that no rows are merged. An inward 20-foot row
            // gives InTot20 1 with all other counters 0. Rows whose SizeNo is '0' contribute zero
            // everywhere. CREATE OR ALTER lets this script succeed whether or not the view already
            // exists.
            string createSql = @"
CREATE OR ALTER VIEW dbo.V_StocksSumm
AS
Select cast(vi.InPassDate as date) AS TranDate, vi.LineId, vi.LineName, 
case  when vi.SizeNo = '20' then 1 else 0 end AS InTot20, 
case  when vi.SizeNo = '40' then 1 else 0 end AS InTot40,
0 as OutTot20, 0 as OutTot40
FROM dbo.V_Inwards vi
union all
Select cast(vo.OutPassDate as date) AS TranDate, vo.LineId, vo.LineName, 
0 as InTot20, 0 as InTot40,
case  when vo.SizeNo = '20' then 1 else 0 end AS OutTot20, 
case  when vo.SizeNo = '40' then 1 else 0 end AS OutTot40
FROM dbo.V_Outwards vo
            ";

            // Reads both V_Inwards and V_Outwards, so both must be created first.
            return BuildProcedure("V_StocksSumm", createSql, dropFirst);
        }

        public static StoredProcedureItem GetLinerStockSummaryDetails(bool dropFirst)
        {
            // Each liner's figures are built from V_StocksSumm in one pass. Opening is net in
            // minus out before @FromDate, while In and Out count movements within the range. The
            // closing balance is Op + In - Out; for example Op20 5, In20 3 and Out20 2 give Tot20
            // 6. SlNo numbers the liners alphabetically by LineName, starting from 1.
            string createSql = @"CREATE PROCEDURE Sp_Get_LinerStockSummaryDetails
@FromDate datetime,
@ToDate   datetime
AS
BEGIN
SET NOCOUNT ON;
WITH StockCalc AS
    ( SELECT 
            LineId,
            LineName,
            -- Opening = transactions before FromDate
            SUM(CASE WHEN TranDate < @FromDate THEN InTot20 - OutTot20 ELSE 0 END) AS Op20,
            SUM(CASE WHEN TranDate < @FromDate THEN InTot40 - OutTot40 ELSE 0 END) AS Op40,

            -- Inwards = transactions within date range
            SUM(CASE WHEN TranDate BETWEEN @FromDate AND @ToDate THEN InTot20 ELSE 0 END) AS In20,
            SUM(CASE WHEN TranDate BETWEEN @FromDate AND @ToDate THEN InTot40 ELSE 0 END) AS In40,

            -- Outwards = transactions within date range
            SUM(CASE WHEN TranDate BETWEEN @FromDate AND @ToDate THEN OutTot20 ELSE 0 END) AS Out20,
            SUM(CASE WHEN TranDate BETWEEN @FromDate AND @ToDate THEN OutTot40 ELSE 0 END) AS Out40
        FROM dbo.V_StocksSumm
        GROUP BY LineId, LineName
     )
    SELECT 
        ROW_NUMBER() OVER (ORDER BY LineName) AS SlNo,
        LineId, LineName, Op20, Op40, In20, In40, Out20, Out40, (Op20 + In20 - Out20) AS Tot20,
        (Op40 + In40 - Out40) AS Tot40 FROM StockCalc  ORDER BY LineName;
END
";
            // Depends on V_StocksSumm, which in turn needs both base views.
            return BuildProcedure("Sp_Get_LinerStockSummaryDetails", createSql, dropFirst);
        }

        public static StoredProcedureItem GetItemRate(bool dropFirst)
        {
            // Returns at most one actualrate for the item whose refdt equals @TranDate exactly and
            // whose vtype is SALE. Both parameters default to NULL, and an equality with NULL is
            // never true, so calling without arguments returns no row.
            string createSql = @"Create Procedure Sp_Get_ItemRate
    @ItemId BIGINT = NULL,
    @TranDate DATETIME = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP 1 actualrate
    FROM v_salesit
    WHERE itemid = @ItemId AND refdt = @TranDate AND vtype = 'SALE'
END";
            return BuildProcedure("Sp_Get_ItemRate", createSql, dropFirst);
        }

        public static StoredProcedureItem GetItemStock(bool dropFirst)
        {
            // Reads the stock quantity of one item; with @ItemId left NULL the equality never
            // matches and the result set is empty.
            string createSql = @"Create Procedure Sp_Get_ItemStock
    @ItemId BIGINT = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT stockqty FROM v_itemstock WHERE itemid = @ItemId
END";
            return BuildProcedure("Sp_Get_ItemStock", createSql, dropFirst);
        }

        public static StoredProcedureItem GetInwardSummary(bool dropFirst)
        {
            // Counts in-pass rows per liner within the date range, splitting them by SizeNo. Total
            // uses COUNT(*), so rows with SizeNo '0' are included in Total but in neither Tot20
            // nor Tot40.
            string createSql = @"
Create Procedure Sp_Get_InwardSummary
@FromDate DATETIME,
@ToDate DATETIME
AS
BEGIN
    SET NOCOUNT ON;
    SELECT 
    LineId, LineName,
    COUNT(CASE WHEN SizeNo = '20' THEN 1 END) AS Tot20,
    COUNT(CASE WHEN SizeNo = '40' THEN 1 END) AS Tot40,
    COUNT(*) AS Total
    FROM V_Inwards
    WHERE InPassDate BETWEEN @FromDate AND @ToDate
    GROUP BY LineId, LineName ORDER BY LineName
END
            ";

            return BuildProcedure("Sp_Get_InwardSummary", createSql, dropFirst);
        }

        public static StoredProcedureItem GetInwardDetails(bool dropFirst)
        {

            // Every NULL filter is switched off by its IS NULL test, and container and token
            // filters match anywhere in the value through LIKE with wildcards on both sides. Rows
            // are numbered newest first, and the page is cut by RowNum. For example, @PageIndex 3
            // with @PageSize 20 returns rows 41 to 60.
            string createSql = @"Create Procedure Sp_Get_InwardDetails
                            @LineId INT = NULL,
                            @FromDate DATETIME,
                            @ToDate DATETIME,
                            @PageIndex INT = 1,
                            @PageSize INT = 20,
                            @ContainerNo NVARCHAR(20) = NULL,
                            @TokenNo NVARCHAR(20) = NULL,
                            @DepotId INT = NULL
                            AS
                            BEGIN
                                SET NOCOUNT ON;
                                WITH Filtered AS (
                                    SELECT *,
                                           ROW_NUMBER() OVER (ORDER BY InPassDate DESC) AS RowNum
                                    FROM V_Inwards
                                    WHERE InPassDate BETWEEN @FromDate AND @ToDate
                                      AND (@LineId IS NULL OR lineid = @LineId)
                                      AND (@DepotId IS NULL OR DepotId = @DepotId)
                                      AND (@ContainerNo IS NULL OR ContainerNo LIKE '%' + @ContainerNo + '%')
                                      AND (@TokenNo IS NULL OR TokenNo LIKE '%' + @TokenNo + '%')
                                )
                                SELECT * FROM Filtered
                                WHERE RowNum BETWEEN ((@PageIndex - 1) * @PageSize + 1) AND (@PageIndex * @PageSize)
                            END
            ";
            return BuildProcedure("Sp_Get_InwardDetails", createSql, dropFirst);
        }

        public static StoredProcedureItem GetLinerStockSummary(bool dropFirst)
        {

            // Counts containers that have no outward record (OutPassId 0) per liner, optionally
            // for one depot. SizeNo is compared with the numbers 20 and 40, so the text values are
            // converted before comparing. [Index] is a 1-based sequence in LineId order.
            string createSql = @"Create Procedure Sp_Get_LinerStockSummary
                            @DepotId INT = NULL 
                            AS
                            BEGIN
                                SET NOCOUNT ON;
                                SELECT CAST(ROW_NUMBER() OVER (ORDER BY LineId, LineName) AS INT) AS [Index],
                                LineId, LineName, COUNT(CASE WHEN SizeNo = 20 THEN 1 END) AS Tot20,
                                COUNT(CASE WHEN SizeNo = 40 THEN 1 END) AS Tot40,
                                COUNT(SizeNo) AS Total
                                FROM v_inwards where outpassid = 0
                                AND (@DepotId IS NULL OR DepotId = @DepotId)
                                GROUP BY LineId, LineName
                                ORDER BY LineId, LineName
                            END
            ";
            return BuildProcedure("Sp_Get_LinerStockSummary", createSql, dropFirst);
        }

        public static StoredProcedureItem GetLinerStockDetails(bool dropFirst)
        {

            // Lists every container of one liner still marked with OutPassId 0, oldest in-pass
            // first. The correlated subquery picks the BoxStatus with the latest StatusDate for
            // the same in-pass and container, and returns NULL when there is none.
            string createSql = @"Create Procedure Sp_Get_LinerStockDetails
                            @LineId INT,
                            @DepotId INT = NULL
                            AS
                            BEGIN
                                SET NOCOUNT ON;
                                SELECT InPassId, InDate, CustName, ContainerNo, IsoName, MoveName,
                                ( SELECT TOP 1 BoxStatus FROM ContStatuses WHERE ContStatuses.InPassId = v_Inwards.InPassId 
                                AND ContStatuses.ContainerNo = v_Inwards.ContainerNo ORDER BY ContStatuses.StatusDate DESC ) AS Status FROM  v_Inwards
                                WHERE LineId = @LineId AND OutPassId = 0
                                AND (@DepotId IS NULL OR DepotId = @DepotId)
                                ORDER BY InPassDate;
                            END
            ";
            return BuildProcedure("Sp_Get_LinerStockDetails", createSql, dropFirst);
        }

        public static StoredProcedureItem GetInwardRegister(bool dropFirst)
        {

            // Works like the inward details query but has no liner filter and uses a default page
            // size of 15. The upper bound is exclusive one second after @ToDate, so a @ToDate
            // ending at 23:59:59 still includes the rows stamped in its last second.
            string createSql = @"Create Procedure Sp_Get_InwardRegister
                            @FromDate DATETIME,
                            @ToDate DATETIME,
                            @PageIndex INT = 1,
                            @PageSize INT = 15,
                            @ContainerNo NVARCHAR(20) = NULL,
                            @TokenNo NVARCHAR(20) = NULL,
                            @DepotId INT = NULL
                            AS
                            BEGIN
                                SET NOCOUNT ON;
                                WITH Filtered AS (
                                    SELECT *,
                                           ROW_NUMBER() OVER (ORDER BY InPassDate DESC) AS RowNum
                                    FROM V_Inwards
   									WHERE InPassDate >= @FromDate AND InPassDate < DATEADD(SECOND, 1, @ToDate)                                    
                                      AND (@DepotId IS NULL OR DepotId = @DepotId)
                                      AND (@ContainerNo IS NULL OR ContainerNo LIKE '%' + @ContainerNo + '%')
                                      AND (@TokenNo IS NULL OR TokenNo LIKE '%' + @TokenNo + '%')
                                )
                                SELECT * FROM Filtered
                                WHERE RowNum BETWEEN ((@PageIndex - 1) * @PageSize + 1) AND (@PageIndex * @PageSize)
                            END
            ";
            return BuildProcedure("Sp_Get_InwardRegister", createSql, dropFirst);
        }

        public static StoredProcedureItem GetOutwardRegister(bool dropFirst)
        {

            // Pages V_Outwards newest first by OutPassDate. The upper bound is exclusive at
            // @ToDate itself, so rows stamped exactly at @ToDate are left out. Paging works as in
            // the inward register: @PageIndex 2 with @PageSize 15 gives rows 16 to 30.
            string createSql = @"Create Procedure Sp_Get_OutwardRegister
@FromDate DATETIME,
@ToDate DATETIME,
@PageIndex INT = 1,
@PageSize INT = 15,
@ContainerNo NVARCHAR(20) = NULL,
@TokenNo NVARCHAR(20) = NULL,
@DepotId INT = NULL
AS
BEGIN
     SET NOCOUNT ON;
     WITH Filtered AS (
     SELECT *,
     ROW_NUMBER() OVER (ORDER BY OutPassDate DESC) AS RowNum
     FROM V_Outwards
     WHERE OutPassDate >= @FromDate AND OutPassDate < @ToDate
     AND (@DepotId IS NULL OR DepotId = @DepotId)
     AND (@ContainerNo IS NULL OR ContainerNo LIKE '%' + @ContainerNo + '%')
     AND (@TokenNo IS NULL OR TokenNo LIKE '%' + @TokenNo + '%')
     )
     SELECT * FROM Filtered
     WHERE RowNum BETWEEN ((@PageIndex - 1) * @PageSize + 1) AND (@PageIndex * @PageSize)
            END
            ";
            return BuildProcedure("Sp_Get_OutwardRegister", createSql, dropFirst);
        }

        public static StoredProcedureItem GetStockRegister(bool dropFirst)
        {

            // Returns two result sets, so a reader has to move to the next result to get the
            // count. The first set is the requested page of in-depot containers (OutPassId 0),
            // oldest first. OFFSET skips (@PageIndex - 1) * @PageSize rows, so page 2 of 20 skips
            // 20 rows. The second set is TotalCount under the same filters, used to work out the
            // number of pages.
            string createSql = @"Create Procedure Sp_Get_StockRegister
    @DepotId INT = NULL,
    @PageIndex INT = 1,
    @PageSize INT = 20,
    @SearchContainerNo NVARCHAR(20) = NULL
AS
BEGIN
    SET NOCOUNT ON;

    SELECT 
        v.InPassId, 
        v.InDate, 
        v.LineName, 
        v.CustName, 
        v.ContainerNo, 
        v.IsoName, 
        v.MoveName,
        v.VesselName, 
        v.VoyageNo,
        cs.BoxStatus AS Status
    FROM v_Inwards v
    OUTER APPLY (
        SELECT TOP 1 BoxStatus
        FROM ContStatuses cs
        WHERE cs.InPassId = v.InPassId
          AND cs.ContainerNo = v.ContainerNo
        ORDER BY cs.StatusDate DESC
    ) cs
    WHERE v.OutPassId = 0
      AND (@DepotId IS NULL OR v.DepotId = @DepotId)
      AND (@SearchContainerNo IS NULL OR v.ContainerNo LIKE '%' + @SearchContainerNo + '%')
    ORDER BY v.InPassDate
    OFFSET (@PageIndex - 1) * @PageSize ROWS
    FETCH NEXT @PageSize ROWS ONLY;

    -- Optional: return total count for pagination
    SELECT COUNT(*) AS TotalCount
    FROM v_Inwards v
    WHERE v.OutPassId = 0
      AND (@DepotId IS NULL OR v.DepotId = @DepotId)
      AND (@SearchContainerNo IS NULL OR v.ContainerNo LIKE '%' + @SearchContainerNo + '%');
                            END
            ";
            // OUTER APPLY keeps containers without any status row and returns a NULL Status for
            // them.
            return BuildProcedure("Sp_Get_StockRegister", createSql, dropFirst);
        }

        /// <summary>
        /// Each table is cleared before two demo rows are inserted, so running the procedure again
        /// leaves the same rows rather than adding duplicates. The liners use the first of the
        /// customers just inserted, whatever identity values they receive.
        /// </summary>
        public static StoredProcedureItem InsertTestRecords(bool dropFirst)
        {

            // Has no parameters. Customers are deleted and refilled before the liners block runs,
            // so the min(custid) subquery finds a row whenever the customer inserts succeed.
            string createSql = @"Create Procedure Sp_InsertTestRecords
AS
BEGIN

delete from containerdepots
insert into containerdepots ( depotname, displayname, emailid ) values ( 'DEMO CONTAINER TERMINAL' , 'DEMO DEPOT', 'info@demo-depot.example')
insert into containerdepots ( depotname, displayname, emailid ) values ( 'DEMO-1 TERMINAL', 'DEMO-1 TERMINAL', 'info@demo-depot.example')


delete from customers
insert into customers ( custname, emailid ) values ( 'Sample Exports' , 'sales@sample-exports.example') 
insert into customers ( custname, emailid ) values ( 'Sample Textiles' , 'sales@sample-textiles.example')

delete from destinations
insert into destinations ( destname, description ) values ('Colombo', 'Port of Sri Lanka')
insert into destinations ( destname, description ) values ('Siganpore', 'Port of Sigapore')

delete from drivers
insert into drivers ( drivername, licenseno, aadhaarno, contactno ) values ('Driver One',' ', ' ', ' ') 
insert into drivers ( drivername, licenseno, aadhaarno, contactno ) values ('Driver Two',' ', ' ', ' ') 

delete from liners
insert into liners ( linename, custid, authorid, emailid, islineredi ) values ( 'MSC Ltd', (select min(custid) from customers), 'MSC', 'sales@line-one.example', 0)
insert into liners ( linename, custid, authorid, emailid, islineredi ) values ( 'Maersk Ltd', (select min(custid) from customers), 'MSK', 'sales@line-two.example', 0)

delete from places
insert into places ( placename, description ) values ( 'Chennai' , 'Chennai' )
insert into places ( placename, description ) values ( 'Madurai' , 'Madurai' )

delete from shippers
insert into shippers ( shippername, description ) values ( 'Sample Textiles', 'Madurai' )
insert into shippers ( shippername, description ) values ( 'Sample Knitwear', 'Tirupur' )

delete from transporters
insert into transporters ( transname, contactno ) values ( 'Sample Transports', '5550000001' )
insert into transporters ( transname, contactno ) values ( 'Sample Logistics', '5550000002' )

delete from vessels
insert into vessels ( vesselname, agentname ) values ( 'MV TIGER GREEK', 'Sealand Inc' )
insert into vessels ( vesselname, agentname ) values ( 'MV EVER GREEN', 'Ever Green Logistics' )

END
            ";
            // The body contains no whole word VIEW, so BuildProcedure treats this as a procedure
            // and uses the 'P' drop.
            return BuildProcedure("Sp_InsertTestRecords", createSql, dropFirst);
        }
    }
}
