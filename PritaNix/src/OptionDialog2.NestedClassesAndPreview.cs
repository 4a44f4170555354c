/*
 * Holds helper types and event handlers for the options form, covering the keyboard shortcut list,
 * the preview extension list, sound pickers, settings export and the plugin about box. The preview
 * extension list is filled from the Config extension lists by InitializePreviewExts. It is edited
 * in place by the add, remove and default handlers, and SavePreviewExts writes it back to Config
 * and the registry. The shortcut list rows are ListViewItemEx items, each holding an index into
 * the shortcut array, so the default handlers can look up their default key. The shortcut groups
 * are rebuilt from the static group arrays when the user resets everything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Media;
using Microsoft.Win32;
using System.Resources;
using System.Diagnostics;
using System.Drawing;
using QTPlugin;
using System.Windows.Automation;
using System.Windows.Interop;

namespace PritaNix {
	internal sealed partial class OptionDialog2 : Form {

		/// <summary>
		/// Tree node whose icon is loaded lazily: SetImageReservationKey reserves an image key up
		/// front, and NotifyPaint does the actual load the first time the node is painted.
		/// </summary>
		private sealed class TreeNodeEx : TreeNode, IItemWithImage {
			private ImageReservationKey irk;
			private bool fImageLoaded;
			private byte[] idl;

			public TreeNodeEx() {
			}

			public TreeNodeEx(string text) : base(text) {
			}

			/// <summary>
			/// When the reserved key is "folder" the node is marked loaded at once, so NotifyPaint
			/// never tries to load it.
			/// </summary>
			public void SetImageReservationKey(string path, string ext) {
				irk = ImageReservationKey.Reserve(this, path, ext);
				irk.TreeNode = this;
				this.ImageKey = this.SelectedImageKey = irk.ImageKey;
				fImageLoaded = irk.ImageKey == "folder";
			}

			/// <summary>
			/// The flag is set before loading so the load runs at most once, even if it fails.
			/// Requires the node to be in a TreeView with an ImageList by the time it is painted.
			/// If LoadReservedImage returns false, the node falls back to whatever image the list
			/// already holds under the key, and keeps its current image if the key is absent (-1).
			/// </summary>
			public void NotifyPaint() {
				if(!fImageLoaded) {
					fImageLoaded = true;
					if(irk != null) {
						irk.Control = TreeView;
						irk.ImageList = TreeView.ImageList;
						if(!ImageReservationKey.LoadReservedImage(irk)) {
							int dir = TreeView.ImageList.Images.IndexOfKey(irk.ImageKey);
							if(dir != -1) {
								this.ImageIndex = this.SelectedImageIndex = dir;
							}
						}
					}
				}
			}

			public byte[] IDL {
				get { return idl; }
				set { idl = value; }
			}
		}

		/// <summary>
		/// Shortcut list row; KeyShortcut is its index into the shortcut arrays, read by
		/// btnKeysDefault_Click from Config.Default.ShortcutKeys.
		/// </summary>
		private sealed class ListViewItemEx : ListViewItem {
			public ListViewItemEx(string[] items)
				: base(items) {
			}

			public int KeyShortcut {
				get;
				set;
			}
		}

		#region [Private] ShortcutKey Grouping

		/// <summary>
		/// Each of these six arrays is passed whole to AddShortcutKeyGroup for one list group when
		/// btnLoadDefaultSetting_Click rebuilds the shortcut list. The entries are not sorted, so
		/// they are kept in the order given.
		/// </summary>
		private static int[] KeyShortcutGroup_TabAndNavigation = new int[] {
			0, 1, 2, 3, 4, 5, 6, 7, 82, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 112, 113
		};

		private static int[] KeyShortcutGroup_WindowAndToolbar = new int[] {
			33, 34, 35, 36, 37, 100, 38, 39, 40, 43, 78, 26, 110, 111, 114, 74, 75, 76, 77, 101, 107, 108, 109
		};

		private static int[] KeyShortcutGroup_Menu = new int[] {
			21, 22, 23, 24, 25, 81, 41
		};

		private static int[] KeyShortcutGroup_Edit = new int[] {
			27, 28, 29, 30, 31, 32, 44, 45, 46, 47, 48, 49, 99, 50, 51, 83, 52, 53, 59, 60, 61, 62, 63, 64,
			54, 55, 56, 57, 58, 65, 66, 67, 68, 69, 70, 71, 72, 73
		};

		private static int[] KeyShortcutGroup_Preview = new int[] {
			42, 84, 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98
		};

		private static int[] KeyShortcutGroup_Miscs = new int[] {
			19, 79, 20, 102, 80, 103, 104, 105, 106
		};
		#endregion

		#region [Private Class] PluginAboutForm
		private class PluginAboutForm : Form {
			private System.ComponentModel.IContainer components;
			private PictureBox pbLargeImage;
			private Label lblName;
			private Label lblVersionTitle;
			private Label lblAuthorTitle;
			private Label lblDateTitle;
			private Label lblURLTitle;
			private Label lblDescriptionTitle;
			private Label lblVersion;
			private Label lblAuthor;
			private Label lblDate;
			private TextBox tbDescription;
			private Button btnOK;
			private LinkLabel llblURL;
			private Label lblPathTitle;
			private TextBox tbPath;

			protected override void Dispose(bool disposing) {
				if(disposing && (components != null)) {
					components.Dispose();
				}
				base.Dispose(disposing);
			}

			private void InitializeComponent() {
				this.pbLargeImage = new System.Windows.Forms.PictureBox();
				this.lblName = new System.Windows.Forms.Label();
				this.lblVersionTitle = new System.Windows.Forms.Label();
				this.lblAuthorTitle = new System.Windows.Forms.Label();
				this.lblDateTitle = new System.Windows.Forms.Label();
				this.lblURLTitle = new System.Windows.Forms.Label();
				this.lblDescriptionTitle = new System.Windows.Forms.Label();
				this.lblVersion = new System.Windows.Forms.Label();
				this.lblAuthor = new System.Windows.Forms.Label();
				this.lblDate = new System.Windows.Forms.Label();
				this.tbDescription = new System.Windows.Forms.TextBox();
				this.btnOK = new System.Windows.Forms.Button();
				this.llblURL = new System.Windows.Forms.LinkLabel();
				this.lblPathTitle = new System.Windows.Forms.Label();
				this.tbPath = new System.Windows.Forms.TextBox();
				((System.ComponentModel.ISupportInitialize)(this.pbLargeImage)).BeginInit();
				this.SuspendLayout();
				// 
				// pbLargeImage
				// 
				this.pbLargeImage.Location = new System.Drawing.Point(35, 13);
				this.pbLargeImage.Size = new System.Drawing.Size(24, 24);
				this.pbLargeImage.TabStop = false;
				// 
				// lblName
				// 
				this.lblName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
				this.lblName.AutoEllipsis = true;
				this.lblName.Location = new System.Drawing.Point(116, 13);
				this.lblName.Size = new System.Drawing.Size(279, 24);
				this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
				// 
				// lblVersionTitle
				// 
				this.lblVersionTitle.Location = new System.Drawing.Point(12, 54);
				this.lblVersionTitle.Size = new System.Drawing.Size(85, 15);
				this.lblVersionTitle.Text = "Version";
				this.lblVersionTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// lblAuthorTitle
				// 
				this.lblAuthorTitle.Location = new System.Drawing.Point(12, 80);
				this.lblAuthorTitle.Size = new System.Drawing.Size(85, 15);
				this.lblAuthorTitle.Text = "Author";
				this.lblAuthorTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// lblPathTitle
				// 
				this.lblPathTitle.Location = new System.Drawing.Point(12, 106);
				this.lblPathTitle.Size = new System.Drawing.Size(85, 15);
				this.lblPathTitle.Text = "Path";
				this.lblPathTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// lblDateTitle
				// 
				this.lblDateTitle.Location = new System.Drawing.Point(12, 132);
				this.lblDateTitle.Size = new System.Drawing.Size(85, 15);
				this.lblDateTitle.Text = "Last Update";
				this.lblDateTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// lblDescriptionTitle
				// 
				this.lblDescriptionTitle.Location = new System.Drawing.Point(12, 158);
				this.lblDescriptionTitle.Size = new System.Drawing.Size(85, 15);
				this.lblDescriptionTitle.Text = "Description";
				this.lblDescriptionTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// lblURLTitle
				// 
				this.lblURLTitle.Location = new System.Drawing.Point(12, 267);
				this.lblURLTitle.Size = new System.Drawing.Size(85, 15);
				this.lblURLTitle.Text = "Support URL";
				this.lblURLTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// lblVersion
				// 
				this.lblVersion.AutoSize = true;
				this.lblVersion.Location = new System.Drawing.Point(116, 54);
				// 
				// lblAuthor
				// 
				this.lblAuthor.AutoSize = true;
				this.lblAuthor.Location = new System.Drawing.Point(116, 80);
				// 
				// tbPath
				// 
				this.tbPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
				this.tbPath.BackColor = System.Drawing.SystemColors.Control;
				this.tbPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
				this.tbPath.Location = new System.Drawing.Point(119, 106);
				this.tbPath.Margin = new System.Windows.Forms.Padding(0);
				this.tbPath.ReadOnly = true;
				this.tbPath.Size = new System.Drawing.Size(263, 16);
				this.tbPath.TabIndex = 1;
				// 
				// lblDate
				// 
				this.lblDate.AutoSize = true;
				this.lblDate.Location = new System.Drawing.Point(116, 132);
				// 
				// tbDescription
				// 
				this.tbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
				this.tbDescription.BackColor = System.Drawing.SystemColors.Control;
				this.tbDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
				this.tbDescription.Location = new System.Drawing.Point(119, 158);
				this.tbDescription.Multiline = true;
				this.tbDescription.ReadOnly = true;
				this.tbDescription.Size = new System.Drawing.Size(263, 105);
				this.tbDescription.TabIndex = 2;
				// 
				// llblURL
				// 
				this.llblURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
				this.llblURL.AutoEllipsis = true;
				this.llblURL.Location = new System.Drawing.Point(116, 267);
				this.llblURL.Size = new System.Drawing.Size(266, 15);
				this.llblURL.TabIndex = 3;
				this.llblURL.TabStop = true;
				this.llblURL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblURL_LinkClicked);
				// 
				// btnOK
				// 
				this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
				this.btnOK.Location = new System.Drawing.Point(320, 295);
				this.btnOK.Size = new System.Drawing.Size(75, 23);
				this.btnOK.TabIndex = 0;
				this.btnOK.Text = "OK";
				this.btnOK.UseVisualStyleBackColor = true;
				this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
				// 
				// PluginAboutForm
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.ClientSize = new System.Drawing.Size(407, 330);
				this.Controls.Add(this.tbPath);
				this.Controls.Add(this.lblPathTitle);
				this.Controls.Add(this.llblURL);
				this.Controls.Add(this.btnOK);
				this.Controls.Add(this.tbDescription);
				this.Controls.Add(this.lblDate);
				this.Controls.Add(this.lblAuthor);
				this.Controls.Add(this.lblVersion);
				this.Controls.Add(this.lblDescriptionTitle);
				this.Controls.Add(this.lblURLTitle);
				this.Controls.Add(this.lblDateTitle);
				this.Controls.Add(this.lblAuthorTitle);
				this.Controls.Add(this.lblVersionTitle);
				this.Controls.Add(this.lblName);
				this.Controls.Add(this.pbLargeImage);
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
				this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PluginAboutForm_KeyDown);
				this.KeyPreview = true;
				this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.ShowIcon = false;
				this.ShowInTaskbar = false;
				this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
				((System.ComponentModel.ISupportInitialize)(this.pbLargeImage)).EndInit();
				this.ResumeLayout(false);
				this.PerformLayout();

			}

			/// <summary>
			/// Fills the labels from the plugin information and places the form over the given
			/// parent rectangle.
			/// </summary>
			public PluginAboutForm(PluginInformation pi, Rectangle rctParent) {
				InitializeComponent();
				// The font is replaced after InitializeComponent, and lblName below derives its
				// 12pt bold font from this family.
				this.Font = Graphic.CreateDefaultFont();

				this.SuspendLayout();

				this.Text = pi.Name;
				this.pbLargeImage.Image = pi.ImageLarge;
				this.pbLargeImage.Size = new System.Drawing.Size(24, 24);
				this.lblName.Text = pi.Name;
				this.lblAuthor.Text = pi.Author;
				this.tbPath.Text = pi.Path;
				this.lblVersion.Text = pi.Version;
				// A LastUpdate of DateTime.MinValue means no date was supplied, so the plugin
				// file's last write time is shown instead. Any file error leaves the date label
				// empty.
				if(pi.LastUpdate == DateTime.MinValue) {
					try {
						FileInfo fi = new FileInfo(pi.Path);
						if(fi.Exists) {
							this.lblDate.Text = fi.LastWriteTime.ToShortDateString();
						}
					} catch { }
				}
				else {
					this.lblDate.Text = pi.LastUpdate.ToShortDateString();
				}
				this.llblURL.Text = pi.SupportURL;
				this.tbDescription.Text = pi.Description;

				lblName.Font = new Font(this.Font.FontFamily, 12f, FontStyle.Bold);

				this.ResumeLayout();

				// Centers on the parent: with parent X=100 and Width=800 and a form Width of 420,
				// X becomes 100 + 380/2 = 290. This is valid because StartPosition is Manual.
				this.Location = new Point(rctParent.X + (rctParent.Width - this.Width) / 2,
					rctParent.Y + (rctParent.Height - this.Height) / 2);
			}

			private void PluginAboutForm_KeyDown(object sender, KeyEventArgs e) {
				if(e.KeyCode == Keys.Escape) {
					this.Close();
				}
			}

			/// <summary>
			/// Opens the link text through the shell, but only when it is not blank.
			/// </summary>
			private void llblURL_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
				if(!string.IsNullOrWhiteSpace(llblURL.Text)) {
					Process.Start(llblURL.Text);
				}
			}

			private void btnOK_Click(object sender, EventArgs e) {
				this.Close();
			}
		}
		#endregion

		#region Button: Default 系
		/// <summary>
		/// Resets every shortcut row to its default. Each stored value carries the enabled flag in
		/// bit 0x100000 and the key in the remaining bits. For example, 0x100000 | Keys.F5 gives a
		/// checked row showing F5. A default key is applied only when it is None or both existence
		/// checks return true. Otherwise the row is cleared to no key and unchecked.
		/// </summary>
		private void btnKeysDefault_Click(object sender, EventArgs e) {

			// ショートカットキーのデフォルト値で初期化
			foreach(ListViewItem lvi in listViewKeyboard.Items) {
				ListViewItemEx itemex = lvi as ListViewItemEx;
				if(itemex != null) {
					int idx = Config.Default.ShortcutKeys[itemex.KeyShortcut];
					bool fCheck = ((idx & 0x100000) != 0);
					Keys keys = (Keys)(idx & ~0x100000);

					if(keys == Keys.None || (CheckKeyExistence_AppLauncher(keys, tnRoot_UserApps, null) &&
						CheckKeyExistence_Group(keys, null))) {
						lvi.Checked = fCheck;
						lvi.SubItems[1].Text = KeyShortcuts.ToString(keys);
						// Tag holds the row's Keys value alongside the display text.
						lvi.Tag = keys;
					}
					else {
						lvi.Checked = false;
						lvi.SubItems[1].Text = "";
						lvi.Tag = Keys.None;
					}
				}
			}
		}

		private void btnCollapseAll_Click(object sender, EventArgs e) {
			listViewKeyboard.CollapseAll();
		}
		#endregion

		#region PreviewExts 系

		/// <summary>
		/// Inserts the picture, media and text groups and adds one item per configured extension.
		/// Each item's Name is set to the extension so it can be found with IndexOfKey.
		/// </summary>
		private void InitializePreviewExts() {
			lvPreviewExt.BeginUpdate();

			CollapsibleListView.CollapsibleListViewGroup pctGrp = lvPreviewExt.InsertGroup(LISTVIEWGROUPKEY_PREVIEW_PCT, ResOpt3[42], true, string.Empty);
			CollapsibleListView.CollapsibleListViewGroup mdaGrp = lvPreviewExt.InsertGroup(LISTVIEWGROUPKEY_PREVIEW_MDA, ResOpt3[43], true, string.Empty);
			CollapsibleListView.CollapsibleListViewGroup txtGrp = lvPreviewExt.InsertGroup(LISTVIEWGROUPKEY_PREVIEW_TXT, ResOpt3[44], true, string.Empty);



			// set ext on listview items
			foreach(string ext in Config.PreviewImageExtensions) {
				ListViewItem lvi = new ListViewItem(ext);
				lvi.Name = ext;
				lvi.Group = pctGrp.ListViewGroup;
				lvPreviewExt.Items.Add(lvi);
			}

			foreach(string ext in Config.PreviewMovieExtensions) {
				ListViewItem lvi = new ListViewItem(ext);
				lvi.Name = ext;
				lvi.Group = mdaGrp.ListViewGroup;
				lvPreviewExt.Items.Add(lvi);
			}

			foreach(string ext in Config.PreviewTextExtensions) {
				ListViewItem lvi = new ListViewItem(ext);
				lvi.Name = ext;
				lvi.Group = txtGrp.ListViewGroup;
				lvPreviewExt.Items.Add(lvi);
			}

			lvPreviewExt.EndUpdate();
		}

		/// <summary>
		/// Rebuilds the three Config extension lists from the current group contents and writes
		/// each as a ';'-terminated string. For example, .jpg and .png give ".jpg;.png;", and an
		/// empty group writes an empty string. rkUser must be open for writing.
		/// </summary>
		private void SavePreviewExts(RegistryKey rkUser) {
			Config.PreviewImageExtensions.Clear();
			Config.PreviewMovieExtensions.Clear();
			Config.PreviewTextExtensions.Clear();

			string strPCT = string.Empty;
			string strMDA = string.Empty;
			string strTXT = string.Empty;

			foreach(ListViewItem lvPCT in lvPreviewExt.Groups[LISTVIEWGROUPKEY_PREVIEW_PCT].Items) {
				Config.PreviewImageExtensions.Add(lvPCT.Name);
				strPCT += lvPCT.Name + ";";
			}

			foreach(ListViewItem lvMDA in lvPreviewExt.Groups[LISTVIEWGROUPKEY_PREVIEW_MDA].Items) {
				Config.PreviewMovieExtensions.Add(lvMDA.Name);
				strMDA += lvMDA.Name + ";";
			}

			foreach(ListViewItem lvTXT in lvPreviewExt.Groups[LISTVIEWGROUPKEY_PREVIEW_TXT].Items) {
				Config.PreviewTextExtensions.Add(lvTXT.Name);
				strTXT += lvTXT.Name + ";";
			}

			rkUser.SetValue("PreviewImageExtensions", strPCT);
			rkUser.SetValue("PreviewMovieExtensions", strMDA);
			rkUser.SetValue("PreviewTextExtensions", strTXT);
		}

		#endregion

		/// <summary>
		/// Shared by the choose and reset buttons. The chosen font is kept on the button itself,
		/// and any failure showing the dialog plays the Hand sound.
		/// </summary>
		private void btnPreviewFont_Click(object sender, EventArgs e) {
			if(sender == this.btnChoosePreviewFont) {
				// font picker
				try {
					using(FontDialog fd = new FontDialog()) {
						fd.Font = this.btnChoosePreviewFont.Font;
						fd.ShowEffects = false;
						fd.AllowVerticalFonts = false;

						if(DialogResult.OK == fd.ShowDialog()) {
							this.btnChoosePreviewFont.Font = fd.Font;
						}
					}
				} catch {
					SystemSounds.Hand.Play();
				}

			}
			else {
				// Setting Font to null makes the button fall back to its parent's font again.
				btnChoosePreviewFont.Font = null;		// reset
			}
		}

		private void btnPreviewAddExt_Click(object sender, EventArgs e) {
			// Strips spaces and ';', because ';' is the separator SavePreviewExts writes. It also
			// drops leading dots and lowercases the text. For example, " ..JP;G " becomes "jpg",
			// then ".jpg" below, provided sanitizing leaves it unchanged.
			string ext = PathString.SanitizeNameString(tbPreviewExt.Text).Replace(" ", string.Empty).Replace(";", string.Empty).TrimStart('.').ToLower();

			if(ext.Length > 0) {
				ext = "." + ext;

				// The radio buttons map to group indexes 0, 1 and 2. This assumes the groups sit
				// in picture, media, text order.
				int groupIdx = rbPreviewPicture.Checked ? 0 :
					rbPreviewMedia.Checked ? 1 :
					2;

				// Items are keyed by extension, so an existing extension is moved to the chosen
				// group instead of being added twice.
				int idx = lvPreviewExt.Items.IndexOfKey(ext);
				if(idx != -1) {
					// すでにリストに存在する
					// 異なるグループであれば移動
					int currentGroupIdx = lvPreviewExt.Groups.IndexOf(lvPreviewExt.Items[idx].Group);
					if(groupIdx != currentGroupIdx) {
						lvPreviewExt.Items[idx].Group = lvPreviewExt.Groups[groupIdx];
					}
					// 該当項目を選択
					lvPreviewExt.Items[idx].Selected = true;
					lvPreviewExt.EnsureVisible(idx);
				}
				else {
					// 新規な拡張子の場合はグループの末尾に追加
					ListViewItem lvi = new ListViewItem(ext);
					lvi.Group = lvPreviewExt.Groups[groupIdx];
					lvi.Name = ext;

					lvPreviewExt.Items.Add(lvi).Selected = true;
					lvPreviewExt.EnsureVisible(lvPreviewExt.Items.IndexOf(lvi));
				}
			}
			else {
				SystemSounds.Beep.Play();
				tbPreviewExt.SelectAll();
				tbPreviewExt.Focus();
			}
		}

		/// <summary>
		/// Removes the first selected item and moves the selection within the same group. It picks
		/// the item that slid into the removed slot, or otherwise the one before it. For example,
		/// removing index 2 of 3 selects index 1. Removing the only item selects nothing because
		/// idx is 0.
		/// </summary>
		private void btnPreviewRemoveExt_Click(object sender, EventArgs e) {
			if(lvPreviewExt.SelectedItems.Count > 0) {
				ListViewItem lvi = lvPreviewExt.SelectedItems[0];
				ListViewGroup group = lvi.Group;

				int idx = group.Items.IndexOf(lvi);
				lvPreviewExt.Items.Remove(lvi);

				if(group.Items.Count > idx) {
					group.Items[idx].Selected = true;
				}
				else if(group.Items.Count > idx - 1 && idx > 0) {
					group.Items[idx - 1].Selected = true;
				}
			}
		}

		/// <summary>
		/// Replaces the list with the built-in defaults, using the same group order of 0 picture, 1
		/// media and 2 text that the add handler assumes.
		/// </summary>
		private void btnPreviewExtDefault_Click(object sender, EventArgs e) {
			lvPreviewExt.BeginUpdate();
			lvPreviewExt.Items.Clear();

			// set ext on listview items
			foreach(string ext in ThumbnailTooltip.MakeDefaultImgExts()) {
				ListViewItem lvi = new ListViewItem(ext);
				lvi.Name = ext;
				lvi.Group = lvPreviewExt.Groups[0];
				lvPreviewExt.Items.Add(lvi);
			}

			foreach(string ext in ThumbnailTooltip.MakeDefaultMovExts()) {
				ListViewItem lvi = new ListViewItem(ext);
				lvi.Name = ext;
				lvi.Group = lvPreviewExt.Groups[1];
				lvPreviewExt.Items.Add(lvi);
			}

			foreach(string ext in ThumbnailTooltip.MakeDefaultTxtExts()) {
				ListViewItem lvi = new ListViewItem(ext);
				lvi.Name = ext;
				lvi.Group = lvPreviewExt.Groups[2];
				lvPreviewExt.Items.Add(lvi);
			}

			lvPreviewExt.EndUpdate();
		}

		/// <summary>
		/// Enter acts as the add button; marking it handled stops the key from reaching the text
		/// box.
		/// </summary>
		private void tbPreviewExt_KeyPress(object sender, KeyPressEventArgs e) {
			if(e.KeyChar == '\r') {
				this.btnPreviewAddExt.PerformClick();
				e.Handled = true;
			}
		}

		private void tbPreviewExt_TextChanged(object sender, EventArgs e) {
			btnPreviewAddExt.Enabled = !string.IsNullOrWhiteSpace(tbPreviewExt.Text);
		}

		private void lvPreviewExt_SelectedIndexChanged(object sender, EventArgs e) {
			btnPreviewRemoveExt.Enabled = (lvPreviewExt.SelectedItems.Count > 0);
		}

		/// <summary>
		/// Delete is always marked handled, but only removes when the remove button is enabled,
		/// which requires a selection.
		/// </summary>
		private void lvPreviewExt_KeyDown(object sender, KeyEventArgs e) {
			if(e.KeyCode == Keys.Delete) {
				if(btnPreviewRemoveExt.Enabled) {
					btnPreviewRemoveExt.PerformClick();
				}
				e.Handled = true;
			}
		}

		/// <summary>
		/// Shows the scaled volume rounded up; for example, a value of 55 gives 5.5, which is shown
		/// as "6%".
		/// </summary>
		private void trackBarPreviewVol_Scroll(object sender, EventArgs e) {
			int value = trackBarPreviewVol.Value;
			this.lblPreviewVol.Text = ResOpt3[46] + " : " + Math.Ceiling(value / 10d) + "%";
		}

		private void btnClearPreviewCache_Click(object sender, EventArgs e) {
			ThumbnailTooltip.ClearChache();
		}

		private void btnBrowseDesktopToolTitleImage_Click(object sender, EventArgs e) {
			using(OpenFileDialog ofd = new OpenFileDialog()) {
				ofd.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";
				ofd.FileName = tbDesktopToolTitleImage.Text;
				ofd.RestoreDirectory = true;
				ofd.Title = "Desktop Tool Menu Title Image";
				if(DialogResult.OK == ofd.ShowDialog()) {
					tbDesktopToolTitleImage.Text = ofd.FileName;
				}
			}
		}

		/// <summary>
		/// One handler for the four choose buttons; the sender picks which text box receives the
		/// file. An empty box starts the dialog in the Windows Media folder.
		/// </summary>
		private void btnChooseSounds_Click(object sender, EventArgs e) {
			TextBox selectedTextbox = null;

			if(sender == btnChooseCopySound) {
				selectedTextbox = tbCopySound;
			}
			else if(sender == btnChooseCutSound) {
				selectedTextbox = tbCutSound;
			}
			else if(sender == btnChoosePasteSound) {
				selectedTextbox = tbPasteSound;
			}
			else if(sender == btnChooseDeleteSound) {
				selectedTextbox = tbDeleteSound;
			}

			if(selectedTextbox != null) {
				using(OpenFileDialog op = new OpenFileDialog()) {
					op.Filter = "Wave Sound File|*.wav";
					op.RestoreDirectory = true;
					if(selectedTextbox.Text.Length == 0) {
						op.InitialDirectory = Environment.GetFolderPath(
							 Environment.SpecialFolder.Windows) + @"\Media";
					}
					op.FileName = selectedTextbox.Text;
					if(DialogResult.OK == op.ShowDialog(this)) {
						selectedTextbox.Text = op.FileName;
					}
				}
			}
		}

		/// <summary>
		/// The player is created on first use with a 3000 ms load timeout and reused afterwards.
		/// The navigation test reads the file path from the default value of the user's current
		/// navigating sound registry key.
		/// </summary>
		private void btnsPlaySounds_Click(object sender, EventArgs e) {
			// Initialize SoundPlayer
			if(soundPlayer == null) {
				soundPlayer = new SoundPlayer();
				soundPlayer.LoadTimeout = 3000;
			}

			string strFile = string.Empty;

			if(sender == btnPlayCopy) {
				strFile = tbCopySound.Text;
			}
			else if(sender == btnPlayCut) {
				strFile = tbCutSound.Text;
			}
			else if(sender == btnPlayPaste) {
				strFile = tbPasteSound.Text;
			}
			else if(sender == btnPlayDelete) {
				strFile = tbDeleteSound.Text;
			}
			else if(sender == btnTestPlayNavigationSound) {
				using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"AppEvents\Schemes\Apps\Explorer\Navigating\.Current")) {
					if(rk != null) {
						strFile = (rk.GetValue(string.Empty) as string);
					}
				}
			}

			// Empty paths are skipped, and load or play errors are swallowed so a bad sound path
			// stays silent.
			try {
				if(!string.IsNullOrEmpty(strFile)) {
					soundPlayer.SoundLocation = strFile;
					soundPlayer.Play();
				}
			} catch { }
		}

		private void btnExportSettings_Click(object sender, EventArgs e) {
			using(SaveFileDialog sfd = new SaveFileDialog()) {
				sfd.Filter = "Registry file (*.reg)|*.reg";
				sfd.RestoreDirectory = true;
				DateTime now = DateTime.Now;
				sfd.InitialDirectory = tbSaveSetting.Text;
				// The suggested file name is not zero-padded, so month 3 appears as "-3-".
				sfd.FileName = "EvbeTecSettings-" + now.Year + '-' + now.Month + '-' + now.Day + ".reg";
				if(DialogResult.OK == sfd.ShowDialog()) {
					// Writes the application's registry subtree to the chosen .reg file.
					RegistryUtil.Export(@"Software\Zenrabex\EvbeTec", sfd.FileName);
				}
			}
		}

		private void btnPayPal_Click(object sender, EventArgs e) {
			try {
				Process.Start(Resources_String.PayPalURL);
			} catch { }
		}

		private void btnBrowseSaveSetting_Click(object sender, EventArgs e) {
			using(FolderBrowserDialog fbd = new FolderBrowserDialog()) {
				fbd.SelectedPath = tbSaveSetting.Text;
				if(DialogResult.OK == fbd.ShowDialog()) {
					tbSaveSetting.Text = fbd.SelectedPath;
				}
			}
		}

		/// <summary>
		/// Cancel does nothing. No resets settings through LoadDefault but keeps user-created
		/// items. Yes also clears the group and application trees, removes every plugin and
		/// rebuilds the shortcut list.
		/// </summary>
		private void btnLoadDefaultSetting_Click(object sender, EventArgs e) {

			string[] caption = StringResources.Get("TabBar_Option_Dialogs");

			// MessageBox: デフォルト値での上書き
			DialogResult result = MessageBox.Show(this, caption[0], caption[1], MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

			if(result == DialogResult.Cancel) {
				return;
			}
			else if(result == DialogResult.No) {
				this.SuspendLayout();
				// ユーザ選択項目以外で初期化
				LoadDefault();
				this.ResumeLayout();
				this.Refresh();
			}
			else if(result == DialogResult.Yes) {
				this.SuspendLayout();
				LoadDefault();

				//ユーザ選択項目はコントロールごと初期化
				tnGroupsRoot.Nodes.Clear();
				tnRoot_UserApps.Nodes.Clear();

				// Clear existing plugins item
				List<PluginViewItem> lisPv = new List<PluginViewItem>();
				foreach(PluginViewItem pv in pluginView.PluginViewItems) {
					lisPv.Add(pv);
				}
				foreach(PluginViewItem pv in lisPv) {
					PluginAssembly pa = pv.PluingAssembly;
					pluginView.RemovePluginsRange(pa.PluginInformations.ToArray());
					DeletePluginAssembly(pa);
				}

				//ショートカットキー属性も初期化
				int[] ks_bak = Config.ShortcutKeys;
				Config.ShortcutKeys = Config.Default.ShortcutKeys;
				try {

					string[] actionnames = StringResources.Get("ShortcutKeys_ActionNames");
					string[] groups = StringResources.Get("ShortcutKeys_Groups");

					// initialize key shortcut panel------------------
					listViewKeyboard.BeginUpdate();
					listViewKeyboard.Items.Clear();

					CollapsibleListView.CollapsibleListViewGroup itemGrp;

					itemGrp = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_TABNAV, groups[0], true, string.Empty);
					AddShortcutKeyGroup(KeyShortcutGroup_TabAndNavigation, actionnames, itemGrp.ListViewGroup);

					itemGrp = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_WINBAR, groups[1], true, string.Empty);
					AddShortcutKeyGroup(KeyShortcutGroup_WindowAndToolbar, actionnames, itemGrp.ListViewGroup);

					itemGrp = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_MENU, groups[2], true, string.Empty);
					AddShortcutKeyGroup(KeyShortcutGroup_Menu, actionnames, itemGrp.ListViewGroup);

					itemGrp = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_EDIT, groups[3], true, string.Empty);
					AddShortcutKeyGroup(KeyShortcutGroup_Edit, actionnames, itemGrp.ListViewGroup);

					itemGrp = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_PREV, groups[4], true, string.Empty);
					AddShortcutKeyGroup(KeyShortcutGroup_Preview, actionnames, itemGrp.ListViewGroup);

					itemGrp = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_MISCS, groups[5], true, string.Empty);
					AddShortcutKeyGroup(KeyShortcutGroup_Miscs, actionnames, itemGrp.ListViewGroup);

				} finally {
					Config.ShortcutKeys = ks_bak;
				}

				listViewKeyboard.EndUpdate();

				this.ResumeLayout();
				this.Refresh();
			}
		}

		/// <summary>
		/// Clears the flags once, then disables the button since a second click would have nothing
		/// left to clear.
		/// </summary>
		private void btnClearNoDialogFlags_Click(object sender, EventArgs e) {
			Config.ClearNoDialogFlags();

			// disable my action
			btnClearNoDialogFlags.Enabled = false;
		}


		/// <summary>
		/// Centerize the paypal button align center.
		/// </summary>
		private void gpDon_Layout(object sender, LayoutEventArgs e) {
			// For example, a group 200 wide and a button 100 wide put the button at X=50.
			this.btnPayPal.Location = new Point((gpDon.Width - btnPayPal.Width) / 2, btnPayPal.Top);
		}

		/// <summary>
		/// Store the configuration value of setting autosave.
		/// </summary>
		/// <param name="rkUser">HKEY : EvbeTec</param>
		private void SaveAutoSaver(RegistryKey rkUser) {
			// The values are written to the registry and mirrored into SettingSaver so they take
			// effect without reloading. The decimal interval is truncated to int.
			rkUser.SetValue("ExportDirectory", tbSaveSetting.Text);
			rkUser.SetValue("ExportInterval", (int)lnSaveSettingInterval.Value);

			// Save folder path
			SettingSaver.DirectoryPath = tbSaveSetting.Text;
			// Save bakup interval day
			SettingSaver.IntervalDay = (int)lnSaveSettingInterval.Value;
		}

		private void brnViewStripesDefault_Click(object sender, EventArgs e) {

		}
	}
}
