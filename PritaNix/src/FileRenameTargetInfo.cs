/*
 * Snapshot of one file or folder taken at construction, with the proposed NewName and the flags a
 * fetch sets on it. CompareCore ranks entries first by exclusion and filtering, then by the column
 * number currentSort. The column result is multiplied by ascending, so its sign sets the
 * direction.
 */
using System;
using System.IO;

namespace PritaNix {
	internal sealed class FileRenameTargetInfo : ComparableObject<FileRenameTargetInfo> {
		public FileRenameTargetInfo(FileSystemInfo fsi) {
			Path = fsi.FullName;
			Name = fsi.Name;
			DirectoryName = System.IO.Path.GetDirectoryName(Path);
			NewName = string.Empty;
			Modified = fsi.LastWriteTime;
			Created = fsi.CreationTime;
			IsFolder = fsi is DirectoryInfo;
			// Folders get -1, so a size sort puts them before every file, whose length is at least
			// 0.
			Size = IsFolder ? -1L : ((FileInfo)fsi).Length;
			FileType = FileTypeCache.Get(Path, IsFolder);
		}

		public String Name { get; set; }
		public String DirectoryName { get; set; }
		public String Path { get; set; }
		public String NewName { get; set; }
		public DateTime Modified { get; set; }
		public DateTime Created { get; set; }
		public Int64 Size { get; set; }
		public String FileType { get; set; }
		public Boolean IsFolder { get; set; }
		public Boolean Filtered { get; set; }
		public Boolean Excluded { get; set; }
		public Boolean Skipped { get; set; }
		public Boolean Invalid { get; set; }

		#region IComparable Members

		/// <summary>
		/// Non-excluded entries come first and, among excluded ones, unfiltered come before
		/// filtered. These steps ignore ascending, so a descending sort still lists excluded items
		/// last. The column decides only within one group.
		/// </summary>
		protected override Int32 CompareCore(FileRenameTargetInfo other, Int32 currentSort, Int32 ascending) {
			if (this.Excluded) {
				if (!other.Excluded)
					return 1;
				if (this.Filtered) {
					if (!other.Filtered)
						return 1;
				} else if (other.Filtered) {
					return -1;
				}
			} else if (other.Excluded) {
				return -1;
			}
			switch (currentSort) {
				case 1:
					return NewName.CompareTo(other.NewName) * ascending;
				case 2:
					return DirectoryName.CompareTo(other.DirectoryName) * ascending;
				case 3:
					return Modified.CompareTo(other.Modified) * ascending;
				case 4:
					return Created.CompareTo(other.Created) * ascending;
				case 5:
					return Size.CompareTo(other.Size) * ascending;
				case 6:
					// Folders rank before files and tie among themselves; files compare by their
					// FileType text.
					return ((IsFolder) ? ((other.IsFolder) ? 0 : -1) : ((other.IsFolder) ? 1 : FileType.CompareTo(other.FileType))) * ascending;
				default:
					return Name.CompareTo(other.Name) * ascending;
			}
		}
		#endregion
	}
}
