/*
 * Provides a COM drop target that turns dropped shell items into quoted path arguments for an
 * external setter program, and a disposable wrapper that keeps one copy of a struct in unmanaged
 * memory. The two types are independent: the drop target does its work only on drop, and the
 * wrapper frees its block on Dispose or on finalization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;
using System.Reflection.Emit;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.XPath;
using Clipboard = System.Windows.Forms.Clipboard;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using QTPlugin.Interop;
using Size = System.Drawing.Size;
using TaskDialog = PritaNix.TaskDialog;

namespace PritaNix.Interop {
	#region CDropTarget

	[ComVisible(true), Guid( "F6DBE259-3B10-4562-A3AB-DE47B422358B" )]
	public sealed class ViewColorSetterDropTargetImpl : _IDropTarget {

		const int MAXPARAMCOUNT = 32;

		public int OleDragEnter( IDataObject pDataObj, int grfKeyState, POINT pt, ref DragDropEffects pdwEffect ) {
			// The data object is released at once and nothing is read from it here, and pdwEffect
			// is left unchanged.
			QMarshal.ReleaseComObject( pDataObj );
			return W32Error.OK;
		}

		public int OleDragOver( int grfKeyState, POINT pt, ref DragDropEffects pdwEffect ) {
			return W32Error.OK;
		}

		public int OleDragLeave() {
			return W32Error.OK;
		}

		public int OleDrop( IDataObject pDataObj, int grfKeyState, POINT pt, ref DragDropEffects pdwEffect ) {

			object oShi = null;
			try {
				// Items are read through a shell item array; if that cannot be created, nothing is
				// launched, but the finally block still releases pDataObj.
				if( PInvoke.SHCreateShellItemArrayFromDataObject( pDataObj, COMGUIDS.IID_IShellItemArray, out oShi ) == W32Error.OK ) {
					IShellItemArray siArray = oShi as IShellItemArray;
					if( siArray != null ) {
						List<IntPtr> pidls = siArray.ExtractToPidl();
						if( pidls != null ) {
							string paths = string.Empty;
							int num = 0;
							foreach( IntPtr pidl in pidls ) {
								using( IDLWrapper idl = new IDLWrapper( pidl ) ) {
									if( idl.HasPath ) {
										string path = idl.Path;
										// Under command-line parsing a trailing backslash would
										// escape the closing quote, so C:\ becomes "C:\\".
										if( path.EndsWith( "\\" ) )
											path += "\\";
										paths += "\"" + path + "\" ";
										// Only items with a file system path are counted: 32 such
										// items pass, while the 33rd shows the warning and returns
										// before anything is launched.
										if( ++num > MAXPARAMCOUNT ) {
											MessageBox.Show( "You are creating too many color items.\r\n\r\nPlease consider using Conditions to avoid affecting performance.",
												"EvbeTec", MessageBoxButtons.OK, MessageBoxIcon.Warning );
											return W32Error.OK;
										}
									}
								}
							}
							// Trim drops the space after the last quoted path, so an empty result
							// means no dropped item had a path.
							paths = paths.Trim();
							if( paths.Length > 0 ) {
								Process.Start( new ProcessStartInfo( Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles ) + @"\EvbeTec\ShellExt\ViewColor\ViewColorSetter.exe" ) { Arguments = paths } );
							}
						}
					}
				}
			}
			catch( Exception ) { }
			finally {
				if( oShi != null ) 
					Marshal.ReleaseComObject( oShi );
				QMarshal.ReleaseComObject( pDataObj );
			}

			return W32Error.OK;
		}
	}

	#endregion CDropTarget

	#region NativeStructure

	/// <summary>
	/// Owns one unmanaged copy of T: Pointer hands it to native calls, while Value reads back a
	/// fresh managed copy on each access.
	/// </summary>
	sealed class NativeStructure<T> : IDisposable where T : struct {

		IntPtr p;

		/// <summary>
		/// Keeps a second Dispose from freeing again, whereas ThrowIfDisposed tests the zeroed
		/// pointer instead.
		/// </summary>
		bool disposed;

		public NativeStructure( T t ) {
			p = PInvoke.AllocStructure( t );
		}

		public NativeStructure() : this(new T()) { }

		~NativeStructure() {
			Dispose( false );
		}

		public T Value {
			get {
				ThrowIfDisposed();
				return PInvoke.PtrToStructure<T>( p );
			}
		}

		public IntPtr Pointer {
			get {
				ThrowIfDisposed();
				return p;
			}
		}

		public void OverwriteWith( T t ) {
			ThrowIfDisposed();
			// Passing false writes the new struct over the old contents without freeing anything
			// those contents point to.
			Marshal.StructureToPtr( t, p, false );
		}

		void ThrowIfDisposed() {
			if( p == IntPtr.Zero ) {
				throw new ObjectDisposedException( "W32Structure, T is " + typeof( T ).ToString() );
			}
		}

		public void Dispose() {
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		void Dispose( bool disposing ) {
			if( !disposed ) {
				disposed = true;
				if( p != IntPtr.Zero ) {
					// This runs from both Dispose and the finalizer, so the block is freed even
					// when Dispose is never called.
					Marshal.FreeCoTaskMem( p );
					p = IntPtr.Zero;
				}
			}
		}
	}

	#endregion NativeStructure
}
