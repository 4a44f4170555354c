/*
 * Runs the Appearance and Groups pages of the options dialog. Static helpers convert stored
 * rendering settings to combo-box indices and back, and small handlers enable, show or reset
 * controls as the user changes choices. The group editor is a three-level tree: a root node, one
 * node per group or separator, and one node per place inside a group. InitializeTreeView_Group
 * builds that tree from GroupManager.Items and creates tnGroupsRoot, so it must run before the
 * other group handlers or SaveGroupTreeView. The selection, key and label-edit handlers change the
 * tree in place, and SaveGroupTreeView turns the final tree back into a list for
 * GroupManager.Initialize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        /// <summary>
        /// Shared by the bottom and left extra-view lists; only item 5 matters. It turns the
        /// default-location text box and button of whichever list raised the event on or off. Any
        /// sender other than cbcExtraViewBottom is treated as the left list.
        /// </summary>
        private void cbcExtraViews_ItemCheckedChanged( object sender, QCheckedChangeEventArgs e ) {
            if( e.Index == 5 ) {
                if( sender == cbcExtraViewBottom ) {
                    tbDefaultLocExtraViewBottom.Enabled = btnDefaultLocExtraViewBottom.Enabled = e.Checked;
                }
                else {
                    tbDefaultLocExtraViewLeft.Enabled = btnDefaultLocExtraViewLeft.Enabled = e.Checked;
                }
            }
        }

        /// <summary>
        /// Rotates the stored value by one: 0→1, 1→2, 2→3, 3→0, and unknown values give 0.
        /// ConfigFromTabRenderingMode undoes this for 0..3; for example, config 2 selects index 3,
        /// which maps back to 2.
        /// </summary>
        private static int TabRenderingModeFromConfig( int config ) {
            switch( config ) {
                case 0:
                    return 1;

                case 1:
                    return 2;

                case 2:
                    return 3;

                case 3:
                    return 0;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of TabRenderingModeFromConfig. An out-of-range index, including -1 for no
        /// selection, stores 3, the same value as index 0.
        /// </summary>
        private static int ConfigFromTabRenderingMode( int selectedIndex ) {
            switch( selectedIndex ) {
                case 0:
                    return 3;

                case 1:
                    return 0;

                case 2:
                    return 1;

                case 3:
                    return 2;

                default:
                    return 3;
            }
        }

        /// <summary>
        /// Combines two settings into one index. A MenuRendererEx of 1 or 2 selects index 4 or 5
        /// directly and ignores MenuRenderer. Only when it is 0 are MenuRenderer values 0..3 mapped
        /// (0→2, 1→1, 2→0, 3→3). Any unknown value falls back to an OS-dependent index: 2 on
        /// Windows 7, 3 on Windows 8, otherwise 4.
        /// </summary>
        private static int MenuRenderingModeFromConfig() {
            int config = Config.Get( Scts.MenuRenderer );
            switch( Config.Get( Scts.MenuRendererEx ) ) {
                case 0:
                    switch( config ) {
                        case 0:
                            return 2;

                        case 1:
                            return 1;

                        case 2:
                            return 0;

                        case 3:
                            return 3;

                        default:
                            return QEnvironment.IsWindows7 ? 2 : ( QEnvironment.IsWindows8 ? 3 : 4 );
                    }

                case 1:
                    return 4;

                case 2:
                    return 5;

                default:
                    return QEnvironment.IsWindows7 ? 2 : ( QEnvironment.IsWindows8 ? 3 : 4 );
            }
        }

        /// <summary>
        /// Has a side effect: besides returning the MenuRenderer value, it writes MenuRendererEx at
        /// once. Round trip: index 5 stores MenuRendererEx 2 and returns 0, and
        /// MenuRenderingModeFromConfig then reads Ex 2 back as index 5.
        /// </summary>
        private static int ConfigFromMenuRenderingMode( int selectedIndex ) {
            if( selectedIndex < 4 ) {
                // For the first four indices Ex must be cleared, because a nonzero Ex would
                // override MenuRenderer when read back.
                Config.Set( Scts.MenuRendererEx, 0 );
                switch( selectedIndex ) {
                    case 0:
                        return 2;

                    case 1:
                        return 1;

                    // The position of the default label does not matter in C#. It catches index 2
                    // and any negative index, such as -1 when nothing is selected, and returns 0.
                    default:
                        return 0;

                    case 3:
                        return 3;
                }
            }
            // Index 4 stores Ex 1 and index 5 stores Ex 2. The 0 returned for MenuRenderer is not
            // used when reading back, because a nonzero Ex takes precedence.
            Config.Set( Scts.MenuRendererEx, selectedIndex - 3 );
            return 0;
        }

        private void btnBrowseTabImage_Click( object sender, EventArgs e ) {
            BrowseImagePath( tbTabImagePath, StringResources.Option.Appearance[ 15 ] );
        }

        private void btnChooseTabFont_Click( object sender, EventArgs e ) {
            try {
                // The chosen font is kept only in the button's own Font and is read from there
                // later.
                using( FontDialog fdlg = new FontDialog() ) {
                    fdlg.Font = btnChooseTabFont.Font;
                    fdlg.AllowVerticalFonts = false;
                    if( DialogResult.OK == fdlg.ShowDialog() ) {
                        btnChooseTabFont.Font = fdlg.Font;
                    }
                }
            }
            catch {
                SystemSounds.Hand.Play();
            }
        }

        private void btnTabTextDefault_Click( object sender, EventArgs e ) {
            btnActTxtClr.Color = Color.Black;
            btnInactTxtClr.Color = Color.Black;
            btnShadowAct.Color = Color.Silver;
            btnShadowIna.Color = Color.White;
            btnChooseClassicHiliteColor.Color = SystemColors.Highlight;
            // A null Font makes the button inherit its parent's font again, so no explicit tab
            // font remains selected.
            btnChooseTabFont.Font = null;
        }

        private void btnBrowseToolbarImage_Click( object sender, EventArgs e ) {
            // Unlike the other image buttons, this one builds its own dialog with a fixed filter
            // and English title. FileName is preset with the current text so the dialog starts
            // there. RestoreDirectory keeps the process's current directory unchanged after the
            // dialog closes.
            using( OpenFileDialog ofd = new OpenFileDialog() ) {
                ofd.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";
                ofd.FileName = tbToolbarImage.Text;
                ofd.RestoreDirectory = true;
                ofd.Title = "Toolbar background image";
                if( DialogResult.OK == ofd.ShowDialog() ) {
                    tbToolbarImage.Text = ofd.FileName;
                }
            }
        }

        private void btnDownloadSkinImages_Click( object sender, EventArgs e ) {
            AppLauncher.ExecuteDistributionTools( 2 );
        }

        /// <summary>
        /// Keeps min ≤ max by clamping the control that changed to the other one, so the untouched
        /// value never moves. Example: with min 120, typing 100 into max resets max to 120. If the
        /// assignment raises this handler again, the values are then equal and nothing more
        /// changes.
        /// </summary>
        private void lnTabWidthMaxMin_ValueChanged( object sender, EventArgs e ) {
            if( sender == lnTabWidthMax ) {
                if( lnTabWidthMax.Value < lnTabWidthMin.Value ) {
                    lnTabWidthMax.Value = lnTabWidthMin.Value;
                }
                return;
            }
            if( lnTabWidthMin.Value > lnTabWidthMax.Value ) {
                lnTabWidthMin.Value = lnTabWidthMax.Value;
            }
        }

        private void lcTabSizeMode_SelectedIndexChanged( object sender, EventArgs e ) {
            // Index 0 hides every width input, 1 shows only the single width, and 2 shows only the
            // min/max pair. Any other index, such as -1, leaves the controls as they are.
            switch( lcTabSizeMode.SelectedIndex ) {
                case 0:
                    lnTabWidthMin.Enabled = lnTabWidthMax.Enabled = lnTabWidth.Enabled = false;
                    lnTabWidthMin.Visible = lnTabWidthMax.Visible = lnTabWidth.Visible = false;
                    return;

                case 1:
                    lnTabWidth.Enabled = true;
                    lnTabWidth.Visible = true;
                    lnTabWidthMin.Enabled = lnTabWidthMax.Enabled = false;
                    lnTabWidthMin.Visible = lnTabWidthMax.Visible = false;
                    return;

                case 2:
                    lnTabWidthMin.Enabled = lnTabWidthMax.Enabled = true;
                    lnTabWidthMin.Visible = lnTabWidthMax.Visible = true;
                    lnTabWidth.Enabled = false;
                    lnTabWidth.Visible = false;
                    return;

                default:
                    return;
            }
        }

        private void lcTabDrawMode_SelectedIndexChanged( object sender, EventArgs e ) {
            // Measured before any panel is shown or hidden: this is the group-box height with
            // neither optional panel, including 10 pixels of slack below the image row.
            int prevHeight = tlpTabBackground.Top + pnlTabBackgroundMode.Bottom
                             + pnlTabImageDistributor.Height + 10;

            switch( lcTabDrawMode.SelectedIndex ) {
                case 0:
                case 1:
                    // Modes 0 and 1 use neither the skin nor the classic panel, so the table and
                    // group box shrink to the base layout.
                    pnlTabSkin.Visible = pnlTabClassic.Visible = false;
                    tlpTabBackground.Height = pnlTabBackgroundMode.Height
                                              + pnlTabImageDistributor.Height;

                    gpTabBackGround.Height = prevHeight;
                    break;

                case 2:
                    pnlTabSkin.Visible = true;
                    pnlTabClassic.Visible = false;
                    // Margin.Vertical is the top margin plus the bottom margin. For example, a
                    // 60-pixel skin panel with 3+3 margins makes both the table and the group box
                    // 66 pixels taller than the base layout.
                    tlpTabBackground.Height = pnlTabBackgroundMode.Height
                                              + pnlTabSkin.Height + pnlTabSkin.Margin.Vertical
                                              + pnlTabImageDistributor.Height;

                    gpTabBackGround.Height = prevHeight
                                             + pnlTabSkin.Height + pnlTabSkin.Margin.Vertical;
                    break;

                case 3:
                    pnlTabSkin.Visible = false;
                    pnlTabClassic.Visible = true;
                    tlpTabBackground.Height = pnlTabBackgroundMode.Height
                                              + pnlTabClassic.Height + pnlTabClassic.Margin.Vertical
                                              + pnlTabImageDistributor.Height;

                    gpTabBackGround.Height = prevHeight
                                             + pnlTabClassic.Height + pnlTabClassic.Margin.Vertical;
                    break;

                default:
                    break;
            }
        }

        private void lnTabPadding_CheckedChanged( object sender, EventArgs e ) {
            // Only the right padding box follows this check box.
            nudTabPaddingR.Enabled = lnTabPadding.Checked;
        }

        private void btnBrowseTabCloseButtonImage_Click( object sender, EventArgs e ) {
            BrowseImagePath( tbTabCloseButtonImage, StringResources.Option.Appearance[ 51 ] );
        }

        private void btnBrowseTabLockImage_Click( object sender, EventArgs e ) {
            BrowseImagePath( tbTabLockImage, StringResources.Option.Appearance[ 57 ] );
        }

        private void chbTabCloseButton_CheckedChanged( object sender, EventArgs e ) {
            // Enabled state comes from chbTabCloseButtonSkin, whichever control raised the event.
            tbTabCloseButtonImage.Enabled = btnBrowseTabCloseButtonImage.Enabled =
                                                    chbTabCloseButtonSkin.Checked;
        }

        private void chbTabLockImage_CheckedChanged( object sender, EventArgs e ) {
            tbTabLockImage.Enabled = btnBrowseTabLockImage.Enabled = chbTabLockSkin.Checked;
        }

        private void btnChooseMenuFont_Click( object sender, EventArgs e ) {
            try {
                using( FontDialog fdlg = new FontDialog() ) {
                    fdlg.Font = btnChooseMenuFont.Font;
                    // Same pattern as the tab font chooser, but ShowEffects is off, so the dialog
                    // offers no strikeout, underline or colour options.
                    fdlg.ShowEffects = false;
                    fdlg.AllowVerticalFonts = false;
                    if( DialogResult.OK == fdlg.ShowDialog() ) {
                        btnChooseMenuFont.Font = fdlg.Font;
                    }
                }
            }
            catch {
                SystemSounds.Hand.Play();
            }
        }

        private void btnMenuFontDefault_Click( object sender, EventArgs e ) {
            // Null makes the button inherit its parent's font again.
            btnChooseMenuFont.Font = null;
        }

        private void InitializeTreeView_Group() {
            // Level 1 holds groups (TreeNodeEx) and separators (plain TreeNode); level 2 holds the
            // places. BeginUpdate/EndUpdate wrap the whole build so the tree is not repainted for
            // each node.
            tnGroupsRoot = new TreeNode( StringResources.Option.OptionGenre[ 11 ] );
            tnGroupsRoot.ImageKey = tnGroupsRoot.SelectedImageKey = IMGKEY_GROUP;
            treeViewGroup.BeginUpdate();
            foreach( GroupItemInfo item in GroupManager.Items ) {
                // A group with no items is how a separator is stored; SaveGroupTreeView writes
                // each separator back as an unnamed GroupItemInfo with no items, so the round trip
                // keeps its position.
                if( item.Items.Count > 0 ) {
                    TreeNodeEx parent = new TreeNodeEx( item.Name );
                    // The raw colour is kept even when it is invalid, so saving writes back the
                    // same value; the text colour is applied only for a valid colour.
                    parent.GroupColor = item.Color;
                    if( item.HasValidColor ) {
                        parent.ForeColor = ColorTranslator.FromWin32( item.Color );
                    }

                    if( item.IsStartUp ) {
                        // Start-up status is recorded only by the node using the fntStartUpGroup
                        // instance; SaveGroupTreeView tests that reference.
                        parent.NodeFont = fntStartUpGroup;
                    }

                    bool first = true;
                    for( int i = 0; i < item.Items.Count; i++ ) {
                        // Each place node keeps the path in Name, the raw ID list in both IDL and
                        // Tag, display text in Text and ToolTipText, and the locked flag as its
                        // checked state. SaveGroupTreeView reads the Tag and Checked back.
                        string path = item.EnsurePath( i );
                        string text = PathString.MakeTooltipText( path, item.Items[ i ] );
                        TreeNodeEx node = new TreeNodeEx( text );
                        node.Name = path;
                        node.IDL = item.Items[ i ];
                        node.Tag = item.Items[ i ];
                        node.SetChecked( item.ItemIsLocked( i ) );
                        node.ToolTipText = text;
                        node.SetImageReservationKey( path, null );
                        // Null or network paths are not probed here. They go into
                        // existencePendingGroupNodes, keyed by ID list, as do local items whose
                        // ShellItem reports them unavailable.
                        if( ( path == null ) || PathString.IsNetwork( path ) ) {
                            existencePendingGroupNodes[ (ItemIDList)item.Items[ i ] ] = node;
                        }
                        else {
                            // The ShellItem is disposed at once; only its Available flag is used.
                            using( ShellItem sitem = new ShellItem( item.Items[ i ], Handle,
                                        ResolveOption.Silent, 50, false ) ) {
                                if( !sitem.Available ) {
                                    existencePendingGroupNodes[ (ItemIDList)item.Items[ i ] ] = node;
                                }
                            }
                        }

                        parent.Nodes.Add( node );
                        // The first place gives the group its IDL and, unless the group has its
                        // own icon resource, its image.
                        if( first ) {
                            parent.IDL = item.Items[ i ];
                            if( string.IsNullOrEmpty( item.IconResource ) ) {
                                parent.SetImageReservationKey( path, null );
                            }
                            else {
                                parent.ImageKey = parent.SelectedImageKey =
                                    Graphic.EnsureImageKeyFromIconResource( item.IconResource, imageList );
                            }
                            first = false;
                        }
                    }

                    if( parent.Nodes.Count > 0 ) {
                        // The group's Tag is set to a MenuItemArguments that carries its name,
                        // shortcut and icon resource. AfterSelect, CheckKeyExistence_Group and
                        // SaveGroupTreeView read settings from this object.
                        tnGroupsRoot.Nodes.Add( parent );
                        MenuItemArguments args = new MenuItemArguments( item.Name, null, null,
                            item.KeyboardShortcut, MenuGenre.Group );
                        args.IconResource = item.IconResource;
                        parent.Tag = args;
                    }
                }
                else {
                    var sep = new TreeNode( TEXT_SEPDISPLAY );
                    // Separators are recognised everywhere by reference equality with MIA_GROUPSEP
                    // in Tag, not by their text.
                    sep.Tag = MIA_GROUPSEP;
                    sep.ForeColor = SystemColors.GrayText;
                    sep.ImageKey = sep.SelectedImageKey = "noimage";
                    tnGroupsRoot.Nodes.Add( sep );
                }
            }
            treeViewGroup.Nodes.Add( tnGroupsRoot );
            treeViewGroup.SelectedNode = tnGroupsRoot;
            tnGroupsRoot.Expand();
            treeViewGroup.EndUpdate();
        }

        /// <summary>
        /// Reverses InitializeTreeView_Group. A separator becomes an unnamed GroupItemInfo. A group
        /// is saved only if its text is non-empty and at least one child's Tag is a non-empty ID
        /// list; otherwise it is dropped. Children keep tree order, and Checked becomes the locked
        /// flag. The finished list then replaces the groups through GroupManager.Initialize.
        /// </summary>
        private void SaveGroupTreeView() {
            var list = new List<GroupItemInfo>();
            foreach( TreeNode group in tnGroupsRoot.Nodes ) {
                // Direct cast: every root child needs a MenuItemArguments Tag, which
                // InitializeTreeView_Group, btnNewGroupItem_Click and btnAddGroupSeparator_Click
                // all set.
                var margs = (MenuItemArguments)group.Tag;
                if( margs == MIA_GROUPSEP ) {
                    list.Add( new GroupItemInfo( string.Empty ) );
                    continue;
                }
                if( group.Nodes.Count > 0 ) {
                    string gtext = group.Text;
                    if( gtext.Length > 0 ) {
                        var ginfo = new GroupItemInfo( gtext );
                        foreach( TreeNode tn in group.Nodes ) {
                            // A child whose Tag is not a byte array becomes null here and is
                            // skipped by the empty check.
                            byte[] idl = tn.Tag as byte[];
                            if( !ShellMethods.IsIDLNullOrEmpty( idl ) ) {
                                ginfo.Add( idl, tn.Checked );
                            }
                        }
                        if( ginfo.Items.Count > 0 ) {
                            ginfo.IsStartUp = group.NodeFont == fntStartUpGroup;
                            ginfo.KeyboardShortcut = makeKeyShortcutVal( margs.KeyShortcut );
                            ginfo.IconResource = margs.IconResource;
                            // This cast holds because both the loader and the new-group button
                            // create groups as TreeNodeEx.
                            ginfo.Color = ( (TreeNodeEx)group ).GroupColor;
                            list.Add( ginfo );
                        }
                    }
                }
            }
            GroupManager.Initialize( list, false );
        }

        /// <summary>
        /// Looks for another group whose shortcut, with flag bit 0x100000 masked off, equals keys.
        /// On a match the user is asked. OK clears that group's shortcut and returns true; Cancel
        /// returns false. With no match it returns true. Only the first match is handled, because
        /// both answers return at once.
        /// </summary>
        private bool CheckKeyExistence_Group( Keys keys, TreeNode tnCurrent ) {
            foreach( TreeNode group in tnGroupsRoot.Nodes ) {
                if( ( group != tnCurrent ) && ( group.Tag != null ) && ( group.Tag is MenuItemArguments ) ) {
                    var args = (MenuItemArguments)group.Tag;
                    // -1048577 is ~0x100000: it removes the on/off bit that AfterSelect reads with
                    // 1048576, leaving the Keys value.
                    if( ( args.KeyShortcut & -1048577 ) == (int)keys ) {
                        string message = string.Format( StringResources.Option.KeyShortcut[ 12 ],
                                                               KeyShortcuts.ToString( keys ),
                                                               group.Text );
                        if( DialogResult.OK == MessageForm.Show( Handle, message,
                                StringResources.Option.KeyShortcut[ 13 ], MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Question ) ) {
                            // Setting 0 clears both the key and its on/off bit. If the cleared
                            // group is the one on screen, its key controls are reset too.
                            args.KeyShortcut = 0;
                            if( group == treeViewGroup.SelectedNode ) {
                                chbGroupKey.Checked = false;
                                tbGroupKey.Text = "";
                            }
                            return true;
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        private void treeViewGroup_AfterSelect( object sender, TreeViewEventArgs e ) {
            // Stays true while the handler fills the group controls and is reset on each return
            // path, so the edits made here are not taken as user changes.
            fSuppressTextChangeEvent_Group = true;
            int level = e.Node.Level;
            MenuItemArguments args;
            if( level == 0 ) {
                btnAddPlaceToGroup.Enabled = btnRemoveGroup.Enabled = btnStartUpGroup.Enabled =
                    btnUpGroup.Enabled = btnDownGroup.Enabled = btnCreateQTGFile.Enabled
                        = btnLockGroupSubItem.Enabled = btnGroupSetIcon.Enabled
                            = btnGroupClearIcon.Enabled = false;
                chbGroupKey.Checked = false;
                tbGroupKey.Clear();
                tbGroupKey.Enabled = chbGroupKey.Enabled = false;
                chbGroupColor.Enabled = chbGroupColor.Checked = btnChooseColorGroup.Enabled = false;
                btnChooseColorGroup.Color = Color.Transparent;
                fSuppressTextChangeEvent_Group = false;
                return;
            }
            args = e.Node.Tag as MenuItemArguments;
            // Separator: it can only be moved or removed, so key, colour, icon and add-place
            // controls are all turned off.
            if( ( args != null ) && ( args == MIA_GROUPSEP ) ) {
                btnStartUpGroup.Enabled = btnCreateQTGFile.Enabled =
                    btnLockGroupSubItem.Enabled = btnGroupSetIcon.Enabled = btnGroupClearIcon.Enabled = false;
                tbGroupKey.Clear();
                // A chained assignment: false flows right to left into chbGroupKey.Enabled,
                // tbGroupKey.Enabled, btnAddPlaceToGroup.Enabled and chbGroupKey.Checked.
                chbGroupKey.Checked = btnAddPlaceToGroup.Enabled = tbGroupKey.Enabled =
                                                                chbGroupKey.Enabled = false;
                btnUpGroup.Enabled = btnDownGroup.Enabled = true;
                chbGroupColor.Checked = chbGroupColor.Enabled = btnChooseColorGroup.Enabled = false;
                btnChooseColorGroup.Color = Color.Transparent;
            }
            else {
                int groupcolor = -1;
                btnCreateQTGFile.Enabled = chbGroupKey.Enabled = true;
                // A place node has no settings of its own, so the key, colour and icon state shown
                // are its parent group's.
                if( level == 2 ) {
                    args = e.Node.Parent.Tag as MenuItemArguments;
                    groupcolor = ( (TreeNodeEx)e.Node.Parent ).GroupColor;
                }
                else {
                    groupcolor = ( (TreeNodeEx)e.Node ).GroupColor;
                }
                if( args != null ) {
                    // Bit 0x100000 is the on/off flag and the remaining bits are a Keys value.
                    // Example: 0x100000 | Control | G checks the box and shows the Control+G
                    // combination.
                    chbGroupKey.Checked = ( args.KeyShortcut & 1048576 ) != 0;
                    tbGroupKey.Text = KeyShortcuts.ToString(
                                            (Keys)( args.KeyShortcut & -1048577 ) );
                }
                else {
                    chbGroupKey.Checked = false;
                    tbGroupKey.Text = string.Empty;
                }
                tbGroupKey.Enabled = chbGroupKey.Checked;
                chbGroupColor.Enabled = true;
                // Masking to the low 24 bits keeps a stored -1 or high flag bits from affecting
                // FromWin32. The swatch shows this colour even when the check box is off.
                btnChooseColorGroup.Color = ColorTranslator.FromWin32( groupcolor & 0xffffff );
                chbGroupColor.Checked = btnChooseColorGroup.Enabled
                                            = ViewColorManager.IsValidColor( groupcolor );
                btnAddPlaceToGroup.Enabled = btnStartUpGroup.Enabled = btnLockGroupSubItem.Enabled = true;
            }
            btnRemoveGroup.Enabled = true;
            // Places cannot take their own icon or have a separator inserted after them.
            btnGroupSetIcon.Enabled = btnAddGroupSeparator.Enabled = level != 2;
            // For a place node, args is the parent's, so Clear Icon reflects the group's icon.
            btnGroupClearIcon.Enabled = args != null && !string.IsNullOrEmpty( args.IconResource );
            // Up/Down depend on the node's position among its siblings; an only child cannot move
            // either way.
            int count = e.Node.Parent.Nodes.Count;
            if( count > 1 ) {
                if( e.Node.Index == 0 ) {
                    btnUpGroup.Enabled = false;
                    btnDownGroup.Enabled = true;
                }
                else if( e.Node.Index == count - 1 ) {
                    btnUpGroup.Enabled = true;
                    btnDownGroup.Enabled = false;
                }
                else {
                    btnUpGroup.Enabled = btnDownGroup.Enabled = true;
                }
            }
            else {
                btnUpGroup.Enabled = btnDownGroup.Enabled = false;
            }
            fSuppressTextChangeEvent_Group = false;
        }

        private void treeViewGroup_KeyDown( object sender, KeyEventArgs e ) {
            TreeNode tn = treeViewGroup.SelectedNode;
            // The root node takes no keyboard commands.
            if( ( tn != null ) && ( tn.Level > 0 ) ) {
                switch( e.KeyCode ) {
                    case Keys.Delete:
                        btnRemoveGroup.PerformClick();
                        break;

                    case Keys.F2:
                        tn.BeginEdit();
                        break;

                    case Keys.Down:
                        // Modifiers must be exactly Alt or exactly Control, so Alt+Control does
                        // nothing. Handled stops the tree from also moving the selection with the
                        // arrow key.
                        if( ( ( e.Modifiers == Keys.Alt ) || ( e.Modifiers == Keys.Control ) )
                            && btnDownGroup.Enabled ) {
                            btnDownGroup.PerformClick();
                            e.Handled = true;
                        }
                        break;

                    case Keys.Up:
                        if( ( ( e.Modifiers == Keys.Alt ) || ( e.Modifiers == Keys.Control ) )
                            && btnUpGroup.Enabled ) {
                            btnUpGroup.PerformClick();
                            e.Handled = true;
                        }
                        break;
                }
            }
        }

        private void treeViewGroup_BeforeLabelEdit( object sender, NodeLabelEditEventArgs e ) {
            // The root and separators cannot be renamed.
            if( ( e.Node.Level == 0 ) || ( e.Node.Tag == MIA_GROUPSEP ) ) {
                e.CancelEdit = true;
                return;
            }
            fNowLabelEditing = true;
            // A place usually shows display text rather than its path. Putting the path (Name)
            // into the native edit box lets the user edit the path itself.
            if( ( e.Node.Level == 2 ) && ( e.Node.Text != e.Node.Name ) ) {
                IntPtr pEditControl = PInvoke.SendMessage( treeViewGroup.Handle,
                                      NativeConstants.TVM_GETEDITCONTROL, IntPtr.Zero, IntPtr.Zero );
                if( pEditControl != IntPtr.Zero ) {
                    // WM_SETTEXT needs an unmanaged copy of the string. SendMessage returns only
                    // after the message is handled, so the copy is freed right after it.
                    IntPtr pStr = Marshal.StringToCoTaskMemUni( e.Node.Name );
                    PInvoke.SendMessage( pEditControl, NativeConstants.WM_SETTEXT, IntPtr.Zero, pStr );
                    Marshal.FreeCoTaskMem( pStr );
                }
            }
        }

        private void treeViewGroup_AfterLabelEdit( object sender, NodeLabelEditEventArgs e ) {
            fNowLabelEditing = false;
            // A null label means the edit was cancelled with no change, so nothing is done.
            if( e.Label != null ) {
                // An empty label, or a group name over 128 characters, is refused: the edit is
                // cancelled and started again so the user can correct it.
                if( ( e.Label.Length == 0 ) || ( ( e.Node.Level == 1 ) && ( e.Label.Length > 128 ) ) ) {
                    SystemSounds.Beep.Play();
                    e.CancelEdit = true;
                    e.Node.BeginEdit();
                    return;
                }
                if( e.Node.Level == 1 ) {
                    TreeNode gnode = e.Node;
                    // When the unique name differs from the typed label other than by case,
                    // cancelling stops the tree from applying the label, and the adjusted name is
                    // shown instead. A case-only difference is not cancelled, so the typed label
                    // (for example "Work" rather than "work") ends up as the text.
                    string result = CreateUniqueName( e.Label, gnode, gnode.Parent );
                    e.CancelEdit = !string.Equals( e.Label, result, StringComparison.OrdinalIgnoreCase );
                    gnode.Text = result;
                    return;
                }
                if( ( e.Node.Level == 2 ) && !string.Equals( e.Node.Text, e.Label ) ) {
                    string path = PathString.ExpandEnvironmentVariables( PathString.SanitizePathString( e.Label ) );
                    if( path.Length == 0 ) {
                        e.CancelEdit = true;
                        e.Node.BeginEdit();
                        return;
                    }
                    // Longer paths lose surrounding spaces and trailing backslashes, such as
                    // "D:\Work\" → "D:\Work". Three-character roots such as "C:\" are left as they
                    // are.
                    if( path.Length > 3 ) {
                        path = path.Trim().TrimEnd( '\\' );
                    }
                    // A bare drive such as "d:" becomes "d:\" so that it names the drive root.
                    if( path.Length == 2 && path[ 1 ] == ':' && 'a' <= path.ToLower()[ 0 ]
                        && path.ToLower()[ 0 ] <= 'z' ) {
                        path = path + "\\";
                    }
                    using( ShellItem sitem = new ShellItem( path, Handle, ResolveOption.UI, Config.ResolverLongTimeout ) ) {
                        if( sitem.Available ) {
                            // Only folders are accepted. EndEdit plus CancelEdit stop the tree
                            // from writing the raw label over the text. The node is then filled
                            // from the resolved item, the same way the loader fills it.
                            if( sitem.IsFolder ) {
                                string text = PathString.MakeTooltipText( path, sitem.IDL );
                                e.Node.EndEdit( true );
                                e.CancelEdit = true;
                                e.Node.Text = text;
                                e.Node.Name = path;
                                e.Node.ToolTipText = path;
                                e.Node.ImageKey = e.Node.SelectedImageKey = Graphic.GetImageKey( path, sitem.IDL, null, e.Node.ImageKey, imageList, false );
                                e.Node.Tag = (object)sitem.IDL;
                                // If the first place changes, the group icon follows it, unless
                                // the group has its own icon resource.
                                if( e.Node.Index == 0 ) {
                                    var args = e.Node.Parent.Tag as MenuItemArguments;
                                    if( ( args == null ) || string.IsNullOrEmpty( args.IconResource ) ) {
                                        e.Node.Parent.ImageKey = e.Node.Parent.SelectedImageKey = e.Node.ImageKey;
                                    }
                                }
                                return;
                            }
                            // An existing item that is not a folder is refused, and editing starts
                            // again.
                            e.CancelEdit = true;
                            e.Node.BeginEdit();
                        }
                        else {
                            // For a path that is not available, the user may confirm. A simple ID
                            // list is then built for the path as a directory, without resolving
                            // it.
                            if( DialogResult.OK == MessageForm.Show( Handle,
                                    string.Format( StringResources.Option._Option[ 3 ], path ),
                                    StringResources.Option._Option[ 4 ],
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.None ) ) {
                                using( ShellItem sitem2 = new ShellItem(
                                    ShellMethods.GetSimpleIDListFromPath( path,
                                        FileAttributes.Directory ), true ) ) {
                                    if( sitem2.Available ) {
                                        string text = PathString.MakeTooltipText( path, sitem2.IDL );
                                        e.Node.EndEdit( true );
                                        e.CancelEdit = true;
                                        e.Node.Text = text;
                                        e.Node.Name = path;
                                        e.Node.ToolTipText = path;
                                        e.Node.ImageKey = e.Node.SelectedImageKey = Graphic.GetImageKey( path, sitem2.IDL, null, e.Node.ImageKey, imageList, false );
                                        e.Node.Tag = (object)sitem2.IDL;
                                        if( e.Node.Index == 0 ) {
                                            var args = e.Node.Parent.Tag as MenuItemArguments;
                                            if( ( args == null ) || string.IsNullOrEmpty( args.IconResource ) ) {
                                                e.Node.Parent.ImageKey = e.Node.Parent.SelectedImageKey = e.Node.ImageKey;
                                            }
                                        }
                                        return;
                                    }
                                    else {
                                        MessageBox.Show( "Failed to create pidl." );
                                    }
                                }
                            }
                            // Cancel, or failing to build the ID list, puts the user back into
                            // editing the label.
                            e.CancelEdit = true;
                            e.Node.BeginEdit();
                        }
                    }
                }
            }
        }

        private void btnNewGroupItem_Click( object sender, EventArgs e ) {
            TreeNode tn = treeViewGroup.SelectedNode;
            // With no selection or the root selected, the new group goes to the end. Otherwise it
            // is inserted at position tn.Index + 1 among the root's children.
            int index = ( ( tn == null ) || ( tn.Level == 0 ) ) ? tnGroupsRoot.Nodes.Count : ( tn.Index + 1 );
            string name = CreateUniqueName( "NewGroup", null, tnGroupsRoot );
            var tn2 = new TreeNodeEx( name );
            // The Tag is set now because AfterSelect and SaveGroupTreeView expect every group to
            // carry a MenuItemArguments. The empty group is dropped at save time unless places are
            // added to it.
            tn2.Tag = new MenuItemArguments( name, null, null, 0, MenuGenre.Group );
            tnGroupsRoot.Nodes.Insert( index, tn2 );
            treeViewGroup.SelectedNode = tn2;
            tn2.BeginEdit();
        }

        private void btnAddPlaceToGroup_Click( object sender, EventArgs e ) {
            TreeNode tn = treeViewGroup.SelectedNode;
            if( ( tn != null ) && ( tn.Level != 0 ) ) {
                using( FolderBrowserDialogEx folderBrowserDialogEx = new FolderBrowserDialogEx() ) {
                    if( folderBrowserDialogEx.ShowDialog( Handle ) == DialogResult.OK ) {
                        using( ShellItem sitem = new ShellItem( folderBrowserDialogEx.PIDL, true ) ) {
                            if( sitem.Available ) {
                                string path = sitem.Path;
                                string text = PathString.MakeTooltipText( path, sitem.IDL );
                                TreeNodeEx tn2 = new TreeNodeEx( text );
                                tn2.Name = path;
                                tn2.IDL = sitem.IDL;
                                tn2.Tag = sitem.IDL;
                                tn2.ToolTipText = text;
                                tn2.SetImageReservationKey( path, null );
                                // The target is the selected group, or the group that owns the
                                // selected place.
                                var tn3 = ( tn.Level == 1 ) ? ( tn as TreeNodeEx ) : ( tn.Parent as TreeNodeEx );
                                if( tn3 != null ) {
                                    tn3.Nodes.Add( tn2 );
                                    tn3.Expand();
                                    // If the new place is the group's only child, the group takes
                                    // its IDL and image.
                                    if( tn2.Index == 0 ) {
                                        tn3.IDL = sitem.IDL;
                                        tn3.SetImageReservationKey( path, null );
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets a group's image after a child is removed. An empty group gets a null IDL and the
        /// "folder" key; otherwise it copies the first child. A removed group's parent is the root,
        /// a plain TreeNode, so the cast in the caller gives null and nothing happens here.
        /// </summary>
        private void RefreshLevel1NodeImage( TreeNodeEx tn1 ) {
            if( tn1 != null ) {
                if( tn1.Nodes.Count == 0 ) {
                    tn1.IDL = null;
                    tn1.SetImageReservationKey( "folder", null );
                    return;
                }
                if( tn1.Nodes[ 0 ] is TreeNodeEx tn2 ) {
                    tn1.IDL = tn2.IDL;
                    tn1.SetImageReservationKey( tn2.Name, null );
                }
            }
        }

        private void btnRemoveGroup_Click( object sender, EventArgs e ) {
            TreeNode tn = treeViewGroup.SelectedNode;
            if( ( tn != null ) && ( tn.Level != 0 ) ) {
                // The parent is captured before Remove, because a removed node no longer has a
                // Parent.
                var tn2 = ( tn.Parent as TreeNodeEx );
                tn.Remove();
                RefreshLevel1NodeImage( tn2 );
            }
        }

        private void btnAddGroupSeparator_Click( object sender, EventArgs e ) {
            TreeNode tn = treeViewGroup.SelectedNode;
            // Separators live only among the root's children. After a group they are inserted
            // right below it; with the root selected they are appended, and places are excluded.
            if( ( tn != null ) && ( tn.Level != 2 ) ) {
                var sep = new TreeNode( TEXT_SEPDISPLAY );
                sep.Tag = MIA_GROUPSEP;
                sep.ForeColor = SystemColors.GrayText;
                sep.ImageKey = sep.SelectedImageKey = "noimage";
                treeViewGroup.BeginUpdate();
                if( tn.Level == 1 ) {
                    tnGroupsRoot.Nodes.Insert( tn.Index + 1, sep );
                }
                else if( tn.Level == 0 ) {
                    tnGroupsRoot.Nodes.Add( sep );
                }
                treeViewGroup.EndUpdate();
                // Scrolls the tree so the new separator is in view.
                sep.EnsureVisible();
            }
        }
    }
}
