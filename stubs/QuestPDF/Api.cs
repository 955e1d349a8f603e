// Stand-in for QuestPDF (public fluent API surface only), laying out and drawing through PDFsharp 6.
using QuestPDF.Fluent;
using QuestPDF.Layout;

namespace QuestPDF.Infrastructure
{
    public interface IDocument
    {
        DocumentMetadata GetMetadata();
        DocumentSettings GetSettings() => new DocumentSettings();
        void Compose(IDocumentContainer container);
    }

    public class DocumentMetadata
    {
        public string? Title { get; set; }
        /// <summary>
        /// Only Title exists in this stub; QuestPDF's DocumentMetadata also carries fields such as
        /// author, subject and keywords.
        /// </summary>
        public static DocumentMetadata Default => new DocumentMetadata();
    }

    /// <summary>
    /// DocumentSettings has no members in this stub, whereas in QuestPDF it carries document
    /// options such as compression and PDF/A conformance.
    /// </summary>
    public class DocumentSettings { }

    public interface IDocumentContainer
    {
        void Page(Action<PageDescriptor> handler);
    }

    /// <summary>A place in the element tree that can take exactly one child.</summary>
    public interface IContainer { }

    /// <summary>Immutable text style; null members inherit from the page default.</summary>
    public record TextStyle
    {
        internal float? Size { get; init; }
        internal bool? IsBold { get; init; }
        internal bool? IsItalic { get; init; }
        internal string? Color { get; init; }

        public TextStyle FontSize(float value) => new TextStyle { Size = value, IsBold = IsBold, IsItalic = IsItalic, Color = Color };

        internal TextStyle Over(TextStyle parent) => new TextStyle
        {
            Size = Size ?? parent.Size, IsBold = IsBold ?? parent.IsBold,
            IsItalic = IsItalic ?? parent.IsItalic, Color = Color ?? parent.Color,
        };
    }
}

namespace QuestPDF.Helpers
{
    /// <summary>Page width and height in points.</summary>
    public readonly record struct PageDimensions(float Width, float Height)
    {
        public PageDimensions Landscape() => new(Math.Max(Width, Height), Math.Min(Width, Height));
        public PageDimensions Portrait() => new(Math.Min(Width, Height), Math.Max(Width, Height));
    }

    public static class PageSizes
    {
        public static PageDimensions A4 => new(595.4f, 842f);
        public static PageDimensions A5 => new(419.6f, 595.4f);
    }

    public static class Colors
    {
        public const string White = "#FFFFFF";
        public const string Black = "#000000";

        public static class Grey
        {
            public const string Lighten3 = "#EEEEEE";
            public const string Darken1 = "#757575";
            public const string Darken2 = "#616161";
        }
    }
}

namespace QuestPDF.Fluent
{
    using QuestPDF.Helpers;
    using QuestPDF.Infrastructure;

    public class PageDescriptor
    {
        internal PageDimensions PageSize = PageSizes.A4;
        internal float PageMargin;
        internal TextStyle Style = new TextStyle { Size = 12, IsBold = false, IsItalic = false, Color = Colors.Black };
        internal readonly Slot HeaderSlot = new(), ContentSlot = new(), FooterSlot = new();

        public void Size(PageDimensions size) => PageSize = size;
        public void Margin(float value) => PageMargin = value;
        public void DefaultTextStyle(Func<TextStyle, TextStyle> handler) => Style = handler(new TextStyle()).Over(Style);
        public IContainer Header() => HeaderSlot;
        public IContainer Content() => ContentSlot;
        public IContainer Footer() => FooterSlot;
    }

    public class ColumnDescriptor
    {
        internal readonly ColumnElement Column = new();
        public IContainer Item()
        {
            var slot = new Slot();
            Column.Items.Add(slot);
            return slot;
        }
    }

    public class RowDescriptor
    {
        internal readonly RowElement Row = new();
        public IContainer RelativeItem(float size = 1) => Row.Add(0, size);
        public IContainer ConstantItem(float size) => Row.Add(size, 0);
    }

    /// <summary>Style of one text span; every call returns the same descriptor for chaining.</summary>
    public class TextSpanDescriptor
    {
        internal readonly TextSpan Span;
        internal TextSpanDescriptor(TextSpan span) => Span = span;
        private TextSpanDescriptor Set(Func<TextStyle, TextStyle> f) { Span.Style = f(Span.Style); return this; }

        public TextSpanDescriptor FontSize(float value) => Set(s => s with { Size = value });
        public TextSpanDescriptor Bold() => Set(s => s with { IsBold = true });
        /// <summary>
        /// Where QuestPDF draws a semi-bold weight, this stub draws the same bold as Bold().
        /// </summary>
        public TextSpanDescriptor SemiBold() => Bold(); // DejaVu Sans has no semibold face
        public TextSpanDescriptor Italic() => Set(s => s with { IsItalic = true });
        public TextSpanDescriptor FontColor(string color) => Set(s => s with { Color = color });
    }

    public class TextDescriptor
    {
        internal readonly TextElement Text = new();
        private TextSpanDescriptor Add(TextSpan span) { Text.Spans.Add(span); return new TextSpanDescriptor(span); }

        public TextSpanDescriptor Span(string? text) => Add(new TextSpan { Text = text ?? "" });
        public TextSpanDescriptor CurrentPageNumber() => Add(new TextSpan { Dynamic = c => c.PageNumber.ToString() });
        public TextSpanDescriptor TotalPages() => Add(new TextSpan { Dynamic = c => c.TotalPages.ToString() });
    }

    public class ImageDescriptor
    {
        internal ImageDescriptor() { }
        /// <summary>Scale to the largest size that fits the available area, keeping the aspect ratio (the default).</summary>
        public ImageDescriptor FitArea() => this;
    }

    public static class ContainerExtensions
    {
        private static T Attach<T>(IContainer container, T element) where T : Element
        {
            var slot = (Slot)container;
            if (slot.Child != null)
                throw new InvalidOperationException("This container already has a child element; each container takes exactly one.");
            slot.Child = element;
            return element;
        }

        // Border, Background and CornerRadius called in a row on an empty box style that same box.
        private static BoxElement Box(IContainer c) => c is BoxElement { Child: null } box ? box : Attach(c, new BoxElement());
        public static IContainer Border(this IContainer c, float value) => Box(c).Sides(value, value, value, value);
        public static IContainer BorderTop(this IContainer c, float value) => Box(c).Sides(null, value, null, null);
        public static IContainer BorderBottom(this IContainer c, float value) => Box(c).Sides(null, null, null, value);
        public static IContainer Background(this IContainer c, string color) { var b = Box(c); b.Fill = color; return b; }
        public static IContainer CornerRadius(this IContainer c, float value) { var b = Box(c); b.Radius = value; return b; }

        public static IContainer Padding(this IContainer c, float value) => Attach(c, new PaddingElement(value, value, value, value));
        public static IContainer PaddingTop(this IContainer c, float value) => Attach(c, new PaddingElement(0, value, 0, 0));
        public static IContainer PaddingBottom(this IContainer c, float value) => Attach(c, new PaddingElement(0, 0, 0, value));
        public static IContainer PaddingLeft(this IContainer c, float value) => Attach(c, new PaddingElement(value, 0, 0, 0));
        public static IContainer PaddingRight(this IContainer c, float value) => Attach(c, new PaddingElement(0, 0, value, 0));
        public static IContainer PaddingVertical(this IContainer c, float value) => Attach(c, new PaddingElement(0, value, 0, value));

        // AlignCenter().AlignMiddle() (either order) becomes one alignment element.
        private static AlignElement Align(IContainer c) => c is AlignElement { Child: null } a ? a : Attach(c, new AlignElement());
        public static IContainer AlignLeft(this IContainer c) { var a = Align(c); a.Horizontal = 0; return a; }
        public static IContainer AlignCenter(this IContainer c) { var a = Align(c); a.Horizontal = 0.5f; return a; }
        public static IContainer AlignRight(this IContainer c) { var a = Align(c); a.Horizontal = 1; return a; }
        public static IContainer AlignMiddle(this IContainer c) { var a = Align(c); a.Vertical = 0.5f; return a; }

        public static IContainer ExtendHorizontal(this IContainer c) => Attach(c, new ExtendElement());
        public static IContainer EnsureSpace(this IContainer c, float minHeight) => Attach(c, new EnsureSpaceElement(minHeight));
        public static IContainer Height(this IContainer c, float value) => Attach(c, new HeightElement(value));
        public static void LineHorizontal(this IContainer c, float thickness) => Attach(c, new LineElement(thickness));
        public static void PageBreak(this IContainer c) => Attach(c, new PageBreakElement());

        public static void Element(this IContainer c, Action<IContainer> handler) => handler(Attach(c, new Slot()));

        public static void Column(this IContainer c, Action<ColumnDescriptor> handler)
        {
            var d = new ColumnDescriptor();
            Attach(c, d.Column);
            handler(d);
        }

        public static void Row(this IContainer c, Action<RowDescriptor> handler)
        {
            var d = new RowDescriptor();
            Attach(c, d.Row);
            handler(d);
        }

        public static ImageDescriptor Image(this IContainer c, byte[] imageData)
        {
            Attach(c, new ImageElement(imageData));
            return new ImageDescriptor();
        }

        public static TextSpanDescriptor Text(this IContainer c, string? text)
        {
            var d = new TextDescriptor();
            Attach(c, d.Text);
            return d.Span(text);
        }

        public static void Text(this IContainer c, Action<TextDescriptor> handler)
        {
            var d = new TextDescriptor();
            Attach(c, d.Text);
            handler(d);
        }
    }

    public static class GenerateExtensions
    {
        public static byte[] GeneratePdf(this IDocument document) => Renderer.Generate(document);
    }
}
