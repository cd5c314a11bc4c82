// Stand-in for the commercial ComponentOne C1.Win.C1FlexGrid grid (not available here):
// cell styles. A style property that was never set (or a colour set to Color.Empty) falls back
// to the style's parent (Normal for every style but Normal itself); the grid resolves a cell's
// look as cell style > row style > column style > Fixed/Frozen/Normal.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1FlexGrid
{
    public class CellBorder
    {
        readonly CellStyle _owner;
        internal BorderStyleEnum? _style;
        internal Color? _color;
        internal CellBorder(CellStyle owner) { _owner = owner; }

        public BorderStyleEnum Style
        {
            get { return _style ?? (_owner.Parent != null ? _owner.Parent.Border.Style : BorderStyleEnum.Flat); }
            set { _style = value; _owner.Changed(); }
        }

        public Color Color
        {
            get { return _color ?? (_owner.Parent != null ? _owner.Parent.Border.Color : SystemColors.ControlDark); }
            set { _color = value; _owner.Changed(); }
        }
    }

    public class CellStyle
    {
        readonly C1FlexGrid _grid;
        internal readonly CellStyle Parent;
        internal Color? _back, _fore;
        internal Font _font;
        internal TextAlignEnum? _align;
        internal ImageAlignEnum? _imageAlign;
        internal Type _dataType;
        internal string _comboList, _format;

        internal CellStyle(C1FlexGrid grid, string name, CellStyle parent)
        {
            _grid = grid;
            Name = name;
            Parent = parent;
            Border = new CellBorder(this);
        }

        public string Name { get; }
        public CellBorder Border { get; }

        public Color BackColor
        {
            get { return _back ?? (Parent != null ? Parent.BackColor : SystemColors.Window); }
            set { _back = value.IsEmpty ? (Color?)null : value; Changed(); }
        }

        public Color ForeColor
        {
            get { return _fore ?? (Parent != null ? Parent.ForeColor : SystemColors.WindowText); }
            set { _fore = value.IsEmpty ? (Color?)null : value; Changed(); }
        }

        public Font Font
        {
            get { return _font ?? (Parent != null ? Parent.Font : _grid.Font); }
            set { _font = value; Changed(); }
        }

        public TextAlignEnum TextAlign
        {
            get { return _align ?? (Parent != null ? Parent.TextAlign : TextAlignEnum.GeneralCenter); }
            set { _align = value; Changed(); }
        }

        public ImageAlignEnum ImageAlign
        {
            get { return _imageAlign ?? ImageAlignEnum.CenterCenter; }
            set { _imageAlign = value; Changed(); }
        }

        /// <summary>Type the cells using this style hold (typeof(bool) draws a check box).</summary>
        public Type DataType
        {
            get { return _dataType ?? (Parent != null ? Parent.DataType : null); }
            set { _dataType = value; Changed(); }
        }

        /// <summary>Items separated by '|' offered by the cell editor as a drop-down list.</summary>
        public string ComboList
        {
            get { return _comboList ?? (Parent != null ? Parent.ComboList : string.Empty); }
            set { _comboList = value; Changed(); }
        }

        public string Format
        {
            get { return _format ?? (Parent != null ? Parent.Format : null); }
            set { _format = value; Changed(); }
        }

        internal void Changed() { _grid.Repaint(); }
    }

    public class CellStyleCollection
    {
        readonly C1FlexGrid _grid;
        readonly Dictionary<string, CellStyle> _named = new Dictionary<string, CellStyle>();

        internal CellStyleCollection(C1FlexGrid grid)
        {
            _grid = grid;
            Normal = Make("Normal", null);
            Fixed = Make("Fixed", Normal);
            Fixed._back = SystemColors.Control;
            Fixed._fore = SystemColors.ControlText;
            Frozen = Make("Frozen", Normal);
            Highlight = Make("Highlight", Normal);
            Highlight._back = SystemColors.Highlight;
            Highlight._fore = SystemColors.HighlightText;
            EmptyArea = Make("EmptyArea", Normal);
            EmptyArea._back = SystemColors.AppWorkspace;
        }

        CellStyle Make(string name, CellStyle parent)
        {
            var s = new CellStyle(_grid, name, parent);
            _named[name] = s;
            return s;
        }

        public CellStyle Normal { get; }
        public CellStyle Fixed { get; }
        public CellStyle Frozen { get; }
        public CellStyle Highlight { get; }
        public CellStyle EmptyArea { get; }

        public CellStyle this[string name]
        {
            get { CellStyle s; return _named.TryGetValue(name, out s) ? s : null; }
        }

        /// <summary>Adds a named style based on Normal; an existing name returns that style.</summary>
        public CellStyle Add(string name)
        {
            CellStyle s = this[name];
            return s ?? Make(name, Normal);
        }

        /// <summary>An unnamed style for one row, column or cell range (StyleNew).</summary>
        internal CellStyle NewStyle() { return new CellStyle(_grid, string.Empty, Normal); }
    }
}
