/*
 * Drives the folder-view color rules and related list-view options of the option dialog. The rule
 * list lvViewExtColors is loaded from ViewColorManager, edited through the path box, color
 * buttons, condition check boxes and group boxes, and written back by SaveViewExtColors. Selecting
 * a rule copies its fields into the editors while fNowViewColorItemUpdating is raised, and editor
 * changes flow back through UpdateSelectedViewColorItem into the selected ColorListViewItem.
 * Dynamic colors chosen while no rule is selected are held in tempDynamicColors and
 * tempLuminosities until a rule is added, and each selection change discards them. The file also
 * handles the watermark image pickers, the selected-column color options and the registry-stored
 * default locations of the two extra views.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using QTPlugin.Interop;
using PritaNix.Interop;

namespace PritaNix;

internal sealed partial class OptionDialog : DpiAwareForm
{
    /// <summary>
    /// Fills the rule list from ViewColorManager.Items, one ColorListViewItem per stored rule in
    /// stored order, which is also the order SaveViewExtColors writes back.
    /// ColorListViewItem.NotSpecifiedText is assigned before any item is created.
    /// </summary>
    public void InitializeViewExtColors()
    {
        ColorListViewItem.NotSpecifiedText = StringResources.Option.FolderView[61];
        // BeginUpdate/EndUpdate suppress repainting while the list is rebuilt, and Clear lets the
        // method run again without duplicating rows.
        lvViewExtColors.BeginUpdate();
        lvViewExtColors.Items.Clear();
        // In night mode the list takes the shell palette colors; otherwise the designer colors
        // stay as they are.
        if (QEnvironment.InNightMode)
        {
            lvViewExtColors.BackColor = ShellColors.Light;
            lvViewExtColors.ForeColor = ShellColors.Text;
        }
        foreach (FolderViewItemColor item in ViewColorManager.Items)
        {
            lvViewExtColors.Items.Add(new ColorListViewItem(item.Value, item.RawForeColor, item.RawBackColor, item.Conditions, item.Enableds, item.DynamicForeColor, item.DynamicBackColor));
        }
        lvViewExtColors.EndUpdate();
        // Column 1 is sized only after all rows exist, because ColumnContent measures the rows
        // present at the time of the call.
        lvViewExtColors.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
        // With no rule selected yet, the color buttons start at the system text and window colors,
        // the same defaults the editors get when the selection is cleared.
        btnChooseViewExtColorFore.Color = SystemColors.WindowText;
        btnChooseViewExtColorBack.Color = SystemColors.Window;
    }

    /// <summary>
    /// Converts each row back into a FolderViewItemColor and hands the sequence to
    /// ViewColorManager.Save under the given user key. SelectMany over a one-element or empty array
    /// drops any row whose constructor throws, for example on an invalid pattern, so one bad row
    /// does not abort the save; the remaining rows keep their list order.
    /// </summary>
    private void SaveViewExtColors(RegistryKey rkUser)
    {
        ViewColorManager.Save(rkUser, lvViewExtColors.Items.OfType<ColorListViewItem>().SelectMany((ColorListViewItem lvi) =>
        {
            try
            {
                return new FolderViewItemColor[1] { new FolderViewItemColor(lvi.Value, lvi.ForeValue, lvi.BackValue, lvi.Conditions, lvi.Enableds, lvi.DynamicForeColor, lvi.DynamicBackColor) };
            }
            catch
            {
                return Enumerable.Empty<FolderViewItemColor>();
            }
        }));
    }

    /// <summary>
    /// Combines the condition check boxes into one flag set. The index read from each check-box
    /// control must match the position in the bool array that lvViewExtColors_SelectedIndexChanged
    /// passes to InitializeValues, or loading and saving a rule would swap flags. Example: Folder
    /// and File checked, Details checked and Odd selected gives Folder | File | Details | Odd.
    /// </summary>
    private FolderViewColorConditions BuildViewColorConditions()
    {
        FolderViewColorConditions folderViewColorConditions = default(FolderViewColorConditions);
        if (cbcViewColorTypes[0])
        {
            folderViewColorConditions |= FolderViewColorConditions.Folder;
        }
        if (cbcViewColorTypes[1])
        {
            folderViewColorConditions |= FolderViewColorConditions.File;
        }
        if (cbcViewColorTypes[2])
        {
            folderViewColorConditions |= FolderViewColorConditions.Drive;
        }
        if (cbcViewColorViews[0])
        {
            folderViewColorConditions |= FolderViewColorConditions.Icon;
        }
        if (cbcViewColorViews[1])
        {
            folderViewColorConditions |= FolderViewColorConditions.SmallIcon;
        }
        if (cbcViewColorViews[2])
        {
            folderViewColorConditions |= FolderViewColorConditions.List;
        }
        if (cbcViewColorViews[3])
        {
            folderViewColorConditions |= FolderViewColorConditions.Details;
        }
        if (cbcViewColorViews[4])
        {
            folderViewColorConditions |= FolderViewColorConditions.Tile;
        }
        if (cbcViewColorViews[5])
        {
            folderViewColorConditions |= FolderViewColorConditions.Content;
        }
        // Odd and Even are radio buttons, so at most one of them is added; with neither checked,
        // the rule carries no line-parity flag.
        if (rbColorLineCondOdd.Checked)
        {
            folderViewColorConditions |= FolderViewColorConditions.Odd;
        }
        else if (rbColorLineCondEven.Checked)
        {
            folderViewColorConditions |= FolderViewColorConditions.Even;
        }
        if (cbcViewColorSubject[0])
        {
            folderViewColorConditions |= FolderViewColorConditions.FullPath;
        }
        if (cbcViewColorSubject[1])
        {
            folderViewColorConditions |= FolderViewColorConditions.PartialMatch;
        }
        if (cbcViewColorLocation[0])
        {
            folderViewColorConditions |= FolderViewColorConditions.FolderWindow;
        }
        if (cbcViewColorLocation[1])
        {
            folderViewColorConditions |= FolderViewColorConditions.Desktop;
        }
        if (cbcViewColorLocation[2])
        {
            folderViewColorConditions |= FolderViewColorConditions.SubfolderMenu;
        }
        return folderViewColorConditions;
    }

    /// <summary>
    /// Records which condition groups are switched on, adding one flag for each checked group box
    /// on top of Disabled. The check boxes inside an unchecked group are still recorded by
    /// BuildViewColorConditions.
    /// </summary>
    private FolderViewColorEnabledConditions BuildEnabledColorConditions()
    {
        FolderViewColorEnabledConditions folderViewColorEnabledConditions = FolderViewColorEnabledConditions.Disabled;
        if (gpViewColorTypes.Checked)
        {
            folderViewColorEnabledConditions |= FolderViewColorEnabledConditions.Type;
        }
        if (gpViewColorViews.Checked)
        {
            folderViewColorEnabledConditions |= FolderViewColorEnabledConditions.View;
        }
        if (gpViewColorLines.Checked)
        {
            folderViewColorEnabledConditions |= FolderViewColorEnabledConditions.Index;
        }
        if (gpViewColorLocation.Checked)
        {
            folderViewColorEnabledConditions |= FolderViewColorEnabledConditions.Location;
        }
        return folderViewColorEnabledConditions;
    }

    /// <summary>
    /// Writes the current editor state into the selected rule. It returns early while the editors
    /// are being loaded from a selection, and also when zero or several rows are selected, so
    /// programmatic control changes never overwrite a rule.
    /// </summary>
    private void UpdateSelectedViewColorItem()
    {
        if (fNowViewColorItemUpdating || lvViewExtColors.SelectedItems.Count != 1)
        {
            return;
        }
        ColorListViewItem colorListViewItem = (ColorListViewItem)lvViewExtColors.SelectedItems[0];
        int foreValue;
        // For a rule with a dynamic fore color, ForeValue holds a luminosity (see
        // btnDynamicColors_Click) rather than a color, so that stored value is kept instead of
        // being rebuilt from the button color.
        if (colorListViewItem.DynamicForeColor != FolderViewDynamicColor.None)
        {
            foreValue = colorListViewItem.ForeValue;
        }
        else
        {
            foreValue = ViewColorManager.MakeColor(btnChooseViewExtColorFore.Color, cgViewForeColor.Checked);
        }
        int backValue;
        // The back side follows the same rule: for a dynamic back color, BackValue keeps the
        // stored luminosity.
        if (colorListViewItem.DynamicBackColor != FolderViewDynamicColor.None)
        {
            backValue = colorListViewItem.BackValue;
        }
        else
        {
            backValue = ViewColorManager.MakeColor(btnChooseViewExtColorBack.Color, cgViewBackColor.Checked);
        }
        // Dynamic color kinds are passed through unchanged here; only
        // btnChooseViewExtColorForeBack_ColorChanged and btnDynamicColors_Click change them.
        colorListViewItem.UpdateColors(tbViewColorPath.Text, foreValue, backValue, BuildViewColorConditions(), BuildEnabledColorConditions(), colorListViewItem.DynamicForeColor, colorListViewItem.DynamicBackColor);
    }

    private void UpdateTabPageCustomColor()
    {
        // The custom color tab is usable only when the compatible list view box and its
        // extension-color box are both checked.
        tabPageCmptblVw2.Enabled = cgCompatListView.Checked && cgCmptblVwExtColors.Checked;
    }

    private void UpdateTabPageWatermark()
    {
        // The watermark tab depends on the compatible list view box and on item 2 of
        // cbcCompatListView, so the handlers for both of these inputs call this method.
        tabPageCmptblVw3.Enabled = cgCompatListView.Checked && cbcCompatListView[2];
    }

    private void cgCompatListView_CheckedChanged(object sender, EventArgs e)
    {
        // Both dependent tabs hinge on this box, so both are re-evaluated.
        UpdateTabPageCustomColor();
        UpdateTabPageWatermark();
    }

    private void cgCmptblVwExtColors_CheckedChanged(object sender, EventArgs e)
    {
        UpdateTabPageCustomColor();
    }

    /// <summary>
    /// Loads the selected rule into the editors, or resets them when zero or several rows are
    /// selected. Pending dynamic colors are discarded first so they cannot carry over into the next
    /// added rule. The flag stays raised for the whole load and is lowered in finally even if a
    /// setter throws; without it, each control's change event would call
    /// UpdateSelectedViewColorItem and write half-loaded values back into the rule.
    /// </summary>
    private void lvViewExtColors_SelectedIndexChanged(object sender, EventArgs e)
    {
        tempDynamicColors = null;
        tempLuminosities = null;
        fNowViewColorItemUpdating = true;
        try
        {
            if (lvViewExtColors.SelectedItems.Count == 1)
            {
                ColorListViewItem colorListViewItem = (ColorListViewItem)lvViewExtColors.SelectedItems[0];
                tbViewColorPath.Text = colorListViewItem.Value;
                // Each color check box is on when ViewColorManager.IsValidColor accepts the stored
                // value, so a rule can leave one side's color unspecified.
                cgViewForeColor.Checked = ViewColorManager.IsValidColor(colorListViewItem.ForeValue);
                cgViewBackColor.Checked = ViewColorManager.IsValidColor(colorListViewItem.BackValue);
                btnChooseViewExtColorFore.Color = colorListViewItem.ForeColor;
                btnChooseViewExtColorBack.Color = colorListViewItem.BackColor;
                // The array positions mirror the indices that BuildViewColorConditions reads from
                // the same controls.
                cbcViewColorTypes.InitializeValues(new bool[3]
                {
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Folder),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.File),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Drive)
                }, true);
                cbcViewColorViews.InitializeValues(new bool[6]
                {
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Icon),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.SmallIcon),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.List),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Details),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Tile),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Content)
                }, true);
                rbColorLineCondOdd.Checked = colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Odd);
                rbColorLineCondEven.Checked = colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Even);
                cbcViewColorSubject.InitializeValues(new bool[2]
                {
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.FullPath),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.PartialMatch)
                }, true);
                cbcViewColorLocation.InitializeValues(new bool[3]
                {
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.FolderWindow),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.Desktop),
                    colorListViewItem.Conditions.HasFlag(FolderViewColorConditions.SubfolderMenu)
                }, true);
                gpViewColorTypes.Checked = colorListViewItem.Enableds.HasFlag(FolderViewColorEnabledConditions.Type);
                gpViewColorViews.Checked = colorListViewItem.Enableds.HasFlag(FolderViewColorEnabledConditions.View);
                gpViewColorLines.Checked = colorListViewItem.Enableds.HasFlag(FolderViewColorEnabledConditions.Index);
                gpViewColorLocation.Checked = colorListViewItem.Enableds.HasFlag(FolderViewColorEnabledConditions.Location);
                // Moving up or down is offered only for a single selected row.
                btnViewColorUp.Enabled = (btnViewColorDown.Enabled = true);
            }
            else
            {
                // The reset state matches InitializeViewExtColors: both colors enabled at system
                // defaults, an empty path, no conditions and no groups enabled.
                cgViewForeColor.Checked = (cgViewBackColor.Checked = true);
                btnChooseViewExtColorFore.Color = SystemColors.WindowText;
                btnChooseViewExtColorBack.Color = SystemColors.Window;
                tbViewColorPath.Clear();
                cbcViewColorTypes.InitializeValues(new bool[3], true);
                cbcViewColorViews.InitializeValues(new bool[6], true);
                rbColorLineCondOdd.Checked = false;
                rbColorLineCondEven.Checked = false;
                cbcViewColorSubject.InitializeValues(new bool[2], true);
                cbcViewColorLocation.InitializeValues(new bool[3], true);
                gpViewColorTypes.Checked = false;
                gpViewColorViews.Checked = false;
                gpViewColorLines.Checked = false;
                gpViewColorLocation.Checked = false;
                btnViewColorUp.Enabled = (btnViewColorDown.Enabled = false);
            }
            // Removal is enabled for any non-empty selection, unlike the move buttons, which need
            // exactly one row.
            btnViewColorRemoveItem.Enabled = lvViewExtColors.SelectedItems.Count > 0;
        }
        finally
        {
            fNowViewColorItemUpdating = false;
        }
    }

    private void tbViewColorPath_TextChanged(object sender, EventArgs e)
    {
        // Path edits go straight into the single selected row and set its displayed Text and its
        // Value together, so the list and the saved rule agree. During a selection load the flag
        // keeps the loaded text from being written back.
        if (!fNowViewColorItemUpdating && lvViewExtColors.SelectedItems.Count == 1)
        {
            ColorListViewItem item = (ColorListViewItem)lvViewExtColors.SelectedItems[0];
            item.Text = (item.Value = tbViewColorPath.Text);
        }
    }

    private void cgViewColors_CheckedChanged(object sender, EventArgs e)
    {
        // The color enable boxes, condition check boxes and group boxes all route through the same
        // update, which does nothing unless exactly one row is selected.
        UpdateSelectedViewColorItem();
    }

    private void cbcViewColors_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e)
    {
        UpdateSelectedViewColorItem();
    }

    private void cgb_ColorConditions_CheckedChange(object sender, EventArgs e)
    {
        UpdateSelectedViewColorItem();
    }

    private void rbViewLines_CheckedChange(object sender, EventArgs e)
    {
        // Switching radio buttons raises CheckedChanged on both the old and the new button; acting
        // only on the one that became checked avoids an update from the half-switched state.
        if (((RadioButton)sender).Checked)
        {
            UpdateSelectedViewColorItem();
        }
    }

    private void btnChooseViewExtColorForeBack_ColorChanged(object sender, EventArgs e)
    {
        // Choosing an explicit color cancels any dynamic color for that side, either on the
        // selected rule or on the pending values when nothing is selected, before the update reads
        // the button colors. Any sender other than the fore button counts as the back side.
        if (lvViewExtColors.SelectedItems.Count == 1)
        {
            ColorListViewItem colorListViewItem = (ColorListViewItem)lvViewExtColors.SelectedItems[0];
            if (sender == btnChooseViewExtColorFore)
            {
                colorListViewItem.DynamicForeColor = FolderViewDynamicColor.None;
            }
            else
            {
                colorListViewItem.DynamicBackColor = FolderViewDynamicColor.None;
            }
        }
        else if (tempDynamicColors != null)
        {
            if (sender == btnChooseViewExtColorFore)
            {
                tempDynamicColors[0] = FolderViewDynamicColor.None;
            }
            else
            {
                tempDynamicColors[1] = FolderViewDynamicColor.None;
            }
        }
        UpdateSelectedViewColorItem();
    }

    /// <summary>
    /// Lets the user pick a file or folder for the rule's path. The picker starts in the current
    /// path when that path is a folder, or in its parent when it is a file; any exception while
    /// setting the start folder is swallowed so the dialog still opens.
    /// </summary>
    private void btnBrowseViewExtColorTarget_Click(object sender, EventArgs e)
    {
        using FileOpenDialogEx fileOpenDialogEx = new FileOpenDialogEx(false);
        try
        {
            if (Directory.Exists(tbViewColorPath.Text))
            {
                using ShellItem folder = new ShellItem(tbViewColorPath.Text);
                fileOpenDialogEx.SetFolder(folder);
            }
            else if (File.Exists(tbViewColorPath.Text))
            {
                using ShellItem folder2 = new ShellItem(Path.GetDirectoryName(tbViewColorPath.Text));
                fileOpenDialogEx.SetFolder(folder2);
            }
        }
        catch
        {
        }
        // Cancelling leaves the path box untouched.
        if (DialogResult.OK != fileOpenDialogEx.ShowDialog(base.Handle))
        {
            return;
        }
        IShellItemArray shellItemArray = fileOpenDialogEx.ShellItemArray;
        try
        {
            // Only a single selected item fills the path box. With any other count, the extracted
            // ID lists are freed here; the single one goes to a ShellItem created with true, which
            // the using block disposes.
            List<IntPtr> list = ComExtensionMethods.ExtractToPidl(shellItemArray);
            if (list.Count == 1)
            {
                using ShellItem shellItem = new ShellItem(list[0], true);
                tbViewColorPath.Text = shellItem.Path;
            }
            else
            {
                QExtensionMethods.FreePidls(list);
            }
        }
        finally
        {
            // The finally block releases the COM array even when extraction or the path lookup
            // throws.
            if (shellItemArray != null)
            {
                Marshal.ReleaseComObject(shellItemArray);
            }
        }
    }

    /// <summary>
    /// Adds the editor state as a new rule, or selects an identical existing rule. Constructing a
    /// FolderViewItemColor first checks the path as a pattern: a RegularExpressionException shows a
    /// message and nothing is added, and the temporary object is then discarded.
    /// </summary>
    private void btnViewColorAddItem_Click(object sender, EventArgs e)
    {
        string text = tbViewColorPath.Text;
        int foreValue = ViewColorManager.MakeColor(btnChooseViewExtColorFore.Color, cgViewForeColor.Checked);
        int backValue = ViewColorManager.MakeColor(btnChooseViewExtColorBack.Color, cgViewBackColor.Checked);
        FolderViewColorConditions folderViewColorConditions = BuildViewColorConditions();
        FolderViewColorEnabledConditions folderViewColorEnabledConditions = BuildEnabledColorConditions();
        try
        {
            _ = new FolderViewItemColor(text, foreValue, backValue, folderViewColorConditions, folderViewColorEnabledConditions, FolderViewDynamicColor.None, FolderViewDynamicColor.None);
        }
        catch (RegularExpressionException)
        {
            MessageBox.Show("Invalid regular expression. -> " + text, "EvbeTec", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }
        // Dynamic colors come from the selected rule when exactly one row is selected, otherwise
        // from the pending values set by btnDynamicColors_Click, otherwise both stay None. Index 0
        // is the fore side and index 1 is the back side.
        FolderViewDynamicColor[] dynamicColors = new FolderViewDynamicColor[2];
        int[] luminosities = new int[2];
        if (lvViewExtColors.SelectedItems.Count == 1)
        {
            ColorListViewItem colorListViewItem = (ColorListViewItem)lvViewExtColors.SelectedItems[0];
            dynamicColors[0] = colorListViewItem.DynamicForeColor;
            dynamicColors[1] = colorListViewItem.DynamicBackColor;
            luminosities[0] = colorListViewItem.ForeValue;
            luminosities[1] = colorListViewItem.BackValue;
        }
        else if (tempDynamicColors != null)
        {
            // The two pending arrays are cleared together on each selection change and both are
            // filled in btnDynamicColors_Click, so tempLuminosities is read alongside
            // tempDynamicColors.
            dynamicColors[0] = tempDynamicColors[0];
            dynamicColors[1] = tempDynamicColors[1];
            luminosities[0] = tempLuminosities[0];
            luminosities[1] = tempLuminosities[1];
        }
        // For a dynamic side, the stored value is the luminosity and replaces the value built from
        // the button. Example: a dynamic back color with luminosity 70 gives BackValue 70.
        if (dynamicColors[0] != FolderViewDynamicColor.None)
        {
            foreValue = luminosities[0];
        }
        if (dynamicColors[1] != FolderViewDynamicColor.None)
        {
            backValue = luminosities[1];
        }
        // The duplicate check compares every field; when an identical rule exists, no row is added
        // and that row is selected instead.
        ColorListViewItem colorListViewItem2 = lvViewExtColors.Items.OfType<ColorListViewItem>().FirstOrDefault((ColorListViewItem l) => string.Equals(text, l.Value) && folderViewColorConditions == l.Conditions && folderViewColorEnabledConditions == l.Enableds && dynamicColors[0] == l.DynamicForeColor && dynamicColors[1] == l.DynamicBackColor && foreValue == l.ForeValue && backValue == l.BackValue);
        if (colorListViewItem2 == null)
        {
            colorListViewItem2 = new ColorListViewItem(text, foreValue, backValue, folderViewColorConditions, folderViewColorEnabledConditions, dynamicColors[0], dynamicColors[1]);
            // A new rule goes directly after the selected row, or at the end when zero or several
            // rows are selected; list order is the order in which rules are saved.
            if (lvViewExtColors.SelectedItems.Count == 1)
            {
                lvViewExtColors.Items.Insert(lvViewExtColors.SelectedIndices[0] + 1, colorListViewItem2);
            }
            else
            {
                lvViewExtColors.Items.Add(colorListViewItem2);
            }
        }
        // Selecting the row raises SelectedIndexChanged, which reloads the editors from it and
        // clears the pending dynamic colors.
        lvViewExtColors.SelectedItems.Clear();
        colorListViewItem2.Selected = true;
        colorListViewItem2.EnsureVisible();
    }

    /// <summary>
    /// Removes all selected rows, then selects the row that moved into the first removed row's
    /// index, or the row before it when that index is now past the end. Example: with rows 0 to 4
    /// and rows 3 and 4 selected, three rows remain, index 3 is out of range, and row 2 is
    /// selected.
    /// </summary>
    private void btnViewColorRemovePath_Click(object sender, EventArgs e)
    {
        if (lvViewExtColors.SelectedItems.Count <= 0)
        {
            return;
        }
        int index = lvViewExtColors.SelectedIndices[0];
        foreach (ListViewItem selectedItem in lvViewExtColors.SelectedItems)
        {
            lvViewExtColors.Items.Remove(selectedItem);
        }
        if (lvViewExtColors.Items.Count > index)
        {
            lvViewExtColors.Items[index].Selected = true;
        }
        else if (lvViewExtColors.Items.Count > index - 1 && index - 1 > -1)
        {
            lvViewExtColors.Items[index - 1].Selected = true;
        }
    }

    private void btnViewColorUpDown_Click(object sender, EventArgs e)
    {
        // The direction comes from the sender: the up button moves the row up, and any other
        // sender moves it down.
        QExtensionMethods.MoveSelectedItemUpAndDown(lvViewExtColors, sender == btnViewColorUp);
    }

    private void lvViewExtColors_KeyDown(object sender, KeyEventArgs e)
    {
        // Delete uses KeyCode and so fires with any modifier keys, while the arrow cases compare
        // KeyData and need exactly Ctrl. Each key works by clicking the matching button, so
        // keyboard and mouse run the same handlers.
        if (e.KeyCode == Keys.Delete)
        {
            btnViewColorRemoveItem.PerformClick();
        }
        if (e.KeyData == (Keys.Up | Keys.Control))
        {
            btnViewColorUp.PerformClick();
        }
        else if (e.KeyData == (Keys.Down | Keys.Control))
        {
            btnViewColorDown.PerformClick();
        }
    }

    private void btnViewColorsDefaultStripes_Click(object sender, EventArgs e)
    {
        // The four preset items are created only on first use. Their Name values are the keys that
        // cmsCstmClrPreset_ItemClicked switches on, so renaming one requires changing the handler
        // too.
        if (cmsCstmClrPreset.Items.Count == 0)
        {
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(StringResources.Option.FolderView[60]);
            ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(StringResources.Option.FolderView[72]);
            ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(StringResources.Option.FolderView[97]);
            ToolStripMenuItem toolStripMenuItem4 = new ToolStripMenuItem(StringResources.Option.FolderView[73]);
            toolStripMenuItem.Name = "stripe";
            toolStripMenuItem2.Name = "exe";
            toolStripMenuItem3.Name = "lnk";
            toolStripMenuItem4.Name = "unicodectrl";
            cmsCstmClrPreset.Items.AddRange(new ToolStripItem[4] { toolStripMenuItem, toolStripMenuItem2, toolStripMenuItem3, toolStripMenuItem4 });
        }
        // The button's bounds are in its parent's coordinates, so they are converted to screen
        // coordinates and the menu opens at the button's top-right corner.
        Rectangle rectangle = btnViewColorsDefaultStripes.Parent.RectangleToScreen(btnViewColorsDefaultStripes.Bounds);
        cmsCstmClrPreset.Show(rectangle.Right, rectangle.Top);
    }

    private void cmsCstmClrPreset_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        // Applies a preset. Each branch looks for a matching row; if one exists, its values and
        // shown colors are overwritten in place and its dynamic colors are cleared, otherwise a
        // new row is appended and the method returns. Names that match no branch do nothing.
        string name = e.ClickedItem.Name;
        if (!(name == "stripe"))
        {
            if (!(name == "exe"))
            {
                if (name == "lnk")
                {
                    // Link preset: rows are matched by Value alone. A new row gets fore color RGB
                    // 255,128,128, back value -1, the File condition and the Type group; an
                    // existing row keeps its conditions and only gains the Type group flag.
                    string value = ".lnk";
                    FolderViewColorEnabledConditions folderViewColorEnabledConditions = FolderViewColorEnabledConditions.Type;
                    ColorListViewItem lnkItem = lvViewExtColors.Items.Cast<ColorListViewItem>().FirstOrDefault((ColorListViewItem l) => l.Value == value);
                    if (lnkItem == null)
                    {
                        lvViewExtColors.Items.Add(new ColorListViewItem(value, ColorTranslator.ToWin32(Color.FromArgb(255, 128, 128)), -1, FolderViewColorConditions.File, folderViewColorEnabledConditions, FolderViewDynamicColor.None, FolderViewDynamicColor.None));
                        return;
                    }
                    lnkItem.ForeValue = ColorTranslator.ToWin32(Color.FromArgb(255, 128, 128));
                    lnkItem.BackValue = -1;
                    // The shown colors are set together with the stored values so the row looks
                    // like what will be saved, and SystemColors.Window is shown for back value -1.
                    lnkItem.ForeColor = Color.FromArgb(255, 128, 128);
                    lnkItem.BackColor = SystemColors.Window;
                    lnkItem.Enableds |= folderViewColorEnabledConditions;
                    lnkItem.DynamicForeColor = (lnkItem.DynamicBackColor = FolderViewDynamicColor.None);
                }
                else if (name == "unicodectrl")
                {
                    // For this preset the pattern is matched exactly against Value. A new row uses
                    // fore value 0 and a red back color, with no conditions and the Disabled group
                    // set.
                    string pattern = "/[\\u0000-\\u001F\\u007F-\\u009F\\u200C-\\u200F\\u2028-\\u202E\\u206A-\\u206F]/";
                    ColorListViewItem colorListViewItem3 = lvViewExtColors.Items.Cast<ColorListViewItem>().FirstOrDefault((ColorListViewItem lvi) => lvi.Value == pattern);
                    if (colorListViewItem3 == null)
                    {
                        lvViewExtColors.Items.Add(new ColorListViewItem(pattern, 0, ColorTranslator.ToWin32(Color.Red), default(FolderViewColorConditions), FolderViewColorEnabledConditions.Disabled, FolderViewDynamicColor.None, FolderViewDynamicColor.None));
                        return;
                    }
                    colorListViewItem3.ForeValue = 0;
                    colorListViewItem3.BackValue = ColorTranslator.ToWin32(Color.Red);
                    // Fore value 0 is shown as black, which is what ColorTranslator.FromWin32(0)
                    // yields.
                    colorListViewItem3.ForeColor = Color.Black;
                    colorListViewItem3.BackColor = Color.Red;
                    colorListViewItem3.DynamicForeColor = (colorListViewItem3.DynamicBackColor = FolderViewDynamicColor.None);
                }
            }
            else
            {
                // Executable preset: builds a case-insensitive extension pattern from PATHEXT, or
                // from the listed fallback when the variable is not set. Example: .COM;.EXE;.BAT
                // is lowercased, its dots are removed and its semicolons become bars, giving
                // /\.(com|exe|bat)$/i.
                string text = (Environment.GetEnvironmentVariable("PATHEXT") ?? ".COM;.EXE;.BAT;.CMD;.VBS;.VBE;.JS;.JSE;.WSF;.WSH;.MSC");
                text = "/\\.(" + text.ToLower().Replace(".", "").Replace(";", "|") + ")$/i";
                FolderViewColorEnabledConditions enabled = FolderViewColorEnabledConditions.Type;
                // Unlike the link preset, a match here also requires the File condition, so a rule
                // with the same pattern but without that condition leads to a new row.
                ColorListViewItem colorListViewItem6 = lvViewExtColors.Items.Cast<ColorListViewItem>().FirstOrDefault((ColorListViewItem lvi) => lvi.Value == text && (lvi.Conditions & FolderViewColorConditions.File) != 0);
                if (colorListViewItem6 == null)
                {
                    lvViewExtColors.Items.Add(new ColorListViewItem(text, ColorTranslator.ToWin32(Color.Red), -1, FolderViewColorConditions.File, enabled, FolderViewDynamicColor.None, FolderViewDynamicColor.None));
                    return;
                }
                colorListViewItem6.ForeValue = ColorTranslator.ToWin32(Color.Red);
                colorListViewItem6.BackValue = -1;
                colorListViewItem6.ForeColor = Color.Red;
                colorListViewItem6.BackColor = SystemColors.Window;
                colorListViewItem6.Enableds |= enabled;
                colorListViewItem6.DynamicForeColor = (colorListViewItem6.DynamicBackColor = FolderViewDynamicColor.None);
            }
        }
        else
        {
            // Stripe preset: a rule with an empty path, limited to odd rows in Details view with
            // the View and Index groups enabled, that sets a stripe back color.
            int backValue = ColorTranslator.ToWin32(ControlColors.StripeBackground2);
            // fEnabled: false matches what an unchecked fore-color box produces, so only the stripe
            // background is set.
            int foreValue = ViewColorManager.MakeColor(SystemColors.WindowText, fEnabled: false);
            FolderViewColorConditions cond = FolderViewColorConditions.Details | FolderViewColorConditions.Odd;
            FolderViewColorEnabledConditions enableds = FolderViewColorEnabledConditions.View | FolderViewColorEnabledConditions.Index;
            // An existing stripe row is found by an empty Value together with exactly equal
            // conditions and groups, and its shown back color is converted back from the stored
            // Win32 value.
            ColorListViewItem colorListViewItem9 = lvViewExtColors.Items.Cast<ColorListViewItem>().FirstOrDefault((ColorListViewItem lvi) => lvi.Value.Length == 0 && lvi.Conditions == cond && lvi.Enableds == enableds);
            if (colorListViewItem9 == null)
            {
                lvViewExtColors.Items.Add(new ColorListViewItem(string.Empty, foreValue, backValue, cond, enableds, FolderViewDynamicColor.None, FolderViewDynamicColor.None));
                return;
            }
            colorListViewItem9.ForeValue = foreValue;
            colorListViewItem9.BackValue = backValue;
            colorListViewItem9.ForeColor = SystemColors.WindowText;
            colorListViewItem9.BackColor = ColorTranslator.FromWin32(backValue);
            colorListViewItem9.DynamicForeColor = (colorListViewItem9.DynamicBackColor = FolderViewDynamicColor.None);
        }
    }

    private void btnWatermarks_Click(object sender, EventArgs e)
    {
        // Opens an image picker for the watermark box that belongs to the clicked button and
        // writes the chosen file back. The target box defaults to the document box, an unmatched
        // sender starts with an empty file name, and cancelling changes nothing.
        string path = string.Empty;
        TextBox textBox = tbWatermark_Doc;
        if (sender == btnWatermark_Def)
        {
            path = tbWatermark_Def.Text;
            textBox = tbWatermark_Def;
        }
        else if (sender == btnWatermark_Doc)
        {
            path = tbWatermark_Doc.Text;
        }
        else if (sender == btnWatermark_Pct)
        {
            path = tbWatermark_Pct.Text;
            textBox = tbWatermark_Pct;
        }
        else if (sender == btnWatermark_Msc)
        {
            path = tbWatermark_Msc.Text;
            textBox = tbWatermark_Msc;
        }
        else if (sender == btnWatermark_Mov)
        {
            path = tbWatermark_Mov.Text;
            textBox = tbWatermark_Mov;
        }
        using OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";
        openFileDialog.FileName = path;
        if (DialogResult.OK == openFileDialog.ShowDialog(this))
        {
            textBox.Text = openFileDialog.FileName;
        }
    }

    private void cbcCompatListView_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e)
    {
        // Item 2 of this control is one input of the watermark tab's enabled state.
        UpdateTabPageWatermark();
    }

    private void cbcSelectedColumnColor_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e)
    {
        // Items 0 and 1 exclude each other: checking one unchecks the other, while unchecking
        // either leaves the other unchanged. Item 2 enables or disables the luminosity label and
        // track bar whenever it is toggled.
        if (e.Checked)
        {
            if (e.Index == 0)
            {
                cbcSelectedColumnColor[1] = false;
            }
            else if (e.Index == 1)
            {
                cbcSelectedColumnColor[0] = false;
            }
        }
        if (e.Index == 2)
        {
            lblSelClmnLuminosity.Enabled = (trackBarSelClmnLum.Enabled = e.Checked);
        }
    }

    private void btnDynamicColors_Click(object sender, EventArgs e)
    {
        // Picks a dynamic color and luminosity for the fore or back side. By default the dialog
        // starts at Accent, with the accent color's HSL luminosity converted as 100 × L / 240, so
        // L = 180 gives 75. With one row selected, it starts from that row's setting for the side,
        // or from 50 when that side is not dynamic.
        bool fore = sender == btnDynamicColorFore;
        ColorListViewItem item = null;
        FolderViewDynamicColor dynamicColor = FolderViewDynamicColor.Accent;
        int luminosity = (int)(100.0 * new HSLColor(ViewColorManager.AccentColorCache.ColorRef).Luminosity / 240.0);
        if (lvViewExtColors.SelectedItems.Count == 1)
        {
            item = (ColorListViewItem)lvViewExtColors.SelectedItems[0];
            dynamicColor = (fore ? item.DynamicForeColor : item.DynamicBackColor);
            luminosity = ((dynamicColor == FolderViewDynamicColor.None) ? 50 : (fore ? item.ForeValue : item.BackValue));
        }
        using DynamicColorForm dynamicColorForm = new DynamicColorForm(dynamicColor, luminosity);
        if (DialogResult.OK != dynamicColorForm.ShowDialog(this))
        {
            return;
        }
        // With a row selected, the choice is stored on the row: the side's value becomes the
        // luminosity, and both the row and the button show the color ViewColorManager computes
        // from it, with the luminosity divided by 100 (75 becomes 0.75).
        if (item != null)
        {
            if (fore)
            {
                item.DynamicForeColor = dynamicColorForm.DynamicColor;
                item.ForeValue = dynamicColorForm.Luminosity;
                item.ForeColor = (btnChooseViewExtColorFore.Color = ViewColorManager.GetCurrentDynamicColor(dynamicColorForm.DynamicColor, (double)dynamicColorForm.Luminosity / 100.0));
            }
            else
            {
                item.DynamicBackColor = dynamicColorForm.DynamicColor;
                item.BackValue = dynamicColorForm.Luminosity;
                item.BackColor = (btnChooseViewExtColorBack.Color = ViewColorManager.GetCurrentDynamicColor(dynamicColorForm.DynamicColor, (double)dynamicColorForm.Luminosity / 100.0));
            }
            return;
        }
        // With no row selected, the choice is kept in the pending arrays (index 0 fore, 1 back)
        // until btnViewColorAddItem_Click uses it. Each array is created on first use, and only
        // the chosen side is overwritten.
        if (tempDynamicColors == null)
        {
            tempDynamicColors = new FolderViewDynamicColor[2];
        }
        if (fore)
        {
            tempDynamicColors[0] = dynamicColorForm.DynamicColor;
        }
        else
        {
            tempDynamicColors[1] = dynamicColorForm.DynamicColor;
        }
        if (tempLuminosities == null)
        {
            tempLuminosities = new int[2];
        }
        if (fore)
        {
            tempLuminosities[0] = dynamicColorForm.Luminosity;
        }
        else
        {
            tempLuminosities[1] = dynamicColorForm.Luminosity;
        }
    }

    private void TrackBarSelClmnLum_ValueChanged(object sender, EventArgs e)
    {
        // The label shows a fixed caption followed by the current track bar value.
        lblSelClmnLuminosity.Text = StringResources.Option.FolderView[104] + " : " + trackBarSelClmnLum.Value;
    }

    /// <summary>
    /// Loads the default locations of the two extra views from binary registry values that hold ID
    /// lists. A missing or empty value, an item that is not Available, or any exception while
    /// reading leaves the box unset, and each unset box then falls back to the shell root.
    /// </summary>
    private void InitializeDefaultLocExtra()
    {
        try
        {
            using RegistryKey registryKey = RegistryUtil.OpenUserRoot(writable: false);
            if (registryKey != null)
            {
                byte[] idlBottom = registryKey.GetValue("DefaultTabLocationExtra2nd") as byte[];
                byte[] idlLeft = registryKey.GetValue("DefaultTabLocationExtra3rd") as byte[];
                if (!ShellMethods.IsIDLNullOrEmpty(idlBottom))
                {
                    using ShellItem itemBottom = new ShellItem(idlBottom, false);
                    // Only an item that reports Available is applied; otherwise that box falls
                    // through to the root default below.
                    if (itemBottom.Available)
                    {
                        tbDefaultLocExtraViewBottom.InitializeLocation((ItemIDList)itemBottom);
                    }
                }
                if (!ShellMethods.IsIDLNullOrEmpty(idlLeft))
                {
                    using ShellItem itemLeft = new ShellItem(idlLeft, false);
                    if (itemLeft.Available)
                    {
                        tbDefaultLocExtraViewLeft.InitializeLocation((ItemIDList)itemLeft);
                    }
                }
            }
        }
        catch
        {
        }
        if (tbDefaultLocExtraViewBottom.ItemIDList == null)
        {
            tbDefaultLocExtraViewBottom.InitializeLocation(ShellItem.RootItemIDList);
        }
        if (tbDefaultLocExtraViewLeft.ItemIDList == null)
        {
            tbDefaultLocExtraViewLeft.InitializeLocation(ShellItem.RootItemIDList);
        }
    }

    private void SaveExtraViewDefaultLocs(RegistryKey rkUser)
    {
        // A box with no location writes an empty array, which InitializeDefaultLocExtra skips
        // through IsIDLNullOrEmpty before falling back to the root.
        rkUser.SetValue("DefaultTabLocationExtra2nd", (byte[])tbDefaultLocExtraViewBottom.ItemIDList ?? new byte[0]);
        rkUser.SetValue("DefaultTabLocationExtra3rd", (byte[])tbDefaultLocExtraViewLeft.ItemIDList ?? new byte[0]);
    }
}
