/*
 * Builds one repair estimate as an in-memory .xlsx file. It loads the estimate with its items and
 * each item's component, damage, repair and unit rows, then looks up the liner name. It writes a
 * fixed layout with ClosedXML: a merged title across 17 columns, header fields in rows 2 and 3,
 * headings in row 5, one row per item from row 6, and three total rows after a blank row. It
 * returns the saved workbook as bytes.
 */
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;

namespace ZenbeRio.Services.Exports
{
    /// <summary>
    /// Writes one repair estimate as an Excel sheet laid out like the estimate form: header, one row per
    /// line, totals.
    /// </summary>
    public class EstimateExportService
    {
        private readonly ZenbeRioDbContext _context;

        public EstimateExportService(ZenbeRioDbContext context) => _context = context;

        public async Task<byte[]> ExportEstimateReplica(int estimateId)
        {
            // FirstAsync throws InvalidOperationException when no estimate has this id; there is
            // no null result here for a missing record.
            var est = await _context.Estimates.AsNoTracking()
                .Include(e => e.EstimateItems).ThenInclude(i => i.Component)
                .Include(e => e.EstimateItems).ThenInclude(i => i.Damage)
                .Include(e => e.EstimateItems).ThenInclude(i => i.Repair)
                .Include(e => e.EstimateItems).ThenInclude(i => i.Unit)
                .FirstAsync(e => e.EstimateId == estimateId);
            // A missing liner leaves the name null, which is written as an empty string.
            var liner = await _context.Liners.AsNoTracking().Where(l => l.LineId == est.LinerId).Select(l => l.LineName).FirstOrDefaultAsync();

            using var wb = new XLWorkbook();
            var ws = wb.Worksheets.Add("Estimate");
            ws.Cell(1, 1).Value = "REPAIR ESTIMATE";
            // 17 equals the number of column headings, so the title spans the full table width.
            ws.Range(1, 1, 1, 17).Merge().Style.Font.SetBold().Font.SetFontSize(14).Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            ws.Cell(2, 1).Value = "Estimate No"; ws.Cell(2, 2).Value = est.EstimateNo;
            ws.Cell(2, 4).Value = "Date"; ws.Cell(2, 5).Value = est.EstimateDate.ToString("dd/MM/yyyy");
            ws.Cell(3, 1).Value = "Container No"; ws.Cell(3, 2).Value = est.ContainerNo;
            ws.Cell(3, 4).Value = "In Pass No"; ws.Cell(3, 5).Value = est.InPassId;
            ws.Cell(3, 7).Value = "Liner"; ws.Cell(3, 8).Value = liner ?? "";

            string[] heads = { "S.No", "Location", "Component", "Damage", "Repair", "Resp", "Length", "Width", "Unit", "Qty",
                "Man Hours", "Rate", "Labour", "Material", "GST %", "GST", "Total" };
            for (int c = 0; c < heads.Length; c++) ws.Cell(5, c + 1).Value = heads[c];
            ws.Range(5, 1, 5, heads.Length).Style.Font.SetBold().Fill.SetBackgroundColor(XLColor.LightGray);

            // r is the sheet row being written and n the serial number. Items are taken in id
            // order, so S.No follows entry order.
            int r = 6, n = 1;
            foreach (var i in est.EstimateItems.OrderBy(i => i.EstimateItemId))
            {
                // When a related row is absent, the cell falls back to the raw id; for example,
                // with no Component loaded the ComponentId number is written instead of a name.
                // The values must stay in the same order as heads.
                object?[] cells = { n++, i.LocationId, i.Component?.CompName ?? i.ComponentId, i.Damage?.DamageName ?? i.DamageId,
                    i.Repair?.RepairName ?? i.RepairId, i.Responsibility, i.Length, i.Width, i.Unit?.UnitName, i.Qty,
                    i.ManHoursUsed, i.ManHourRate, i.LabourCost, i.MaterialCost, i.GstPercent, i.GstAmount, i.GrandTotal };
                // FromObject chooses the cell type from the value, so numbers are stored as
                // numbers and names as text.
                for (int c = 0; c < cells.Length; c++) ws.Cell(r, c + 1).Value = XLCellValue.FromObject(cells[c]);
                r++;
            }
            // r - 1 is the last item row; with no items it is 5, so only the heading row gets
            // borders.
            ws.Range(5, 1, Math.Max(r - 1, 5), heads.Length).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin).Border.SetInsideBorder(XLBorderStyleValues.Thin);

            // Totals follow one blank row, with labels in column 15 and values in column 17. With
            // three items r is 9, so the totals land on rows 10 to 12.
            ws.Cell(r + 1, 15).Value = "Assessable"; ws.Cell(r + 1, 17).Value = est.TotalAssessable;
            ws.Cell(r + 2, 15).Value = "GST"; ws.Cell(r + 2, 17).Value = est.TotalGst;
            ws.Cell(r + 3, 15).Value = "Grand Total"; ws.Cell(r + 3, 17).Value = est.GrandTotal;
            ws.Range(r + 1, 15, r + 3, 17).Style.Font.SetBold();
            // Column widths are fitted after every value is written, so the totals are included.
            ws.Columns().AdjustToContents();

            using var ms = new MemoryStream();
            // SaveAs writes the whole workbook into the stream, and ToArray copies it out before
            // both objects are disposed.
            wb.SaveAs(ms);
            return ms.ToArray();
        }
    }
}
