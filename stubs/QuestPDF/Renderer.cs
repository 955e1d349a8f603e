// Stand-in for QuestPDF (pagination and PDF output): draws the laid-out pages through PDFsharp 6 with DejaVu Sans.
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;

namespace QuestPDF.Layout
{
    internal sealed class LayoutContext
    {
        public XGraphics? Graphics;          // null while counting pages (first pass)
        public readonly XGraphics Measurer = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
        public int PageNumber, TotalPages;
        public bool Force;                   // the page is empty: place the next content even if it does not fit
        public TextStyle DefaultStyle = new();
        private readonly Dictionary<(float, bool, bool), XFont> fonts = new();
        private readonly Dictionary<(string, XFont), float> widths = new();

        public XFont Font(TextStyle s)
        {
            DejaVuFontResolver.EnsureRegistered();
            // The style's font family is not part of the key, so all text is set in DejaVu Sans,
            // whereas QuestPDF uses the family the style names.
            var key = (s.Size ?? 12, s.IsBold ?? false, s.IsItalic ?? false);
            if (!fonts.TryGetValue(key, out var font))
            {
                var style = (key.Item2 ? XFontStyleEx.Bold : 0) | (key.Item3 ? XFontStyleEx.Italic : 0);
                fonts[key] = font = new XFont(DejaVuFontResolver.Family, key.Item1, style, new XPdfFontOptions(PdfFontEncoding.Unicode));
            }
            return font;
        }

        public float Width(string text, XFont font)
        {
            if (!widths.TryGetValue((text, font), out var w))
                widths[(text, font)] = w = (float)Measurer.MeasureString(text, font).Width;
            return w;
        }

        public static XColor Color(string hex)
        {
            var h = hex.TrimStart('#');
            if (h.Length == 3) h = string.Concat(h.Select(ch => $"{ch}{ch}"));
            uint v = Convert.ToUInt32(h, 16);
            return h.Length == 8 ? XColor.FromArgb((int)(v >> 24), (int)(v >> 16 & 255), (int)(v >> 8 & 255), (int)(v & 255))
                                 : XColor.FromArgb((int)(v >> 16 & 255), (int)(v >> 8 & 255), (int)(v & 255));
        }
    }

    internal sealed class DocumentContainer : IDocumentContainer
    {
        public readonly List<PageDescriptor> Pages = new();
        public void Page(Action<PageDescriptor> handler)
        {
            var page = new PageDescriptor();
            Pages.Add(page);
            handler(page);
        }
    }

    internal static class Renderer
    {
        public static byte[] Generate(IDocument document)
        {
            var metadata = document.GetMetadata();
            // The settings object is fetched and then ignored, so none of its options change the
            // output here, whereas QuestPDF applies its document settings when it generates the
            // PDF.
            document.GetSettings();
            var container = new DocumentContainer();
            document.Compose(container);

            // Pass 1 counts the pages so that TotalPages is known; pass 2 draws.
            int total = Run(container, null, 0);
            using var pdf = new PdfDocument();
            // Only the title is copied from the metadata into the PDF, whereas QuestPDF also
            // writes the other metadata fields, such as author, subject and keywords.
            if (!string.IsNullOrEmpty(metadata.Title)) pdf.Info.Title = metadata.Title;
            Run(container, pdf, total);
            if (pdf.PageCount == 0) pdf.AddPage();
            using var stream = new MemoryStream();
            pdf.Save(stream, false);
            return stream.ToArray();
        }

        private static int Run(DocumentContainer container, PdfDocument? pdf, int total)
        {
            var c = new LayoutContext { TotalPages = total };
            foreach (var page in container.Pages)
            {
                page.ContentSlot.Reset();
                c.DefaultStyle = page.Style;
                float m = page.PageMargin, w = page.PageSize.Width - 2 * m, h = page.PageSize.Height - 2 * m;
                while (true)
                {
                    if (++c.PageNumber > 10_000) throw new InvalidOperationException("The document layout does not end (over 10000 pages).");
                    XGraphics? g = null;
                    if (pdf != null)
                    {
                        var p = pdf.AddPage();
                        p.Width = XUnit.FromPoint(page.PageSize.Width);
                        p.Height = XUnit.FromPoint(page.PageSize.Height);
                        g = XGraphics.FromPdfPage(p);
                    }
                    c.Graphics = g;
                    try
                    {
                        float headerH = Place(c, page.HeaderSlot, m, m, w, h, top: true);
                        float footerH = Place(c, page.FooterSlot, m, m + headerH, w, h - headerH, top: false);
                        float contentH = Math.Max(0, h - headerH - footerH);

                        var plan = page.ContentSlot.Measure(c, w, contentH);
                        // Content too large even for an empty page is drawn clipped here, whereas
                        // QuestPDF stops generation with a layout exception.
                        if (plan.Fit == Fit.Wrap) c.Force = true; // nothing fits an empty page: place it anyway, clipped
                        page.ContentSlot.Draw(c, m, m + headerH, w, contentH);
                        c.Force = false;
                        if (plan.Fit == Fit.Full) break;
                    }
                    finally { g?.Dispose(); }
                }
            }
            c.Measurer.Dispose();
            return c.PageNumber;
        }

        // Header and footer are drawn whole on every page (forced in if too tall); returns the height used.
        private static float Place(LayoutContext c, Slot slot, float x, float y, float w, float h, bool top)
        {
            slot.Reset();
            var plan = slot.Measure(c, w, h);
            c.Force = plan.Fit == Fit.Wrap;
            if (c.Force) plan = slot.Measure(c, w, h);
            float used = Math.Min(plan.Height, h);
            slot.Draw(c, x, top ? y : y + h - used, w, used);
            c.Force = false;
            return used;
        }
    }

    /// <summary>Serves DejaVu Sans (Debian package fonts-dejavu-core) to PDFsharp for every family name.</summary>
    internal sealed class DejaVuFontResolver : IFontResolver
    {
        public const string Family = "DejaVu Sans";
        private static readonly string Folder =
            Environment.GetEnvironmentVariable("QUESTPDF_STANDIN_FONT_DIR") ?? "/usr/share/fonts/truetype/dejavu";
        private static readonly object Gate = new();
        private static readonly Dictionary<string, byte[]> Cache = new();
        private static volatile bool registered;

        public static void EnsureRegistered()
        {
            if (registered) return;
            lock (Gate)
            {
                if (registered) return;
                if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new DejaVuFontResolver();
                registered = true;
            }
        }

        public FontResolverInfo? ResolveTypeface(string familyName, bool bold, bool italic) =>
            new FontResolverInfo("DejaVuSans" + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : ""));

        public byte[]? GetFont(string faceName)
        {
            lock (Gate)
            {
                if (Cache.TryGetValue(faceName, out var bytes)) return bytes;
                var file = System.IO.Path.Combine(Folder, faceName + ".ttf");
                if (!System.IO.File.Exists(file))
                    throw new FileNotFoundException($"Font {file} is missing; install Debian's fonts-dejavu-core (apt-get install -y fonts-dejavu-core).", file);
                return Cache[faceName] = System.IO.File.ReadAllBytes(file);
            }
        }
    }
}
