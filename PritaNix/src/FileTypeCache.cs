/*
 * Caches shell file-type names per lower-cased extension, with one shared entry for folders, so
 * each type is looked up through SHGetFileInfo only once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PritaNix.Interop;

namespace PritaNix
{
	static class FileTypeCache
	{
		static Dictionary<string, string> dic = new Dictionary<string, string>();
		const string folderkey = "folder";
		
		/// <summary>
		/// Counts shell lookups, meaning cache misses, including lookups that then fail.
		/// </summary>
		public static int c = 0;
		const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
		const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;

		/// <summary>
		/// For folders the path is ignored.
		/// </summary>
		public static string Get(string path, bool fFolder) {
			if(fFolder) {
				if(dic.ContainsKey(folderkey)) {
					return dic[folderkey];
				}
				c++;
				SHFILEINFO fileInfo = new SHFILEINFO();
				// USEFILEATTRIBUTES makes the shell answer from the wildcard name and attributes
				// alone, without touching a real file.
				if(PInvoke.SHGetFileInfo("*", FILE_ATTRIBUTE_DIRECTORY | FILE_ATTRIBUTE_NORMAL, ref fileInfo,
					Marshal.SizeOf(fileInfo), SHGFI.TYPENAME | SHGFI.USEFILEATTRIBUTES) != IntPtr.Zero) {
					dic[folderkey] = fileInfo.szTypeName;
					return fileInfo.szTypeName;
				}
			} else {
				// Lower-casing lets ".TXT" and ".txt" share one entry.
				string ext = PathString.GetExtension(path).ToLower();
				if(dic.ContainsKey(ext)) {
					return dic[ext];
				}
				c++;
				SHFILEINFO fileInfo = new SHFILEINFO();
				if(PInvoke.SHGetFileInfo("*" + ext, FILE_ATTRIBUTE_NORMAL, ref fileInfo,
					Marshal.SizeOf(fileInfo), SHGFI.TYPENAME | SHGFI.USEFILEATTRIBUTES) != IntPtr.Zero) {
					dic[ext] = fileInfo.szTypeName;
					return fileInfo.szTypeName;
				}
			}
			// A failed lookup is not cached, so the next call for that type asks the shell again.
			return String.Empty;
		}
	}
}
