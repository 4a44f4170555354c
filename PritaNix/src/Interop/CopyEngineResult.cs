namespace PritaNix.Interop {
    /// <summary>
    /// Copy engine HRESULTs. Success codes have the form 0x0027xxxx and failures have the high bit
    /// set (0x8027xxxx), so a uint is needed to hold them without overflow.
    /// </summary>
    internal enum CopyEngineResult : uint {
		/// <summary>
		/// The operation is completed successfully with no warning/error.
		/// </summary>
		OK = 0U,
		/// <summary>
		/// To overwrite destination file.
		/// For returning errors, use COPYENGINE_S_YES in order to distinguish from succeeded copies.
		/// </summary>
		S_YES = 0x270001U,
		/// <summary>
		/// To copy this file or copy all items in this folder, use default UI
		/// </summary>
		S_NOT_HANDLED = 0x270003U,
		/// <summary>
		/// To retry (skipped) the operation.
		/// </summary>
		S_USER_RETRY = 0x270004U,
		/// <summary>
		/// To give up and skip the operation.
		/// </summary>
		S_USER_IGNORED = 0x270005U,
		/// <summary>
		/// To create unique filenames for all colliding items.
		/// </summary>
		S_MERGE = 0x270006U,
		/// <summary>
		/// To skip copy operation for children inside the current folder
		/// </summary>
		S_DONT_PROCESS_CHILDREN = 0x270008U,
		/// <summary>
		/// To indicate another handler has taken care of this folder
		/// </summary>
		S_ALREADY_DONE = 0x27000AU,
		/// <summary>
		/// To indiciate that the engine has executed in asynchronous mode and is
		/// now in the background.
		/// </summary>
		S_PENDING = 0x27000BU,
		/// <summary>
		/// To keep both items on collisions, automatically resolves to a name.
		/// </summary>
		S_KEEP_BOTH = 0x27000CU,
		/// <summary>
		/// Returned from the progress sink to close the copy engine program
		/// </summary>
		S_CLOSE_PROGRAM = 0x27000DU,
		/// <summary>
		/// for formatting the path in success reports
		/// only one collision item may return this status on a copy
		/// from a path
		/// </summary>
		S_COLLISIONRESOLVED = 0x27000EU,
		/// <summary>
		/// When the user cancelled the dialog box
		/// </summary>
		E_USER_CANCELLED = 0x80270000U,
		/// <summary>
		/// For general purpose cancellation errors from the sink
		/// </summary>
		E_CANCELLED = 0x80270001U,
		/// <summary>
		/// When the operation requires elevation, the engine cancels the whole
		/// job because the whole copy has to be done in elevated mode
		/// </summary>
		E_REQUIRES_ELEVATION = 0x80270002U,
		/// <summary>
		/// Errors specific to each type of transfer
		/// Case 1: Source and dest items are the same file/folder
		/// </summary>
		E_SAME_FILE = 0x80270003U,
		/// <summary>
		/// Cases 2, 3: The dest item is in a different folder than the source item
		/// </summary>
		E_DIFF_DIR = 0x80270004U,
		/// <summary>
		/// Case 4: Many source items cannot have same dest name (e.g. multi select in a folder and move/copy to the same folder)
		/// </summary>
		E_MANY_SRC_1_DEST = 0x80270005U,
		/// <summary>
		/// Case 5: Dest on a subtree of source (e.g. copy a folder to its subdirectory)
		/// </summary>
		E_DEST_SUBTREE = 0x80270009U,
		/// <summary>
		/// Case 6: Dest same as source
		/// </summary>
		E_DEST_SAME_TREE = 0x8027000AU,
		/// <summary>
		/// Case 7: Trying to create a file on the root directory of a volume
		/// </summary>
		E_FLD_IS_FILE_DEST = 0x8027000BU,
		/// <summary>
		/// Case 8: Trying to create a folder but there exists a file with the same name
		/// </summary>
		E_FILE_IS_FLD_DEST = 0x8027000CU,
		/// <summary>
		/// Case 9: Size larger than what the dest file system can hold
		/// </summary>
		E_FILE_TOO_LARGE = 0x8027000DU,
		/// <summary>
		/// Case 10: Dest volume is removable, but it ran out of space
		/// </summary>
		E_REMOVABLE_FULL = 0x8027000EU,
		/// <summary>
		/// Case 11: Dest is a CD (read only)
		/// </summary>
		E_DEST_IS_RO_CD = 0x8027000FU,
		/// <summary>
		/// Case 12: Dest is a writable CD
		/// </summary>
		E_DEST_IS_RW_CD = 0x80270010U,
		/// <summary>
		/// Case 13: Dest is a read only CD with data on it
		/// </summary>
		E_DEST_IS_R_CD = 0x80270011U,
		/// <summary>
		/// Case 14: Dest is a DVD (read only)
		/// </summary>
		E_DEST_IS_RO_DVD = 0x80270012U,
		/// <summary>
		/// Case 15: Dest is a writable DVD
		/// </summary>
		E_DEST_IS_RW_DVD = 0x80270013U,
		/// <summary>
		/// Case 16: Dest is a read only DVD with data on it
		/// </summary>
		E_DEST_IS_R_DVD = 0x80270014U,
		/// <summary>
		/// Case 17: Src is a CD (read only)
		/// </summary>
		E_SRC_IS_RO_CD = 0x80270015U,
		/// <summary>
		/// Case 18: Src is a writable CD
		/// </summary>
		E_SRC_IS_RW_CD = 0x80270016U,
		/// <summary>
		/// Case 19: Src is a read only CD with data on it
		/// </summary>
		E_SRC_IS_R_CD = 0x80270017U,
		/// <summary>
		/// Case 20: Src is a DVD (read only)
		/// </summary>
		E_SRC_IS_RO_DVD = 0x80270018U,
		/// <summary>
		/// Case 21: Src is a writable DVD
		/// </summary>
		E_SRC_IS_RW_DVD = 0x80270019U,
		/// <summary>
		/// Case 22: Src is a read only DVD with data on it
		/// </summary>
		E_SRC_IS_R_DVD = 0x8027001AU,
		/// <summary>
		/// Case 23: Src drive disconnected
		/// </summary>
		E_INVALID_FILES_SRC = 0x8027001BU,
		/// <summary>
		/// Case 24: Dest drive disconnected
		/// </summary>
		E_INVALID_FILES_DEST = 0x8027001CU,
		/// <summary>
		/// Case 25: File name too long on source
		/// </summary>
		E_PATH_TOO_DEEP_SRC = 0x8027001DU,
		/// <summary>
		/// Case 26: File name too long on dest
		/// </summary>
		E_PATH_TOO_DEEP_DEST = 0x8027001EU,
		/// <summary>
		/// Case 27: Dest is on two copies of the same root dir (dest has a duplicate volume)
		/// </summary>
		E_ROOT_DIR_SRC = 0x8027001FU,
		/// <summary>
		/// Case 28: Src is on two copies of the same root dir (src has a duplicate volume)
		/// </summary>
		E_ROOT_DIR_DEST = 0x80270020U,
		/// <summary>
		/// Case 29: No permission to delete files on src
		/// </summary>
		E_ACCESS_DENIED_SRC = 0x80270021U,
		/// <summary>
		/// Case 30: No permission to move the file to dest
		/// </summary>
		E_ACCESS_DENIED_DEST = 0x80270022U,
		/// <summary>
		/// Case 31: Src doesn't exist
		/// </summary>
		E_PATH_NOT_FOUND_SRC = 0x80270023U,
		/// <summary>
		/// Case 32: Dest doesn't exist
		/// </summary>
		E_PATH_NOT_FOUND_DEST = 0x80270024U,
		/// <summary>
		/// Case 33: When a mapped drive is disconnected, cases may be flagged as 33 instead of 24
		/// </summary>
		E_NET_DISCONNECT_SRC = 0x80270025U,
		/// <summary>
		/// Case 34: For dest, check comment for case 33
		/// </summary>
		E_NET_DISCONNECT_DEST = 0x80270026U,
		/// <summary>
		/// Case 35: When a full path of src/dest is so long that the filename is inaccessible due to MAX_PATH limitation
		/// </summary>
		E_SHARING_VIOLATION_SRC = 0x80270027U,
		/// <summary>
		/// Case 36: For dest, check comment for case 35
		/// </summary>
		E_SHARING_VIOLATION_DEST = 0x80270028U,
		/// <summary>
		/// Case 37: Normal file exists at destination
		/// </summary>
		E_ALREADY_EXISTS_NORMAL = 0x80270029U,
		/// <summary>
		/// Case 38: Read only file exists at destination
		/// </summary>
		E_ALREADY_EXISTS_READONLY = 0x8027002AU,
		/// <summary>
		/// Case 39: System file exists at destination
		/// </summary>
		E_ALREADY_EXISTS_SYSTEM = 0x8027002BU,
		/// <summary>
		/// Case 40: Can't overwrite a folder with a files
		/// </summary>
		E_ALREADY_EXISTS_FOLDER = 0x8027002CU,
		/// <summary>
		/// Dest file system does not support OLE storage
		/// </summary>
		E_STREAM_LOSS = 0x8027002DU,
		/// <summary>
		/// Dest file system does not support EA
		/// </summary>
		E_EA_LOSS = 0x8027002EU,
		/// <summary>
		/// Dest file system does not support property storage
		/// </summary>
		E_PROPERTY_LOSS = 0x8027002FU,
		/// <summary>
		/// Dest file system does not support property protection
		/// </summary>
		E_PROPERTIES_LOSS = 0x80270030U,
		/// <summary>
		/// Destination file system cannot keep encryption on the copied item.
		/// </summary>
		E_ENCRYPTION_LOSS = 0x80270031U,
		/// <summary>
		/// Disk is full
		/// </summary>
		E_DISK_FULL = 0x80270032U,
		/// <summary>
		/// Disk is full, after emptying the recycle bin
		/// </summary>
		E_DISK_FULL_CLEAN = 0x80270033U,
		/// <summary>
		/// Extended attributes are not supported on the destination.
		/// </summary>
		E_EA_NOT_SUPPORTED = 0x80270034U,
		/// <summary>
		/// The recycle engine can't get to the source
		/// </summary>
		E_CANT_REACH_SOURCE = 0x80270035U,
		/// <summary>
		/// Shares the value 0x80270035 with E_CANT_REACH_SOURCE, so switching on both or converting
		/// the value back to a name is ambiguous.
		/// </summary>
		E_RECYCLE_UNKNOWN_ERROR = 0x80270035U,
		/// <summary>
		/// The source object is over the force nuke threshold
		/// or the recycle bin is disabled
		/// </summary>
		E_RECYCLE_FORCE_NUKE = 0x80270036U,
		/// <summary>
		/// Item is too large for the recycle bin.
		/// </summary>
		E_RECYCLE_SIZE_TOO_BIG = 0x80270037U,
		/// <summary>
		/// Path comes to more than MAX_PATH
		/// </summary>
		E_RECYCLE_PATH_TOO_LONG = 0x80270038U,
		/// <summary>
		/// Recycle bin could not be located; 0x80270039 is skipped.
		/// </summary>
		E_RECYCLE_BIN_NOT_FOUND = 0x8027003AU,
		/// <summary>
		/// Those are only for new names
		/// </summary>
		E_NEWFILE_NAME_TOO_LONG = 0x8027003BU,
		/// <summary>
		/// Name too long
		/// </summary>
		E_NEWFOLDER_NAME_TOO_LONG = 0x8027003CU,
		/// <summary>
		/// Can't remove a folder that is not empty
		/// </summary>
		E_DIR_NOT_EMPTY = 0x8027003DU,
		/// <summary>
		/// A FAT root directory has reached its entry limit.
		/// </summary>
		E_FAT_MAX_IN_ROOT = 0x8027003EU,
		/// <summary>
		/// Internal to defview: never use this value in any other places
		/// </summary>
		E_ACCESSDENIED_READONLY = 0x8027003FU,
		/// <summary>
		/// The recipient redirects to a webpage. This is NOT supported in this release.
		/// </summary>
		E_REDIRECTED_TO_WEBPAGE = 0x80270040U,
		/// <summary>
		/// The server doesn't support the requested type. e.g. copy an encrypted file to a FAT partition on server.
		/// </summary>
		E_SERVER_BAD_FILE_TYPE = 0x80270041U,
	}
}
