/*
 * Holds the settings of one command button and moves them between the registry, XML elements,
 * standalone .EvbeTecCommand files, shell items and launcher string arrays. Nested buttons form a
 * tree through SubItems and Parent, and each loader, serializer and cloner walks that tree
 * recursively. A 14-byte Options blob packs several flags, and the registry and XML forms both
 * read and write it through the Options property. Resolving Path or IDL to a shell item caches the
 * IDL and the folder flag, and sets Resolved, which later shortens resolution of network paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Win32;
using PritaNix.Interop;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using WinForms = System.Windows.Forms;

namespace PritaNix {
	/// <summary>
	/// Each instance gets a process-wide serial ID from the shared static counter when it is built.
	/// It also gets a lazily created persistent ID, which is the one written to storage.
	/// </summary>
	internal sealed class CommandButtonInfo {
		/// <summary>
		/// All other constructors chain here, so every instance draws the next serialNumber and
		/// starts with Config.ResolverLongTimeout until a loader overwrites it.
		/// </summary>
		public CommandButtonInfo() {
			ID = serialNumber++;
			ResolutionTimeout = Config.ResolverLongTimeout;
		}
		/// <summary>
		/// Passing 0 as persistentID leaves PersistentID to create a fresh ID on first read. The
		/// XML constructor passes -1 and replaces it before returning.
		/// </summary>
		public CommandButtonInfo(CommandButtonInfo parent, int persistentID) : this() {
			Parent = parent;
			this.persistentID = persistentID;
		}
		/// <summary>
		/// Rebuilds a button and, recursively, all of its subkeys from a key written by
		/// SerializeToRegistry. Missing values fall back to the same defaults the serializer omits,
		/// such as 200 for Timeout and 10000 for MaxReturnValueWait.
		/// </summary>
		public CommandButtonInfo(RegistryKey rk, CommandButtonInfo cbiParent = null) : this(cbiParent, RegistryUtil.GetValueSafe<int>(rk, "PersistentID", CommandButtonManager.CreatePersistentID())) {
			// EnumValidator maps stored integers outside each enum to the given default, so a
			// corrupt Type value loads as BuiltIn.
			Type = EnumValidator.GetValueSafe<CommandType>(RegistryUtil.GetValueSafe<int>(rk, "Type", 0), CommandType.BuiltIn);
			SubType = EnumValidator.GetValueSafe<CommandSubType>(RegistryUtil.GetValueSafe<int>(rk, "SubType", 0), CommandSubType.Normal);
			// FileAction and GroupAction both decode the single "Action" value, because
			// SerializeToRegistry writes whichever of the two matches Type into it.
			FileAction = EnumValidator.GetValueSafe<CommandFileAction>(RegistryUtil.GetValueSafe<int>(rk, "Action", 0), CommandFileAction.Default);
			GroupAction = EnumValidator.GetValueSafe<CommandGroupAction>(RegistryUtil.GetValueSafe<int>(rk, "Action", 0), CommandGroupAction.Default);
			CommandID = RegistryUtil.GetValueSafe<int>(rk, "CommandID", 0);
			TextLabelEnabled = RegistryUtil.GetValueSafe<int>(rk, "LabelEnabled", 0) == 1;
			ImageDisabled = RegistryUtil.GetValueSafe<int>(rk, "NoImage", 0) == 1;
			// The "as" casts yield null when a value is absent or stored with a different registry
			// kind, so these fields simply stay unset.
			DisplayText = rk.GetValue("DisplayText") as string;
			TooltipText = rk.GetValue("TooltipText") as string;
			IconResource = rk.GetValue("IconResource") as string;
			IDL = rk.GetValue("IDL") as byte[];
			Path = rk.GetValue("Path") as string;
			// Both flags are derived from Path at load time rather than stored, and the XML
			// constructor and CopyFrom do the same.
			IsGroupFile = QGroupOpener.IsGroupFile(Path);
			IsSlow = PathString.IsNetwork(Path);
			Arguments = rk.GetValue("Arguments") as string[];
			Verb = rk.GetValue("Verb") as string;
			// The stored timeout goes through Config.EnsureRange with the bounds 60000 and 0
			// before use, and the XML constructor does the same.
			ResolutionTimeout = Config.EnsureRange(RegistryUtil.GetValueSafe<int>(rk, "Timeout", 200), 60000, 0);
			PluginID = rk.GetValue("PluginID") as string;
			GroupNames = rk.GetValue("GroupNames") as string[];
			// Keys written with a single "GroupName" string are still honoured when no
			// "GroupNames" array exists, by wrapping that name into a one-element array.
			string oldVersionGroupName = rk.GetValue("GroupName") as string;
			if (GroupNames == null && !string.IsNullOrEmpty(oldVersionGroupName)) {
				GroupNames = oldVersionGroupName.AsArray();
			}
			SkipResolution = RegistryUtil.GetValueSafe<int>(rk, "SkipResolution", 0) == 1;
			KeyboardShortcut = RegistryUtil.GetValueSafe<int>(rk, "KeyboardShortcut", 0);
			Fixation = RegistryUtil.GetValueSafe<int>(rk, "Fixation", 0);
			MaxWaitForReturnValue = Config.EnsureRange(RegistryUtil.GetValueSafe<int>(rk, "MaxReturnValueWait", 10000), 60000, 0);
			Options = rk.GetValue("Options") as byte[];
			// Each subkey is one child button, built with this instance as Parent. Unnamed subkeys
			// are skipped, and when no child is built SubItems stays null rather than becoming an
			// empty list.
			if(rk.SubKeyCount > 0) {
				List<CommandButtonInfo> list = new List<CommandButtonInfo>();
				foreach(string name in rk.GetSubKeyNames()) {
					if(!string.IsNullOrEmpty(name)) {
						using(var sk = rk.OpenSubKey(name)) {
							list.Add(new CommandButtonInfo(sk, this));
						}
					}
				}
				// Keeping SubItems null for a childless node matches how the XML constructor, the
				// cloners and the serializers test for children.
				SubItems = (list.Count > 0) ? list : null;
			}
		}

		/// <summary>
		/// Rebuilds a button tree from a "CommandButton" element produced by SerializeToXElement.
		/// With fRecreatePID every node in the tree gets a new persistent ID, which Load uses so
		/// that an imported file does not reuse stored IDs.
		/// </summary>
		public CommandButtonInfo(XElement item, CommandButtonInfo cbiParent = null, bool fRecreatePID = false) : this(cbiParent, -1) {
			int id, timeOut, kb, fix, maxWaitValue;
			bool fTextLabel, fNoImg, skip;
			int iTmpPID;
			// A missing, non-numeric or zero PersistentID attribute also triggers a new ID. For
			// example, PersistentID="0" becomes a freshly created value.
			if(fRecreatePID || !int.TryParse((string)item.Attribute("PersistentID"), out iTmpPID) || iTmpPID == 0) {
				iTmpPID = CommandButtonManager.CreatePersistentID();
			}
			int.TryParse((string)item.Element("CommandID"), out id);
			// Absent elements leave the int and bool fields at 0 or false. The two timeouts
			// instead go through Config.TryParse with 200 and 10000 as fallbacks, matching the
			// values SerializeToXElement leaves out.
			Config.TryParse((string)item.Element("ResolutionTimeout"), 200, out timeOut);
			int.TryParse((string)item.Element("KeyboardShortcut"), out kb);
			int.TryParse((string)item.Element("Fixation"), out fix);
			Config.TryParse((string)item.Element("MaxReturnValueWait"), 10000, out maxWaitValue);
			bool.TryParse((string)item.Element("LabelVisibility"), out fTextLabel);
			bool.TryParse((string)item.Element("NoImage"), out fNoImg);
			bool.TryParse((string)item.Element("SkipResolution"), out skip);

			// Arguments keep document order. Empty Item elements are kept as empty strings, unlike
			// group names, which skip empty entries.
			List<string> argsList = new List<string>();
			XElement xeArgs = item.Element("Args");
			if(xeArgs != null)
				foreach(XElement xeItem in xeArgs.Elements("Item"))
					argsList.Add(xeItem.Value);

			List<string> groupNameList = new List<string>(); // New version supports multi-groups.
			XElement xeGroups = item.Element("Groups");
			// When a "Groups" element is present, it alone decides the group list, and any older
			// "Group" element is ignored.
			if(xeGroups != null)
				foreach(XElement xeGrp in xeGroups.Elements("Group")) {
					string name = xeGrp.Value;
					if(!string.IsNullOrEmpty(name))
						groupNameList.Add(name);
				}
			else {
				string oldStyle = (string)item.Element("Group"); // Older version supports single group.
				if(!string.IsNullOrEmpty(oldStyle))
					groupNameList.Add(oldStyle);
			}

			// This overwrites the -1 that the chained constructor stored.
			this.persistentID = iTmpPID;
			Type = EnumValidator.GetValueSafe((string)item.Attribute("Type"), CommandType.BuiltIn);
			SubType = EnumValidator.GetValueSafe((string)item.Attribute("SubType"), CommandSubType.Normal);
			FileAction = EnumValidator.GetValueSafe((string)item.Element("FileAction"), CommandFileAction.Default);
			GroupAction = EnumValidator.GetValueSafe((string)item.Element("GroupAction"), CommandGroupAction.Default);
			CommandID = id;
			TextLabelEnabled = fTextLabel;
			ImageDisabled = fNoImg;
			DisplayText = (string)item.Element("DisplayText");
			TooltipText = (string)item.Element("TooltipText");
			IconResource = (string)item.Element("IconResource");
			// IDL and Options are stored as text in XML and turned back into byte arrays by
			// PersistenceReader.
			IDL = PersistenceReader.ParseByteArray((string)item.Element("IDL"));
			Path = (string)item.Element("Path");
			IsGroupFile = QGroupOpener.IsGroupFile(Path);
			IsSlow = PathString.IsNetwork(Path);
			// An empty list becomes null, so the XML and registry forms load the same shape for
			// "no arguments" and "no groups".
			Arguments = (argsList.Count == 0) ? null : argsList.ToArray();
			Verb = (string)item.Element("Verb");
			// The parsed value is passed to Config.EnsureRange with the bounds 60000 and 0, as in
			// the registry path.
			ResolutionTimeout = Config.EnsureRange(timeOut, 60000, 0);
			PluginID = (string)item.Element("PluginID");
			GroupNames = (groupNameList.Count == 0) ? null : groupNameList.ToArray();
			SkipResolution = skip;
			KeyboardShortcut = kb;
			Fixation = fix;
			MaxWaitForReturnValue = Config.EnsureRange(maxWaitValue, 60000, 0);
			Options = PersistenceReader.ParseByteArray((string)item.Element("Options"));
			// Child elements are read recursively with the same fRecreatePID flag, so a reset of
			// IDs reaches the whole subtree.
			List<CommandButtonInfo> sublist = new List<CommandButtonInfo>();
			XElement items = item.Element("SubItems");
			if(items != null)
				foreach(XElement itemX in items.Elements("CommandButton")) {
					sublist.Add(new CommandButtonInfo(itemX, this, fRecreatePID));
				}
			SubItems = (sublist.Count > 0) ? sublist : null;
		}


		/// <summary>
		/// Copies every setting into a new instance that gets its own serial ID and a lazily
		/// created persistent ID, because persistentID is not copied. Keyboard shortcuts are copied
		/// only with fCloneKeyShortcuts, and otherwise the copy has 0 for both.
		/// </summary>
		public CommandButtonInfo Clone(bool fCloneSubItems = true, bool fGuaranteeID = false, bool fCloneKeyShortcuts = false) {
			CommandButtonInfo newInfo = new CommandButtonInfo();
			newInfo.Type = this.Type;
			newInfo.SubType = this.SubType;
			newInfo.FileAction = this.FileAction;
			newInfo.GroupAction = this.GroupAction;
			newInfo.CommandID = this.CommandID;
			newInfo.TextLabelEnabled = this.TextLabelEnabled;
			newInfo.ImageDisabled = this.ImageDisabled;
			newInfo.DisplayText = this.DisplayText;
			newInfo.TooltipText = this.TooltipText;
			newInfo.IconResource = this.IconResource;
			// IDL is a byte array, yet it is assigned by reference here, unlike Arguments and
			// GroupNames, which are copied.
			newInfo.IDL = this.IDL;
			newInfo.Path = this.Path;
			newInfo.IsGroupFile = this.IsGroupFile;
			newInfo.IsSlow = this.IsSlow;
			if(this.Arguments != null)
				newInfo.Arguments = (string[])this.Arguments.Clone(); // Don't share the address value of array with another. Create a new array object.
			newInfo.Verb = this.Verb;
			newInfo.ResolutionTimeout = this.ResolutionTimeout;
			newInfo.PluginID = this.PluginID;
			if(this.GroupNames != null)
				newInfo.GroupNames = (string[])this.GroupNames.Clone(); // Don't share the address value of array with another. Create a new array object.
			newInfo.SkipResolution = this.SkipResolution;
			// Leaving the shortcuts at 0 by default lets a copy coexist with the original without
			// duplicating its key binding.
			if(fCloneKeyShortcuts) {
				newInfo.KeyboardShortcut = this.KeyboardShortcut;
				newInfo.TemporaryKeyboardShortcut = this.TemporaryKeyboardShortcut;
				newInfo.KeyChanged = this.KeyChanged;
			}
			newInfo.Fixation = this.Fixation;
			newInfo.MaxWaitForReturnValue = this.MaxWaitForReturnValue;
			// These fields make up the Options blob and are copied one by one. The private folder
			// cache is copied too, so the clone skips a fresh folder lookup.
			newInfo.ExpandTypeDependentMembers = this.ExpandTypeDependentMembers;
			newInfo.StateEvent = this.StateEvent;
			newInfo.DropNotAllowed = this.DropNotAllowed;
			newInfo.UseModifierKeys = this.UseModifierKeys;
			newInfo.Event = this.Event;
			newInfo.TargetView = this.TargetView;
			newInfo.WindowSize = this.WindowSize;
			newInfo.NoWaitForReturnValue = this.NoWaitForReturnValue;
			newInfo.PluginInformation = this.PluginInformation;
			newInfo.StatusText = this.StatusText;
			newInfo.fIsFolderRetrieved = this.fIsFolderRetrieved;
			newInfo.fIsFolder = this.fIsFolder;
			// With fGuaranteeID the original and the clone share one IDObject, created on the
			// original if needed, so IsIdentical treats them as the same button. Recursive cloning
			// passes the flag down, so every pair of nodes in the tree is linked this way.
			if(fGuaranteeID) {
				if(this.IDObject == null) {
					this.IDObject = new object();
				}
				newInfo.IDObject = this.IDObject;
			}
			// A source with children always yields a new list. A deep clone re-parents each child
			// to the copy.
			if(this.SubItems != null) {
				newInfo.SubItems = new List<CommandButtonInfo>();
				if(fCloneSubItems) {
					foreach(CommandButtonInfo item in this.SubItems) {
						CommandButtonInfo clone = item.Clone(true, fGuaranteeID, fCloneKeyShortcuts);
						clone.Parent = newInfo;
						newInfo.SubItems.Add(clone);
					}
				}
				else {
					// The shallow path puts the same child objects into the new list, and those
					// children keep their existing Parent.
					foreach(CommandButtonInfo subcmd in this.SubItems) {
						newInfo.SubItems.Add(subcmd);
					}
				}
			}
			// The copy sits under the same parent as the source, although the parent's SubItems
			// list does not contain it.
			newInfo.Parent = this.Parent;
			return newInfo;
		}

		/// <summary>
		/// Overwrites this instance's settings with the source's while keeping its own ID,
		/// persistentID and IDObject. The arrays, IDL and SubItems are assigned by reference, so
		/// they are shared with the source.
		/// </summary>
		public void CopyFrom(CommandButtonInfo cbiSource) {
			this.Parent = cbiSource.Parent;
			this.Type = cbiSource.Type;
			this.SubType = cbiSource.SubType;
			this.FileAction = cbiSource.FileAction;
			this.GroupAction = cbiSource.GroupAction;
			this.CommandID = cbiSource.CommandID;
			this.TextLabelEnabled = cbiSource.TextLabelEnabled;
			this.ImageDisabled = cbiSource.ImageDisabled;
			this.DisplayText = cbiSource.DisplayText;
			this.TooltipText = cbiSource.TooltipText;
			this.IconResource = cbiSource.IconResource;
			// Assigning through the IDL setter clears the folder cache. The explicit resets below
			// do the same for the folder value itself, so IsFolder is looked up again on next
			// read.
			this.IDL = cbiSource.IDL;
			this.Path = cbiSource.Path;
			this.Arguments = cbiSource.Arguments;
			this.Verb = cbiSource.Verb;
			this.ResolutionTimeout = cbiSource.ResolutionTimeout;
			this.PluginID = cbiSource.PluginID;
			this.GroupNames = cbiSource.GroupNames;
			this.SkipResolution = cbiSource.SkipResolution;
			this.Fixation = cbiSource.Fixation;
			this.MaxWaitForReturnValue = cbiSource.MaxWaitForReturnValue;
			this.ExpandTypeDependentMembers = cbiSource.ExpandTypeDependentMembers;
			this.StateEvent = cbiSource.StateEvent;
			this.DropNotAllowed = cbiSource.DropNotAllowed;
			this.UseModifierKeys = cbiSource.UseModifierKeys;
			this.Event = cbiSource.Event;
			this.TargetView = cbiSource.TargetView;
			this.WindowSize = cbiSource.WindowSize;
			this.NoWaitForReturnValue = cbiSource.NoWaitForReturnValue;
			this.PluginInformation = cbiSource.PluginInformation;
			this.StatusText = cbiSource.StatusText;
			this.TemporaryKeyboardShortcut = cbiSource.TemporaryKeyboardShortcut;
			this.KeyChanged = cbiSource.KeyChanged;
			this.fIsFolderRetrieved = false;
			this.fIsFolder = false;
			// IsSlow is recomputed from the Path just copied, while IsGroupFile is taken from the
			// source as is.
			this.IsSlow = PathString.IsNetwork(Path);
			this.IsGroupFile = cbiSource.IsGroupFile;
			this.SubItems = cbiSource.SubItems;
		}

		/// <summary>
		/// Builds the XML form read back by the XElement constructor. Values equal to the defaults
		/// that constructor assumes are left out, such as false flags, empty strings, timeout 200,
		/// wait 10000, zero shortcut or fixation, and all-zero Options. Children nest recursively
		/// under "SubItems".
		/// </summary>
		public XElement SerializeToXElement() {
			XElement item = new XElement("CommandButton",
				new XAttribute("Type", Type),
				new XAttribute("SubType", SubType),
				new XAttribute("PersistentID", PersistentID)
				);
			// CommandID is written only for BuiltIn and ScriptingCommand buttons, the types for
			// which UseCommandID is true.
			if(UseCommandID)
				item.Add(new XElement("CommandID", CommandID));
			// Only the action that applies to the Type is written, and the reader defaults the
			// other to Default.
			if(Type == CommandType.File) {
				item.Add(new XElement("FileAction", FileAction));
			} else if(Type == CommandType.Group) {
				item.Add(new XElement("GroupAction", GroupAction));
			}
			// XElement writes true as "true", which bool.TryParse in the reader accepts.
			if(TextLabelEnabled) item.Add(new XElement("LabelVisibility", TextLabelEnabled));
			if(ImageDisabled) item.Add(new XElement("NoImage", ImageDisabled));
			if(!string.IsNullOrEmpty(DisplayText)) item.Add(new XElement("DisplayText", DisplayText));
			if(!string.IsNullOrEmpty(TooltipText)) item.Add(new XElement("TooltipText", TooltipText));
			if(!string.IsNullOrEmpty(IconResource)) item.Add(new XElement("IconResource", IconResource));
			// The byte arrays are written as text by PersistenceWriter so that
			// PersistenceReader.ParseByteArray can restore them.
			if(!ShellMethods.IsIDLNullOrEmpty(IDL)) item.Add(new XElement("IDL", PersistenceWriter.ByteArrayToString(IDL)));
			if(!string.IsNullOrEmpty(Path)) item.Add(new XElement("Path", Path));
			if(Arguments != null && Arguments.Length > 0) {
				XElement args = new XElement("Args");
				foreach(string strArg in Arguments) args.Add(new XElement("Item", strArg));
				item.Add(args);
			}
			if(!string.IsNullOrEmpty(Verb)) item.Add(new XElement("Verb", Verb));
			if(ResolutionTimeout != 200) item.Add(new XElement("ResolutionTimeout", ResolutionTimeout));
			if(!string.IsNullOrEmpty(PluginID)) item.Add(new XElement("PluginID", PluginID));
			if(GroupNames != null && GroupNames.Length > 0) {
				XElement groups = new XElement("Groups");
				foreach(string grp in GroupNames) {
					groups.Add(new XElement("Group", grp));
				}
				item.Add(groups);
			}
			if(SkipResolution) item.Add(new XElement("SkipResolution", SkipResolution));
			if(KeyboardShortcut != 0) item.Add(new XElement("KeyboardShortcut", KeyboardShortcut));
			if(Fixation != 0) item.Add(new XElement("Fixation", Fixation));
			if(MaxWaitForReturnValue != 10000) item.Add(new XElement("MaxReturnValueWait", MaxWaitForReturnValue));
			// Reading this property packs the current Options fields afresh, so the element
			// appears whenever any packed byte is non-zero.
			if(!OptionIsDefault) item.Add(new XElement("Options",
				PersistenceWriter.ByteArrayToString(Options)));
			if(SubItems != null && SubItems.Count > 0) {
				XElement subitems = new XElement("SubItems");
				foreach(CommandButtonInfo cbiSub in SubItems) {
					subitems.Add(cbiSub.SerializeToXElement());
				}
				item.Add(subitems);
			}
			return item;
		}

		/// <summary>
		/// Writes this button under a subkey of rkParent named by iName padded to four digits, so 1
		/// becomes "0001". Children are written recursively under it, numbered from 1.
		/// </summary>
		public void SerializeToRegistry(RegistryKey rkParent, int iName) {
			using(RegistryKey rk = rkParent.CreateSubKey(iName.ToString("D4"))) {
				rk.SetValue("PersistentID", PersistentID);
				rk.SetValue("Type", (int)Type);
				rk.SetValue("SubType", (int)SubType);
				// Both actions share the "Action" value. For Group buttons GroupAction is cast
				// through CommandFileAction only to get a single integer expression, and the
				// registry constructor decodes the value into both fields.
				rk.SetValue("Action", (int)(Type == CommandType.Group ?
					(CommandFileAction)GroupAction : FileAction));
				rk.SetValue("CommandID", CommandID);
				rk.SetValue("LabelEnabled", TextLabelEnabled ? 1 : 0);
				if(ImageDisabled) rk.SetValue("NoImage", 1);
				if(!string.IsNullOrEmpty(DisplayText)) rk.SetValue("DisplayText", DisplayText);
				if(!string.IsNullOrEmpty(TooltipText)) rk.SetValue("TooltipText", TooltipText);
				if(!string.IsNullOrEmpty(IconResource)) rk.SetValue("IconResource", IconResource);
				if(!ShellMethods.IsIDLNullOrEmpty(IDL)) rk.SetValue("IDL", IDL);
				// Path and Verb are cut down by PathString.LimitLength to 0x1400 before being
				// stored.
				if(!string.IsNullOrEmpty(Path)) rk.SetValue("Path", PathString.LimitLength(Path, 0x1400));
				if(Arguments != null) {
					rk.SetStringArraySafe("Arguments", Arguments);
				}
				if(Verb != null) rk.SetValue("Verb", PathString.LimitLength(Verb, 0x1400));
				if(ResolutionTimeout != 200) rk.SetValue("Timeout", ResolutionTimeout);
				if(!string.IsNullOrEmpty(PluginID)) rk.SetValue("PluginID", PluginID);
				if(GroupNames != null) {
					rk.SetStringArraySafe("GroupNames", GroupNames);
				}
				if(SkipResolution) rk.SetValue("SkipResolution", 1);
				if(KeyboardShortcut != 0) rk.SetValue("KeyboardShortcut", KeyboardShortcut);
				if(Fixation != 0) rk.SetValue("Fixation", Fixation);
				if(MaxWaitForReturnValue != 10000) rk.SetValue("MaxReturnValueWait", MaxWaitForReturnValue);
				// Unlike the XML form, Options is always written here, even when every byte is
				// zero.
				rk.SetValue("Options", Options);
				// Children are numbered in list order, while the registry constructor reads them
				// in the order GetSubKeyNames returns.
				if(SubItems != null) {
					int nName = 1;
					foreach(CommandButtonInfo cbiSub in SubItems) {
						cbiSub.SerializeToRegistry(rk, nName++);
					}
				}
			}
		}


		/// <summary>
		/// Reports whether the packed Options blob is all zero, so SerializeToXElement can omit it.
		/// </summary>
		private bool OptionIsDefault {
			get {
				byte[] opt = Options;
				// The getter always builds a 14-byte array, so the null and empty checks only
				// guard the loop. With that encoding, a true result needs
				// ExpandTypeDependentMembers set to true and the TargetView byte equal to zero,
				// among other conditions.
				if(opt != null && opt.Length > 0) {
					for(int i = 0; i < opt.Length; i++) {
						if(opt[i] != 0) {
							return false;
						}
					}
				}
				return true;
			}
		}


		/// <summary>
		/// Creates a built-in button whose label comes from the string resources at the command's
		/// index. IDs outside 0 to 23 throw before that index is used.
		/// </summary>
		public static CommandButtonInfo FromBuiltinID(BuiltinCommandID id) {
			if((int)id < 0 || (int)id > 23) {
				throw new InvalidEnumArgumentException("id", (int)id, typeof(BuiltinCommandID));
			}
			CommandButtonInfo cbi = new CommandButtonInfo();
			cbi.CommandID = (int)id;
			cbi.Type = CommandType.BuiltIn;
			// The earlier range check keeps this lookup within the resource array's expected
			// bounds.
			cbi.DisplayText = StringResources.ButtonBar.Buttons[(int)cbi.CommandID];
			cbi.TargetView = TargetView.None;
			return cbi;
		}

		/// <summary>
		/// Builds a plug-in button with default settings. pi may be null and is only stored.
		/// </summary>
		public static CommandButtonInfo FromPluginID(string pluginID, PluginInformation pi = null) {
			return new CommandButtonInfo {
				PluginID = pluginID,
				Type = CommandType.PlugIn,
				PluginInformation = pi
			};
		}

		/// <summary>
		/// Builds a split button bound to a single group, with ExpandTypeDependentMembers set so
		/// that the packed Options byte 0 is 0.
		/// </summary>
		public static CommandButtonInfo FromGroupName(string groupName) {
			return new CommandButtonInfo {
				GroupNames = groupName.AsArray(),
				Type = CommandType.Group,
				TargetView = TargetView.None,
				SubType = CommandSubType.Split,
				ExpandTypeDependentMembers = true
			};
		}

		/// <summary>
		/// A .EvbeTecCommand file is loaded as the button it holds, with persistentID reset to 0
		/// so it gets a new persistent ID. Any other item becomes a File button, with a drop-down
		/// when it is a folder.
		/// </summary>
		public static CommandButtonInfo FromIDL(ShellItem shellItem, string name = null, bool fTextLabel = false, bool fFixation = false) {
			string newName;
			// The extension check runs on shellItem.Path, so a button file that fails to load
			// falls through and becomes an ordinary File button for that file.
			if(PathString.CompareExtension(shellItem.Path, ".EvbeTecCommand")) {
				CommandButtonInfo cbi = CommandButtonInfo.Load(shellItem.Path);
				if(cbi != null) {
					// Load has already given the tree new IDs. Zeroing the root's field defers its
					// ID again until PersistentID is first read.
					cbi.persistentID = 0;
					return cbi;
				}
			}
			// Drive roots get their label from PathString.GetDefaultRemovableDriveDisplayName,
			// which is given the shell display name. Other items use the display name unchanged.
			if(PathString.IsDrive(shellItem.Path)) {
				newName = PathString.GetDefaultRemovableDriveDisplayName(shellItem.Path, shellItem.DisplayName);
			}
			else {
				newName = shellItem.DisplayName;
			}
			// Setting IsFolder here fills the folder cache, so IsFolder never has to resolve this
			// item again. A caller-supplied name wins over the derived one, and either is limited
			// to 128 characters.
			CommandButtonInfo info = new CommandButtonInfo {
				IDL = shellItem.IDL,
				Path = shellItem.Path,
				IsSlow = PathString.IsNetwork(shellItem.Path),
				IsFolder = shellItem.IsFolder,
				IsGroupFile = !shellItem.IsFolder && QGroupOpener.IsGroupFile(shellItem.Path),
				DisplayText = PathString.LimitLength(string.IsNullOrEmpty(name) ? newName : name, 128),
				Type = CommandType.File,
				SubType = shellItem.IsFolder ? CommandSubType.DropDown : CommandSubType.Normal,
				TextLabelEnabled = fTextLabel,
				ExpandTypeDependentMembers = true,
				TargetView = TargetView.None,
				Fixation = fFixation ? 1 : 0
			};
			return info;
		}

		/// <summary>
		/// Maps a launcher entry array to a File button. Element 0 is the path, elements 1 and 2
		/// become arguments, and element 4 is the icon. For example, {"a.exe", "-x"} gives
		/// Arguments {"-x"} and DisplayText "a". A null array throws NullReferenceException and an
		/// empty one throws ArgumentException.
		/// </summary>
		public static CommandButtonInfo FromAppLauncherRaw(string[] strs) {
			if(strs.Length == 0)
				throw new ArgumentException("passed strs is empty.");
			CommandButtonInfo cbi = new CommandButtonInfo();
			cbi.Type = CommandType.File;
			cbi.Path = strs[0];
			cbi.DisplayText = PathString.GetFileNameWithoutExtension(cbi.Path);
			List<string> args = new List<string>();
			if(strs.Length > 1) args.Add(strs[1]);
			if(strs.Length > 2) args.Add(strs[2]);
			if(args.Count > 0) cbi.Arguments = args.ToArray();
			// DO NOT ADD strs[3] SubCommand.
			if(strs.Length > 4) cbi.IconResource = strs[4];
			return cbi;
		}




		/// <summary>
		/// Packs the option fields into 14 bytes. Byte 0 is the inverse of
		/// ExpandTypeDependentMembers, bytes 1 to 4 hold StateEvent, byte 5 DropNotAllowed, byte 6
		/// UseModifierKeys, bytes 7 to 10 Event, byte 11 TargetView plus one, byte 12 WindowSize
		/// and byte 13 NoWaitForReturnValue.
		/// </summary>
		private byte[] Options {
			get {
				List<byte> arr = new List<byte>() {
						(byte)(ExpandTypeDependentMembers ? 0 : 1),
						};
				arr.AddRange(BitConverter.GetBytes((int)StateEvent)); // #1-4, #2-4
				arr.Add((byte)(DropNotAllowed ? 1 : 0));
				arr.Add((byte)(UseModifierKeys ? 1 : 0));
				arr.AddRange(BitConverter.GetBytes((int)Event)); // #7-4, #8-4
				// TargetView is stored plus one and the setter subtracts one again, so the two
				// must change together. WindowSize keeps only its low byte here.
				arr.Add((byte)(TargetView + 1));
				arr.Add((byte)WindowSize);
				arr.Add((byte)(NoWaitForReturnValue ? 1 : 0));// #13

				return arr.ToArray();
			}
			// Each field is read only when the array is long enough to hold it, so a shorter blob
			// leaves the later fields at their current values. A null value changes nothing.
			set {
				if(value != null) {
					// Any exception from decoding is swallowed, and fields already assigned before
					// it keep their new values.
					try {
						if(value.Length != 0) {
							ExpandTypeDependentMembers = value[0] == 0;
						}
						// Length above 4 guarantees bytes 1 to 4 for ToInt32. Unknown enum values
						// fall back to AlwaysEnabled here and to None for Event.
						if(value.Length > 4) {
							StateEvent = EnumValidator.GetValueSafe<CommandButtonStateEvent>(BitConverter.ToInt32(value, 1), CommandButtonStateEvent.AlwaysEnabled);
						}
						if(value.Length > 5) {
							DropNotAllowed = value[5] != 0;
						}
						if(value.Length > 6)
							UseModifierKeys = value[6] != 0;
						if(value.Length > 10)
							Event = EnumValidator.GetValueSafe<CommandEvent>(BitConverter.ToInt32(value, 7), CommandEvent.None);
						if(value.Length > 11)
							TargetView = (TargetView)(value[11] - 1);
						if(value.Length > 12)
							WindowSize = value[12];
						if(value.Length > 13)
							NoWaitForReturnValue = value[13] != 0;
					}
					catch(Exception) { }
				}
			}
		}

		/// <summary>
		/// A value of 0 means no ID yet. PersistentID fills it on first read, and FromIDL and the
		/// chaining constructor rely on that.
		/// </summary>
		int persistentID;
		public int PersistentID {
			get {
				if(persistentID == 0) {
					persistentID = CommandButtonManager.CreatePersistentID();
				}
				return persistentID;
			}
		}
		public CommandType Type { get; set; }
		public CommandSubType SubType { get; set; }
		public bool TextLabelEnabled { get; set; }

		public bool ImageDisabled { get; set; }
		public bool IsDefaultItem { get; set; }
		/// <summary>
		/// Each instance owns its own cache object, which none of the copy paths share.
		/// </summary>
		public CachedImageInfo CachedImage { get; } = new CachedImageInfo();
		public int CommandID { get; set; }
		public IList<CommandButtonInfo> SubItems {
			get;
			set;
		}
		public string DisplayText { get; set; }
		public string TooltipText { get; set; }
		public string StatusText { get; set; }
		public string IconResource { get; set; }
		public int KeyboardShortcut { get; set; }
		public bool ExpandTypeDependentMembers { get; set; }
		public bool UseModifierKeys { get; set; }
		public int Fixation { get; set; }
		public TargetView TargetView { get; set; }
		public CommandButtonStateEvent StateEvent { get; set; }
		public CommandEvent Event { get; set; }
		public string PluginID { get; set; }
		public PluginInformation PluginInformation { get; set; }

		public string[] Arguments { get; set; }
		public string Verb { get; set; }
		public int WindowSize { get; set; }
		/// <summary>
		/// Maps the stored WindowSize to a show command. 1 gives maximized, 2 minimized without
		/// activation and 3 hidden, while 0 and any other value give normal.
		/// </summary>
		public static SHOWWINDOW windowSizeFromOpton(int n) {
			switch(n) {
				case 1: return SHOWWINDOW.SHOWMAXIMIZED;
				case 2: return SHOWWINDOW.SHOWMINNOACTIVE;
				case 3: return SHOWWINDOW.HIDE;
				case 0: default: return SHOWWINDOW.SHOWNORMAL;
			}
		}

		/// <summary>
		/// Backing field for IDL, kept separate so that assignments can invalidate the folder
		/// cache.
		/// </summary>
		byte[] idl;
		public byte[] IDL {
			get { return idl; }
			set {
				fIsFolderRetrieved = false;
				idl = value;
			}
		}
		public string Path { get; set; }
		public CommandFileAction FileAction { get; set; }
		public int ResolutionTimeout { get; set; }
		public bool SkipResolution { get; set; }
		public bool DropNotAllowed { get; set; }
		public bool NoWaitForReturnValue { get; set; }
		public int MaxWaitForReturnValue { get; set; }
		public string[] GroupNames { get; set; }
		public CommandGroupAction GroupAction { get; set; }

		/// <summary>
		/// Returns the first group named in GroupNames that GroupManager knows and that has at
		/// least one item, skipping empty or unknown groups. The result is null when none qualifies
		/// or GroupNames is null.
		/// </summary>
		public GroupItemInfo FirstGroupItem {
			get {
				if(GroupNames != null) {
					foreach(string grpName in GroupNames) {
						GroupItemInfo gii;
						if(GroupManager.TryGet(grpName, out gii)) {
							if(gii.Items.Count > 0)
								return gii;
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Serial number from the static counter, unique per process for the instances it numbers.
		/// It is not saved by either serializer.
		/// </summary>
		public int ID { get; private set; }
		public BuiltinCommandID BuiltinCommand { get { return (BuiltinCommandID)this.CommandID; } }
		public ScriptingCommand ScriptingCommand { get { return (ScriptingCommand)this.CommandID; } }
		static volatile int serialNumber = 1;

		private bool fIsFolderRetrieved;
		private bool fIsFolder;
		/// <summary>
		/// Only File buttons can be folders. The first read resolves the item silently with a 200
		/// ms limit and caches the answer until IDL is reassigned.
		/// </summary>
		public bool IsFolder {
			get {
				if(Type == CommandType.File) {
					if(!fIsFolderRetrieved) {
						fIsFolderRetrieved = true;
						// Because fResolvedFlag is true here, this lookup also sets Resolved,
						// which changes how later CreateShellItem calls treat network paths.
						using(ShellItem si = CreateShellItem(IntPtr.Zero, ResolveOption.Silent, 200, true, false)) {
							this.fIsFolder = si.IsFolder;
						}
					}
					return fIsFolder;
				}
				else return false;
			}
			// Setting the value marks it as retrieved, which prevents any later shell lookup until
			// IDL changes.
			set {
				fIsFolderRetrieved = true;
				fIsFolder = value;
			}
		}

		/// <summary>
		/// Fills Path from the IDL first when Path is empty, because the drive test needs a path
		/// string. Reading this property can therefore change Path.
		/// </summary>
		public bool IsDrive {
			get {
				if(Type == CommandType.File) {
					EnsurePath();
					return PathString.IsDrive(Path);
				}
				else return false;
			}
		}

		public bool IsSlow { get; set; }

		public bool IsGroupFile { get; set; }

		public bool Resolved { get; private set; }

		public object IDObject { get; private set; }
		public int TemporaryKeyboardShortcut { get; set; }
		public bool KeyChanged { get; set; }
		/// <summary>
		/// Clears the bits in 0x300000 and leaves the rest of the shortcut value unchanged.
		/// </summary>
		public int KeyboardShortcutWithoutFlags {
			get { return KeyboardShortcut & ~0x300000; }
		}
		public int TemporaryKeyboardShortcutWithoutFlags {
			get { return TemporaryKeyboardShortcut & ~0x300000; }
		}

		/// <summary>
		/// Built-in buttons never report a drop-down from SubType. Their menus depend on the
		/// command instead, as DropDownType and BuiltInSubCommandHasMenu show.
		/// </summary>
		public bool HasDropDown {
			get {
				return Type != CommandType.BuiltIn && (SubType == CommandSubType.DropDown || SubType == CommandSubType.Split);
			}
		}

		/// <summary>
		/// Yields 1 for File and Group buttons, and 2 for the RecentTab and AppLauncher built-ins
		/// and for scripting commands with a drop-down. Every other case yields 0.
		/// </summary>
		public int DropDownType {
			get {
				switch(Type) {
					case CommandType.File: return 1;
					case CommandType.BuiltIn:
						return
							(BuiltinCommandID)CommandID == BuiltinCommandID.RecentTab ? 2 :
							(BuiltinCommandID)CommandID == BuiltinCommandID.AppLauncher ? 2 : 0;
					case CommandType.Group: return 1;
					case CommandType.PlugIn: return 0;
					case CommandType.ScriptingCommand: return HasDropDown ? 2 : 0;
					default: return 0;
				}
			}
		}

		public CommandButtonInfo Parent { get; set; }

		/// <summary>
		/// Resolves the stored IDL, or otherwise the environment-expanded Path, into a ShellItem. A
		/// caught success on the Path branch also caches the IDL for later calls.
		/// </summary>
		public ShellItem CreateShellItem(IntPtr hwnd, ResolveOption option = ResolveOption.Silent, int msecTimeOut = 3000, bool fResolvedFlag = true, bool fExplicit = false) {
			try {
				if(!ShellMethods.IsIDLNullOrEmpty(IDL)) {
					// After one resolution has already happened, a repeat call for a network path
					// uses silent resolution capped at 200 ms instead of the caller's option and
					// timeout. An explicit call, or one made with fResolvedFlag false, always uses
					// the caller's settings.
					if(Resolved && fResolvedFlag && !fExplicit && PathString.IsNetwork(Path)) {
						return new ShellItem(IDL, hwnd, ResolveOption.Silent, 200, false);
					}
					return new ShellItem(IDL, hwnd, option, msecTimeOut, false);
				}
				else {
					if(Resolved && fResolvedFlag && !fExplicit && PathString.IsNetwork(Path)) {
						return new ShellItem(PathString.ExpandEnvironmentVariables(Path), hwnd, ResolveOption.Silent, 200);
					}
					ShellItem si = new ShellItem(PathString.ExpandEnvironmentVariables(Path), hwnd, option, msecTimeOut);
					// An IDL is kept only when the item is available, so a failed lookup is
					// retried from Path next time.
					if(si.Available) IDL = si.IDL;
					return si;
				}
			}
			finally {
				// The finally block sets Resolved even when construction throws, which means a
				// failed attempt still counts for the network shortcut above.
				if(fResolvedFlag) Resolved = true;
			}
		}

		/// <summary>
		/// Builds an item with no resolution step, from the IDL when present and otherwise from a
		/// simple ID list of the expanded Path.
		/// </summary>
		public ShellItem CreateShellItemNoResolution() {
			if(!ShellMethods.IsIDLNullOrEmpty(IDL)) {
				return new ShellItem(this.IDL, false);
			}
			return ShellItem.SimpleIDLIst(PathString.ExpandEnvironmentVariables(Path));
		}

		/// <summary>
		/// Honors SkipResolution, and falls back to the unresolved item when full resolution
		/// returns an unavailable item.
		/// </summary>
		public ShellItem CreateShellItemSimpleOnFail(IntPtr hwnd, ResolveOption option = ResolveOption.Silent, int msecTimeOut = 3000) {
			ShellItem result;
			if(SkipResolution) {
				result = CreateShellItemNoResolution();
			}
			else {
				result = CreateShellItem(hwnd, option, msecTimeOut, true, false);
				if(!result.Available) {
					result = CreateShellItemNoResolution();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the cached IDL when present. Otherwise it resolves Path and caches the result,
		/// or falls back to a simple ID list, which is also cached. It returns null only when both
		/// IDL and Path are empty.
		/// </summary>
		public byte[] CreateIDL(IntPtr hwnd, ResolveOption option, int msecTimeOut) {
			if(!ShellMethods.IsIDLNullOrEmpty(IDL)) {
				return IDL;
			}
			else if(!string.IsNullOrEmpty(Path)) {
				using(ShellItem si = new ShellItem(Path, hwnd, option, msecTimeOut)) {
					if(si.Available) {
						this.IDL = si.IDL;
						return si.IDL;
					}
				}
				// This fallback stores whatever simple ID list the unresolved Path yields.
				using(ShellItem si = ShellItem.SimpleIDLIst(Path)) {
					this.IDL = si.IDL;
					return si.IDL;
				}
			}
			return null;
		}

		/// <summary>
		/// Does nothing when Path is already set or there is no IDL to derive it from.
		/// </summary>
		private void EnsurePath() {
			if(string.IsNullOrEmpty(Path) && !ShellMethods.IsIDLNullOrEmpty(IDL)) {
				using(ShellItem si = new ShellItem(IDL, false)) {
					Path = si.Path;
				}
			}
		}

		// for Command Button Bar
		public bool CanDragDrop { get { return true; } }
		/// <summary>
		/// Only these two types use CommandID, and SerializeToXElement writes the element for them
		/// alone.
		/// </summary>
		public bool UseCommandID { get { return Type == CommandType.BuiltIn || Type == CommandType.ScriptingCommand; } }
		public bool UseIconResource { get { return !string.IsNullOrEmpty(IconResource); } }
		/// <summary>
		/// Clicks are ignored for the GroupLink built-in only.
		/// </summary>
		public bool IgnoreClickEvent { get { return Type == CommandType.BuiltIn && (CommandID == (int)BuiltinCommandID.GroupLink); } }

		/// <summary>
		/// Requires the BuiltIn type as well as the ID, so a scripting command with the same number
		/// does not match.
		/// </summary>
		public bool MatchWithBuiltinID(BuiltinCommandID id) {
			return Type == CommandType.BuiltIn && CommandID == (int)id;
		}
		/// <summary>
		/// Reads the first four bytes of the CommandButtonInfo clipboard format as an int. It
		/// returns 0 when the format is absent or the memory pointer is zero.
		/// </summary>
		public static int ExtractIDFromDataObject(IDataObject dataObject) {
			if(dataObject.QueryDataFormats(ClipboardFormats.CommandButtonInfo)) {
				using(GlobalMemoryObject gmo = dataObject.Extract(ClipboardFormats.CommandButtonInfo)) {
					int id = 0;
					if(gmo != null && (gmo.Pointer != IntPtr.Zero)) {
						id = Marshal.ReadInt32(gmo.Pointer);
					}
					return id;
				}
			}
			return 0;
		}
		/// <summary>
		/// Two instances count as identical when they are the same object or share the IDObject
		/// that Clone with fGuaranteeID sets up.
		/// </summary>
		public bool IsIdentical(CommandButtonInfo cbi) {
			return this == cbi || (IDObject != null && IDObject == cbi.IDObject);
		}
		/// <summary>
		/// Lists the built-in commands that show a menu, and every other ID returns false.
		/// </summary>
		public static bool BuiltInSubCommandHasMenu(BuiltinCommandID id) {
			switch(id) {
				case BuiltinCommandID.Group:
				case BuiltinCommandID.RecentTab:
				case BuiltinCommandID.AppLauncher:
				case BuiltinCommandID.MiscTool:
				case BuiltinCommandID.RecentFile:
				case BuiltinCommandID.StopPreview:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Saves the information to a new file.
		/// </summary>
		public void Save(string path) {
			// FileMode.Create replaces an existing file. Any failure, such as an invalid path or a
			// denied write, is swallowed and leaves no sign for the caller.
			try {
				using(FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)) {
					XElement xeRoot = new XElement("CommandButtonInfo");
					XElement xeMetaData = new XElement("MetaData");
					// MetaData holds the current local time and empty placeholder fields. Load
					// never reads them and looks only at the CommandButton element.
					xeMetaData.Add(new XElement("DateCreated", DateTime.Now));
					xeMetaData.Add(new XElement("Author", string.Empty));
					xeMetaData.Add(new XElement("Contact", string.Empty));
					xeMetaData.Add(new XElement("Description", string.Empty));
					xeMetaData.Add(new XElement("Version", string.Empty));
					XElement xeInformation = this.SerializeToXElement();
					xeRoot.Add(xeMetaData);
					xeRoot.Add(xeInformation);
					xeRoot.Save(fs);
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Open and save dialog filter matching the extension that FromIDL recognizes.
		/// </summary>
		public static string FilterString = "Command Button file (*.EvbeTecCommand)|*.EvbeTecCommand";

		/// <summary>
		/// if failed, null.
		/// </summary>
		public static CommandButtonInfo Load(string path) {
			// Reads the root element, takes its "CommandButton" child, and rebuilds the tree with
			// fresh persistent IDs. A missing child, an unreadable file or malformed XML all give
			// null.
			try {
				using(FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
					XElement xElement = XElement.Load(fs);
					if(xElement != null) {
						XElement xeInfo = xElement.Element("CommandButton");
						if(xeInfo != null) {
							return new CommandButtonInfo(xeInfo, fRecreatePID: true);
						}
					}
				}
			}
			catch {
			}
			return null;
		}
	}
}
