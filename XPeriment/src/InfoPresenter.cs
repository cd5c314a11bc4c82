/*
 * Shows a table of headings and string rows in a Windows Forms ListView set to details view, and
 * selects or clears rows afterwards. The constructor can first apply fixed list settings:
 * whole-row, single selection, non-clickable headers, and a disabled control. Each call to show
 * stores a new table and rebuilds all columns and items from it. Highlight checks the row count
 * stored by show, so show must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace XPeriment
{
    class InfoPresenter
    {
        private ListView view;
        private int columnCount, rowCount;
        private string[] headings;
        private int[] columnWidths;
        private string[][] text;

        public InfoPresenter(ListView view, bool overrideSettings)
        {
            this.view = view;
            if (overrideSettings)
                initialise();
        }   // InfoPresenter method

        private void initialise()
        {
            view.AutoArrange = false;
            view.FullRowSelect = true;
            view.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            view.MultiSelect = false;
            view.UseCompatibleStateImageBehavior = false;
            view.HideSelection = false;
            view.View = View.Details;
            view.Enabled = false;
        }   // initialise method

        public void show(string[] headings, int[] columnWidths, string[][] text)
        {
            this.headings = headings;
            this.columnWidths = columnWidths;
            this.text = text;
            // GetLength(0) on this jagged array gives the number of rows. Only the first row can
            // widen the column count past the headings, so extra cells in later rows get no
            // column.
            rowCount = text.GetLength(0);
            columnCount = headings.Length;
            if (rowCount > 0)
                columnCount = Math.Max(columnCount, text[0].Length);
            
            displayInfo();
        }   // show method

        private void displayInfo()
        {
            view.Columns.Clear();
            ColumnHeader variableCol = null;
            int fixedWidth = 0;
            for (int i = 0; i < columnCount; i++)
            {
                ColumnHeader newCol = new ColumnHeader();
                if (i < headings.Length)
                    newCol.Text = headings[i];
                else
                    newCol.Text = "";

                // A width of -1 makes the column take the space that is left. If several columns
                // use -1, only the last one gets that space and the others keep the default width.
                // Other negative or missing widths give a width of zero.
                int width = (i < columnWidths.Length) ? columnWidths[i] : 0;
                if (width == -1)
                {
                    variableCol = newCol;
                }
                else if (i < columnWidths.Length && width >= 0)
                {
                    newCol.Width = width;
                    fixedWidth += width;
                }
                else
                {
                    newCol.Width = 0;
                }

                view.Columns.Add(newCol);
            }   // for

            // Example: widths {100, -1, 50} on a 400-pixel view give the middle column 400 - 150 -
            // 5 = 245.
            if (variableCol != null)
                variableCol.Width = view.Width - fixedWidth - 5;

            view.Items.Clear();
            for (int i = 0; i < rowCount; i++)
            {
                ListViewItem lvi = new ListViewItem(text[i]);
                view.Items.AddRange(new ListViewItem[1] { lvi });
            }   // for each result
        }   // displayInfo method

        public void noHighlight()
        {
            for (int i = 0; i < view.Items.Count; i++)
            {
                view.Items[i].Selected = false;
            }
        }   // noHighlight method

        public void highlight(int index)
        {
            // Indexes past the last row shown are ignored. Rows already selected stay selected.
            if (index < rowCount)
            {
                view.Items[index].Selected = true;
            }
        }   // hightlight method
    }   // InfoPresenter class
}   // namespace XPeriment
