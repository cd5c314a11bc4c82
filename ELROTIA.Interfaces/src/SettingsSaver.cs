/*
 * Persists the state of a dialog's input controls between sessions. Register hooks a form's Load
 * and Closing events. On load, values are restored from the application's configuration stored
 * under the form's full type name; on a close with an OK result, the control tree is walked and
 * values are saved under the same key. Values are keyed by control Name and stored as strings, so
 * load and save must agree on each control type's format. The IApplication reference is one static
 * field shared by every registered form, so the most recent Register call decides which
 * application all handlers use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Methods for saving and loading dialog settings
    /// </summary>
    public class SettingsSaver
    {
        /// <summary>
        /// Shared by all forms and replaced on each Register call, even when the form passed is
        /// null.
        /// </summary>
        static IApplication app;

        /// <summary>
        /// Method for registering a form and its event handler
        /// </summary>
        /// <param name="f"></param>
        public static void Register(Form f, IApplication appRef)
        {
            app = appRef;
            if (f != null)
            {
                f.Load += new EventHandler(LoadSettings);
                f.Closing += new CancelEventHandler(SaveSettings);
            }
        }

        static void LoadSettings(object sender, EventArgs e)
        {
            Form f = sender as Form;
            if (f == null)
                return;
            try
            {
                // A null dictionary means nothing was saved for this form type, and no control is
                // changed. Any exception, such as a stored value that fails to parse, stops the
                // restore partway, and only its stack trace is logged.
                Dictionary<string, string> dic = app.GetConfiguration(f.GetType().FullName);
                if (dic != null)
                {
                    SetSettings(f, dic);
                }
            }
            catch (Exception ex)
            {
                app.Log(ex.StackTrace, LogLevel.error);
            }
        }

        static void SetSettings(Control parent, Dictionary<string, string> dic)
        {
            if (parent is Form)
            {
                // For these four dialog names, CrossValType (as a string) and Segment (as an int)
                // are set on the form itself by reflection. A missing property or failed
                // conversion is swallowed, so control restore still runs.
                if (parent.Name == "PCADialog" || parent.Name == "PLSDialog" ||
                    parent.Name == "PCRDialog" || parent.Name == "MLRDialog")
                {
                    try
                    {
                        if (dic.ContainsKey("CrossValType"))
                        {
                            parent.GetType().GetProperty("CrossValType").SetValue(parent,
                                dic["CrossValType"], null);
                        }
                        if (dic.ContainsKey("Segment"))
                        {
                            parent.GetType().GetProperty("Segment").SetValue(parent,
                                Convert.ToInt32(dic["Segment"]), null);
                        }
                    }
                    catch (Exception ex) { }
                }
            }
            foreach (Control c in parent.Controls)
            {
                if (dic.ContainsKey(c.Name) && c as CheckBox != null && c.Name != "chkPreview") // CheckBox check for preview checkBoxes is done elsewhere!!!
                {
                    (c as CheckBox).Checked = bool.Parse(dic[c.Name]);
                }
                else if (dic.ContainsKey(c.Name) && c as ComboBox != null)
                {
                    // DropDownList combos store an index, applied only when it is below
                    // Items.Count. DropDown combos store item text and select it only if an equal
                    // item exists. Other combo styles are left alone.
                    if ((c as ComboBox).DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        int id = int.Parse(dic[c.Name]);
                        if ((c as ComboBox).Items.Count > id)
                            (c as ComboBox).SelectedIndex = id;
                    }
                    else if ((c as ComboBox).DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        string item = dic[c.Name];
                        if ( (c as ComboBox).Items.Contains(item))
                            (c as ComboBox).SelectedItem = item;
                    }
                }
                else if (dic.ContainsKey(c.Name) && c as TextBox != null)
                {
                    (c as TextBox).Text = dic[c.Name];
                }
                else if (dic.ContainsKey(c.Name) && c as RadioButton != null)
                {
                    (c as RadioButton).Checked = bool.Parse(dic[c.Name]);
                }
                else if (dic.ContainsKey(c.Name) && c as NumericUpDown != null)
                {
                    // Out-of-range numbers are ignored instead of being assigned to Value; e.g. a
                    // saved 15 with Maximum 10 keeps the current value.
                    decimal d = decimal.Parse(dic[c.Name]);
                    if (d >= (c as NumericUpDown).Minimum && d <= (c as NumericUpDown).Maximum)
                        (c as NumericUpDown).Value = d;
                }
                else if (c.Controls.Count > 0 && !c.GetType().Name.Equals("UnscDataSelector") && !c.GetType().Name.Equals("WeightCtrl"))
                {
                    // Containers that matched no saved value of a known type are searched
                    // recursively, except controls whose type is UnscDataSelector or WeightCtrl,
                    // whose children are never restored here.
                    SetSettings(c, dic);
                }
            }
        }

        static void SaveSettings(object sender, CancelEventArgs e)
        {
            Form f = sender as Form;
            if (f == null)
                return;
            // Only an OK close saves, so cancelled edits never overwrite the stored settings.
            if (f.DialogResult == DialogResult.OK)
            {
                try
                {
                    System.Collections.Generic.Dictionary<string, string> dic =
                        new System.Collections.Generic.Dictionary<string, string>();
                    GetSettings(f, dic);
                    // The whole dictionary is saved under the form's full type name, the same key
                    // LoadSettings reads.
                    app.SaveConfiguration(f.GetType().FullName, dic);
                }
                catch (Exception ex)
                {
                    app.Log(ex.StackTrace, LogLevel.error);
                }
            }
        }

        static void GetSettings(Control parent, Dictionary<string, string> dic)
        {
            if (parent is Form)
            {
                if (parent.Name == "PCADialog" || parent.Name == "PLSDialog" ||
                    parent.Name == "PCRDialog" || parent.Name == "MLRDialog")
                {
                    try
                    {
                        // Values are read by reflection and stored as ToString text, matching what
                        // SetSettings converts back. A failure is swallowed so control values are
                        // still collected.
                        if (parent.GetType().GetProperty("CrossValType") != null)
                        {
                            dic.Add("CrossValType", parent.GetType().GetProperty("CrossValType").GetValue(parent, null).ToString());
                        }
                        if (parent.GetType().GetProperty("Segment") != null)
                        {
                            dic.Add("Segment", parent.GetType().GetProperty("Segment").GetValue(parent, null).ToString());
                        }
                    }
                    catch (Exception ex) { }
                }
            }
            foreach (Control c in parent.Controls)
            {
                // The first control seen with a given Name wins; a later control with the same
                // Name is not recorded, but its children are still visited by the else branch.
                if (!dic.ContainsKey(c.Name))
                {
                    if (c as CheckBox != null  && c.Name != "chkPreview") // CheckBox check for preview checkBoxes is done elsewhere!!!
                    {
                        dic.Add(c.Name, (c as CheckBox).Checked.ToString());
                    }
                    else if (c as ComboBox != null)
                    {
                        if ((c as ComboBox).DropDownStyle == ComboBoxStyle.DropDownList)
                        {
                            // SelectedIndex is -1 when nothing is selected; on load, -1 passes the
                            // count check and clears the selection.
                            dic.Add(c.Name, (c as ComboBox).SelectedIndex.ToString());
                        }
                        else if ((c as ComboBox).DropDownStyle == ComboBoxStyle.DropDown)
                        {
                            // An editable combo with no selected item saves no key, so on load it
                            // keeps its default.
                            if ((c as ComboBox).SelectedItem != null)
                                dic.Add(c.Name, (c as ComboBox).SelectedItem.ToString());
                        }
                    }
                    else if (c as TextBox != null)
                    {
                        dic.Add(c.Name, (c as TextBox).Text);
                    }
                    else if (c as RadioButton != null)
                    {
                        dic.Add(c.Name, (c as RadioButton).Checked.ToString());
                    }
                    else if (c as NumericUpDown != null)
                    {
                        dic.Add(c.Name, (c as NumericUpDown).Value.ToString());
                    }
                    else if (c.Controls.Count > 0 && !c.GetType().Name.Equals("UnscDataSelector") && !c.GetType().Name.Equals("WeightCtrl"))
                    {
                        GetSettings(c, dic);
                    }
                }
                else
                {
                    // This branch recurses without the UnscDataSelector and WeightCtrl exclusions
                    // used above.
                    GetSettings(c, dic);
                }
            }
        }
    }
}
