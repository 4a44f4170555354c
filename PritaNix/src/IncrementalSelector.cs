/*
 * Implements type-to-select over an IIncrementalSelectionCollection. Typed characters build up a
 * search string while a session timer runs, and each keystroke selects the first matching item
 * from a chosen start index. Every search restarts the timer, and a tick stops it. The next
 * keystroke after that sees the timer off and clears the old string. Typing one character
 * repeatedly cycles through matches for that character instead of searching for the doubled
 * string. Matching uses a regex from the optional IObjectWithRegex, or else an escaped,
 * case-insensitive literal, anchored at the start depending on the partial-match setting.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Linq;

namespace PritaNix
{
    internal sealed class IncrementalSelector
    {
        const int THRESHOLD_LENGTH = 1;
        /// <summary>
        /// In DateTime ticks of 100 ns, so 50 milliseconds between keystrokes.
        /// </summary>
        const long THRESHOLD_SINGLE = 500000L;
        /// <summary>
        /// Text typed in the current session; null between sessions.
        /// </summary>
        string currentStrokes;
        /// <summary>
        /// Index of the item last selected by SelectCore; Next and Previous continue from here.
        /// </summary>
        int currentIndex;
        Timer timerSession;
        IObjectWithRegex objectWithRegex;
        /// <summary>
        /// Time of the last accepted keystroke, in DateTime ticks.
        /// </summary>
        long tickRepeatedChar;

        public IncrementalSelector(IContainer container, IObjectWithRegex objectWithRegex = null)
        {
            this.timerSession = new Timer(container);
            this.timerSession.Tick += timer_Tick;
            this.objectWithRegex = objectWithRegex;
        }

        /// <summary>
        /// Returns true when ch is taken as a search keystroke. A control character ends the
        /// session and returns false.
        /// </summary>
        public bool Select(IIncrementalSelectionCollection isc, char ch, bool fRepeat)
        {
            if(IsCharExcluded(ch))
            {
                this.timerSession.Stop();
                this.Clear();
            }
            else
            {
                var isRepeated = false;
                var isBrandNew = false;
                var isWaitThresholdPassed = false;
                // A stopped timer means the previous session timed out, so this character starts a
                // fresh string.
                if(!this.timerSession.Enabled)
                {
                    Clear();
                }
                var s = ch.ToString();
                if(!string.IsNullOrEmpty(s))
                {
                    if(currentStrokes == null)
                    {
                        currentStrokes = s;
                        isBrandNew = true;
                    }
                    else
                    {
                        this.currentStrokes += s;
                        isRepeated = IsRepeatedSequence(this.currentStrokes);
                        if (isRepeated)
                        {
                            // For a string of one repeated character, records whether more than 50
                            // ms passed since the previous key.
                            isWaitThresholdPassed = DateTime.Now.Ticks - this.tickRepeatedChar > THRESHOLD_SINGLE;
                        }
                    }
                    this.tickRepeatedChar = DateTime.Now.Ticks;
                    // Cycle case: typing "a" then "a" within 50 ms, or by auto-repeat, turns "aa"
                    // back into "a", and Next selects the next match for "a" after currentIndex.
                    if (((fRepeat || !isWaitThresholdPassed) & isRepeated))
                    {
                        this.currentStrokes = this.currentStrokes[0].ToString();
                        this.Next(isc);
                    }
                    else
                    {
                        // A new session searches after the focused item so it is not picked again.
                        // A slow repeat continues after the last match. Other longer strings
                        // search from the focused item itself, so it stays selected while it still
                        // matches.
                        int startIndex = isBrandNew ? isc.FocusedItem + 1 : isRepeated ? this.currentIndex + 1 : isc.FocusedItem;
                        this.SelectCore(isc, isBrandNew, isRepeated, startIndex, false, true);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans forward from startIndex to the end, or backward from startIndex down to 0, and
        /// selects the first item whose text matches. It returns true only when that first pass
        /// finds one. The fallback searches below run with fLoop false, so they recurse at most one
        /// level deeper.
        /// </summary>
        bool SelectCore(IIncrementalSelectionCollection isc, bool fFirst, bool fInitialWhenSingle, int startIndex = 0, bool fBackward = false, bool fLoop = false)
        {
            // The anchoring is chosen by the flags: with fFirst or fInitialWhenSingle set, a
            // one-character string is anchored even when partial matching is on.
            Regex re = CreateRegex(this.currentStrokes, fFirst | fInitialWhenSingle);
            if (re != null)
            {
                // The session timeout restarts on every search, whether or not an item is found.
                this.restartTimer();
                int count = isc.Count;
                if (count > 0)
                {
                    // Example: a backward start of 3 yields 3, 2, 1, 0. A forward start of 7 with
                    // count 10 yields 7, 8, 9. A backward start of -1 yields nothing.
                    foreach (int index in (fBackward ? Enumerable.Range(0, startIndex + 1).Reverse() : Enumerable.Range(startIndex, count - startIndex)))
                    {
                        var item = isc.Item(index);
                        if (item != null)
                        {
                            string text = item.Text;
                            if (!string.IsNullOrEmpty(text) && re.IsMatch(text))
                            {
                                 this.currentIndex = index;
                                item.Select(IncrementalSelectionModes.Normal);
                                return true;
                            }
                        }
                    }
                    if (fLoop | fFirst)
                    {
                        if (fFirst)
                        {
                            // With partial matching, a new keystroke that found no item starting
                            // with it retries unanchored from startIndex, then from 0 if
                            // startIndex was not 0.
                            if (this.PartialMatch)
                            {
                                if (!this.SelectCore(isc, false, false, startIndex, false, false) && (startIndex != 0))
                                {
                                    this.SelectCore(isc, false, false, 0, false, false);
                                }
                                return false;
                            }
                            // Without partial matching the regex stays anchored, and the search
                            // wraps to the top.
                            this.SelectCore(isc, false, false, 0, false, false);
                        }
                        else
                        {
                            // Wraps to the other end in the same direction, covering items the
                            // first pass skipped.
                            this.SelectCore(isc, false, fInitialWhenSingle, fBackward ? (count - 1) : 0, fBackward, false);
                        }
                    }
                }
            }
            else
            {
                this.timerSession.Stop();
            }
            return false;
        }

        /// <summary>
        /// Searches forward from the item after the last match, wrapping because Loop is true.
        /// </summary>
        public void Next(IIncrementalSelectionCollection isc)
        {
            if (!string.IsNullOrEmpty(this.currentStrokes))
            {
                this.SelectCore(isc, false, false, this.currentIndex + 1, false, this.Loop);
            }
        }

        /// <summary>
        /// Searches backward from the item before the last match, wrapping to the end.
        /// </summary>
        public void Previous(IIncrementalSelectionCollection isc)
        {
            if (!(string.IsNullOrEmpty(this.currentStrokes) || (this.currentIndex <= -1)))
            {
                this.SelectCore(isc, false, false, this.currentIndex - 1, true, this.Loop);
            }
        }

        /// <summary>
        /// Clears the selection, then selects every item that matches the current string. When the
        /// string is one character repeated, such as "aaa", items starting with that single
        /// character also match.
        /// </summary>
        public void SelectAll(IIncrementalSelectionCollection isc)
        {
            if (!string.IsNullOrEmpty(this.currentStrokes))
            {
                Regex re = this.CreateRegex(this.currentStrokes, false);
                if (re != null)
                {
                    Regex re2 = this.CreateRegexInitial(IsRepeatedSequence(this.currentStrokes));
                    int count = isc.Count;
                    if (count > 0)
                    {
                        bool isFirstMatch = true;
                        isc.ClearSelection();
                        foreach (var index in Enumerable.Range(0, count))
                        {
                            var item = isc.Item(index);
                            if (item != null)
                            {
                                string s = item.Text;
                                if (!string.IsNullOrEmpty(s))
                                {
                                    bool isMatch = re.IsMatch(s);
                                    if ((isMatch || ((re2 != null) && re2.IsMatch(s))))
                                    {
                                        IncrementalSelectionModes flags = IncrementalSelectionModes.All;
                                        if (isFirstMatch)
                                        {
                                            // Only the first matched item gets the First flag.
                                            flags |= IncrementalSelectionModes.First;
                                            isFirstMatch = false;
                                        }
                                        item.Select(flags);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stopping the timer ends the session. The stroke state is cleared on the next Select, not
        /// here.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            this.timerSession.Stop();
        }

        /// <summary>
        /// Any exception while building the regex yields null, which SelectCore treats as the end
        /// of the session.
        /// </summary>
        Regex CreateRegex(string s, bool fInitialWhenSingle = false)
        {
            try
            {
                Regex re = this.UseOriginalRegex && (this.objectWithRegex != null) ? this.objectWithRegex.Regex(s) : null;
                if (re == null)
                {
                    re = new Regex(Regex.Escape(s), RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                if (re != null)
                {
                    // Example with partial matching on: "ab" stays unanchored, but "a" with
                    // fInitialWhenSingle becomes "^a". Existing leading carets are trimmed first,
                    // so "^a" does not become "^^a". The options are kept.
                    re = (!fInitialWhenSingle || (s.Length > 1)) && this.PartialMatch ? re : new Regex("^" + re.ToString().TrimStart(new[] { '^' }), re.Options);
                    return re;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns an anchored regex for the first character only when the strokes are one repeated
        /// character; otherwise null.
        /// </summary>
        Regex CreateRegexInitial(bool fRepeatedStrokes)
        {
            Regex r = null;
            if (fRepeatedStrokes)
            {
                r = this.CreateRegex(this.currentStrokes[0].ToString(), true);
            }
            return r;
        }

        bool PartialMatch => Config.Bool(Scts.IncrementalSearchPartialMatch);

        bool UseOriginalRegex => !Config.Bool(Scts.IncrementalNoUseIFilterPlgin);

        /// <summary>
        /// Disabling, setting Interval and re-enabling restarts the countdown from the latest
        /// search, and picks up a changed timeout setting.
        /// </summary>
        void restartTimer()
        {
            this.timerSession.Enabled = false;
            this.timerSession.Interval = Config.IncrementalSearchTimeout;
            this.timerSession.Enabled = true;
        }

        /// <summary>
        /// True only for strings of two or more copies of one character: "aaa" gives true, while
        /// "a" and "ab" give false.
        /// </summary>
        static bool IsRepeatedSequence(string s)
        {
            if ((s != null) && (s.Length >= 2))
            {
                char c = s[0];
                for (int i = 1; i < s.Length; i++)
                {
                    if (s[i] != c)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Control characters such as backspace or escape end the session instead of being searched
        /// for.
        /// </summary>
        static bool IsCharExcluded(char ch) => char.IsControl(ch);

        public void Clear()
        {
            this.currentStrokes = null;
            this.currentIndex = 0;
            this.tickRepeatedChar = 0L;
        }

        /// <summary>
        /// Always true, so Next and Previous wrap around.
        /// </summary>
        bool Loop => true;
  }
}
