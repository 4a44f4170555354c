/*
 * Wraps a rebar window together with its IBandSite. The menu band is found by reading each band's
 * ID and asking the band site for an IMenuBand object for that ID. That search gives the index
 * used to show or hide the band and to test its visibility. The other members are thin
 * rebar-message helpers for band index, width, borders, margins and trailing space.
 */
using System;
using PritaNix.Interop;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace PritaNix
{
    internal sealed class Rebar
    {
        private IBandSite site;

        public Rebar(IBandSite site, IntPtr hwndRebar)
        {
            this.site = site;
            this.Handle = hwndRebar;
        }

        public void Uninitialize()
        {
            this.Handle = IntPtr.Zero;
            this.site = null;
        }

        public IntPtr Handle { get; private set; }

        /// <summary>
        /// The finally block releases the COM object on every path, including a successful return.
        /// An exception or a null site gives false.
        /// </summary>
        public unsafe bool IsMenuBand(REBARBANDINFO* bandInfo)
        {
            object punk = null;
            try
            {
                return ((site != null) && MCR.SUCCEEDED(site.GetBandObject(bandInfo->wID, COMGUIDS.IID_IMenuBand, out punk)));
            }
            catch
            {
            }
            finally
            {
                if(punk != null)
                {
                    Marshal.ReleaseComObject(punk);
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing when no band is a menu band. A mask of 0 still requests the ID, because
        /// TryGetMenuBandInfo always adds it.
        /// </summary>
        public void ShowMenuBar(bool fShow)
        {
            REBARBANDINFO rbi;
            int index;
            if (this.TryGetMenuBandInfo(0, out rbi, out index))
            {
                PInvoke.SendMessage(Handle, RB.SHOWBAND, index, fShow ? 1 : 0);
            }
        }

        public bool IsMenuBarVisible
        {
            get
            {
                REBARBANDINFO rbi;
                int index;
                // The child window is requested so that its visibility can be checked.
                return (TryGetMenuBandInfo(RBBIM.CHILD, out rbi, out index) && PInvoke.IsWindowVisible(rbi.hwndChild));
            }
        }

        /// <summary>
        /// Returns the first band, in index order, that IsMenuBand accepts, with its info and
        /// index; otherwise a default struct and -1. cbSize must be set for RB_GETBANDINFO, and the
        /// ID is always requested because IsMenuBand reads wID.
        /// </summary>
        private unsafe bool TryGetMenuBandInfo(RBBIM fMask, out REBARBANDINFO rbi, out int index)
        {
            int bandCount = (int)PInvoke.SendMessage(Handle, RB.GETBANDCOUNT, IntPtr.Zero, IntPtr.Zero);
            REBARBANDINFO bandInfo = new REBARBANDINFO();
            bandInfo.cbSize = sizeof(REBARBANDINFO);
            bandInfo.fMask = fMask | RBBIM.ID;
            REBARBANDINFO* b = &bandInfo;
            for(int i = 0; i < bandCount; i++)
            {
                PInvoke.SendMessage(Handle, RB.GETBANDINFO, (void*)i, b);
                if (this.IsMenuBand(b))
                {
                    rbi = bandInfo;
                    index = i;
                    return true;
                }
            }
            rbi = default(REBARBANDINFO);
            index = -1;
            return false;
        }

        /// <summary>
        /// RB_IDTOINDEX gives -1 for an unknown ID.
        /// </summary>
        public int IDToIndex(int id) => (int)PInvoke.SendMessage(Handle, RB.IDTOINDEX, id, 0);

        public unsafe int GetBandWidth(int index)
        {
            REBARBANDINFO bandInfo = new REBARBANDINFO();
            bandInfo.cbSize = sizeof(REBARBANDINFO);
            // Only the size is requested, so cx is the only field filled in.
            bandInfo.fMask = RBBIM.SIZE;
            REBARBANDINFO* b = &bandInfo;
            PInvoke.SendMessage(Handle, RB.GETBANDINFO, (void*)index, b);
            return bandInfo.cx;
        }

        public void SetBandWidth(int index, int width) => PInvoke.SendMessage(Handle, RB.SETBANDWIDTH, index, width);

        public Rectangle Bounds => PInvoke.GetWindowRect(Handle);

        public unsafe int GetBorderWidth(int index)
        {
            RECT rect = new RECT();
            RECT* b = &rect;
            // RB_GETBANDBORDERS fills a RECT of border sizes; only the left one is returned.
            PInvoke.SendMessage(Handle, RB.GETBANDBORDERS, (void*)index, b);
            return rect.left;
        }

        public unsafe Padding GetMargins()
        {
            MARGINS margins = new MARGINS();
            MARGINS* b = &margins;
            // Margins shared by all bands; no band index is sent.
            PInvoke.SendMessage(Handle, RB.GETBANDMARGINS, null, b);
            return new Padding(margins.cxLeftWidth, margins.cyTopHeight, margins.cxRightWidth, margins.cyBottomHeight);
        }

        /// <summary>
        /// Space from the band's right edge to the rebar's right edge: a rebar 1000 px wide with a
        /// band ending at 700 gives 300.
        /// </summary>
        public unsafe int GetTailingWidthOfBand(int index)
        {
            RECT rect = new RECT();
            RECT* b = &rect;
            PInvoke.SendMessage(Handle, RB.GETRECT, (void*)index, b);
            return (Bounds.Width - rect.right);
        }

    }
}
