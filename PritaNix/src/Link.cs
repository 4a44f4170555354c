/*
 * Creates file-system links by running cmd.exe with mklink, either directly or from a dialog.
 * Create checks its arguments and that nothing exists at the link path, removes quotes, and asks
 * ValidateLink for the mklink switch. ValidateLink enforces the file-system, target-kind and
 * volume rules, throwing LinkException or returning false depending on its flag. Create returns as
 * soon as the process is started, before mklink has run. CreateFromPath shows a CreateLinkForm;
 * its PathValidating event runs the rules without throwing to set e.OK, and its OK event calls
 * Create with the form's paths and type.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace PritaNix {
    static class Link {
        // pathLink must not exist. Quote unnecessary
        public static void Create(string pathLink, string pathTarget, LinkType type = LinkType.SymbolicLink) {
            if(String.IsNullOrEmpty(pathLink) || String.IsNullOrEmpty(pathTarget)) {
                throw new ArgumentException("Invalid arguments.");
            }
            if(File.Exists(pathLink) || Directory.Exists(pathLink)) {
                throw new LinkException("Specified path already exists.");
            }
            // Quotes are removed here because every path is wrapped in quotes on the command line.
            // A quote still left inside a path would end that argument early, so the next check
            // rejects it.
            pathLink = PathString.Unquote(pathLink);
            pathTarget = PathString.Unquote(pathTarget);
            if(pathLink.IndexOf('"') != -1 || pathTarget.IndexOf('"') != -1) {
                throw new ArgumentException("Invalid arguments.");
            }
            string option;
            // With fThrow true, every failed rule throws instead of returning false, so the return
            // value is not needed here.
            ValidateLink(pathLink, pathTarget, type, out option, true);
            // Example: a symbolic link D:\lnk to the directory C:\data gives /c mklink /d "D:\lnk"
            // "C:\data". A file target gets an empty option, which leaves two spaces after mklink.
            string args = "/c mklink " + option + " \"" + pathLink + "\" \"" + pathTarget + "\"";
            Process.Start("cmd.exe", args);
        }

        /// <summary>
        /// Rules are checked in order, and the first one that fails decides the message. On success
        /// the method returns true and sets option to the mklink switch. On failure it throws
        /// LinkException when fThrow is set; otherwise it returns false with option still empty.
        /// </summary>
        private static bool ValidateLink(string pathLink, string pathTarget, LinkType type, out string option, bool fThrow) {
            option = String.Empty;
            // A path that ReparsePoint.PathIsAllowed rejects is reported as not being on NTFS.
            if(!ReparsePoint.PathIsAllowed(pathLink)) {
                if(fThrow) {
                    throw new LinkException("Path to link file must be on the NTFS.");
                }
                return false;
            }
            if(!ReparsePoint.PathIsAllowed(pathTarget)) {
                if(fThrow) {
                    throw new LinkException("Path to target must be on the NTFS.");
                }
                return false;
            }
            switch(type) {
                case LinkType.Junction:
                    // A junction target may not be a network path or an existing file; a target
                    // that does not exist yet still passes.
                    if(PathString.IsNetwork(pathTarget) || File.Exists(pathTarget)) {
                        if(fThrow) {
                            throw new LinkException("Can't create a junction to a file, or in the network.");
                        }
                        return false;
                    }
                    option = "/j";
                    break;
                case LinkType.HardLink:
                    // A hard link target must be an existing file, not a directory, and not a
                    // network path.
                    if(PathString.IsNetwork(pathTarget) || Directory.Exists(pathTarget) || !File.Exists(pathTarget)) {
                        if(fThrow) {
                            throw new LinkException("Can't create a junction to a directory, file that does not exist, or in the network.");
                        }
                        return false;
                    }
                    // Paths shorter than three characters fail before GetDirectoryRoot is called.
                    // Roots are compared ignoring case, so c:\ and C:\ count as one volume.
                    // Example: C:\a.txt and D:\b.txt have the roots C:\ and D:\, so the link is
                    // refused.
                    if((pathLink.Length < 3) || (pathTarget.Length < 3) || !String.Equals(Directory.GetDirectoryRoot(pathLink), Directory.GetDirectoryRoot(pathTarget), StringComparison.OrdinalIgnoreCase)) {
                        if(fThrow) {
                            throw new LinkException("Can't create a hard link between different volumes.");
                        }
                        return false;
                    }
                    option = "/h";
                    break;
                // Symbolic link: a target that exists as a directory gets /d. Anything else,
                // including a missing target, gets no switch and becomes a file symbolic link.
                default:
                    if(Directory.Exists(pathTarget)) {
                        option = "/d";
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Shows the dialog without blocking, and the two handlers do the work. A non-empty
        /// pntLocation places the form by the bounds of the screen that contains that point.
        /// Otherwise the form is placed relative to window when one is given, or left at its
        /// default location.
        /// </summary>
        public static void CreateFromPath(string pathTarget, IWin32Window window, Point pntLocation) {
            CreateLinkForm clf = new CreateLinkForm(null, pathTarget);
            clf.OKClick += Clf_OKClick;
            clf.PathValidating += Clf_PathValidating;
            if(window != null) {
                clf.OwnerHandle = window.Handle;
            }
            if(pntLocation != Point.Empty) {
                clf.Location = WindowsFormsUtils.GetLocationFromOwnerRect(Screen.FromPoint(pntLocation).Bounds, clf.Size);
            } else if(window != null) {
                clf.Location = WindowsFormsUtils.GetLocationFromOwner(window, clf.Size);
            }
            clf.Show(window);
        }
        public static void CreateFromPath(string pathTarget, IWin32Window window) {
            CreateFromPath(pathTarget, window, Point.Empty);
        }

        /// <summary>
        /// Exceptions from Create, such as LinkException for an occupied path, propagate out of
        /// this event handler.
        /// </summary>
        static void Clf_OKClick(object sender, EventArgs e) {
            CreateLinkForm clf = (CreateLinkForm)sender;
            Link.Create(clf.LinkPath, clf.TargetPath, clf.LinkType);
        }
        /// <summary>
        /// Only the true/false result is used; the switch from ValidateLink is discarded.
        /// </summary>
        static void Clf_PathValidating(object sender, PathValidatingEventArg e) {
            string option;
            e.OK = Link.ValidateLink(e.LinkPath, e.TargetPath, e.LinkType, out option, false);
        }
    }

    /// <summary>
    /// Carries the rule messages raised by Create and ValidateLink.
    /// </summary>
    sealed class LinkException : Exception {
        public LinkException(string message)
            : base(message) {
        }
    }
}
