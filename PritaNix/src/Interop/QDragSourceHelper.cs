/*
 * Runs a drag from a WinForms control while keeping the drop description and cursor in step with
 * the current effect. DoDragDrop subscribes an advise sink for the DropDescription format and
 * hooks GiveFeedback and QueryContinueDrag, then removes them all in a finally block even if the
 * drag throws. Two static dictionaries carry state between these calls. dicAdvisory maps each
 * control to its data object and sink, and dicFlags holds per-data-object DropDescriptionFlags
 * that the feedback handler and OnDataChanged read and write.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace PritaNix.Interop {
    internal static class QDragSourceHelper {
        private static Cursor cursorNone;

        public static DragDropEffects DoDragDrop(IDataObject dataObject, Control control, DragDropEffects allowedEffects) {
            RegisterSource(dataObject, control);
            try {
                return control.DoDragDrop(dataObject, allowedEffects);
            }
            finally {
                UnregisterSource(control);
            }
        }

        private static void RegisterSource(IDataObject dataObject, Control control) {
            FORMATETC format = ClipboardFormats.CreateDefaultFormat(ClipboardFormats.DropDescription, TYMED.TYMED_HGLOBAL);
            DropDescriptionAdviseSink sink = new DropDescriptionAdviseSink(dataObject);
            int token;
            // Events are hooked only when DAdvise succeeds with a non-zero token; otherwise the
            // drag runs with WinForms' own feedback, and UnregisterSource finds nothing to undo.
            if(MCR.SUCCEEDED(dataObject.DAdvise(ref format, 0, sink, out token)) && token != 0) {
                sink.ConnectionToken = token;
                // Indexer assignment replaces any earlier entry for the same control.
                dicAdvisory[control] = Tuple.Create(dataObject, sink);
                control.GiveFeedback += control_GiveFeedback;
                control.QueryContinueDrag += control_QueryContinueDrag;
            }
        }

        private static void UnregisterSource(Control control) {
            Tuple<IDataObject, DropDescriptionAdviseSink> tp;
            if(dicAdvisory.TryGetValue(control, out tp)) {
                IDataObject dataObject = tp.Item1;
                DropDescriptionAdviseSink sink = tp.Item2;
                // The sink is unadvised before the entries are removed. The flags entry is dropped
                // so that no state carries over to the next drag of the same data object.
                dataObject.DUnadvise(sink.ConnectionToken);
                control.GiveFeedback -= control_GiveFeedback;
                control.QueryContinueDrag -= control_QueryContinueDrag;
                dicAdvisory.Remove(control);
                dicFlags.Remove(dataObject);
            }
        }

        #region イベントハンドラ
        private static void control_GiveFeedback(object sender, GiveFeedbackEventArgs e) {
            Tuple<IDataObject, DropDescriptionAdviseSink> tp;
            if(dicAdvisory.TryGetValue((Control)sender, out tp)) {
                DefaultGiveFeedBack(tp.Item1, e);
            }
        }

        private static void control_QueryContinueDrag(object sender, QueryContinueDragEventArgs e) {
            // Only Escape is handled; any other key or button state leaves the action WinForms
            // chose.
            if(e.EscapePressed) {
                e.Action = DragAction.Cancel;
            }
        }

        /// <summary>
        /// Marks the data object so that the next feedback invalidates the drag window; it has no
        /// effect for a data object with no entry in dicFlags.
        /// </summary>
        public static void OnDataChanged(IDataObject dataObject) {
            DropDescriptionFlags flags;
            if(dicFlags.TryGetValue(dataObject, out flags)) {
                flags |= DropDescriptionFlags.InvalidateRequired;
                dicFlags[dataObject] = flags;
            }
        }
        #endregion

        [Flags]
        private enum DropDescriptionFlags {
            /// <summary>
            /// IsDefault means this class maintains the description from the effect;
            /// InvalidateRequired asks the next feedback to refresh the drag window.
            /// </summary>
            None = 0,
            IsDefault = 1,
            InvalidateRequired = 2
        }

        private static void DefaultGiveFeedBack(IDataObject dataObject, GiveFeedbackEventArgs e) {
            // Every exception is swallowed so that feedback never throws into the drag loop.
            try {
                e.UseDefaultCursors = true;
                if(dataObject != null) {
                    bool dropDescriptionRequired = false;

                    // The first byte of the IsShowingLayered data is read as a boolean. When it is
                    // true the default cursors are turned off, with an empty cursor for no effect
                    // or Scroll and the arrow otherwise.
                    using(GlobalMemoryObject gmo = dataObject.Extract(ClipboardFormats.IsShowingLayered)) {
                        if(gmo != null && gmo.Pointer != IntPtr.Zero) {
                            int size = gmo.Size;
                            byte[] buf = new byte[size];
                            Marshal.Copy(gmo.Pointer, buf, 0, size);
                            using(MemoryStream ms = new MemoryStream(buf))
                            using(BinaryReader br = new BinaryReader(ms))
                                if(br.ReadBoolean()) {
                                    e.UseDefaultCursors = false;
                                    if(e.Effect == 0 || e.Effect == DragDropEffects.Scroll) {
                                        Cursor.Current = CursorNone;
                                    }
                                    else {
                                        Cursor.Current = Cursors.Arrow;
                                    }
                                }
                        }
                    }
                    // ドロップ説明の更新

                    DropDescriptionFlags flags = GetFlagsFor(dataObject);

                    DROPDESCRIPTION dd;
                    bool hasDropDescription = dataObject.TryGetDropDescription(out dd);

                    // With no description on the data object, the class takes over and treats the
                    // description as its own.
                    if(!hasDropDescription)
                        flags |= DropDescriptionFlags.IsDefault;

                    // IsDefaultが載っているときはドロップ説明を更新する
                    if(flags.HasFlag(DropDescriptionFlags.IsDefault)) {
                        dropDescriptionRequired = true;
                    }

                    // The drag window is refreshed when a refresh was requested, and on every
                    // feedback while a description that this class does not maintain is in place;
                    // the request flag is then cleared.
                    if(flags.HasFlag(DropDescriptionFlags.InvalidateRequired) || !flags.HasFlag(DropDescriptionFlags.IsDefault)) {
                        dataObject.InvalidateDragWindow();
                        flags &= ~DropDescriptionFlags.InvalidateRequired;
                        SetFlagsFor(dataObject, flags);
                    }

                    //フラグがたっていた、かつ説明と効果が食い違っているとき
                    if(dropDescriptionRequired && e.Effect != (DragDropEffects)dd.type) {
                        switch(e.Effect) {
                            case DragDropEffects.Copy:
                                dataObject.SetDropDescription(new DROPDESCRIPTION {
                                    type = DROPIMAGETYPE.COPY,
                                    szMessage = StringResources.Copy,
                                    szInsert = string.Empty
                                });
                                break;
                            case DragDropEffects.Move:
                                dataObject.SetDropDescription(new DROPDESCRIPTION {
                                    type = DROPIMAGETYPE.MOVE,
                                    szMessage = StringResources.Move,
                                    szInsert = string.Empty
                                });
                                break;
                            case DragDropEffects.Link:
                                dataObject.SetDropDescription(new DROPDESCRIPTION {
                                    type = DROPIMAGETYPE.LINK,
                                    szMessage = StringResources.Link,
                                    szInsert = string.Empty
                                });
                                break;
                            case DragDropEffects.Scroll:
                                dataObject.SetDropDescription(new DROPDESCRIPTION {
                                    type = DROPIMAGETYPE.INVALID
                                });
                                break;
                            case DragDropEffects.None:
                                dataObject.SetDropDescription(new DROPDESCRIPTION {
                                    type = DROPIMAGETYPE.NONE
                                });
                                break;
                        }
                        // IsDefault is not cleared anywhere in this class, so later changes of
                        // effect keep rewriting the description. InvalidateRequired makes the next
                        // feedback refresh the window and clear that flag. For example, a first
                        // Move feedback with no description sets the Move text, and the second
                        // feedback invalidates the window.
                        flags |= DropDescriptionFlags.IsDefault | DropDescriptionFlags.InvalidateRequired;
                        SetFlagsFor(dataObject, flags);
                    }
                }
            }
            catch(Exception) {
            }
        }

        private static void SetFlagsFor(IDataObject dataObject, DropDescriptionFlags flags) {
            dicFlags[dataObject] = flags;
        }

        private static DropDescriptionFlags GetFlagsFor(IDataObject dataObject) {
            DropDescriptionFlags dds;
            if(dicFlags.TryGetValue(dataObject, out dds)) {
                return dds;
            }
            return DropDescriptionFlags.None;
        }

        public static bool NotFileDragDrop { get; set; }

        /// <summary>
        /// Built once from the image resource with hotspot (0, 0) and kept for the life of the
        /// process; the source bitmap is disposed after the cursor is made.
        /// </summary>
        private static Cursor CursorNone {
            get {
                if(cursorNone == null) {
                    using(Bitmap bmpNone = Resources_Image.cursorNone) {
                        cursorNone = new Cursor(Graphic.CreateCursor(bmpNone, 0, 0));
                    }
                }
                return cursorNone;
            }
        }

        #region 変数
        /// <summary>
        /// Keyed by the control that started the drag; an entry exists only between a successful
        /// RegisterSource and the matching UnregisterSource.
        /// </summary>
        private static IDictionary<Control, Tuple<IDataObject, DropDescriptionAdviseSink>> dicAdvisory = new Dictionary<Control, Tuple<IDataObject, DropDescriptionAdviseSink>>();
        /// <summary>
        /// Keyed by data object; SetFlagsFor creates entries during feedback and UnregisterSource
        /// removes them.
        /// </summary>
        private static IDictionary<IDataObject, DropDescriptionFlags> dicFlags = new Dictionary<IDataObject, DropDescriptionFlags>();
        #endregion
    }
}
