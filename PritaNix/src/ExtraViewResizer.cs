/*
 * Keeps the two extra view bars in proportion to the Explorer window while it resizes, unless the
 * ExtraViewNoKeepViewRatio setting is on. The second view bar follows the window height and the
 * third follows the width. On a normal resize each bar's current size is scaled by the new/old
 * ratio. On init the ratios are read instead from the "Volatile" key under the user root,
 * defaulting to 0.3.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PritaNix
{
    internal sealed class ExtraViewResizer
    {
        public ExtraViewResizer(ExplorerManager explorerManager)
        {
            this.ExplorerManager = explorerManager;
        }

        /// <summary>
        /// When fAllowInvisible or fInit is set, bars are checked for availability rather than
        /// visibility, so hidden bars are resized too.
        /// </summary>
        public void OnExplorerResizing(Size sizeNew, Size sizeOld, bool fAllowInvisible, bool fInit)
        {
            if (!Config.Bool(Scts.ExtraViewNoKeepViewRatio))
            {
                if((fAllowInvisible | fInit) ? this.ExplorerManager.Toolbars.IsSecondViewBarAvailable : this.ExplorerManager.Toolbars.IsSecondViewBarVisible)
                {
                    // A zero old height would divide by zero in the proportional scaling below, so
                    // that bar is left unchanged.
                    if (sizeOld.Height != 0)
                    {
                        bool fRestored = false;
                        if (fInit)
                        {
                            using(var hKey = RegistryUtil.OpenUserRoot("Volatile", false, false))
                            {
                                if(hKey != null)
                                {
                                    // The stored ratio is applied to the new height: a height of
                                    // 800 with the 0.3 default gives a preferred size of 240.
                                    float ratio2nd = Config.StringToSingle(hKey.GetValue("ExtraViewWidthRatio2nd") as string, 0.3f);
                                    this.ExplorerManager.Toolbars.SecondViewBar.BaseBarPreferredSize = QMath.Round((float)sizeNew.Height * ratio2nd);
                                    fRestored = true;
                                }
                            }
                        }
                        // Used when not initializing, or when the registry key could not be
                        // opened.
                        if (!fRestored)
                        {
                            // Example: a 200 px bar with the height going from 600 to 900 gets 200
                            // × 1.5 = 300.
                            this.ExplorerManager.Toolbars.SecondViewBar.BaseBarPreferredSize = QMath.Round((float)this.ExplorerManager.Toolbars.SecondViewBar.BaseBarSize * ((float)sizeNew.Height / (float)sizeOld.Height));
                        }
                    }
                }
                if ((fAllowInvisible | fInit) ? this.ExplorerManager.Toolbars.IsThirdViewBarAvailable : this.ExplorerManager.Toolbars.IsThirdViewBarVisible)
                {
                    if (sizeOld.Width != 0)
                    {
                        if (fInit)
                        {
                            using(var hKey = RegistryUtil.OpenUserRoot("Volatile", false, false))
                            {
                                if(hKey != null)
                                {
                                    float ratio3rd = Config.StringToSingle(hKey.GetValue("ExtraViewWidthRatio3rd") as string, 0.3f);
                                    this.ExplorerManager.Toolbars.ThirdViewBar.BaseBarPreferredSize = QMath.Round(sizeNew.Width * ratio3rd);
                                    // Returning skips the proportional update below. The third bar
                                    // is handled last, so nothing else is skipped.
                                    return;
                                }
                            }
                        }
                        // Same proportional scaling as the second bar, using the width instead of
                        // the height.
                        this.ExplorerManager.Toolbars.ThirdViewBar.BaseBarPreferredSize = QMath.Round((float)this.ExplorerManager.Toolbars.ThirdViewBar.BaseBarSize * ((float)sizeNew.Width / (float)sizeOld.Width));
                    }
                }
            }
        }

        ExplorerManager ExplorerManager { get; set; }
    }
}
