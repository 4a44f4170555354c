/*
 * Keeps back/forward history as two stacks, where the top of the backward stack is the current
 * location, so going back requires at least two entries. A completed navigation pushes onto the
 * backward stack, moves the forward entries into a branch list, and clears the forward stack. Swap
 * installs another log's stacks and makes the next completed navigation leave the stacks
 * unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PritaNix {
	/// <summary>
	/// Navigation log for back/forward functionality.
	/// </summary>
	sealed class NavigationLog {
		private Stack<LogData> stckForward = new Stack<LogData>();
		private Stack<LogData> stckBackward = new Stack<LogData>();
		private UniqueList<LogData> lstHistoryBranches = new UniqueList<LogData>();

		public NavigationLog() {
			lstHistoryBranches.NoLimit = true;
		}
		public NavigationLog(Stack<LogData> stckBackward, Stack<LogData> stckForward, UniqueList<LogData> lstHistoryBranches) {
			this.stckBackward = stckBackward;
			this.stckForward = stckForward;
			this.lstHistoryBranches = lstHistoryBranches;
		}

		/// <summary>
		/// Shares, rather than copies, the other log's collections, and sets Swapped so that the
		/// navigation landing on the swapped-in location is not pushed again.
		/// </summary>
		public void Swap(NavigationLog nl) {
			stckBackward = nl.stckBackward;
			stckForward = nl.stckForward;
			lstHistoryBranches = nl.lstHistoryBranches;
			Swapped = true;
		}
		public void OnNavigationComplete(byte[] idl, string path = null) {
			if(!Swapped) {
				stckBackward.Push(new LogData(idl, path));
				foreach(LogData ldFwd in stckForward) {
					lstHistoryBranches.Add(ldFwd);
				}
				stckForward.Clear();

				// Entries that are back on the backward path stop being branches.
				foreach(LogData ldBck in stckBackward) {
					lstHistoryBranches.Remove(ldBck);
				}
			}
			Swapped = false;
		}
		public void OnNavigationFailed() {
			Swapped = false;
		}

		/// <summary>
		/// Each step moves the top to the forward stack only while more than one entry remains. For
		/// example, with C, B, A (C on top), GoBackward(5) moves C and B and returns A.
		/// </summary>
		public LogData GoBackward(int nCount) {
			for(int i = 0; i < nCount; i++) {
				if(stckBackward.Count > 1) {
					stckForward.Push(stckBackward.Pop());
				}
			}
			return stckBackward.Peek();
		}
		public LogData GoForward(int nCount) {
			for(int i = 0; i < nCount; i++) {
				if(stckForward.Count > 0) {
					stckBackward.Push(stckForward.Pop());
				}
			}
			return stckBackward.Peek();
		}
		public bool CanTravel(bool fBack) {
			return fBack ? CanNavigateBackward : CanNavigateForward;
		}
		public bool CanNavigateForward => stckForward.Count > 0;
		public bool CanNavigateBackward => stckBackward.Count > 1;

		/// <summary>
		/// A pending ID list takes precedence over the stack top; with neither, LogData.Empty is
		/// returned.
		/// </summary>
		public LogData Current {
			get {
				if(PendingItemIDList != null) {
					return new LogData((byte[])PendingItemIDList);
				}
				else if(stckBackward.Count > 0) {
					return stckBackward.Peek();
				}
				return LogData.Empty;
			}
		}
		public LogData[] GetLogBack() => stckBackward.ToArray();
		public LogData[] GetLogForward() => stckForward.ToArray();
		public LogData[] Branches => lstHistoryBranches.ToArray();
		public LogData GetLogAt(bool fBack, int index) {
			var items = fBack ? stckBackward.ToArray() : stckForward.ToArray();
			index = fBack ? index : index + 1; // array for forward navigation is in opposite direction
			if(items.Length > index && index > -1) {
				return items[index];
			}
			return null;
		}
		/// <summary>
		/// Stack(IEnumerable) pushes in enumeration order and enumerating a stack starts at its
		/// top, so Reverse keeps the same top. For example, C, B, A is reversed to A, B, C and
		/// pushed, giving C on top again.
		/// </summary>
		public NavigationLog Clone() {
			return new NavigationLog {
				stckBackward = new Stack<LogData>(stckBackward.Select(l => l.Clone()).Reverse()),
				stckForward = new Stack<LogData>(stckForward.Select(l => l.Clone()).Reverse()),
				lstHistoryBranches = new UniqueList<LogData>(lstHistoryBranches)
			};
		}

		/// <summary>
		/// Counts the current entry and every back and forward entry.
		/// </summary>
		public int Count => stckBackward.Count + stckForward.Count;
		public ItemIDList PendingItemIDList { get; set; }
		private bool Swapped { get; set; }
	}
}
