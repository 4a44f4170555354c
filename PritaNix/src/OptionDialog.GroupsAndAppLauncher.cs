/*
 * Handles the Groups and AppLauncher pages of the options dialog, where every edit goes straight
 * into the tree nodes and the objects in their Tag. On the Groups page, a level 1 node is a group
 * and its MenuItemArguments hold the group's shortcut and icon; a level 2 node is an item inside a
 * group. The AppLauncher tree is read from the LauncherManager entries and from AppLauncher
 * registry subkeys, edited in place, then written back by SaveAppLauncherTreeView. Shortcut edits
 * call the CheckKeyExistence_* methods so a key held elsewhere can be taken over only after the
 * user confirms.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using QTPlugin;

namespace PritaNix {
	sealed partial class OptionDialog : DpiAwareForm {

		/// <summary>
		/// Moves the selected group or group item one place among its siblings; the root (level 0)
		/// is never moved. A group's icon mirrors its first item, so when a level 2 move changes
		/// which item is first, the parent's image is reset from the new first item's
		/// InitialiImageIndex.
		/// </summary>
		private void btnUpDownGroup_Click( object sender, EventArgs e ) {
			bool isUp = sender == btnUpGroup;

			TreeNode tn = treeViewGroup.SelectedNode;
			if( tn != null && tn.Level != 0 ) {
				int index = tn.Index;
				int level = tn.Level;
				TreeNode tnParent = tn.Parent;
				if( isUp && index != 0 ) {
					tn.Remove();
					tnParent.Nodes.Insert( index - 1, tn );
					treeViewGroup.SelectedNode = tn;
					if( level == 2 && index - 1 == 0 && tn is TreeNodeEx tnEx ) {
						tnParent.ImageIndex = tnParent.SelectedImageIndex = tnEx.InitialiImageIndex;
					}
				} else if( !isUp && index != tnParent.Nodes.Count - 1 ) {
					tn.Remove();
					tnParent.Nodes.Insert( index + 1, tn );
					treeViewGroup.SelectedNode = tn;
					// Moving down from index 0 makes the former second item the first, so the
					// image comes from Nodes[0] after the insert, not from the moved node.
					if( level == 2 && index == 0 && tnParent.Nodes[0] is TreeNodeEx tnEx ) {
						tnParent.ImageIndex = tnParent.SelectedImageIndex = tnEx.InitialiImageIndex;
					}
				}
				tn.EnsureVisible();
			}
		}

		/// <summary>
		/// Toggles the start-up mark on the selected group, or on the parent group when an item is
		/// selected. The mark is stored only as the node's font: it is the same object as
		/// fntStartUpGroup or it is the tree's own font.
		/// </summary>
		private void btnStartUpGroup_Click( object sender, EventArgs e ) {
			TreeNode tn = treeViewGroup.SelectedNode;
			if( tn != null && tn.Level > 0 ) {
				TreeNode tnGroup;
				if( tn.Level == 1 ) {
					tnGroup = tn;
				} else {
					tnGroup = tn.Parent;
				}

				if( tnGroup.NodeFont == fntStartUpGroup ) {
					tnGroup.NodeFont = treeViewGroup.Font;
				} else {
					tnGroup.NodeFont = fntStartUpGroup;
				}
			}
		}

		/// <summary>
		/// On a group, locks every item when none is checked and unlocks every item when any is
		/// checked. On a single item it flips that item alone. Locked always ends up equal to
		/// Checked. The loop casts each child to TreeNodeEx.
		/// </summary>
		private void btnLockGroupSubItem_Click( object sender, EventArgs e ) {
			TreeNodeEx selectedNode = treeViewGroup.SelectedNode as TreeNodeEx;
			if( selectedNode != null ) {
				if( selectedNode.Level == 1 ) {
					bool fChecked = selectedNode.Nodes.OfType<TreeNode>().Any( tn => tn.Checked );

					foreach( TreeNodeEx tn in selectedNode.Nodes ) {
						tn.Checked = !fChecked;
						tn.Locked = tn.Checked;
					}
					treeViewGroup.Focus();
					return;
				}
				if( selectedNode.Level == 2 ) {
					selectedNode.Checked = !selectedNode.Checked;
					selectedNode.Locked = selectedNode.Checked;
					treeViewGroup.Focus();
				}
			}
		}

		private void chbGroupKey_CheckedChanged( object sender, EventArgs e ) {
			// The flag is set while the page fills the controls in code, so a programmatic change
			// to the check box does not write back into the node.
			if( fSuppressTextChangeEvent_Group ) {
				return;
			}
			TreeNode tn = treeViewGroup.SelectedNode;
			if( tn != null ) {
				if( tn.Level == 2 ) {
					tn = tn.Parent;
				}
				// The shortcut belongs to the group, so an item selection is first redirected to
				// its parent.
				if( tn.Tag is MenuItemArguments args ) {
					if( chbGroupKey.Checked ) {
						// APPKEY_WITHWIN_FLAG in KeyShortcut is the shortcut's enabled flag. The key
						// itself stays in the other bits.
						args.KeyShortcut |= APPKEY_WITHWIN_FLAG;
					} else {
						args.KeyShortcut &= ~APPKEY_WITHWIN_FLAG;
					}
					tbGroupKey.Enabled = chbGroupKey.Checked;
				}
			}
		}

		/// <summary>
		/// Builds the group shortcut from the pressed keys and keeps the enabled state that
		/// chbGroupKey shows. For example, Ctrl+G with the box checked stores APPKEY_WITHWIN_FLAG |
		/// (int)(Keys.Control | Keys.G).
		/// </summary>
		private void tbGroupKey_PreviewKeyDown( object sender, PreviewKeyDownEventArgs e ) {
			TreeNode tnCurrent = treeViewGroup.SelectedNode;
			if( tnCurrent != null ) {
				if( tnCurrent.Level == 2 ) {
					tnCurrent = tnCurrent.Parent;
				}
				if( tnCurrent.Tag is MenuItemArguments args ) {
					if( !KeyShortcuts.IsInvalid( e.KeyCode, e.Modifiers ) ) {
						int modify = chbGroupKey.Checked ? APPKEY_WITHWIN_FLAG : 0;
						// Escape clears the key but keeps the enabled bit, so the value becomes
						// just the flag or 0.
						if( e.KeyCode == Keys.Escape ) {
							tbGroupKey.Text = string.Empty;
							args.KeyShortcut = modify;
							return;
						}
						// A key with no modifier is accepted only when chbAllowOnekey is checked.
						if( e.Modifiers != 0 || chbAllowOnekey.Checked ) {
							// Each check may ask the user to take the key from its current owner.
							// The && chain stops at the first refusal, and the shortcut is stored
							// only when all four accept. The current group is passed to the group
							// check.
							if( CheckKeyExistence_Shortcuts( e.KeyData, null )
							 && CheckKeyExistence_AppLauncher( e.KeyData, tnRoot_UserApps, null )
							 && CheckKeyExistence_Group( e.KeyData, tnCurrent )
							 && CheckKeyExistence_CommandButton( e.KeyData, null, null, null ) ) {
								tbGroupKey.Text = KeyShortcuts.ToString( e.KeyData );
								args.KeyShortcut = modify | (int) e.KeyData;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Marks every typed character as handled, so the box never shows raw keystrokes; its text
		/// is set only from the PreviewKeyDown formatting.
		/// </summary>
		private void tbGroupKey_KeyPress( object sender, KeyPressEventArgs e ) {
			e.Handled = true;
		}

		/// <summary>
		/// Creates the group file under the group's name, using the parent group's name when an
		/// item is selected.
		/// </summary>
		private void btnCreateQTGFile_Click( object sender, EventArgs e ) {
			TreeNode tn = treeViewGroup.SelectedNode;
			if( tn != null && tn.Level > 0 ) {
				QGroupOpener.CreateGroupFile( ( tn.Level == 1 ? tn : tn.Parent ).Text, this );
			}
		}

		/// <summary>
		/// Only a group (level 1) can take an icon. The picker starts from the stored resource, or
		/// from an empty string when the Tag is not a MenuItemArguments. On OK the node image is
		/// always updated, but the resource is kept only when there is an args object to hold it.
		/// </summary>
		private void btnGroupSetIcon_Click( object sender, EventArgs e ) {
			TreeNode tn = treeViewGroup.SelectedNode;
			if( tn != null ) {
				// Group
				if( tn.Level == 1 ) {
					string iconRes = string.Empty;
					MenuItemArguments args1 = tn.Tag as MenuItemArguments;
					if( args1 != null ) {
						iconRes = args1.IconResource;
					}
					IconPickDialog pickDialog = new IconPickDialog();
					pickDialog.IconResource = iconRes;
					if( DialogResult.OK == pickDialog.ShowDialog( this ) ) {
						if( args1 != null ) {
							args1.IconResource = pickDialog.IconResource;
						}
						tn.ImageKey = tn.SelectedImageKey = Graphic.EnsureImageKeyFromIconResource( pickDialog.IconResource, imageList );
					}
				}
			}
		}

		/// <summary>
		/// Clearing the icon gives the group the image of its first item again, reserved by that
		/// node's Name with a null file type. An empty group falls back to the "folder" image.
		/// </summary>
		private void btnGroupClearIcon_Click( object sender, EventArgs e ) {
			TreeNodeEx tn = treeViewGroup.SelectedNode as TreeNodeEx;
			if( tn != null ) {
				if( tn.Level == 1 ) {
					MenuItemArguments args = tn.Tag as MenuItemArguments;
					if( args != null ) {
						args.IconResource = null;
						if( tn.Nodes.Count > 0 ) {
							tn.SetImageReservationKey( tn.FirstNode.Name, null );
						} else {
							tn.ImageKey = tn.SelectedImageKey = "folder";
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the chosen colour to the group even when an item is selected.
		/// ColorTranslator.ToWin32 packs it as 0x00BBGGRR, so the high byte is zero; here that
		/// means the colour is in use.
		/// </summary>
		private void btnChooseColorGroup_ColorChanged( object sender, EventArgs e ) {
			TreeNodeEx selectedNode = treeViewGroup.SelectedNode as TreeNodeEx;
			if( selectedNode != null ) {
				if( selectedNode.Level == 1 || selectedNode.Level == 2 ) {
					if( selectedNode.Level == 2 ) {
						selectedNode = (TreeNodeEx) selectedNode.Parent;
					}
					selectedNode.ForeColor = btnChooseColorGroup.Color;
					selectedNode.GroupColor = ColorTranslator.ToWin32( btnChooseColorGroup.Color );
				}
			}
		}

		/// <summary>
		/// The high byte of GroupColor marks whether the colour is turned off, and the RGB bits are
		/// kept either way. For example, red is stored as 0x000000FF; unchecking gives 0xFF0000FF,
		/// and checking again masks it back to 0x000000FF.
		/// </summary>
		private void chbGroupColor_CheckedChanged( object sender, EventArgs e ) {
			btnChooseColorGroup.Enabled = chbGroupColor.Checked;

			TreeNodeEx selectedNode = treeViewGroup.SelectedNode as TreeNodeEx;
			if( selectedNode != null ) {
				if( selectedNode.Level == 1 || selectedNode.Level == 2 ) {
					if( selectedNode.Level == 2 ) {
						selectedNode = (TreeNodeEx) selectedNode.Parent;
					}
					if( chbGroupColor.Checked ) {
						selectedNode.ForeColor = btnChooseColorGroup.Color;
						selectedNode.GroupColor &= 0xffffff;
					} else {
						selectedNode.ForeColor = SystemColors.WindowText;
						selectedNode.GroupColor |= unchecked((int) 0xff000000);
					}
				}
			}
		}

		#region AppLauncher
		/// <summary>
		/// Builds the launcher tree under one root node. An entry with a string array becomes an
		/// item, but only with more than three fields. An entry with a null value is treated as a
		/// folder and read recursively from its registry subkey under AppLauncher. BeginUpdate and
		/// EndUpdate wrap the filling so the tree redraws once.
		/// </summary>
		private void InitializeTreeView_AppLauncher() {
			tnRoot_UserApps = new TreeNode( StringResources.Option.OptionGenre[12] );
			tnRoot_UserApps.ImageKey = tnRoot_UserApps.SelectedImageKey = IMGKEY_APPLCTN;
			treeViewAppLauncher.BeginUpdate();
			foreach( KeyValuePair<string, string[]> item in LauncherManager.Items ) {
				string displayName = item.Key;
				string[] appVal = item.Value;
				if( appVal != null ) {
					if( appVal.Length > 3 ) {
						tnRoot_UserApps.Nodes.Add( CreateAppLauncherNode( displayName, appVal ) );
					}
				} else {
					using( RegistryKey rk = RegistryUtil.OpenUserRoot( @"AppLauncher\" + displayName, false, false ) ) {
						if( rk != null ) {
							TreeNode tn = CreateAppLauncherNode_Sub( displayName, rk );
							if( tn != null ) {
								tnRoot_UserApps.Nodes.Add( tn );
							}
						}
					}
				}
			}
			treeViewAppLauncher.Nodes.Add( tnRoot_UserApps );
			treeViewAppLauncher.SelectedNode = tnRoot_UserApps;
			tnRoot_UserApps.Expand();
			treeViewAppLauncher.EndUpdate();
		}
		/// <summary>
		/// Field layout: [0] path, [1] arguments, [2] working directory, [3] an integer that falls
		/// back to 0 when TryParse fails, and an optional [4] icon resource. An empty path means a
		/// separator, shown as greyed TEXT_SEPDISPLAY text with no image.
		/// </summary>
		private static TreeNode CreateAppLauncherNode( string displayName, string[] appVal ) {
			int delay = 0;
			int.TryParse( appVal[3], out delay );
			MenuItemArguments args = new MenuItemArguments( appVal[0], appVal[1], appVal[2], delay, MenuGenre.Application );
			if( appVal[0].Length == 0 ) {
				args.IsEmpty = true;
				TreeNode tn = new TreeNode( TEXT_SEPDISPLAY ) {
					Tag = args,
					ForeColor = SystemColors.GrayText,
					SelectedImageKey = "noimage",
					ImageKey = "noimage"
				};
				return tn;
			} else {
				if( appVal.Length > 4 ) {
					args.IconResource = appVal[4];
				}
				string expandPath = PathString.ExpandEnvironmentVariables( appVal[0] );
				string fileType = null;
				// Namespace paths keep a null file type. A local existing directory also gets
				// null. Any other path, including every network path, uses its extension, so
				// Directory.Exists is never called on network paths. Exceptions leave the type
				// null.
				if( !PathString.IsNamespace( expandPath ) ) {
					try {
						fileType = !PathString.IsNetwork( expandPath ) && Directory.Exists( expandPath ) ? null : PathString.GetExtension( expandPath );
					} catch {
					}
				}
				TreeNodeEx tnEx = new TreeNodeEx( displayName );
				tnEx.Tag = args;
				// With no icon resource, the image is reserved from the expanded path and file
				// type; otherwise the image key comes straight from the resource.
				if( string.IsNullOrEmpty( args.IconResource ) ) {
					tnEx.SetImageReservationKey( expandPath, fileType );
				} else {
					tnEx.SelectedImageKey = tnEx.ImageKey = Graphic.EnsureImageKeyFromIconResource( args.IconResource, imageList );
				}
				return tnEx;
			}
		}
		/// <summary>
		/// Reads one folder key recursively. String-array values become items. Any other value is
		/// taken as a possible child folder of the same name and opened as a subkey, which matches
		/// how SaveAppLauncherFolder writes a folder both as a subkey and as a same-named value.
		/// </summary>
		private static TreeNode CreateAppLauncherNode_Sub( string displayName, RegistryKey rk ) {
			List<TreeNode> children = new List<TreeNode>();
			if( rk != null ) {
				foreach( string subName in rk.GetValueNames() ) {
					string[] appVal = rk.GetValue( subName ) as string[];
					if( appVal != null ) {
						if( appVal.Length > 3 ) {
							children.Add( CreateAppLauncherNode( subName, appVal ) );
						}
					} else {
						using( RegistryKey current = rk.OpenSubKey( subName ) ) {
							if( current != null ) {
								TreeNode tn = CreateAppLauncherNode_Sub( subName, current );
								if( tn != null ) {
									children.Add( tn );
								}
							}
						}
					}
				}
			}
			// A folder that yields no children returns null and is dropped, so empty folders never
			// appear.
			if( children.Count > 0 ) {
				TreeNodeFolder tnf = new TreeNodeFolder( displayName );
				tnf.SelectedImageKey = tnf.ImageKey = "folder";
				// The folder's icon is the string value that has the folder's name in the parent
				// key. When present it is kept in the node's Tag, and it is written back from
				// there on save.
				using( RegistryKey parent = rk.OpenParent( false ) ) {
					if( parent != null ) {
						string iconRes = parent.GetValue( displayName ) as string;
						if( !string.IsNullOrEmpty( iconRes ) ) {
							tnf.SelectedImageKey = tnf.ImageKey = Graphic.EnsureImageKeyFromIconResource( iconRes, imageList );
							tnf.Tag = iconRes;
						}
					}
				}
				tnf.Nodes.AddRange( children.ToArray() );
				return tnf;
			}
			return null;
		}

		/// <summary>
		/// LauncherManager is rebuilt from the tree first. The whole AppLauncher key is then
		/// deleted and rewritten, so any entry not in the tree is lost from the registry.
		/// </summary>
		private void SaveAppLauncherTreeView( RegistryKey rkUser ) {
			LauncherManager.Initialize( tnRoot_UserApps.Nodes );
			rkUser.DeleteSubKeyTree( "AppLauncher", false );
			// Separators have no name of their own, so they are written as Separator1, Separator2,
			// and so on; the counter starts again at 1 inside each folder key.
			int separatorIndex = 1;
			using( RegistryKey root = rkUser.CreateSubKey( "AppLauncher" ) ) {
				foreach( TreeNode tn in tnRoot_UserApps.Nodes ) {
					if( tn is TreeNodeFolder ) {
						SaveAppLauncherFolder( tn, root );
					} else {
						SaveAppLauncherItem( tn, root, ref separatorIndex );
					}
				}
			}
		}
		/// <summary>
		/// Items with empty text or an empty path are not written. Before writing, the shortcut is
		/// normalised, the display name and registry path are stored on the args, and a non-zero
		/// shortcut is registered with KeyboardShortcutManager.
		/// </summary>
		private static void SaveAppLauncherItem( TreeNode tn, RegistryKey rk, ref int separatorIndex ) {
			MenuItemArguments args = tn.Tag as MenuItemArguments;
			if( args != null ) {
				if( args.IsEmpty ) {
					rk.SetValue( "Separator" + ( separatorIndex++ ), new string[] { string.Empty, string.Empty, string.Empty, string.Empty } );
				} else {
					if( tn.Text.Length > 0 && !string.IsNullOrEmpty( args.Path ) ) {
						args.KeyShortcut = makeKeyShortcutVal( args.KeyShortcut );
						args.DisplayName = tn.Text;
						args.RegistryKeyPath = rk.Name;
						if( args.KeyShortcut != (int) Keys.None ) {
							KeyboardShortcutManager.Register( new KeyboardShortcutItem( args ), false );
						}
						// Each text field is passed through PathString.LimitLength with 2560, and
						// null fields become empty strings. The shortcut goes at index 3, where
						// CreateAppLauncherNode reads it back.
						rk.SetValue( tn.Text, new string[] {
							PathString.LimitLength(args.Path, 2560),
							PathString.LimitLength(args.Argument ?? string.Empty, 2560),
							PathString.LimitLength(args.WorkingDirectory ?? string.Empty, 2560),
							args.KeyShortcut.ToString(),
							PathString.LimitLength(args.IconResource ?? string.Empty, 2560) } );
					}
				}
			}
		}
		/// <summary>
		/// Folders with no children are skipped, which matches the loader dropping them. The
		/// folder's contents go into a subkey named after the folder.
		/// </summary>
		private static void SaveAppLauncherFolder( TreeNode tn, RegistryKey rk ) {
			if( tn.Nodes.Count > 0 ) {
				int separatorIndex = 1;
				using( RegistryKey folder = rk.CreateSubKey( tn.Text ) ) {
					foreach( TreeNode child in tn.Nodes ) {
						if( child is TreeNodeFolder ) {
							SaveAppLauncherFolder( child, folder );
						} else {
							SaveAppLauncherItem( child, folder, ref separatorIndex );
						}
					}
				}
				// The same-named value in the parent key holds the icon string. Without an icon,
				// an empty byte array is written; it is not a string array, so the loader opens
				// the subkey instead of reading an item.
				string iconRes = tn.Tag as string;
				if( !string.IsNullOrEmpty( iconRes ) ) {
					rk.SetValue( tn.Text, iconRes );
				} else {
					rk.SetValue( tn.Text, new byte[0] );
				}
			}
		}
		#endregion

		#region AppLauncher tokens
		/// <summary>
		/// The menu is built once and reused. A tab in each label separates the token from its
		/// description for ExpandTabs. The first entry is a disabled heading, and separators split
		/// the lowercase group, the uppercase group and %n%.
		/// </summary>
		private void CreateTokenMenu() {
			if( contextMenuTokens == null ) {
				contextMenuTokens = new ContextMenuStripEx( components );
				contextMenuTokens.ExpandTabs = true;
				contextMenuTokens.UsePrefix = false;
				contextMenuTokens.ItemClicked += contextMenuTokens_ItemClicked;
				ToolStripMenuItem headline = new ToolStripMenuItem( StringResources.Option.AppLauncher[8] );
				ExpandTabToolStripMenuItem tsmi_f = new ExpandTabToolStripMenuItem( "%f%\t" + StringResources.Global.Tokens[0], null );
				ExpandTabToolStripMenuItem tsmi_d = new ExpandTabToolStripMenuItem( "%d%\t" + StringResources.Global.Tokens[2], null );
				ExpandTabToolStripMenuItem tsmi_s = new ExpandTabToolStripMenuItem( "%s%\t" + StringResources.Global.Tokens[4], null );
				ExpandTabToolStripMenuItem tsmi_c = new ExpandTabToolStripMenuItem( "%c%\t" + StringResources.Global.Tokens[6], null );
				ExpandTabToolStripMenuItem tsmi_cd = new ExpandTabToolStripMenuItem( "%cd%\t" + StringResources.Global.Tokens[8], null );
				ExpandTabToolStripMenuItem tsmi_F = new ExpandTabToolStripMenuItem( "%F%\t" + StringResources.Global.Tokens[1], null );
				ExpandTabToolStripMenuItem tsmi_D = new ExpandTabToolStripMenuItem( "%D%\t" + StringResources.Global.Tokens[3], null );
				ExpandTabToolStripMenuItem tsmi_S = new ExpandTabToolStripMenuItem( "%S%\t" + StringResources.Global.Tokens[5], null );
				ExpandTabToolStripMenuItem tsmi_C = new ExpandTabToolStripMenuItem( "%C%\t" + StringResources.Global.Tokens[7], null );
				ExpandTabToolStripMenuItem tsmi_CD = new ExpandTabToolStripMenuItem( "%CD%\t" + StringResources.Global.Tokens[9], null );
				ExpandTabToolStripMenuItem tsmi_n = new ExpandTabToolStripMenuItem( "%n%\t" + StringResources.Global.Tokens[10], null );
				headline.Enabled = false;
				// Each item's Name holds the bare token, apart from the description text.
				tsmi_f.Name = "%f%";
				tsmi_d.Name = "%d%";
				tsmi_s.Name = "%s%";
				tsmi_c.Name = "%c%";
				tsmi_cd.Name = "%cd%";
				tsmi_F.Name = "%F%";
				tsmi_D.Name = "%D%";
				tsmi_S.Name = "%S%";
				tsmi_C.Name = "%C%";
				tsmi_CD.Name = "%CD%";
				tsmi_n.Name = "%n%";
				contextMenuTokens.AddRange( new ToolStripItem[] {
					headline,
					new ToolStripSeparatorEx(),
					tsmi_f,
					tsmi_d,
					tsmi_s,
					tsmi_c,
					tsmi_cd,
					new ToolStripSeparatorEx(),
					tsmi_F,
					tsmi_D,
					tsmi_S,
					tsmi_C,
					tsmi_CD,
					new ToolStripSeparatorEx(),
					tsmi_n
				} );
			}
		}
		#endregion

		/// <summary>
		/// Searches the whole tree depth-first, skipping only the node in tnCurrent; that node's
		/// children are still searched. Returns false when the user refuses to take over the key.
		/// Returns true when no conflict is found, or after the first conflict is resolved.
		/// </summary>
		private bool CheckKeyExistence_AppLauncher( Keys keys, TreeNode tnRoot, TreeNode tnCurrent ) {
			foreach( TreeNode tnChild in tnRoot.Nodes ) {
				if( tnChild != tnCurrent && tnChild.Tag is MenuItemArguments args ) {
					// APPKEY_WITHWIN_FLAG is the enabled flag, not part of the key, so it is masked
					// off before comparing.
					if( ( args.KeyShortcut & ~APPKEY_WITHWIN_FLAG ) == (int) keys ) {
						string message = string.Format( StringResources.Option.KeyShortcut[12], KeyShortcuts.ToString( keys ), tnChild.Text );
						if( DialogResult.OK == MessageForm.Show( Handle, message, StringResources.Option.KeyShortcut[13], MessageBoxButtons.OKCancel, MessageBoxIcon.Question ) ) {
							// Taking the key over clears the other item's whole value, enabled
							// flag included, and updates the shown fields if that item is the one
							// selected.
							args.KeyShortcut = 0;
							if( tnChild == treeViewAppLauncher.SelectedNode ) {
								chbApplicationKey.Checked = false;
								tbApplicationKey.Text = string.Empty;
							}
							return true;
						}
						return false;
					}
				}
				if( !CheckKeyExistence_AppLauncher( keys, tnChild, tnCurrent ) ) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The suppress flag is held for the whole method, so filling the text boxes does not
		/// trigger handlers that would write the values back into the node.
		/// </summary>
		private void treeViewAppLauncher_AfterSelect( object sender, TreeViewEventArgs e ) {
			fSuppressTextChangeEvent_UserApps = true;
			// New folders are allowed only while the selection is less than 10 levels deep.
			btnAddApplicationFolder.Enabled = e.Node.Level < 10;
			if( e.Node.Level == 0 ) {
				btnUpApplication.Enabled = btnDownApplication.Enabled = btnRemoveApplication.Enabled = btnAppSetIcon.Enabled = btnAppClearIcon.Enabled = false;
			} else {
				// Only top-level nodes are limited at the ends. Deeper nodes can always move,
				// because btnUpDownApplication_Click lets them leave their folder.
				if( e.Node.Level == 1 ) {
					if( e.Node.Index == 0 ) {
						btnUpApplication.Enabled = false;
						btnDownApplication.Enabled = tnRoot_UserApps.Nodes.Count > 1;
					} else if( e.Node.Index == tnRoot_UserApps.Nodes.Count - 1 ) {
						btnUpApplication.Enabled = true;
						btnDownApplication.Enabled = false;
					} else {
						btnDownApplication.Enabled = btnUpApplication.Enabled = true;
					}
				} else {
					btnDownApplication.Enabled = btnUpApplication.Enabled = true;
				}
				btnRemoveApplication.Enabled = true;
			}

			MenuItemArguments itemArgs = e.Node.Tag as MenuItemArguments;
			// The root, folders and separators have no usable arguments, so every field is cleared
			// and disabled. A folder can still take an icon, and it can be cleared once its image
			// is no longer the default "folder".
			if( itemArgs == null || itemArgs.IsEmpty ) {
				tbPath.Text = tbArgs.Text = tbWorking.Text = tbApplicationKey.Text = string.Empty;
				btnSelectApplicationFile.Enabled = btnBrowseApplicationFolder.Enabled = btnAddToken_Arg.Enabled = btnAddToken_Wrk.Enabled = tbPath.Enabled = tbArgs.Enabled = tbWorking.Enabled = chbApplicationKey.Enabled = tbApplicationKey.Enabled = chbApplicationKey.Checked = false;
				if( e.Node is TreeNodeFolder ) {
					btnAppSetIcon.Enabled = true;
					btnAppClearIcon.Enabled = e.Node.ImageKey != "folder";
				} else {
					btnAppSetIcon.Enabled = btnAppClearIcon.Enabled = false;
				}
			} else {
				tbPath.Text = itemArgs.Path;
				tbArgs.Text = itemArgs.Argument;
				tbWorking.Text = itemArgs.WorkingDirectory;
				// The shortcut box shows the key without the enabled bit; the check box shows that
				// bit alone.
				tbApplicationKey.Text = KeyShortcuts.ToString( (Keys) ( itemArgs.KeyShortcut & ~APPKEY_WITHWIN_FLAG ) );
				chbApplicationKey.Checked = ( itemArgs.KeyShortcut & APPKEY_WITHWIN_FLAG ) != 0;
				btnSelectApplicationFile.Enabled = btnBrowseApplicationFolder.Enabled = btnAddToken_Arg.Enabled = btnAddToken_Wrk.Enabled = tbPath.Enabled = tbArgs.Enabled = tbWorking.Enabled = chbApplicationKey.Enabled = btnAppSetIcon.Enabled = true;
				btnAppClearIcon.Enabled = !string.IsNullOrEmpty( itemArgs.IconResource );
				tbApplicationKey.Enabled = chbApplicationKey.Checked;
			}
			fSuppressTextChangeEvent_UserApps = false;
		}

		/// <summary>
		/// Ctrl or Alt with Up or Down runs the move buttons, but only while they are enabled.
		/// Application.DoEvents then lets the move finish before the next key repeat.
		/// </summary>
		private void treeViewAppLauncher_KeyDown( object sender, KeyEventArgs e ) {
			TreeNode tn = treeViewAppLauncher.SelectedNode;
			if( tn != null && tn.Level > 0 ) {
				switch( e.KeyCode ) {
					case Keys.Delete:
						tn.Remove();
						break;
					case Keys.F2:
						tn.BeginEdit();
						break;
					case Keys.Up:
						if( e.Modifiers == Keys.Alt || e.Modifiers == Keys.Control ) {
							if( btnUpApplication.Enabled ) {
								btnUpApplication.PerformClick();
								e.Handled = true;
								Application.DoEvents();
							}
						}
						break;
					case Keys.Down:
						if( e.Modifiers == Keys.Alt || e.Modifiers == Keys.Control ) {
							if( btnDownApplication.Enabled ) {
								btnDownApplication.PerformClick();
								e.Handled = true;
								Application.DoEvents();
							}
						}
						break;
				}
			}
		}
		/// <summary>
		/// The root and separators cannot be renamed. fNowLabelEditing is raised here and cleared
		/// in AfterLabelEdit.
		/// </summary>
		private void treeViewAppLauncher_BeforeLabelEdit( object sender, NodeLabelEditEventArgs e ) {
			MenuItemArguments itemArgs = e.Node.Tag as MenuItemArguments;
			if( e.Node.Level == 0 || ( itemArgs != null && itemArgs.IsEmpty ) ) {
				e.CancelEdit = true;
			} else {
				fNowLabelEditing = true;
			}
		}
		private void treeViewAppLauncher_AfterLabelEdit( object sender, NodeLabelEditEventArgs e ) {
			fNowLabelEditing = false;
			// Label is null when the edit ended without a change. An empty label or one over 128
			// characters beeps and reopens the editor.
			if( e.Label != null ) {
				if( e.Label.Length == 0 || e.Label.Length > 128 ) {
					System.Media.SystemSounds.Beep.Play();
					e.CancelEdit = true;
					e.Node.BeginEdit();
				} else {
					TreeNode tnRenamed = e.Node;
					string str = CreateUniqueName( e.Label, tnRenamed, tnRenamed.Parent );
					// CreateUniqueName may change the typed name within its folder. When the
					// result differs, ignoring case, the tree's own edit is cancelled so that it
					// does not overwrite the Text set on the next line.
					e.CancelEdit = !string.Equals( e.Label, str, StringComparison.OrdinalIgnoreCase );
					tnRenamed.Text = str;
				}
			}
		}

		/// <summary>
		/// Inserts after a selected item or separator (a node with a non-null Tag). With a folder
		/// whose Tag is null selected, it appends inside that folder. With nothing or the root
		/// selected, it appends at the end of the root.
		/// </summary>
		private void btnAddApplicationSeparator_Click( object sender, EventArgs e ) {
			TreeNode tnNew;
			TreeNode tnSelecNode = treeViewAppLauncher.SelectedNode;
			TreeNode tnParentOfSelection = tnRoot_UserApps;
			int insertPos = tnRoot_UserApps.Nodes.Count;
			if( tnSelecNode != null && tnSelecNode.Level > 0 ) {
				if( tnSelecNode.Tag != null ) {
					insertPos = tnSelecNode.Index + 1;
					tnParentOfSelection = tnSelecNode.Parent;
				} else {
					insertPos = tnSelecNode.Nodes.Count;
					tnParentOfSelection = tnSelecNode;
				}
			}
			tnNew = new TreeNode( TEXT_SEPDISPLAY );
			tnNew.SelectedImageKey = tnNew.ImageKey = "noimage";
			MenuItemArguments args = new MenuItemArguments( string.Empty, string.Empty, string.Empty, 0, MenuGenre.Application );
			args.IsEmpty = true;
			tnNew.Tag = args;
			tnNew.ForeColor = SystemColors.GrayText;
			tnParentOfSelection.Nodes.Insert( insertPos, tnNew );
			treeViewAppLauncher.SelectedNode = tnNew;
		}
		/// <summary>
		/// Chooses the insert position in the same way as the separator button, gives the folder a
		/// unique name in its target parent and opens it for renaming. Its Tag is left null, which
		/// the other handlers read as a folder.
		/// </summary>
		private void btnAddApplicationFolder_Click( object sender, EventArgs e ) {
			TreeNode tnNew;
			TreeNode tnSelecNode = treeViewAppLauncher.SelectedNode;
			TreeNode tnParentOfSelection = tnRoot_UserApps;
			int insertPos = tnRoot_UserApps.Nodes.Count;
			if( tnSelecNode != null && tnSelecNode.Level > 0 ) {
				if( tnSelecNode.Tag != null ) {
					insertPos = tnSelecNode.Index + 1;
					tnParentOfSelection = tnSelecNode.Parent;
				} else {
					insertPos = tnSelecNode.Nodes.Count;
					tnParentOfSelection = tnSelecNode;
				}
			}
			tnNew = new TreeNodeFolder( CreateUniqueName( "New Folder", null, tnParentOfSelection ) );
			tnNew.SelectedImageKey = tnNew.ImageKey = "folder";
			tnNew.Tag = null;
			tnParentOfSelection.Nodes.Insert( insertPos, tnNew );
			treeViewAppLauncher.SelectedNode = tnNew;
			tnNew.BeginEdit();
		}
		/// <summary>
		/// Moves the selected node one step and can cross folder boundaries.
		/// </summary>
		private void btnUpDownApplication_Click( object sender, EventArgs e ) {
			bool isUp = sender == btnUpApplication;
			TreeNode tnSelected = treeViewAppLauncher.SelectedNode;
			if( tnSelected != null && tnSelected != tnRoot_UserApps ) {
				TreeNode tnParent = tnSelected.Parent;
				TreeNode tnNeighbor = isUp ? tnSelected.PrevNode : tnSelected.NextNode;

				// theres a neighbor
				if( tnNeighbor != null ) {
					tnSelected.Remove();
					// Next to an item, the two swap. Removing the selected node first shifts a
					// lower neighbour's index down by one, hence Index + 1 when moving down.
					if( tnNeighbor.Tag != null ) {
						tnParent.Nodes.Insert( isUp ? tnNeighbor.Index : ( tnNeighbor.Index + 1 ), tnSelected );
					} else {
						// Next to a null-Tag folder, the node enters it: moving up appends to the
						// end of that folder, and moving down puts it first.
						tnNeighbor.Nodes.Insert( isUp ? tnNeighbor.Nodes.Count : 0, tnSelected );
					}
				} else {
					// At the edge of a folder, the node leaves it and lands just before the folder
					// when moving up, or just after it when moving down. A top-level node at an
					// edge does not move. For example, moving down the last child of a folder at
					// root index 2 places it at root index 3.
					if( tnSelected.Level > 1 ) {
						TreeNode tnGrandparent = tnParent.Parent;
						TreeNode tnParentOfGrandparent = isUp ? tnParent.PrevNode : tnParent.NextNode;
						tnSelected.Remove();
						if( tnParentOfGrandparent != null ) {
							tnGrandparent.Nodes.Insert( isUp ? ( tnParentOfGrandparent.Index + 1 ) : tnParentOfGrandparent.Index, tnSelected );
						} else {
							tnGrandparent.Nodes.Insert( isUp ? tnParent.Index : ( tnParent.Index + 1 ), tnSelected );
						}
					}
				}
				treeViewAppLauncher.SelectedNode = tnSelected;
				tnSelected.EnsureVisible();
			}
		}

		/// <summary>
		/// Appends to the end of a selected folder, or of the root when nothing or the root is
		/// selected; otherwise inserts right after the selected node. The new item has an empty
		/// path, so it is not saved until a path is set.
		/// </summary>
		private void btnNewApplicationItem_Click( object sender, EventArgs e ) {
			TreeNode tnNew;
			TreeNode tnSelecNode = treeViewAppLauncher.SelectedNode;
			TreeNode tnParentOfSelection = tnRoot_UserApps;
			int insertPos = 0;
			if( tnSelecNode != null && tnSelecNode.Level > 0 ) {
				if( tnSelecNode.Tag != null ) {
					insertPos = tnSelecNode.Index + 1;
					tnParentOfSelection = tnSelecNode.Parent;
				} else {
					tnParentOfSelection = tnSelecNode;
				}
			} else {
				tnSelecNode = tnRoot_UserApps;
			}
			tnNew = new TreeNode( CreateUniqueName( TEXT_NEWITEM, null, tnParentOfSelection ) );
			tnNew.SelectedImageKey = tnNew.ImageKey = "noimage";
			tnNew.Tag = new MenuItemArguments( string.Empty, string.Empty, string.Empty, 0, MenuGenre.Application );
			if( tnSelecNode.Tag == null ) {
				tnSelecNode.Nodes.Add( tnNew );
			} else {
				tnParentOfSelection.Nodes.Insert( insertPos, tnNew );
			}
			treeViewAppLauncher.SelectedNode = tnNew;
			tnNew.BeginEdit();
		}

		/// <summary>
		/// The root is never removed.
		/// </summary>
		private void btnRemoveApplication_Click( object sender, EventArgs e ) {
			TreeNode tn = treeViewAppLauncher.SelectedNode;
			if( tn != null && tn.Level > 0 ) {
				tn.Remove();
			}
		}

		/// <summary>
		/// DereferenceLinks is false, so picking a shortcut file stores the .lnk path itself and
		/// not its target. The current path is preselected only when it is longer than 3
		/// characters, not a network path, and exists.
		/// </summary>
		private void btnBrowseApplicationFile_Click( object sender, EventArgs e ) {
			TreeNode node = treeViewAppLauncher.SelectedNode;
			if( node != null && node.Tag != null ) {
				using( OpenFileDialog ofd = new OpenFileDialog() ) {
					ofd.RestoreDirectory = true;
					ofd.DereferenceLinks = false;
					string path = ( (MenuItemArguments) node.Tag ).Path;
					if( path.Length > 3 && !PathString.IsNetwork( path ) ) {
						if( File.Exists( path ) || Directory.Exists( path ) ) {
							ofd.FileName = path;
						}
					}
					if( ofd.ShowDialog() == DialogResult.OK ) {
						tbPath.Text = ofd.FileName;
						// A working directory is filled in only when the box is empty, so one the
						// user typed is kept.
						if( tbWorking.Text.Length == 0 ) {
							tbWorking.Text = PathString.MakeDefaultWorkingDirectoryStr( ofd.FileName );
						}
						// Items still carrying the default TEXT_NEWITEM name are renamed after the
						// chosen file, made unique within their folder.
						if( node.Text.StartsWith( TEXT_NEWITEM ) ) {
							node.Text = CreateUniqueName( PathString.GetFileName( ofd.FileName ), node, node.Parent );
						}
					}
				}
			}
		}
	}
}
