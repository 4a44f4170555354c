/*
 * Turns file, folder or byte contents into uppercase hexadecimal hash strings, with the algorithm
 * chosen by enum or int and MD5 used for any unmatched value. The reporting variants read through
 * InterruptableFileStream, whose callback drives a ReporterToMessageForm bound to a MessageForm
 * progress window. Each window that is shown is first sent the total byte count by
 * MSG_INITSIZEINFO, and the other message codes later close it or notify it. GetForPath lists and
 * sizes the files, shows the window, then hands both to a background STA thread that hashes each
 * file and puts the result on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Media;
using System.Security.Cryptography;
using System.Threading;
using PritaNix.Interop;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PritaNix {
	static class QHash {
		/// <summary>
		/// Message codes sent or posted to the MessageForm progress window handle by the methods
		/// below.
		/// </summary>
		private const int MSG_HASHCOPIED = 0x8001;
		private const int MSG_ABORT = 0x8002;
		private const int MSG_CLOSE = 0x8003;
		private const int MSG_INITSIZEINFO = 0x8005;

		/// <summary>
		/// Hashes the stream from its current position to its end, disposes the algorithm instance
		/// afterwards, and returns raw bytes rather than text.
		/// </summary>
		public static byte[] ComputeHashForStream(Stream stream, HashAlgorithms hashType) {
			using(HashAlgorithm algo = CreateHashAlgorithm(hashType)) {
				return algo.ComputeHash(stream);
			}
		}

		/// <summary>
		/// フォルダを再帰的に処理する版。
		/// </summary>
		public static IList<Tuple<string,string>> GetForPathAndReportSyncRecursive(string pathDirectory, string strTitle, string strMessage, int algorithm, long showFormThreashold) {
			// A missing folder yields an empty list, not null, and no window is shown.
			var hashes = new List<Tuple<string, string>>();
			var di = new DirectoryInfo(pathDirectory);
			if(!di.Exists) {
				return hashes;
			}
			var hWnd = IntPtr.Zero;
			// Created unbound; SetHwnd attaches it only when a window is actually shown.
			var reporter = new ReporterToMessageForm(1, IntPtr.Zero);
			using(HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithm)) {
				try {
					// The threshold is compared with the folder total. For example, three 40 MB
					// files against a 100 MB threshold give 120 MB and show the window, even
					// though no single file exceeds it.
					long sizeTotal = FileOperationHelper.GetDirecotrySize(di);	// シンボリック/ジャンクションを渡さないこと。
					// MessageFormを出すかどうかはファイルサイズの合計で判断する。
					if(sizeTotal > showFormThreashold) {
						hWnd = MessageForm.ShowReport(new IntPtr(-1), strTitle, strMessage, MessageBoxIcon.None);
					}
					// hWnd stays zero when the total is under the threshold or ShowReport returned
					// zero, and hashing then runs with no window.
					if(hWnd != IntPtr.Zero) {
						// The 64-bit total is passed through an 8-byte CoTaskMem block.
						// SendMessage returns only after the window has handled the message, so
						// the block can be freed at once.
						var allocatedSizeInfo = Marshal.AllocCoTaskMem(8);
						Marshal.WriteInt64(allocatedSizeInfo, sizeTotal);
						PInvoke.SendMessage(hWnd, MSG_INITSIZEINFO, allocatedSizeInfo, IntPtr.Zero);
						Marshal.FreeCoTaskMem(allocatedSizeInfo);
						reporter.SetHwnd(hWnd);
						// Pumps pending messages on this thread so the newly shown window paints
						// before the hashing loop blocks.
						Application.DoEvents();
					}
					// Every file in all subfolders is hashed with the one algorithm instance. A
					// file whose hashing fails returns null and is left out of the list.
					di.EnumerateFiles("*", SearchOption.AllDirectories).ForEach(fi => {
						var fileHash = getForPathAndReportSyncRecursiveCore(fi.FullName, hashAlgorithm, reporter);
						if(!string.IsNullOrEmpty(fileHash)) {
							hashes.Add(Tuple.Create(fi.FullName, fileHash));
						}
					});
				}
				finally {
					// Because this runs in finally, a shown window is sent MSG_CLOSE even when
					// enumeration or hashing throws.
					if(hWnd != IntPtr.Zero) {
						PInvoke.SendMessage(hWnd, MSG_CLOSE, IntPtr.Zero, IntPtr.Zero);
					}
				}
			}
			return hashes;
		}

		// sync
		// MessageForm.ShowReport使用。
		public static string GetForPathAndReportSync(string path, string strTitle, string strMessage, int algorithm, long showFormThreashold) {
			var hWnd = IntPtr.Zero;
			using(HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithm)) {
				try {
					// The window decision needs the stream's length, so the stream is opened
					// first. A failure to open falls to the catch and yields an empty string.
					using(var fs = new InterruptableFileStream(path, reportCallback_GetForPathAndReportSync, new ReporterToMessageForm(1, IntPtr.Zero))) {
						// MessageForm.ShowReportを出すかどうかはそれぞれのファイルサイズで判断する。
						if(fs.Length > showFormThreashold) {
							hWnd = MessageForm.ShowReport(new IntPtr(-1), strTitle, strMessage, MessageBoxIcon.None);
						}
						if(hWnd != IntPtr.Zero) {
							var allocatedSizeInfo = Marshal.AllocCoTaskMem(8);
							Marshal.WriteInt64(allocatedSizeInfo, fs.Length);
							PInvoke.SendMessage(hWnd, MSG_INITSIZEINFO, allocatedSizeInfo, IntPtr.Zero);
							Marshal.FreeCoTaskMem(allocatedSizeInfo);
							((ReporterToMessageForm)fs.Reporter).SetHwnd(hWnd);
							Application.DoEvents();
						}
						return MakeHashStringFrom(hashAlgorithm.ComputeHash(fs));
					}

				}
				catch(Exception) {
				}
				finally {
					if(hWnd != IntPtr.Zero) {
						PInvoke.SendMessage(hWnd, MSG_CLOSE, IntPtr.Zero, IntPtr.Zero);
					}
				}
			}
			// Reached only when the path could not be opened or hashed; callers get string.Empty,
			// never null, unlike the recursive core.
			return string.Empty;
		}

		// sync
		// 何も表示しない。
		public static string GetForPathSync(string path, int nHashMode)
		{
			// ファイルの内容を読み取るためにファイルを開く
			using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// Unlike the reporting variants, nothing is caught here, so a missing or locked
				// file throws to the caller.
				using (HashAlgorithm hashAlgorithm = CreateHashAlgorithm(nHashMode))
				{
					// ハッシュ値を計算し、16進数で表した文字列を返す
					return MakeHashStringFrom(hashAlgorithm.ComputeHash(stream));
				}
			}
		}

		public static string GetForBytes(byte[] data, HashAlgorithms nHashMode) {
			using(HashAlgorithm hashAlgorithm = CreateHashAlgorithm(nHashMode)) {
				return MakeHashStringFrom(hashAlgorithm.ComputeHash(data));
			}
		}

		/// <summary>
		/// Returns null on any error so the folder loop can drop that file. The shared reporter
		/// keeps one window across all files.
		/// </summary>
		private static string getForPathAndReportSyncRecursiveCore(string path, HashAlgorithm hashAlgorithm, ReporterToMessageForm reporter) {
			try {
				using(var ifs = new InterruptableFileStream(path, reportCallback_GetForPathAndReportSync, reporter)) {
					return MakeHashStringFrom(hashAlgorithm.ComputeHash(ifs));
				}
			}
			catch(Exception) {
			}
			return null;
		}

		/// <summary>
		/// Callback for the synchronous variants. It reports progress and pumps messages so the
		/// window stays responsive on the calling thread, and it returns false so reading is never
		/// cancelled.
		/// </summary>
		private static bool reportCallback_GetForPathAndReportSync(IFileReadReporter reporter) {
			reporter.Progress(1, 1);
			Application.DoEvents();
			return false;
		}

		/// <summary>
		/// Supplies the header label for multi-file clipboard text; any index outside the listed
		/// cases maps to "MD5" through the default branch.
		/// </summary>
		private static string CreateHashAlgorithmName(int index) {
			switch(index) {
				case(int)HashAlgorithms.SHA1: return "SHA-1";
				case(int)HashAlgorithms.SHA256: return "SHA-256";
				case(int)HashAlgorithms.SHA384: return "SHA-384";
				case(int)HashAlgorithms.SHA512: return "SHA-512";
				case(int)HashAlgorithms.XXHash32: return "XXHash32";
				case(int)HashAlgorithms.XXHash64: return "XXHash64";
				default: return "MD5";
			}
		}

		/// <summary>
		/// Writes two uppercase hex digits per byte with no separators: bytes 0x0A, 0xFF give
		/// "0AFF", so a 16-byte MD5 digest gives 32 characters.
		/// </summary>
		public static string MakeHashStringFrom(byte[] hash) {
			var sb = new StringBuilder(hash.Length);
			for(int i = 0; i < hash.Length; ++i) {
				sb.Append(hash[i].ToString("X2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// The int overload mirrors the enum overload case by case and defaults to MD5 for
		/// unmatched values.
		/// </summary>
		private static HashAlgorithm CreateHashAlgorithm(int index) {
			switch(index) {
				case(int)HashAlgorithms.SHA1: return new SHA1CryptoServiceProvider();
				case(int)HashAlgorithms.SHA256: return new SHA256Managed();
				case(int)HashAlgorithms.SHA384: return new SHA384Managed();
				case(int)HashAlgorithms.SHA512: return new SHA512Managed();
				case(int)HashAlgorithms.XXHash32: return new XXHash32();
				case (int)HashAlgorithms.XXHash64: return new XXHash64();
				default: return new MD5CryptoServiceProvider();
			}
		}

		private static HashAlgorithm CreateHashAlgorithm(HashAlgorithms algorithms) {
			switch(algorithms) {
				case HashAlgorithms.SHA1: return new SHA1CryptoServiceProvider();
				case HashAlgorithms.SHA256: return new SHA256Managed();
				case HashAlgorithms.SHA384: return new SHA384Managed();
				case HashAlgorithms.SHA512: return new SHA512Managed();
				case HashAlgorithms.XXHash32: return new XXHash32();
				case HashAlgorithms.XXHash64: return new XXHash64();
				default: return new MD5CryptoServiceProvider();
			}
		}

		/// <summary>
		/// 対象とすべきファイル一覧を作る。
		/// フォルダがあった場合、その直下のファイルを列挙して返す。
		/// </summary>
		public static List<string> BuildPathsRecursively(IEnumerable<string> paths) {
			// A null input yields an empty list. A null return means Escape was pressed while
			// folder entries were being listed, which also plays the Hand sound.
			var ret = new List<string>();
			if(paths != null) {
				foreach(var s in paths) {
					try {
						// Entries that are neither a file nor a folder are dropped, and an
						// exception on one entry skips only that entry.
						if(File.Exists(s)) {
							ret.Add(s);
						}
						else if(Directory.Exists(s)) {
							// ハッシュ計算の対象としてフォルダを選んだときは再帰しない。
							var entries = Directory.EnumerateFiles(s);
							foreach(var se in entries) {
								ret.Add(se);
								// A negative GetAsyncKeyState value means Escape is currently
								// held. It is checked only while listing folder contents, not for
								// plain file entries.
								if(PInvoke.GetAsyncKeyState(Keys.Escape) < 0) {
									SystemSounds.Hand.Play2();
									return null;
								}
							}
						}
					}
					catch {
						continue;
					}
				}
			}
			return ret;
		}

		public static void GetForPath(IEnumerable<string> paths, IntPtr hwnd) {
			// 対象ファイル一覧
			var targetFiles = BuildPathsRecursively(paths);

			// Null means the listing was cancelled with Escape, so nothing is shown.
			if(targetFiles == null) {
				return;
			}

			// 合計ファイルサイズと事前のファイル存在チェック
			long sizeTotal = 0;
			// Files that vanished or could not be read between listing and this check are left
			// out, and their size is not counted in the total sent to the window.
			var existingFiles = new List<string>();
			foreach(var t in targetFiles) {
				try {
					var fileInfo = new FileInfo(t);
					if(fileInfo.Exists) {
						sizeTotal += fileInfo.Length;
						existingFiles.Add(t);
					}
				}
				catch {
					continue;
				}
			}

			// 対象が存在したらハッシュを計算する。
			if(existingFiles.Count > 0) {
				// The window is created on this thread before Start and its handle is passed in.
				// The worker is STA because Clipboard.SetDataObject requires it, and it is a
				// background thread so it does not keep the process alive.
				var thread = new Thread(new ParameterizedThreadStart(getForPathAndReportCore));
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start(new object[] { existingFiles, sizeTotal, hwnd, MessageForm.ShowReport(new IntPtr(-1), string.Empty, string.Empty, MessageBoxIcon.Asterisk) });
			}
		}

		/// <summary>
		/// 運用中に呼ばれているので絶対に落ちてはいけない
		/// </summary>
		private static void getForPathAndReportCore(object o) {
			// Unpacks the array built in GetForPath in the same order: file list, total size,
			// parent handle, progress window handle.
			var target = (object[]) o;
			var paths = (List<string>)target[0];
			var sizeTotal = (long) target[1];
			var hWnd = (IntPtr) target[2];
			var hwndMF = (IntPtr) target[3];

			var allHashStr = string.Empty;
			bool bAborted = false;

			// 対象が2つ以上あるときは複数ファイル向けの表示にする。
			var multipleFiles = (paths.Count > 1);

			// The same config value also picks the header name below, so the label matches the
			// algorithm.
			using(var hashAlgorithm = CreateHashAlgorithm(Config.Get(Scts.HashWindowHashType))) {
				var allocatedSizeInfo = Marshal.AllocCoTaskMem(8);
				Marshal.WriteInt64(allocatedSizeInfo, sizeTotal);
				// Sent before any file is read so the window can scale progress to the whole
				// batch.
				PInvoke.SendMessage(hwndMF, MSG_INITSIZEINFO, allocatedSizeInfo, IntPtr.Zero);
				Marshal.FreeCoTaskMem(allocatedSizeInfo);

				// One-based file number, passed to the window together with the current file name.
				int fileIndex = 1;
				foreach(var p in paths) {
					try {
						// Each file gets its own reporter holding the batch count and the parent
						// handle, which the cancel callback checks with IsWindow.
						using(var ifs = new InterruptableFileStream(p, reportCallback_GetForPathAndReport, new ReporterToMessageForm(paths.Count, hWnd))) {
							((ReporterToMessageForm)ifs.Reporter).SetHwnd(hwndMF, fileIndex++, PathString.GetFileName(ifs.Path));
							var hashRaw = hashAlgorithm.ComputeHash(ifs);
							// When the stream reports an abort, the digest just computed is
							// discarded, the window gets MSG_ABORT and the remaining files are
							// skipped.
							if(ifs.IsAborted) {
								bAborted = true;
								PInvoke.PostMessage(hwndMF, MSG_ABORT, IntPtr.Zero, IntPtr.Zero);
								break;
							}
							var hashStr = MakeHashStringFrom(hashRaw);
							// Multi-file output is one path-tab-hash line per file, joined with
							// CRLF, for example "a.txt\tAB12\r\nb.txt\tCD34"; a single file yields
							// the bare hash.
							if(multipleFiles) {
								if(allHashStr.Length > 0) {
									allHashStr += "\r\n";
								}
								// 複数
								allHashStr += ifs.Path + "\t" + hashStr;
							}
							else {
								// 単数
								allHashStr = hashStr;
							}
						}
					}
					catch(Exception) {
						// 途中でエラーが発生してもとりあえず無視して次のファイルを処理しにいく。
						continue;
					}
				}

				// Prefixes the algorithm name as the first line, for example
				// "SHA-256\r\na.txt\tAB12...".
				if(multipleFiles) {
					allHashStr = CreateHashAlgorithmName(Config.Get(Scts.HashWindowHashType)) + "\r\n" + allHashStr;
				}
			}

			// 中断されていたら、クリップボードにセットしない。
			if(allHashStr.Length > 0 && !bAborted) {
				// Nothing is copied when every file failed and allHashStr stayed empty. Passing
				// true to SetDataObject keeps the data on the clipboard after the process exits.
				try {
					// operate clipboard synchronously.
					Clipboard.SetDataObject(allHashStr, true);
					// ウィンドウの状態を変更して「クリップボードにセットしました」と表示する
					PInvoke.PostMessage(hwndMF, MSG_HASHCOPIED, Marshal.StringToCoTaskMemUni(multipleFiles ? StringResources.Dialogs.FileHashComputer[3] : allHashStr + "\r\n" + StringResources.Dialogs.FileHashComputer[3]), IntPtr.Zero);
					SystemSounds.Asterisk.Play2();
				}
				catch {
				}
			}
		}

		/// <summary>
		/// 進捗を報告する。
		/// </summary>
		/// <returns>キャンセルしたいかどうか。</returns>
		private static bool reportCallback_GetForPathAndReport(IFileReadReporter reporter) {
			// Returns true, asking the stream to stop, when Escape is held or either the progress
			// window or the parent window has been destroyed.
			reporter.Progress(1, 0);
			var progressWindow = (ReporterToMessageForm)reporter;
			return (0 > PInvoke.GetAsyncKeyState(Keys.Escape) || !PInvoke.IsWindow(progressWindow.hwndMF) || !PInvoke.IsWindow(progressWindow.hwndParent));
		}
	}
}
