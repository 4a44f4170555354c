using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The context menu of the bars, drawn by the renderer of the chosen menu style.
    /// </summary>
    internal sealed class ContextMenuStripEx : ContextMenuStrip, IToolStripWithRenderingOptions {
        public ContextMenuStripEx(IContainer container) : base() {
            if(container != null) {
                container.Add(this);
            }
            Renderer = RendererProvider.Renderer;
        }

        /// <summary>
        /// A menu of check items shows the check margin, a menu of items with images the image
        /// margin.
        /// </summary>
        public ContextMenuStripEx(IContainer container, bool fShowCheckMargin, bool fShowImageMargin) : this(container) {
            ShowCheckMargin = fShowCheckMargin;
            ShowImageMargin = fShowImageMargin;
        }

        public static ContextMenuStripEx Create(IContainer container, IEnumerable<ToolStripItem> items) {
            var menu = new ContextMenuStripEx(container);
            menu.Items.AddRange(items.ToArray());
            return menu;
        }

        public bool UsePrefix { get; set; }

        public bool ExpandTabs { get; set; }

        /// <summary>
        /// True while the menu was opened by the keyboard.
        /// </summary>
        public bool ByKey { get; set; }

        public byte Alpha {
            get { return (byte)Math.Round(Opacity * 255); }
            set { Opacity = value / 255.0; }
        }

        /// <summary>
        /// True while the menu holds only the placeholder that is replaced when it first opens.
        /// </summary>
        public bool OnlyDummyItem {
            get { return Items.Count == 1 && string.IsNullOrEmpty(Items[0].Text); }
        }

        public void AddRange(ToolStripItem[] items) {
            Items.AddRange(items);
        }
    }
}
