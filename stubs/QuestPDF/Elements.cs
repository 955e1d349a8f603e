// Stand-in for QuestPDF (layout elements): measures, splits across pages and draws through PDFsharp 6.
using PdfSharp.Drawing;
using QuestPDF.Infrastructure;

namespace QuestPDF.Layout
{
    internal enum Fit { Full, Partial, Wrap }

    /// <summary>Outcome of measuring an element in a given space: Full = all of it fits, Partial = a part
    /// fits and the rest continues on the next page, Wrap = nothing fits here.</summary>
    internal readonly record struct Plan(Fit Fit, float Width, float Height)
    {
        public static readonly Plan Wrap = new(Fit.Wrap, 0, 0);
        public static Plan Full(float w, float h) => new(Fit.Full, w, h);
        public static Plan Partial(float w, float h) => new(Fit.Partial, w, h);
        public Plan Grow(float w, float h) => this with { Width = Width + w, Height = Height + h };
    }

    internal abstract class Element
    {
        public const float Eps = 0.01f;
        /// <summary>Measures what of the element fits in (w, h) from its current state; no side effects.</summary>
        public abstract Plan Measure(LayoutContext c, float w, float h);
        /// <summary>Draws what fits in the rectangle and advances the element's state past it.</summary>
        public abstract void Draw(LayoutContext c, float x, float y, float w, float h);
        /// <summary>Back to the initial state (before the second pass, and for headers/footers on each page).</summary>
        public virtual void Reset() { }
    }

    /// <summary>An IContainer: holds at most one child. Decorators derive from it.</summary>
    internal class Slot : Element, IContainer
    {
        public Element? Child;
        public override Plan Measure(LayoutContext c, float w, float h) => Child?.Measure(c, w, h) ?? Plan.Full(0, 0);
        public override void Draw(LayoutContext c, float x, float y, float w, float h) => Child?.Draw(c, x, y, w, h);
        public override void Reset() => Child?.Reset();
    }

    internal sealed class PaddingElement(float left, float top, float right, float bottom) : Slot
    {
        public override Plan Measure(LayoutContext c, float w, float h)
        {
            if (top + bottom > h + Eps && !c.Force) return Plan.Wrap;
            var p = base.Measure(c, Math.Max(0, w - left - right), Math.Max(0, h - top - bottom));
            return p.Fit == Fit.Wrap ? p : p.Grow(left + right, top + bottom);
        }

        public override void Draw(LayoutContext c, float x, float y, float w, float h) =>
            base.Draw(c, x + left, y + top, Math.Max(0, w - left - right), Math.Max(0, h - top - bottom));
    }

    /// <summary>Background, border sides and corner radius. Borders take no space; they are drawn
    /// centred on the edges, on every page the content spans.</summary>
    internal sealed class BoxElement : Slot
    {
        public float Left, Top, Right, Bottom, Radius;
        public string? Fill;

        public BoxElement Sides(float? l, float? t, float? r, float? b)
        {
            Left = l ?? Left; Top = t ?? Top; Right = r ?? Right; Bottom = b ?? Bottom;
            return this;
        }

        public override void Draw(LayoutContext c, float x, float y, float w, float h)
        {
            var g = c.Graphics;
            bool allSides = Left > 0 && Left == Top && Left == Right && Left == Bottom;
            if (g != null && Fill != null)
            {
                var brush = new XSolidBrush(LayoutContext.Color(Fill));
                if (Radius > 0) g.DrawRoundedRectangle(brush, x, y, w, h, 2 * Radius, 2 * Radius);
                else g.DrawRectangle(brush, x, y, w, h);
            }
            base.Draw(c, x, y, w, h);
            if (g == null) return;
            if (allSides)
            {
                var pen = new XPen(XColors.Black, Left);
                if (Radius > 0) g.DrawRoundedRectangle(pen, x, y, w, h, 2 * Radius, 2 * Radius);
                else g.DrawRectangle(pen, x, y, w, h);
                return;
            }
            if (Top > 0) g.DrawLine(new XPen(XColors.Black, Top), x, y, x + w, y);
            if (Bottom > 0) g.DrawLine(new XPen(XColors.Black, Bottom), x, y + h, x + w, y + h);
            if (Left > 0) g.DrawLine(new XPen(XColors.Black, Left), x, y, x, y + h);
            if (Right > 0) g.DrawLine(new XPen(XColors.Black, Right), x + w, y, x + w, y + h);
        }
    }

    /// <summary>Gives the child its natural size and places it within the space (0 = left/top, 0.5 = centre, 1 = right).</summary>
    internal sealed class AlignElement : Slot
    {
        public float? Horizontal, Vertical;

        public override void Draw(LayoutContext c, float x, float y, float w, float h)
        {
            var p = base.Measure(c, w, h);
            if (p.Fit == Fit.Wrap) return;
            float cw = Horizontal == null ? w : Math.Min(p.Width, w);
            float ch = Vertical == null ? h : Math.Min(p.Height, h);
            base.Draw(c, x + (w - cw) * (Horizontal ?? 0), y + (h - ch) * (Vertical ?? 0), cw, ch);
        }
    }

    internal sealed class ExtendElement : Slot
    {
        public override Plan Measure(LayoutContext c, float w, float h)
        {
            var p = base.Measure(c, w, h);
            return p.Fit == Fit.Wrap ? p : p with { Width = w };
        }
    }

    internal sealed class EnsureSpaceElement(float minHeight) : Slot
    {
        public override Plan Measure(LayoutContext c, float w, float h) =>
            h + Eps < minHeight && !c.Force ? Plan.Wrap : base.Measure(c, w, h);
    }

    /// <summary>A fixed height; an empty one only makes space. The content is clipped to it.</summary>
    internal sealed class HeightElement(float height) : Slot
    {
        public override Plan Measure(LayoutContext c, float w, float h)
        {
            if (height > h + Eps && !c.Force) return Plan.Wrap;
            var p = base.Measure(c, w, Math.Min(height, h));
            if (p.Fit == Fit.Wrap && !c.Force) return Plan.Wrap;
            return Plan.Full(p.Width, Math.Min(height, h));
        }

        public override void Draw(LayoutContext c, float x, float y, float w, float h) =>
            base.Draw(c, x, y, w, Math.Min(height, h));
    }

    internal sealed class LineElement(float thickness) : Element
    {
        public override Plan Measure(LayoutContext c, float w, float h) =>
            thickness > h + Eps && !c.Force ? Plan.Wrap : Plan.Full(0, thickness);

        public override void Draw(LayoutContext c, float x, float y, float w, float h) =>
            c.Graphics?.DrawLine(new XPen(XColors.Black, thickness), x, y + thickness / 2, x + w, y + thickness / 2);
    }

    /// <summary>Ends the page the first time; takes no space once it has done so.</summary>
    internal sealed class PageBreakElement : Element
    {
        private bool done;
        public override Plan Measure(LayoutContext c, float w, float h) => done ? Plan.Full(0, 0) : Plan.Partial(0, 0);
        public override void Draw(LayoutContext c, float x, float y, float w, float h) => done = true;
        public override void Reset() => done = false;
    }

    /// <summary>Items stacked top to bottom; splits between items across pages.</summary>
    internal sealed class ColumnElement : Element
    {
        public readonly List<Slot> Items = new();
        private int next;

        // Walks the items from the first unfinished one, calling visit for each that is placed.
        private Plan Walk(LayoutContext c, float w, float h, Action<int, Plan, float>? visit)
        {
            bool force = c.Force;
            float used = 0, width = 0;
            try
            {
                for (int i = next; i < Items.Count; i++)
                {
                    c.Force = force && used < Eps; // only the first content of a page may be forced in
                    var p = Items[i].Measure(c, w, Math.Max(0, h - used));
                    if (p.Fit == Fit.Wrap)
                        return used < Eps ? Plan.Wrap : Plan.Partial(width, used);
                    c.Force = force;
                    visit?.Invoke(i, p, used);
                    used += p.Height;
                    width = Math.Max(width, p.Width);
                    if (p.Fit == Fit.Partial) return Plan.Partial(width, used);
                }
                return Plan.Full(width, used);
            }
            finally { c.Force = force; }
        }

        public override Plan Measure(LayoutContext c, float w, float h) => Walk(c, w, h, null);

        public override void Draw(LayoutContext c, float x, float y, float w, float h)
        {
            var placed = new List<(int Index, Plan Plan, float Top)>();
            Walk(c, w, h, (i, p, top) => placed.Add((i, p, top)));
            bool force = c.Force;
            foreach (var (i, p, top) in placed)
            {
                c.Force = force && top < Eps;
                Items[i].Draw(c, x, y + top, w, p.Height);
                if (p.Fit == Fit.Full) next = i + 1;
            }
            c.Force = force;
        }

        public override void Reset() { next = 0; Items.ForEach(i => i.Reset()); }
    }

    /// <summary>Items side by side: constant widths first, the rest shared by relative weight.
    /// Every cell gets the row's full height; cells can split across pages.</summary>
    internal sealed class RowElement : Element
    {
        private readonly List<(Slot Slot, float Constant, float Relative)> items = new();
        private readonly List<bool> done = new();

        public IContainer Add(float constant, float relative)
        {
            var slot = new Slot();
            items.Add((slot, constant, relative));
            done.Add(false);
            return slot;
        }

        private float[] Widths(float w)
        {
            float constant = items.Sum(i => i.Constant), relative = items.Sum(i => i.Relative);
            float free = Math.Max(0, w - constant);
            return items.Select(i => i.Constant + (relative > 0 ? free * i.Relative / relative : 0)).ToArray();
        }

        public override Plan Measure(LayoutContext c, float w, float h)
        {
            var widths = Widths(w);
            float height = 0;
            bool partial = false;
            for (int i = 0; i < items.Count; i++)
            {
                if (done[i]) continue;
                var p = items[i].Slot.Measure(c, widths[i], h);
                if (p.Fit == Fit.Wrap) return Plan.Wrap;
                partial |= p.Fit == Fit.Partial;
                height = Math.Max(height, p.Height);
            }
            return partial ? Plan.Partial(w, height) : Plan.Full(w, height);
        }

        public override void Draw(LayoutContext c, float x, float y, float w, float h)
        {
            var widths = Widths(w);
            for (int i = 0; i < items.Count; i++)
            {
                if (!done[i])
                {
                    var p = items[i].Slot.Measure(c, widths[i], h);
                    if (p.Fit != Fit.Wrap) items[i].Slot.Draw(c, x, y, widths[i], h);
                    done[i] = p.Fit == Fit.Full;
                }
                x += widths[i];
            }
        }

        public override void Reset()
        {
            for (int i = 0; i < items.Count; i++) { done[i] = false; items[i].Slot.Reset(); }
        }
    }

    /// <summary>Decoded once (JPEG, PNG, BMP as PDFsharp reads them); scaled to the largest size that fits the
    /// space with its aspect ratio kept, at the top left. Bytes PDFsharp cannot read (e.g. 16-bit PNG, CMYK JPEG)
    /// show a small note instead.</summary>
    internal sealed class ImageElement(byte[] data) : Element
    {
        private XImage? image;
        private Element? fallback;

        private Element? Fallback
        {
            get
            {
                if (image != null || fallback != null) return fallback;
                // Bytes that PDFsharp cannot decode give a small grey italic note in this stub,
                // unlike QuestPDF, which throws when it cannot decode image data.
                try { image = XImage.FromStream(new MemoryStream(data, false)); }
                catch
                {
                    var note = new TextSpan { Text = "[unsupported image format]", Style = new TextStyle { Size = 8, IsItalic = true, Color = Helpers.Colors.Grey.Darken1 } };
                    fallback = new TextElement { Spans = { note } };
                }
                return fallback;
            }
        }

        private (float W, float H) Fitted(float w, float h)
        {
            float ratio = (float)image!.PixelWidth / Math.Max(1, image.PixelHeight);
            return w / ratio <= h ? (w, w / ratio) : (h * ratio, h);
        }

        public override Plan Measure(LayoutContext c, float w, float h)
        {
            if (Fallback is { } f) return f.Measure(c, w, h);
            var (fw, fh) = Fitted(w, h);
            return fh < 1 && !c.Force ? Plan.Wrap : Plan.Full(fw, fh);
        }

        public override void Draw(LayoutContext c, float x, float y, float w, float h)
        {
            if (Fallback is { } f) { f.Draw(c, x, y, w, h); return; }
            var (fw, fh) = Fitted(w, h);
            if (fw > 0 && fh > 0) c.Graphics?.DrawImage(image!, x, y, fw, fh);
        }
    }

    internal sealed class TextSpan
    {
        public string Text = "";
        public Func<LayoutContext, string>? Dynamic; // page number / total pages
        public TextStyle Style = new();
    }

    /// <summary>Spans wrapped by word (and at '\n') to the width; a word longer than a line is broken
    /// by characters. Each line has one baseline; a block splits between lines across pages.</summary>
    internal sealed class TextElement : Element
    {
        public readonly List<TextSpan> Spans = new();

        private sealed record Piece(string Text, XFont Font, XBrush Brush, float X, float Width);
        private sealed class Line
        {
            public readonly List<Piece> Pieces = new();
            public float Width, Height, Ascent;
        }

        private (float Width, string Key, List<Line> Lines)? cache;
        private int first; // lines drawn on earlier pages

        private List<Line> Layout(LayoutContext c, float w)
        {
            var texts = Spans.Select(s => s.Dynamic?.Invoke(c) ?? s.Text).ToList();
            string key = string.Join("\u0001", texts);
            if (cache is { } hit && Math.Abs(hit.Width - w) < Eps && hit.Key == key) return hit.Lines;

            var lines = new List<Line>();
            var line = new Line();
            void Break() { lines.Add(line); line = new Line(); }

            for (int s = 0; s < Spans.Count; s++)
            {
                var style = Spans[s].Style.Over(c.DefaultStyle);
                var font = c.Font(style);
                var brush = new XSolidBrush(LayoutContext.Color(style.Color ?? Helpers.Colors.Black));
                float lineHeight = (float)font.GetHeight();
                float ascent = (float)(font.Size * font.Metrics.Ascent / font.Metrics.UnitsPerEm);
                void Touch() { line.Height = Math.Max(line.Height, lineHeight); line.Ascent = Math.Max(line.Ascent, ascent); }
                void Put(string t, float tw) { line.Pieces.Add(new Piece(t, font, brush, line.Width, tw)); line.Width += tw; Touch(); }

                var paragraphs = texts[s].Replace("\r\n", "\n").Split('\n');
                for (int p = 0; p < paragraphs.Length; p++)
                {
                    if (p > 0) { Touch(); Break(); }
                    Touch();
                    foreach (var token in Tokens(paragraphs[p]))
                    {
                        if (token[0] == ' ')
                        {
                            if (line.Pieces.Count > 0 || lines.Count == 0) Put(token, c.Width(token, font));
                            continue;
                        }
                        string rest = token;
                        while (true)
                        {
                            float avail = w - line.Width, rw = c.Width(rest, font);
                            if (rw <= avail + Eps || rest.Length == 1 && line.Pieces.Count == 0) { Put(rest, rw); break; }
                            if (line.Pieces.Count > 0) { Trim(line); Break(); Touch(); continue; }
                            // a word wider than a whole line: take the longest prefix that fits
                            int n = rest.Length - 1;
                            while (n > 1 && c.Width(rest[..n], font) > avail + Eps) n--;
                            Put(rest[..n], c.Width(rest[..n], font));
                            Break(); Touch();
                            rest = rest[n..];
                        }
                    }
                }
            }
            Trim(line);
            if (line.Pieces.Count > 0 || line.Height > 0) lines.Add(line);
            cache = (w, key, lines);
            return lines;
        }

        private static IEnumerable<string> Tokens(string text)
        {
            int start = 0;
            for (int i = 1; i <= text.Length; i++)
                if (i == text.Length || (text[i] == ' ') != (text[start] == ' '))
                {
                    yield return text[start..i];
                    start = i;
                }
        }

        private static void Trim(Line line)
        {
            while (line.Pieces.Count > 0 && line.Pieces[^1].Text[0] == ' ')
            {
                line.Width -= line.Pieces[^1].Width;
                line.Pieces.RemoveAt(line.Pieces.Count - 1);
            }
        }

        // How many lines, from the first not yet drawn, fit in h (at least one on an empty page).
        private int Fitting(List<Line> lines, float h, bool force, out float height, out float width)
        {
            height = width = 0;
            int n = 0;
            for (int i = first; i < lines.Count && (height + lines[i].Height <= h + Eps || n == 0 && force); i++, n++)
            {
                height += lines[i].Height;
                width = Math.Max(width, lines[i].Width);
            }
            return n;
        }

        public override Plan Measure(LayoutContext c, float w, float h)
        {
            var lines = Layout(c, w);
            int n = Fitting(lines, h, c.Force, out float height, out float width);
            if (first + n >= lines.Count) return Plan.Full(width, height);
            return n == 0 ? Plan.Wrap : Plan.Partial(width, height);
        }

        public override void Draw(LayoutContext c, float x, float y, float w, float h)
        {
            var lines = Layout(c, w);
            int n = Fitting(lines, h, c.Force, out _, out _);
            for (int i = first; i < first + n && c.Graphics != null; i++)
            {
                foreach (var piece in lines[i].Pieces)
                    c.Graphics.DrawString(piece.Text, piece.Font, piece.Brush, x + piece.X, y + lines[i].Ascent, XStringFormats.BaseLineLeft);
                y += lines[i].Height;
            }
            first += n;
        }

        public override void Reset() => first = 0;
    }
}
