/*
 * Expands placeholder tokens in command text using the current folder and the selected shell
 * items. The selection data is computed once, either eagerly from given items or lazily on the
 * first Process call through the stored delegates, and then cached in the string fields.
 * Process(ref string) replaces every token kind unconditionally. Process(MenuItemArguments)
 * substitutes selectively depending on what is selected, and returns flags describing the
 * selection and which fields changed. The Null instance empties any launcher field that contains a
 * token.
 */
using System;
using System.Collections.Generic;
using PritaNix.Interop;


namespace PritaNix
{
    sealed class TokenReplacer
    {
        /// <summary>
        /// Set once the selection fields are filled. Later calls reuse the cached values, even if
        /// the selection has changed since.
        /// </summary>
        bool fPrepared;
        string CurrentDirectory;
        /// <summary>
        /// Fields ending in NQ hold unquoted forms. Their counterparts are quoted where needed, or
        /// space-separated quoted lists.
        /// </summary>
        string CurrentDirectoryNQ;
        string CurrentDirectoryOrSingleSelectedFolder;
        string CurrentDirectoryOrSingleSelectedFolderNQ;
        string Selection;
        string SelectionNQ;
        string SelectedFiles;
        string SelectedFilesNQ;
        string SelectedFolders;
        string SelectedFoldersNQ;
        string DisplayName;
        TokenReplacementResults preparationResult;
        /// <summary>
        /// Selection and current-folder getters. These stay null when the values were supplied
        /// directly or the source was null.
        /// </summary>
        Tuple<Func<IList<ShellItem>>, Func<IntPtr>> dlgs;
        private bool fNullReplacer;

        public TokenReplacer(Func<IList<ShellItem>> getSelection, Func<IntPtr> getCurFolder) {
            dlgs = Tuple.Create(getSelection, getCurFolder);
        }

        /// <summary>
        /// A null view prepares empty values at once, so every token expands to an empty string.
        /// </summary>
        public TokenReplacer(CustomViewBase view) {
            if(view != null) {
                dlgs = Tuple.Create(new Func<IList<ShellItem>>(view.GetSelection), new Func<IntPtr>(view.GetCurrentFolder));
            }
            else {
                PrepareSelectionReplacements(null, null);
            }
        }

        public TokenReplacer(QTabItem tab) {
            if(tab != null) {
                dlgs = Tuple.Create(new Func<IList<ShellItem>>(tab.GetSelection), new Func<IntPtr>(tab.GetCurrentFolder));
            }
            else {
                PrepareSelectionReplacements(null, null);
            }
        }

        public TokenReplacer(IList<ShellItem> selectedItems, ShellItem currentFolder) {
            PrepareSelectionReplacements(selectedItems, currentFolder);
        }

        /// <summary>
        /// The instance is already prepared with empty values by the null-view constructor. The
        /// flag then makes Process(MenuItemArguments) clear token-bearing fields instead of
        /// expanding them.
        /// </summary>
        public static TokenReplacer Null {
            get {
                var tr = new TokenReplacer((CustomViewBase)null);
                tr.fNullReplacer = true;
                return tr;
            }
        }

        /// <summary>
        /// Disposes the current folder and every selected item, so the ShellItems passed in are
        /// consumed here. An item that throws while being read is skipped.
        /// </summary>
        void PrepareSelectionReplacements(IList<ShellItem> selectedItems, ShellItem currentFolder) {
            if(fPrepared || fNullReplacer)
                return;
            fPrepared = true;

            if(currentFolder == null) {
                CurrentDirectoryNQ = string.Empty;
            }
            else using(currentFolder) {
                if(currentFolder.HasPath)
                    CurrentDirectoryNQ = currentFolder.Path;
                else
                    CurrentDirectoryNQ = string.Empty;
            }

            // SelectedItemsの各アイテムのパスを作成
            // SelectedFolders, SelectedFiles の2種類用意
            var paths = new List<string>();
            var files = new List<string>();
            var folders = new List<string>();
            if(selectedItems != null) {
                foreach(ShellItem sii in selectedItems) {
                    try {
                        using(sii) {
                            if(sii.HasPath) {
                                paths.Add(sii.Path);
                                if(sii.IsFileSystemFile)
                                    files.Add(sii.Path);
                                else
                                    folders.Add(sii.Path);
                            }
                        }
                    }
                    catch {
                    }
                }
            }
            // Each path is double-quoted and the paths are joined with spaces.
            var argumentConcatenationOptions = ArgumentConcatenationOptions.DoubleQuoted | ArgumentConcatenationOptions.SpaceSeparated;
            SelectedFolders = PathString.Concatenate(folders, argumentConcatenationOptions);
            // The unquoted form is the bare path only when there is exactly one folder; otherwise
            // it falls back to the quoted list. The same rule is used for files and for the whole
            // selection.
            SelectedFoldersNQ = folders.Count == 1 ? folders[0] : SelectedFolders;

            SelectedFiles = PathString.Concatenate(files, argumentConcatenationOptions);
            SelectedFilesNQ = files.Count == 1 ? files[0] : SelectedFiles;


            Selection = PathString.Concatenate(paths, argumentConcatenationOptions);
            SelectionNQ = paths.Count == 1 ? paths[0] : Selection;

            // Quoted only when the path contains a space. For example, C:\My Docs becomes "C:\My
            // Docs", while C:\Temp stays as it is.
            CurrentDirectory = CurrentDirectoryNQ.Contains(" ") ? "\"" + CurrentDirectoryNQ + "\"" : CurrentDirectoryNQ;
            // Uses the selected folder only when the selection is exactly one item and that item
            // is a folder; otherwise it uses the current directory.
            CurrentDirectoryOrSingleSelectedFolderNQ = paths.Count == 1 && folders.Count == 1 ? folders[0] : CurrentDirectoryNQ;
            CurrentDirectoryOrSingleSelectedFolder = CurrentDirectoryOrSingleSelectedFolderNQ.Contains(" ") ? "\"" + CurrentDirectoryOrSingleSelectedFolderNQ + "\"" : CurrentDirectoryOrSingleSelectedFolderNQ;

            DisplayName = paths.Count == 1 ? PathString.GetFileName(paths[0]) : string.Empty;

            // For example, one selected folder gives Single|Folder, while a file plus a folder
            // gives Multiple|Folder|File. Items without a path add no flags.
            preparationResult = TokenReplacementResults.None;
            if(paths.Count > 0) 
                preparationResult |= paths.Count == 1 ? TokenReplacementResults.Single : TokenReplacementResults.Multiple;
            if(folders.Count > 0) 
                preparationResult |= TokenReplacementResults.Folder;
            if(files.Count > 0) 
                preparationResult |= TokenReplacementResults.File;
        }

        /// <summary>
        /// Null or empty input is left untouched, and it does not trigger the lazy preparation.
        /// </summary>
        public void Process(ref string input) {
            if(string.IsNullOrEmpty(input))
                return;

            if(!fPrepared && dlgs != null)
                PrepareSelectionReplacements(dlgs.Item1(), new ShellItem(dlgs.Item2(), true));

            input = RegexLib.CurrentDirectory.Replace(input, CurrentDirectory);
            input = RegexLib.CurrentDirectoryNonQuoted.Replace(input, CurrentDirectoryNQ);

            input = RegexLib.CurrentOrSelectedDir.Replace(input, CurrentDirectoryOrSingleSelectedFolder);
            input = RegexLib.CurrentOrSelectedDirNonQuoted.Replace(input, CurrentDirectoryOrSingleSelectedFolderNQ);

            input = RegexLib.Selection.Replace(input, Selection);
            input = RegexLib.SelectionNonQuoted.Replace(input, SelectionNQ);

            input = RegexLib.Directory.Replace(input, SelectedFolders);
            input = RegexLib.DirectoryNonQuoted.Replace(input, SelectedFoldersNQ);

            input = RegexLib.File.Replace(input, SelectedFiles);
            input = RegexLib.FileNonQuoted.Replace(input, SelectedFilesNQ);

            input = RegexLib.DisplayName.Replace(input, DisplayName);

            // Event data and tab values come from the properties, so they must be set before
            // calling.
            input = RegexLib.EventDataString.Replace(input, UserEventDataStr ?? string.Empty);
            input = RegexLib.EventDataKey.Replace(input, UserEventDataKey.ToString());

            input = RegexLib.TabID.Replace(input, SourceTabID.ToString());
            input = RegexLib.TabPath.Replace(input, SourceTabPath ?? string.Empty);
        }

        /// <summary>
        /// Marks the arguments as processed even on the Null path. Preparation runs only if either
        /// field has content.
        /// </summary>
        public TokenReplacementResults Process(MenuItemArguments mia) {
            mia.TokenReplaced = true;
            if(fNullReplacer) {
                ClearTokens(mia);
                return TokenReplacementResults.None;
            }
            

            if(!string.IsNullOrEmpty(mia.WorkingDirectory) || !string.IsNullOrEmpty(mia.Argument)) {
                if(!fPrepared && dlgs != null)
                    PrepareSelectionReplacements(dlgs.Item1(), new ShellItem(dlgs.Item2(), true));
            }

            TokenReplacementResults preliminaryResult = preparationResult;
            TokenReplacementResults result = preliminaryResult;

            if(!string.IsNullOrEmpty(mia.WorkingDirectory)) {
                // With exactly one selected folder, the selection, directory and
                // current-or-selected tokens in the working directory all resolve to that folder.
                if(preliminaryResult.HasFlag(TokenReplacementResults.Single) && preliminaryResult.HasFlag(TokenReplacementResults.Folder)) {
                    if(RegexLib.DisplayName.IsMatch(mia.WorkingDirectory)) {
                        mia.WorkingDirectory = RegexLib.DisplayName.Replace(mia.WorkingDirectory, DisplayName);
                        result |= TokenReplacementResults.WorkingDirectory;
                    }
                    if(RegexLib.WorkingDirectoryTokenSet.IsMatch(mia.WorkingDirectory)) {
                        mia.WorkingDirectory = RegexLib.Selection.Replace(mia.WorkingDirectory, Selection);
                        mia.WorkingDirectory = RegexLib.SelectionNonQuoted.Replace(mia.WorkingDirectory, SelectionNQ);
                        mia.WorkingDirectory = RegexLib.Directory.Replace(mia.WorkingDirectory, SelectedFolders);
                        mia.WorkingDirectory = RegexLib.DirectoryNonQuoted.Replace(mia.WorkingDirectory, SelectedFoldersNQ);
                        mia.WorkingDirectory = RegexLib.CurrentOrSelectedDir.Replace(mia.WorkingDirectory, SelectedFolders);
                        mia.WorkingDirectory = RegexLib.CurrentOrSelectedDirNonQuoted.Replace(mia.WorkingDirectory, SelectedFoldersNQ);
                        result |= TokenReplacementResults.WorkingDirectory;
                    }
                }
                else if(preliminaryResult.HasFlag(TokenReplacementResults.Multiple) || !preliminaryResult.HasFlag(TokenReplacementResults.Folder)) {
                    if(RegexLib.CurrentOrSelectedDir.IsMatch(mia.WorkingDirectory)) {
                        mia.WorkingDirectory = RegexLib.CurrentOrSelectedDir.Replace(mia.WorkingDirectory, CurrentDirectory);
                        result |= TokenReplacementResults.WorkingDirectory;
                    }
                    if(RegexLib.CurrentOrSelectedDirNonQuoted.IsMatch(mia.WorkingDirectory)) {
                        mia.WorkingDirectory = RegexLib.CurrentOrSelectedDirNonQuoted.Replace(mia.WorkingDirectory, CurrentDirectoryNQ);
                        result |= TokenReplacementResults.WorkingDirectory;
                    }
                }

                // Plain current-directory tokens are always substituted. Any launcher tokens that
                // remain afterwards are stripped.
                bool success;
                mia.WorkingDirectory = RegexLib.CurrentDirectory.ReplaceEx(mia.WorkingDirectory, CurrentDirectory, out success);
                bool successNQ;
                mia.WorkingDirectory = RegexLib.CurrentDirectoryNonQuoted.ReplaceEx(mia.WorkingDirectory, CurrentDirectoryNQ, out successNQ);
                if(success || successNQ) {
                    result |= TokenReplacementResults.WorkingDirectory;
                }
                mia.WorkingDirectory = RegexLib.ApplicationLauncherTokens.Replace(mia.WorkingDirectory, string.Empty);
            }

            // Arguments are touched only when they contain a launcher token. Exact means the
            // argument contained nothing but tokens; for example, an argument made of a single
            // token and nothing else.
            if(string.IsNullOrEmpty(mia.Argument) == false && RegexLib.ApplicationLauncherTokens.IsMatch(mia.Argument)) {
                result |= TokenReplacementResults.Arguments;
                var preCmpF = RegexLib.ApplicationLauncherTokens.Replace(mia.Argument, string.Empty);
                if(preCmpF.Length == 0) {
                    result |= TokenReplacementResults.Exact;
                }
                // With a single selected folder, current-or-selected tokens get that folder here,
                // before the current-directory fallback below can claim them.
                if((preliminaryResult & (TokenReplacementResults.Single | TokenReplacementResults.Multiple)) != 0) {
                    if(preliminaryResult.HasFlag(TokenReplacementResults.Single)) {
                        mia.Argument = RegexLib.DisplayName.Replace(mia.Argument, DisplayName);
                        if(preliminaryResult.HasFlag(TokenReplacementResults.Folder)) {
                            mia.Argument = RegexLib.CurrentOrSelectedDir.Replace(mia.Argument, SelectedFolders);
                            mia.Argument = RegexLib.CurrentOrSelectedDirNonQuoted.Replace(mia.Argument, SelectedFoldersNQ);
                        }
                    }

                    mia.Argument = RegexLib.Selection.Replace(mia.Argument, Selection);
                    mia.Argument = RegexLib.SelectionNonQuoted.Replace(mia.Argument, SelectionNQ);
                    mia.Argument = RegexLib.File.Replace(mia.Argument, SelectedFiles);
                    mia.Argument = RegexLib.FileNonQuoted.Replace(mia.Argument, SelectedFilesNQ);
                    mia.Argument = RegexLib.Directory.Replace(mia.Argument, SelectedFolders);
                    mia.Argument = RegexLib.DirectoryNonQuoted.Replace(mia.Argument, SelectedFoldersNQ);
                }
                // Any current-or-selected tokens still left become the current directory. The
                // CurrentFolder flag is set if any form of current-directory token was replaced.
                bool successCD;
                mia.Argument = RegexLib.CurrentOrSelectedDir.ReplaceEx(mia.Argument, CurrentDirectory, out successCD);
                bool successCDNQ;
                mia.Argument = RegexLib.CurrentOrSelectedDirNonQuoted.ReplaceEx(mia.Argument, CurrentDirectoryNQ, out successCDNQ);
                bool successRootFolder;
                mia.Argument = RegexLib.CurrentDirectory.ReplaceEx(mia.Argument, CurrentDirectory, out successRootFolder);
                bool successRootFolderNQ;
                mia.Argument = RegexLib.CurrentDirectoryNonQuoted.ReplaceEx(mia.Argument, CurrentDirectoryNQ, out successRootFolderNQ);
                if(successCD || successCDNQ || successRootFolder || successRootFolderNQ) {
                    result |= TokenReplacementResults.CurrentFolder;
                }
                mia.Argument = RegexLib.ApplicationLauncherTokens.Replace(mia.Argument, string.Empty);
            }
            return result;
        }

        /// <summary>
        /// Empties a field entirely when it contains any launcher token, instead of expanding it.
        /// </summary>
        void ClearTokens(MenuItemArguments mia) {
            if(!string.IsNullOrEmpty(mia.WorkingDirectory) && RegexLib.ApplicationLauncherTokens.IsMatch(mia.WorkingDirectory)) {
                mia.WorkingDirectory = string.Empty;
            }
            if(!string.IsNullOrEmpty(mia.Argument) && RegexLib.ApplicationLauncherTokens.IsMatch(mia.Argument)) {
                mia.Argument = string.Empty;
            }
        }

        public int UserEventDataKey { get; set; }
        public string UserEventDataStr { get; set; }
        public int SourceTabID { get; set; }
        public string SourceTabPath { get; set; }
    }
}
