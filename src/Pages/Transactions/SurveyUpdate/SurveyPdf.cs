/*
 * Builds a QuestPDF container survey report from a damage-survey record: a repeating page header
 * with company and container details, one block per survey item with its fields and a two-column
 * photo grid, and a closing summary page with signature lines. The constructor only stores its
 * inputs, and QuestPDF then calls GetMetadata, GetSettings and Compose to lay out the pages.
 * Compose draws every label/value pair through DrawField, and DrawPhoto resolves each image path
 * against ImageRoot through LoadImage. A photo that cannot be read shows a placeholder and does
 * not stop the document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuestPDF;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Transactions.SurveyUpdate
{
    internal class SurveyPdf : IDocument
    {
        /// <summary>
        /// Company, City and Pincode are shown only in the page header, as plain text.
        /// </summary>
        private readonly string Company;
        private readonly string City;
        private readonly string Pincode;
        /// <summary>
        /// This is passed in separately from Header, and the header block and summary both print
        /// this value.
        /// </summary>
        private readonly string ContainerNo;

        /// <summary>
        /// This is the file-system folder that the web-style image paths are resolved against in
        /// LoadImage.
        /// </summary>
        private readonly string ImageRoot;

        /// <summary>
        /// Its related entities are read through ?. so a missing customer or liner prints blank.
        /// Header itself must not be null, or Compose throws.
        /// </summary>
        private readonly Inward Header;

        /// <summary>
        /// Items is listed in the given order. Both it and each item's Images list must be
        /// non-null, because Compose reads Count and Sum on them.
        /// </summary>
        private readonly List<SurveyPrintItem> Items;

        public SurveyPdf(
            string company,
            string city,
            string pincode,
            string containerNo,
            Inward header,
            List<SurveyPrintItem> items,
            string imageRoot)
        {
            Company = company;
            City = city;
            Pincode = pincode;
            ContainerNo = containerNo;
            Header = header;
            Items = items;
            ImageRoot = imageRoot;
        }

        public DocumentMetadata GetMetadata()
        {
            return new DocumentMetadata
            {
                Title = "Container Survey Report"
            };
        }

        public DocumentSettings GetSettings()
            => new DocumentSettings();

        /// <summary>
        /// Turns a stored image path into file bytes, or null when the path is blank, the file is
        /// absent, or reading throws. Every failure becomes null so that DrawPhoto can draw a
        /// placeholder.
        /// </summary>
        private byte[] LoadImage(string imagePath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(imagePath))
                    return null;

                // This strips every "/files/" segment and switches slashes to the platform
                // separator. For example, "/files/survey/a.jpg" becomes "survey\a.jpg" on Windows
                // before it is joined to ImageRoot.
                string relativePath =
                    imagePath.Replace("/files/", "")
                             .Replace("/", Path.DirectorySeparatorChar.ToString());

                string fullPath = Path.Combine(ImageRoot, relativePath);

                if (!File.Exists(fullPath))
                    return null;

                return File.ReadAllBytes(fullPath);
            }
            catch
            {
                // Any I/O or path error is swallowed here so that one bad image does not stop PDF
                // generation.
                return null;
            }
        }

        /// <summary>
        /// Renders one label/value line with a fixed 110-point bold label column and the value
        /// filling the remaining width, so values line up down a column.
        /// </summary>
        private static void DrawField(
            ColumnDescriptor col,
            string label,
            string value)
        {
            col.Item().Row(r =>
            {
                r.ConstantItem(110)
                    .Text(label)
                    .SemiBold();

                // A null value prints as empty text rather than failing.
                r.RelativeItem()
                    .Text(value ?? "");
            });
        }

        /// <summary>
        /// Lists one survey item's fields in a fixed order inside the caller's bordered column.
        /// </summary>
        private void DrawItemDetails(
            ColumnDescriptor col,
            SurveyPrintItem item)
        {
            DrawField(col, "Component", item.Component);
            DrawField(col, "Damage", item.Damage);
            DrawField(col, "Repair", item.Repair);
            DrawField(col, "Location", item.Location);
            DrawField(col, "Responsibility", item.Responsibility);
            // The "0.##" format keeps at most two decimals and drops trailing zeros, so 2.50 by
            // 1.25 prints "2.5 × 1.25" followed by the unit.
            DrawField(col, "Size", $"{item.Length:0.##} × {item.Width:0.##} {item.Unit}");
            // The "0.###" format rounds to three decimals, so 3 prints "3" and 1.2345 prints
            // "1.235".
            DrawField(col, "Quantity", item.Qty.ToString("0.###"));
            DrawField(col, "Remarks", item.Remarks);
        }

        /// <summary>
        /// Draws one bordered photo cell: a fixed 180-point image box, then the file name and
        /// capture time in small centred text.
        /// </summary>
        private void DrawPhoto(
            IContainer container,
            SurveyImage image)
        {
            container.Border(1)
                .Padding(5)
                .Column(col =>
                {
                    byte[] bytes = LoadImage(image.ImagePath);

                    // The box height is fixed so that cells in the same row stay equal whether or
                    // not the image loaded. FitArea scales the picture inside the box.
                    col.Item().Height(180).Border(1).Element(e =>
                    {
                        if (bytes != null)
                            e.Image(bytes).FitArea();
                        else
                            e.AlignCenter()
                             .AlignMiddle()
                             .Text("IMAGE NOT FOUND");
                    });

                    col.Item()
                        .PaddingTop(3)
                        .AlignCenter()
                        .Text(image.ImageFileName)
                        .FontSize(8);

                    // The capture time is formatted day-month-year with 24-hour time, for example
                    // "05-Mar-2024 14:30".
                    col.Item()
                        .AlignCenter()
                        .Text(
                            image.CapturedOn.ToString("dd-MMM-yyyy HH:mm"))
                        .FontSize(7)
                        .FontColor(Colors.Grey.Darken2);
                });
        }

        /// <summary>
        /// Defines a single A4 page template. QuestPDF repeats the header and footer on every
        /// generated page while the content column flows across as many pages as needed.
        /// </summary>
        public void Compose(IDocumentContainer container)
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4);
                page.Margin(20);

                /*--------------------------------------------------
                 HEADER
                --------------------------------------------------*/

                page.Header().Column(header =>
                {
                    header.Item()
                        .AlignCenter()
                        .Text(Company)
                        .FontSize(18)
                        .Bold();

                    header.Item()
                        .AlignCenter()
                        .Text(City + " - " + Pincode)
                        .FontSize(10);

                    // Empty padded items like this one act only as vertical spacers between header
                    // lines.
                    header.Item().PaddingTop(5);

                    header.Item()
                        .AlignCenter()
                        .Text("CONTAINER SURVEY REPORT")
                        .FontSize(15)
                        .Bold();

                    header.Item().PaddingVertical(8);
                    header.Item().LineHorizontal(1);

                    header.Item().PaddingTop(8);

                    // Two equal columns of container facts sit side by side. The left column holds
                    // identity and parties, and the right column holds movement, place and the
                    // item count.
                    header.Item()
                        .Row(r =>
                        {
                            r.RelativeItem().Column(c =>
                            {
                                DrawField(c, "Container No", ContainerNo);
                                DrawField(c, "Customer", Header.Customer?.CustName);
                                DrawField(c, "Shipping Line", Header.Liner?.LineName);
                            });

                            r.RelativeItem().Column(c =>
                            {
                                DrawField(c, "Movement", Header.Movement?.MoveName);
                                DrawField(c, "Place", Header.Places?.PlaceName);
                                // The item count comes from the list passed in, not from the
                                // Inward record.
                                DrawField(c, "Survey Items", Items.Count.ToString());
                            });
                        });

                    header.Item().PaddingTop(10);
                    header.Item().LineHorizontal(1);
                });

                /*--------------------------------------------------
                 FOOTER
                --------------------------------------------------*/

                page.Footer()
                    .PaddingTop(5)
                    .Column(col =>
                    {
                        col.Item().LineHorizontal(1);

                        col.Item().Row(r =>
                        {
                            r.RelativeItem()
                                .Text("Generated by ZenbeRio");

                            // The page numbers are filled in by QuestPDF at render time, so the
                            // footer reads, for example, "Page 2 of 5".
                            r.RelativeItem()
                                .AlignRight()
                                .Text(t =>
                                {
                                    t.Span("Page ");
                                    t.CurrentPageNumber();
                                    t.Span(" of ");
                                    t.TotalPages();
                                });
                        });
                    });

                /*--------------------------------------------------
                 MAIN CONTENT
                --------------------------------------------------*/

                page.Content().Column(content =>
                {
                    /*-----------------------------
                     ITEMS + IMAGES
                    -----------------------------*/

                    foreach (var item in Items)
                    {
                        /*--------------------------
                         ITEM HEADING
                        --------------------------*/

                        content.Item().PaddingTop(10)
                            .Background(Colors.Grey.Lighten3)
                            .Padding(6)
                            .Text($"ITEM : {item.SerialNo}")
                            .FontSize(12)
                            .Bold();

                        /*--------------------------
                         DETAILS
                        --------------------------*/

                        content.Item()
                            .Border(1)
                            .Padding(8)
                            .Column(col =>
                            {
                                // Each item's details go inside their own bordered box, below the
                                // grey serial-number heading.
                                DrawItemDetails(col, item);
                            });

                        /*--------------------------
                         IMAGE HEADING
                        --------------------------*/

                        content.Item()
                            .PaddingTop(6)
                            .Text($"Survey Images ({item.Images.Count})")
                            .FontSize(11)
                            .Bold();

                        /*--------------------------
                         IMAGE GRID (2 PER ROW)
                        --------------------------*/

                        if (item.Images.Any())
                        {
                            // This steps through the images two at a time, placing images i and
                            // i+1 in one row. For example, 3 images give rows (0,1) and (2,
                            // blank).
                            int i = 0;

                            while (i < item.Images.Count)
                            {
                                content.Item().Row(row =>
                                {
                                    DrawPhoto(
                                        row.RelativeItem(),
                                        item.Images[i]);

                                    // This fixed 10-point item is the gap between the two photo
                                    // cells.
                                    row.ConstantItem(10);

                                    if (i + 1 < item.Images.Count)
                                    {
                                        DrawPhoto(
                                            row.RelativeItem(),
                                            item.Images[i + 1]);
                                    }
                                    else
                                    {
                                        // An empty relative item fills the second slot so that a
                                        // lone last photo keeps half the width instead of
                                        // stretching across the row.
                                        row.RelativeItem();
                                    }
                                });

                                // Adds spacing after each photo row.
                                content.Item().PaddingBottom(8);

                                // The index moves by two because each row consumed two images.
                                i += 2;
                            }
                        }
                        else
                        {
                            // Items with no images get a bordered italic notice in place of the
                            // grid, so the section is never empty.
                            content.Item()
                                .Border(1)
                                .Padding(15)
                                .AlignCenter()
                                .Text("No Survey Images Available")
                                .Italic()
                                .FontColor(Colors.Grey.Darken1);

                            content.Item().PaddingBottom(8);
                        }

                        // A rule closes each item's block before the next item heading.
                        content.Item()
                            .PaddingBottom(10)
                            .LineHorizontal(1);
                    }

                    /*--------------------------------------------------
                     FINAL SUMMARY PAGE
                    --------------------------------------------------*/

                    content.Item().PageBreak();

                    // The content before this heading ends in a page break, so the summary always
                    // starts on a fresh page. The repeating page header still appears above it.
                    content.Item()
                        .Background(Colors.Grey.Lighten3)
                        .Padding(8)
                        .Text("SURVEY SUMMARY")
                        .FontSize(14)
                        .Bold();

                    content.Item()
                        .Border(1)
                        .Padding(10)
                        .Column(col =>
                        {
                            DrawField(col, "Container No", ContainerNo);
                            DrawField(col, "Customer", Header.Customer?.CustName);
                            DrawField(col, "Shipping Line", Header.Liner?.LineName);
                            DrawField(col, "Movement", Header.Movement?.MoveName);
                            DrawField(col, "Survey Items", Items.Count.ToString());
                            // The total image count is the sum of all items' image counts. For
                            // example, items with 3, 0 and 2 images give 5.
                            DrawField(col, "Total Images",
                                Items.Sum(x => x.Images.Count).ToString());
                        });

                    content.Item().PaddingTop(20);

                    // This row holds three equal signature blocks separated by fixed 40-point
                    // gaps.
                    content.Item().Row(r =>
                    {
                        r.RelativeItem().Column(c =>
                        {
                            // The 40-point blank space above each line leaves room for a
                            // handwritten signature.
                            c.Item().Height(40);
                            c.Item().LineHorizontal(1);
                            c.Item().AlignCenter().Text("Surveyor");
                        });

                        r.ConstantItem(40);

                        r.RelativeItem().Column(c =>
                        {
                            c.Item().Height(40);
                            c.Item().LineHorizontal(1);
                            c.Item().AlignCenter().Text("Checker");
                        });

                        r.ConstantItem(40);

                        r.RelativeItem().Column(c =>
                        {
                            c.Item().Height(40);
                            c.Item().LineHorizontal(1);
                            c.Item().AlignCenter().Text("Customer");
                        });
                    });
                });
            });
        }
    }
}
