/*
 * Renders a one-page A5 landscape receipt with QuestPDF from a ReceiptPrintModel supplied at
 * construction. Compose sets the page size, margin and default font size, wraps the content in a
 * bordered, rounded white box and passes it to ReceiptLayout. ReceiptLayout stacks these sections
 * in one column: title, depot and receipt details, customer and pass block, billing table, amount
 * in words and signature area. Every printed value is read from the model. The receipt's MoveType
 * switches the pass label, pass id and charge wording between the "IN" case and every other value.
 */
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;

namespace ZenbeRio.Printing
{
    /// <summary>
    /// Implementing IDocument lets QuestPDF call GetMetadata and Compose when the document is
    /// generated.
    /// </summary>
    public class ReceiptPdf : IDocument
    {
        /// <summary>
        /// Holds every value that gets printed; it is assigned once in the constructor and only
        /// read while laying out.
        /// </summary>
        private readonly ReceiptPrintModel _model;

        public ReceiptPdf(ReceiptPrintModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Leaves metadata at the library defaults, so no title or author is set here.
        /// </summary>
        public DocumentMetadata GetMetadata() => DocumentMetadata.Default;

        public void Compose(IDocumentContainer container)
        {
            container
                .Page(page =>
                {
                    // A5 rotated so the page is wider than it is tall.
                    page.Size(PageSizes.A5.Landscape());
                    page.Margin(15);
                    page.DefaultTextStyle(x => x.FontSize(10));

                    // Outer border full page → moves with page margin
                    page.Content()
                        .Border(1)
                        .Background(Colors.White)
                        .CornerRadius(5)
                        .Padding(0)
                        .Element(ReceiptLayout);
                });
        }

        /// <summary>
        /// Each col.Item() adds the next block below the previous one, so the order of calls here
        /// is the top-to-bottom print order.
        /// </summary>
        void ReceiptLayout(IContainer container)
        {
            container.Column(col =>
            {
                // ---------- HEADER ----------
                col.Item().AlignCenter()
                   .Text(t => t.Span("GST INVOICE CUM RECEIPT").FontSize(12).Bold());

                // Full-width rule separating the title from the depot and receipt details.
                col.Item().ExtendHorizontal().LineHorizontal(1);

                // The right column has a fixed width of 180, and the left relative item takes
                // whatever width remains.
                col.Item().BorderBottom(1).PaddingBottom(4).Row(row =>
                {
                    // Company Details
                    row.RelativeItem().PaddingLeft(5).Column(left =>
                    {
                        // EnsureSpace asks QuestPDF to start the depot name on a fresh page if
                        // less than 10 units of vertical space remain.
                        left.Item().EnsureSpace(10)
                            .Text(_model.DepotName).Bold();
                        left.Item().Text(_model.DepotAddress);
                        left.Item().Text("Email: " + _model.DepotEmail);
                        left.Item().Text("GST: " + _model.DepotGST);
                    });

                    // Receipt Info
                    row.ConstantItem(180).Column(right =>
                    {
                        var receipt = _model.Receipt;

                        right.Item().Row(r =>
                        {
                            // Labels sit in a fixed 80-wide right-aligned cell, so the values to
                            // their right line up in one column.
                            r.ConstantItem(80).AlignRight().Text("Receipt No :");
                            r.RelativeItem().PaddingLeft(20).AlignLeft().Text(receipt.ReceiptId.ToString());
                        });

                        right.Item().Row(r =>
                        {
                            r.ConstantItem(80).AlignRight().Text("Date :");
                            // Prints a two-digit day, a two-digit month and a four-digit year
                            // separated by hyphens.
                            r.RelativeItem().PaddingLeft(20).AlignLeft().Text(receipt.ReceiptDate.ToString("dd-MM-yyyy"));
                        });
                    });
                });

                
                // ---------- CUSTOMER + INOUT PASS ----------

                col.Item().Border(1).Padding(5).Column(box =>
                {
                    box.Item().Row(row =>
                    {
                        // LEFT COLUMN — Customer
                        row.RelativeItem().Column(left =>
                        {
                            left.Item().Text("Customer:").FontSize(8).Bold();
                            left.Item().Text(_model.CustomerName);
                            left.Item().Text(_model.CustomerAddress);
                            left.Item().Text("GST: " + _model.CustomerGST);
                        });

                        // RIGHT COLUMN — InOutPass
                        row.RelativeItem().Column(right =>
                        {
                            var receipt = _model.Receipt;

                            right.Item().Row(r =>
                            {
                                r.ConstantItem(120).AlignRight().Text("Move Type : ");
                                r.RelativeItem().PaddingLeft(20).AlignLeft().Text(receipt.MoveType);
                            });

                            right.Item().Row(r =>
                            {
                                // The comparison with "IN" is exact and case-sensitive. Any other
                                // value, including "in" or null, is labelled as an out pass and
                                // shows OutPassId instead of InPassId.
                                r.ConstantItem(120).AlignRight().Text(receipt.MoveType == "IN" ? "In Pass ID :" : "Out Pass ID :");
                                r.RelativeItem().PaddingLeft(20).AlignLeft().Text(receipt.MoveType == "IN" ? receipt.InPassId.ToString() : receipt.OutPassId.ToString());
                            });
                        });
                    });
                });

                // HORIZONTAL LINE
                col.Item().Element(e =>
                {
                    // Adds 3 units above and below the rule between the customer box and the
                    // billing table.
                    e.PaddingVertical(3)
                     .ExtendHorizontal()
                     .LineHorizontal(1);
                });


                // ---------- BILLING TABLE ----------
                col.Item().Border(1).Padding(6).Column(table =>
                {
                    // Header
                    table.Item().BorderBottom(1).PaddingBottom(4).Row(row =>
                    {
                        // Both header cells have weight 1, so each takes half the width, matching
                        // the two body columns below.
                        row.RelativeItem(1).AlignCenter().Text("Particulars").Bold();
                        row.RelativeItem(1).AlignCenter().Text("Amount").Bold();
                    });

                    // Body
                    table.Item().PaddingTop(4).Row(row =>
                    {
                        // LEFT — Particulars
                        row.RelativeItem().Column(left =>
                        {
                            var receipt = _model.Receipt;

                            // Uses the same MoveType test: "IN" prints Lift Off charges, anything
                            // else prints Lift On charges.
                            left.Item().Text(
                                receipt.MoveType == "IN"
                                    ? "Lift Off Charges – (HSN/SAC 996711)"
                                    : "Lift On Charges – (HSN/SAC 996711)"
                            ).Bold();

                            left.Item().Row(r => {
                                r.ConstantItem(80).Text("Total 20’: ");
                                r.RelativeItem().Text(receipt.Tot20.ToString());
                            });

                            // The container lists are optional. When one is null its bullets are
                            // skipped, but the total line from the receipt still prints.
                            if (_model.Cont20s != null)
                            {
                                // Each container gets its own line, indented 60 units, with a
                                // bullet and the element's string form.
                                foreach (var c in _model.Cont20s)
                                    left.Item().PaddingLeft(60).Text("• " + c);
                            }

                            // The 40-foot block mirrors the 20-foot block: a total from the
                            // receipt, then optional bullet lines from Cont40s.
                            left.Item().Row(r => {
                                r.ConstantItem(80).Text("Total 40’: ");
                                r.RelativeItem().Text(receipt.Tot40.ToString());
                            });

                            if (_model.Cont40s != null)
                            {
                                foreach (var c in _model.Cont40s)
                                    left.Item().PaddingLeft(60).Text("• " + c);
                            }

                        });

                        // RIGHT — Amounts
                        row.RelativeItem().PaddingLeft(10).Column(right =>
                        {
                            var receipt = _model.Receipt;

                            right.Item().Row(r =>
                            {
                                r.ConstantItem(160).AlignRight().Text("Assessable Value :");
                                // Amounts are interpolated with their type's default formatting
                                // under the current culture. No rounding or fixed decimal places
                                // is applied here.
                                r.RelativeItem().PaddingRight(10).AlignRight().Text($"₹ {receipt.AssValue}");
                            });

                            right.Item().Row(r =>
                            {
                                r.ConstantItem(160).AlignRight().Text("CGST :");
                                r.RelativeItem().PaddingRight(10).AlignRight().Text($"₹ {receipt.CGstAmt}");
                            });

                            right.Item().Row(r =>
                            {
                                r.ConstantItem(160).AlignRight().Text("SGST :");
                                r.RelativeItem().PaddingRight(10).AlignRight().Text($"₹ {receipt.SGstAmt}");
                            });

                            right.Item().Row(r =>
                            {
                                r.ConstantItem(160).AlignRight().Text("Rounded Off :");
                                // ROff is printed as stored, so a negative rounding adjustment
                                // appears with its minus sign after the rupee symbol.
                                r.RelativeItem().PaddingRight(10).AlignRight().Text($"₹ {receipt.ROff}");
                            });

                            // Net Amount highlighted
                            right.Item().BorderBottom(1).PaddingBottom(4).Row(r =>
                            {
                                r.ConstantItem(160).AlignRight().Text("Net Amount :");
                                r.RelativeItem().PaddingRight(10).AlignRight().Text(t => t.Span($"₹ {receipt.NettAmt}").Bold());
                            });
                        });
                    });
                });

                // ---------- AMOUNT TEXT ----------
                col.Item().PaddingTop(4)
                   .BorderTop(1).PaddingTop(4)
                   .Text("Rupees in Words : " + _model.AmountInWords).Bold();


                // HORIZONTAL LINE
                col.Item().PaddingTop(4).ExtendHorizontal().LineHorizontal(1);

                // SIGNATURE
                col.Item().Row(row =>
                {
                    // Each relative item gets half the row: the preparer on the left and the
                    // signatory block on the right.
                    row.RelativeItem().Text("Prepared By: " + _model.PreparedBy);
                    row.RelativeItem().AlignRight().Column(right =>
                    {
                        // Repeats the depot name from the header above the signature space.
                        right.Item().PaddingRight(20).Text(t => t.Span(_model.DepotName).Bold());
                        // An empty item 40 units high leaves room for a handwritten signature
                        // between the depot name and the signatory label.
                        right.Item().Height(40);
                        right.Item().PaddingRight(10).Text(t => t.Span("Authorised Signatory").Bold());
                    });
                });
            });
        }
    }
}
