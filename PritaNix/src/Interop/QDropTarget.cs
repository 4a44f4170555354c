/*
 * Registers a WinForms control's window as an OLE drop target and turns the native drop callbacks
 * into .NET events, optionally driving the shell's drop-target helper for drag images. OLE calls
 * OleDragEnter, then OleDragOver repeatedly, then OleDragLeave or OleDrop. The data object, last
 * effect, key state and item counts are cached at enter and reset at the end, because later
 * callbacks lack the data object or need earlier results. When a Drop handler lets the drop go on,
 * it is carried out here, either as a shell file operation or by replaying the drag into the
 * target item's own drop target.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace PritaNix.Interop
{
    using Direct = DragDropEffects;
    using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

    #region _IDropTarget
    /// <summary>
    /// Declares the native drop-target interface under the same IID as COMGUIDS.IID_IDropTarget.
    /// COM calls methods by vtable position, so these four must keep this order. PreserveSig
    /// returns the HRESULT instead of throwing.
    /// </summary>
    [ComVisible(false), ComImport, Guid("00000122-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IDropTarget
    {
        [PreserveSig]
        int OleDragEnter(
            [In, MarshalAs(UnmanagedType.Interface)] IDataObject pDataObj,
            [In, MarshalAs(UnmanagedType.U4)] int grfKeyState,
            [In] POINT pt,
            [In, Out] ref DragDropEffects pdwEffect
            );
        [PreserveSig]
        int OleDragOver(
            [In, MarshalAs(UnmanagedType.U4)] int grfKeyState,
            [In] POINT pt,
            [In, Out] ref DragDropEffects pdwEffect
            );
        [PreserveSig]
        int OleDragLeave();
        [PreserveSig]
        int OleDrop(
            [In, MarshalAs(UnmanagedType.Interface)] IDataObject pDataObj,
            [In, MarshalAs(UnmanagedType.U4)] int grfKeyState,
            [In] POINT pt,
            [In, Out] ref DragDropEffects pdwEffect
            );
    }
    #endregion

    #region QDropTarget
    // Simple DropTarget wrapper implementation
    internal sealed class QDropTarget : _IDropTarget, IDisposable
    {
        #region Private Fields
        private IntPtr hwnd = IntPtr.Zero;
        private bool disposed;
        // Cache for OleDragLeave
        private IDataObject dataObject;
        private DragDropEffects lastEffect;
        private Int32 lastKeyState;
        /// <summary>
        /// -1 means not counted; they are set in OleDragEnter only for countable formats and are
        /// then handed to the DragOver and Drop handlers.
        /// </summary>
        private int nFolderCount, nItemCount;
        #endregion

        #region Public Consts
        public const string GROUP_PREFIX = "EvbeTecGroup:";
        #endregion

        #region Public Events
        public event EventHandler<QDragEventArgs> DragEnter, DragOver, Drop, AfterDrop;
        public event EventHandler DragLeave;
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// Initialize a DropTarget instance
        /// </summary>
        /// <param name="ctrl">The targeting control</param>
        /// <param name="fUseDropTargetHelper">Using IDropTargetHelper or not</param>
        public QDropTarget(Control ctrl, bool fUseDropTargetHelper = false)
        {
            this.hwnd = ctrl.Handle;
            fUseHelper = fUseDropTargetHelper;

            // Register the ctrl as an OLE drop target
            PInvoke.RegisterDragDrop(hwnd, this);
        }
        ~QDropTarget()
        {
            Dispose(false);
        }
        #endregion

        #region IDispose Implementation
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The flag makes repeat calls no-ops, and clearing hwnd keeps RevokeDragDrop to a single
        /// call.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
                if (hwnd != IntPtr.Zero)
                {
                    PInvoke.RevokeDragDrop(hwnd);
                    hwnd = IntPtr.Zero;
                }
            }
        }
        #endregion

        #region _IDropTarget Implementation
        public int OleDragEnter(IDataObject pDataObj, int grfKeyState, POINT pt, ref DragDropEffects pdwEffect)
        {
            if (fUseHelper)
            {
                try
                {
                    // Created once per drag and disposed in OleDragLeave or OleDrop; failures are
                    // ignored, so the drag still works, just without helper images.
                    if (dragDropHelper == null)
                    {
                        dragDropHelper = new QDragDropHelper();
                    }
                    POINT tmp = new POINT(pt.x, pt.y);
                    dragDropHelper.DropTargetHelper.DragEnter(hwnd, pDataObj, ref tmp, (int)pdwEffect);
                }
                catch (Exception) { }
            }
            dataObject = pDataObj;
            nItemCount = nFolderCount = -1;
            fDescriptionChanged = false;
            // Without a DragEnter handler the drag is accepted as a link, but lastEffect keeps its
            // reset value, None.
            if (this.DragEnter != null)
            {
                try
                {
                    QDragEventArgs e = new QDragEventArgs(pDataObj, grfKeyState, pt.x, pt.y, pdwEffect, Direct.None);
                    DragEnter(this, e);
                    // Returned to OLE and also remembered, because OleDragOver without a handler,
                    // and OleDrop, report it again.
                    pdwEffect = e.Effect;
                    lastEffect = e.Effect;

                    ushort format;
                    // Counting runs once per drag rather than on every move, since it may resolve
                    // shortcuts; it is skipped if the handler cleared Continue.
                    if (e.Continue && pDataObj.QueryDataFormats(new[] { ClipboardFormats.ShellIDList, ClipboardFormats.CF_HDROP, ClipboardFormats.Tab, ClipboardFormats.TabInternal }, out format))
                    {
                        GetSourceInfo(pDataObj, format, e);
                        nItemCount = e.ItemCount;
                        nFolderCount = e.FolderCount;
                    }
                }
                catch (Exception) { }
            }
            else
            {
                // Default behavior
                pdwEffect = DragDropEffects.Link;
            }
            return HResult.Ok;
        }

        public int OleDragOver(int grfKeyState, POINT pt, ref DragDropEffects pdwEffect)
        {
            try
            {
                if (fUseHelper)
                {
                    POINT tmp = new POINT(pt.x, pt.y);
                    // dragDropHelper is created only in OleDragEnter; if it is null here, the
                    // resulting exception is caught and ignored.
                    dragDropHelper.DropTargetHelper.DragOver(ref tmp, (int)pdwEffect);
                }
            }
            catch (Exception) { }

            // Kept because the key state OLE passes to OleDrop lacks the mouse button bits once
            // the button is up; OleDrop merges them back from this value.
            lastKeyState = grfKeyState;
            if (this.DragOver != null)
            {
                try
                {
                    QDragEventArgs e = new QDragEventArgs(dataObject, grfKeyState, pt.x, pt.y, pdwEffect, lastEffect);
                    e.ItemCount = nItemCount;
                    e.FolderCount = nFolderCount;
                    this.DragOver(this, e);
                    pdwEffect = e.Effect;
                    lastEffect = e.Effect;
                    // Lets OleDragLeave know that a handler set a drop description which must be
                    // cleared.
                    fDescriptionChanged = e.DropDescriptionIsChanged;
                }
                catch (Exception) { }
            }
            else
            {
                // Without a DragOver handler, the effect last chosen by a handler is repeated.
                pdwEffect = lastEffect;
            }

            return HResult.Ok;
        }

        public int OleDragLeave()
        {
            if (fUseHelper)
            {
                try
                {
                    if (dragDropHelper.DropTargetHelper != null)
                    {
                        dragDropHelper.DropTargetHelper.DragLeave();
                    }
                    dragDropHelper.Dispose();
                    dragDropHelper = null;
                }
                catch (Exception) { }
            }

            if (this.DragLeave != null)
            {
                try
                {
                    DragLeave(this, EventArgs.Empty);
                }
                catch (Exception) { }
            }

            // A description of type INVALID clears the one a handler set, so it does not stay on
            // the drag image after the cursor leaves.
            if (fDescriptionChanged)
            {
                DROPDESCRIPTION dd = new DROPDESCRIPTION
                {
                    type = DROPIMAGETYPE.INVALID
                };
                dataObject.SetDropDescription(dd);
            }
            // Must come after SetDropDescription above, which still uses the cached object.
            QMarshal.FinalReleaseComObject(dataObject);
            dataObject = null;
            lastKeyState = 0;
            lastEffect = Direct.None;
            nItemCount = nFolderCount = -1;
            fDescriptionChanged = false;

            return HResult.Ok;
        }

        public int OleDrop(IDataObject pDataObj, int grfKeyState, POINT pt, ref DragDropEffects pdwEffect)
        {
            if (fUseHelper)
            {
                try
                {
                    POINT tmp = new POINT(pt.x, pt.y);
                    if (dragDropHelper.DropTargetHelper != null)
                    {
                        dragDropHelper.DropTargetHelper.Drop(pDataObj, ref tmp, (int)pdwEffect);
                    }
                    dragDropHelper.Dispose();
                    dragDropHelper = null;
                }
                catch (Exception) { }
            }

            try
            {
                // Nothing is done when no effect is allowed or nobody handles Drop; the outer
                // finally still releases the data.
                if (pdwEffect == Direct.None || this.Drop == null)
                {
                    return HResult.Ok;
                }

                // The mask 0x13 keeps the MK_LBUTTON, MK_RBUTTON and MK_MBUTTON bits from the last
                // DragOver. For example, a right-button drag with Ctrl last reported 0x0A, but the
                // drop reports only 0x08. Then 0x08 | (0x0A & 0x13) gives 0x0A again, so handlers
                // can tell it was a right-button drop.
                QDragEventArgs e = new QDragEventArgs(pDataObj, grfKeyState | (lastKeyState & 0x13), pt.x, pt.y, pdwEffect, lastEffect);
                try
                {
                    e.ItemCount = nItemCount;
                    e.FolderCount = nFolderCount;
                    this.Drop(this, e);
                }
                catch (Exception) { }

                // A handler that clears Continue has handled the drop itself; its Effect is
                // returned and AfterDrop is not raised.
                if (!e.Continue)
                {
                    pdwEffect = e.Effect;
                    return HResult.Ok;
                }

                try
                {
                    using (ShellItem targetItem = new ShellItem(e.TargetIDL, false))
                    {
                        if (targetItem.Available && targetItem.IsDropTarget)
                        {
                            DragDropEffects eff;
                            // File-system folders go through this program's own file operation
                            // only when CopyCreationTime or LogFileOperations is enabled;
                            // otherwise the folder's shell drop target below takes the drop.
                            if (targetItem.IsFolder && targetItem.IsFileSystem && (Config.Bool(Scts.CopyCreationTime) || Config.Bool(Scts.LogFileOperations)))
                            {
                                if (!ShellMethods.CanDropTo(pDataObj, targetItem, e.KeyState, e.AllowedEffect, out eff, true))
                                {
                                    pdwEffect = Direct.None;
                                    return HResult.Ok;
                                }
                                // Cleared before the operation, so if the copy throws, the catch
                                // below leaves None as the result seen by OLE and AfterDrop.
                                pdwEffect = Direct.None;
                                // Links are not made through ShellFileOperation; a second
                                // CanDropTo call with its last argument false decides, and Link is
                                // reported only when it succeeds.
                                if (eff == Direct.Link)
                                {
                                    if (ShellMethods.CanDropTo(pDataObj, targetItem, e.KeyState, e.AllowedEffect, out eff, false))
                                    {
                                        pdwEffect = Direct.Link;
                                    }
                                    return HResult.Ok;
                                }
                                var sia = pDataObj.ToShellItemArray();
                                try
                                {
                                    // The first argument is true only for a Copy effect, so a Move
                                    // or any other effect passes false.
                                    ShellFileOperation.Copy(sia, targetItem,
                                        new ShellFileOperationArgs(eff == Direct.Copy, ShellFileOperation.DefaultPostOperationsCallback, null, OperationLogger.LogSite.DragDrop, FileOperationCollision.Default));
                                    pdwEffect = eff;
                                    return HResult.Ok;
                                }
                                finally
                                {
                                    if (sia != null)
                                        Marshal.ReleaseComObject(sia);
                                }
                            }

                            _IDropTarget dropTarget = targetItem.DropTarget;
                            if (dropTarget != null)
                            {
                                // OLE expects DragEnter and DragOver before Drop, so the drag is
                                // replayed into the target's drop target. Each step gets a fresh
                                // copy of pdwEffect, so only the final OleDrop writes the real
                                // result back.
                                DragDropEffects effect = pdwEffect;
                                if (HResult.Ok == dropTarget.OleDragEnter(pDataObj, e.KeyState, pt, ref effect))
                                {
                                    effect = pdwEffect;
                                    if (HResult.Ok == dropTarget.OleDragOver(e.KeyState, pt, ref effect))
                                    {
                                        // 0x2C keeps only MK_SHIFT, MK_CONTROL and MK_ALT,
                                        // dropping the button bits merged in above, so 0x0A from
                                        // the earlier example becomes 0x08. The target's own
                                        // HRESULT is returned after the finally blocks run.
                                        return dropTarget.OleDrop(pDataObj, e.KeyState & 0x2C, pt, ref pdwEffect);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception) { }
                finally
                {
                    if (AfterDrop != null)
                    {
                        // Raised on every path once a handler left Continue set, including the
                        // early returns above. It carries no data object and passes the final
                        // pdwEffect where other calls pass the last effect.
                        AfterDrop(this, new QDragEventArgs(null, grfKeyState, pt.x, pt.y, Direct.None, pdwEffect));
                    }
                }
            }
            finally
            {
                // The data object given to OleDrop is fully released, while the one cached at
                // DragEnter loses only one reference.
                QMarshal.FinalReleaseComObject(pDataObj);
                if (dataObject != null)
                {
                    QMarshal.ReleaseComObject(dataObject);
                    dataObject = null;
                }
                lastKeyState = 0;
                lastEffect = Direct.None;
                nItemCount = nFolderCount = -1;
            }

            return HResult.Ok;
        }
        /// <summary>
        /// Fills e.ItemCount and e.FolderCount from the dragged data. Exceptions are not caught
        /// here but in OleDragEnter, which then leaves the cached counts at -1.
        /// </summary>
        private static void GetSourceInfo(IDataObject dataObject, ushort format, QDragEventArgs e)
        {
            if (format == ClipboardFormats.ShellIDList || format == ClipboardFormats.CF_HDROP)
            {
                object o = null;
                try
                {
                    if (PInvoke.SHCreateShellItemArrayFromDataObject(dataObject, COMGUIDS.IID_IShellItemArray, out o) == HResult.Ok)
                    {
                        var sia = o as IShellItemArray;
                        if (sia != null && sia.GetCount(out int count) == HResult.Ok)
                        {
                            e.ItemCount = count;
                            for (int i = 0; i < count; i++)
                            {
                                IShellItem item = null;
                                try
                                {
                                    // Items whose fetch or attribute query fails still count
                                    // toward ItemCount but never toward FolderCount.
                                    if (sia.GetItemAt(i, out item) == HResult.Ok && MCR.SUCCEEDED(item.GetAttributes(SFGAO.LINK | SFGAO.FOLDER, out var attrs)))
                                    {
                                        if (attrs.HasFlag(SFGAO.FOLDER))
                                        {
                                            e.FolderCount++;
                                        }
                                        else if (attrs.HasFlag(SFGAO.LINK))
                                        {
                                            // A shortcut counts as a folder only when it resolves
                                            // to one; resolution is silent, so no dialog
                                            // interrupts the drag.
                                            using (ShellItem shi = new ShellItem(item.GetIDList(), true))
                                            using (ShellItem resolved = shi.ResolveLink(IntPtr.Zero, ResolveOption.Silent, 200))
                                            {
                                                if (resolved.IsFolder)
                                                {
                                                    e.FolderCount++;
                                                }
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    // Runs on every pass even if GetItemAt failed, since
                                    // QMarshal.ReleaseComObject ignores null.
                                    QMarshal.ReleaseComObject(item);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    QMarshal.ReleaseComObject(o);
                }
                return;
            }

            // Tabs count as a single folder
            if (format == ClipboardFormats.Tab || format == ClipboardFormats.TabInternal)
            {
                e.ItemCount = e.FolderCount = 1;
                return;
            }

            // Anything else are handled as "Item(s)"
            e.ItemCount = 1;
            e.FolderCount = 0;
        }

        /// <summary>
        /// Switch that controls whether COM service <c>IDropTargetHelper</c> used in this wrapper.
        /// </summary>
        public bool UseHelper { get => fUseHelper; set => fUseHelper = value; }

        #endregion
        private QDragDropHelper dragDropHelper;
        private bool fUseHelper, fDescriptionChanged;
    }
    #endregion
}
