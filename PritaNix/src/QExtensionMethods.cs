/*
 * Gathers stateless extension helpers used across the program: collection and dictionary
 * shortcuts, hex and hash formatting, HRESULT and enum checks, combo-box index mapping, tool-strip
 * and list-view handling, registry cleanup and length-limited writes, rectangle and right-to-left
 * geometry, bitmap scaling and rotation, error sounds gated by Config, and PIDL allocation. Shared
 * inputs come from DpiManager.SystemScaling, QEnvironment.RightToLeft and Config. Bitmap ownership
 * differs by method: some mutate and return the same Bitmap, others return a new one and may
 * dispose the input.
 */
using Microsoft.Win32;
using QTPlugin;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using PritaNix.Interop;
using System.IO;
using System.Drawing;
using System.Media;
using System.Security.Cryptography;
using System.Text;
using System.Drawing.Drawing2D;
using Drawing = System.Drawing;
using Wpf = System.Windows;

namespace PritaNix {
    internal static class QExtensionMethods {
        public static TArray[] AsArray<TArray>(this TArray obj) {
            return new TArray[] { obj };
        }
        public static List<TList> AsList<TList>(this TList obj) {
            return new List<TList>() { obj };
        }
        /// <summary>
        /// The size at the system's DPI.
        /// </summary>
        public static Drawing::Size ScaleSize(this Drawing::Size size) {
            return Graphic.ScaleBy(DpiManager.SystemScaling, size);
        }
        /// <summary>
        /// The padding for the reading direction: left and right swap in right-to-left layouts.
        /// </summary>
        public static Padding Translate(this Padding padding) {
            return QEnvironment.RightToLeft ? new Padding(padding.Right, padding.Top, padding.Left, padding.Bottom) : padding;
        }
        /// <summary>
        /// Hashes the UTF-16 bytes of the string (Encoding.Unicode), so the result differs from an
        /// MD5 of the same text in UTF-8; the 16-byte digest comes out as 32 uppercase hex digits,
        /// two per byte via X2.
        /// </summary>
        public static string GetMD5Hash(this string str) {
            using(MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider()) {
                byte[] hash = md5.ComputeHash(Encoding.Unicode.GetBytes(str));
                StringBuilder sb = new StringBuilder(hash.Length);
                for(int i = 0; i < hash.Length; i++) {
                    sb.Append(hash[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action) {
            foreach(T t in enumerable) {
                action.Invoke(t);
            }
        }
        public static void StableSort<T>(this IList<T> list) {
            // OrderBy is a stable sort with the default comparer, so equal elements keep their
            // relative order; ToList materialises the result before the list is overwritten in
            // place, so the list must allow indexed assignment.
            List<T> sorted = list.OrderBy(t => t).ToList();
            for(int i = 0; i < list.Count; i++) {
                list[i] = sorted[i];
            }
        }
        /// <summary>
        /// A missing key gives default(TValue), which a caller cannot tell apart from a stored
        /// default value.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key) {
            TValue val;
            if(dic.TryGetValue(key, out val)) {
                return val;
            }
            return default(TValue);
        }
        public static void RemoveByValue<TKey, TValue>(this Dictionary<TKey, TValue> dic, Func<TValue, bool> predicate) {
            // The keys are snapshotted with ToArray so entries can be removed while looping.
            foreach(TKey key in dic.Keys.ToArray<TKey>()) {
                if(predicate.Invoke(dic[key])) {
                    dic.Remove(key);
                }
            }
        }
        public static bool TryGetValue<TKey, TValue>(this Dictionary<TKey, TValue> dic,
                     Func<KeyValuePair<TKey, TValue>, bool> predicate, out KeyValuePair<TKey, TValue> pair) {
            // Linear scan that returns the first pair matching the predicate in the dictionary's
            // enumeration order; with no match, pair is the default pair and the result is false.
            foreach(KeyValuePair<TKey, TValue> p in dic) {
                if(predicate.Invoke(p)) {
                    pair = p;
                    return true;
                }
            }
            pair = default(KeyValuePair<TKey, TValue>);
            return false;
        }
        /// <summary>
        /// HRESULT convention: any non-negative code succeeds, so both 0 and 1 count as success,
        /// while values with the high bit set are failures.
        /// </summary>
        public static bool SUCCEEDED(this int hr) => hr >= 0;

        /// <summary>
        /// The value as a member of the enum, or defaultValue when the enum has no such member.
        /// </summary>
        public static T GetValueSafe<T>(this int value, T defaultValue) where T : struct {
            // Enum.IsDefined looks for a single named member, so for a flags enum with members 1
            // and 2 the combined value 3 returns defaultValue.
            return Enum.IsDefined(typeof(T), value) ? (T)Enum.ToObject(typeof(T), value) : defaultValue;
        }

        public static IntPtr ToIntPtr(this bool value) {
            return (IntPtr)(value ? 1 : 0);
        }
        public static bool ToBoolean(this IntPtr value) {
            return value != IntPtr.Zero;
        }
        public static T[] Trim<T>(this T[] array, int size) {
            if(array == null)
                throw new NullReferenceException();

            // When the array already fits, the same instance comes back; otherwise a new array
            // holds the first size elements.
            if(array.Length <= size)
                return array;

            T[] newArray = new T[size];
            Array.Copy(array, newArray, size);
            return newArray;
        }
        public static byte[][] ToByteArray(this IList<ItemIDList> idlists) {
            // Each element goes through ItemIDList's explicit conversion to byte[]; ToItemIDList
            // below uses the conversion the other way.
            return idlists.Select(idl => (byte[])idl).ToArray();
        }
        public static IList<ItemIDList> ToItemIDList(this IList<byte[]> idls) {
            return idls.Select(idl => (ItemIDList)idl).ToList();
        }
        public static bool IsValidIndex<T>(this IList<T> list, int index) {
            // A null list is treated as having no valid index.
            return list != null && -1 < index && index < list.Count;
        }
        public static string Ensure(this string str) {
            return str ?? string.Empty;
        }
        public static string ToHexString(this IntPtr p) {
            // X8 is a minimum width, so a 64-bit pointer wider than eight hex digits prints in
            // full.
            return "0x" + p.ToString("X8");
        }
        public static string ToHexString(this int i) {
            // Negative values print in two's complement, e.g. -1 gives 0xFFFFFFFF.
            return "0x" + i.ToString("X8");
        }
        public static string ToHexString(this byte b) {
            return "0x" + b.ToString("X2");
        }
        public static string ToHexString(this byte[] arr, bool fPrefix = true, bool fNoComma = false) {
            if(arr == null)
                return "null";

            // Every byte is followed by the separator, the last one included: {0x01, 0xAB} gives
            // "0x01, 0xAB, " with the defaults and "01AB" with fPrefix false and fNoComma true. An
            // empty array gives an empty string.
            string s = "";
            foreach(byte b in arr)
                s += (fPrefix ? "0x" : string.Empty) + b.ToString("X2") + (fNoComma ? string.Empty : ", ");
            return s;
        }
        public static void SetSelectedIndexSafe(this ComboBox comboBox, int index) {
            // An empty combo box is left untouched; an out-of-range index selects the first item.
            if(comboBox.Items.Count > 0) {
                if(-1 < index && index < comboBox.Items.Count) {
                    comboBox.SelectedIndex = index;
                }
                else {
                    comboBox.SelectedIndex = 0;
                }
            }
        }
        public static void SetSelectedIndexSafe(this LabeledComboBox comboBox, int index) {
            if(comboBox.Items.Count > 0) {
                if(-1 < index && index < comboBox.Items.Count) {
                    comboBox.SelectedIndex = index;
                }
                else {
                    comboBox.SelectedIndex = 0;
                }
            }
        }
        public static void SetSelectedIndexSafeWithEvents(this LabeledComboBox comboBox, int index) {
            // Maps special indexes onto the last two items: -1 selects the last item and -2 the
            // second-to-last. Any other out-of-range index also selects the second-to-last and
            // keeps the value in UserEventValue, which is first reset to -2 so an earlier value
            // does not linger. With 5 items, index 7 stores 7 and selects 3, while index -1
            // selects 4.
            comboBox.UserEventValue = -2;
            if(comboBox.Items.Count > 0) {
                if(-1 < index && index < comboBox.Items.Count) {
                    comboBox.SelectedIndex = index;
                }
                else if(index == -2) {
                    comboBox.SelectedIndex = comboBox.Items.Count - 2;
                }
                else if(index == -1) {
                    comboBox.SelectedIndex = comboBox.Items.Count - 1;
                }
                else {
                    // With only one item there is no second-to-last slot, so the first item is
                    // chosen and the value is not kept.
                    if(comboBox.Items.Count > 1) {
                        comboBox.UserEventValue = index;
                        comboBox.SelectedIndex = comboBox.Items.Count - 2;
                    }
                    else {
                        comboBox.SelectedIndex = 0;
                    }
                }
            }
        }
        public static int GetSelectedIndexSafeWithEvents(this LabeledComboBox comboBox, bool fUseUserEvent) {
            // Reverses SetSelectedIndexSafeWithEvents. With fUseUserEvent, the second-to-last item
            // yields UserEventValue (0 is reported as -2), and the last item yields -1. With 5
            // items, selection 3 and UserEventValue 7 give 7, and selection 4 gives -1. Without
            // fUseUserEvent the second-to-last item returns its plain index.
            if(fUseUserEvent && comboBox.SelectedIndex == comboBox.Items.Count - 2) {
                if(comboBox.UserEventValue == 0)
                    return -2;
                else
                    return comboBox.UserEventValue;
            }
            if(comboBox.SelectedIndex == comboBox.Items.Count - 1) {
                return -1;
            }
            return comboBox.SelectedIndex;
        }
        public static void Restart(this System.Windows.Forms.Timer timer) {
            // Switching Enabled off and on restarts the interval countdown from zero.
            timer.Enabled = false;
            timer.Enabled = true;
        }
        public static Drawing::Point TranslateScreenToItemCoords(this ToolStripItem tsi, Drawing::Point pntScreen) {
            if(tsi.Owner != null) {
                Drawing::Point pntClient = tsi.Owner.PointToClient(pntScreen);
                pntClient.X -= tsi.Bounds.X;
                pntClient.Y -= tsi.Bounds.Y;
                return pntClient;
            }
            // Point.Empty for an item with no owner, which looks the same as a real (0, 0) result.
            return Drawing::Point.Empty;
        }
        public static Drawing::Point TranslateClientToItemCoords(this ToolStripItem tsi, Drawing::Point pntClient) {
            pntClient.X -= tsi.Bounds.X;
            pntClient.Y -= tsi.Bounds.Y;
            return pntClient;
        }
        public static void ClearAllDropDownItems(this ToolStripDropDownItem dropDownItem) {
            // Each pass disposes the current first item; the loop ends only because disposing a
            // ToolStripItem removes it from its owner's collection.
            while(dropDownItem.DropDown.Items.Count > 0) {
                dropDownItem.DropDown.Items[0].Dispose();
            }
        }
        public static Padding GetItemPadding(this ToolStrip toolStrip) {
            return toolStrip.Orientation == Orientation.Horizontal ?
                CommandBarConstants.ItemPadding : CommandBarConstants.ItemPaddingV;
        }
        public static int GetPropping(this ToolStrip toolStrip) {
            return toolStrip.Orientation == Orientation.Horizontal ? 11 : 13;
        }
        public static ToolStripDropDown GetRootDropDown(this ToolStripItem tsi) {
            // Walks up through nested drop-downs via each drop-down's OwnerItem. It returns the
            // outermost drop-down: the one whose owner item is missing or sits on a strip that is
            // not a drop-down. An item not hosted on a drop-down yields null.
            ToolStripDropDown parent = tsi.Owner as ToolStripDropDown;
            while(parent != null) {
                ToolStripItem ownerItem = parent.OwnerItem;
                if(ownerItem == null)
                    return parent;

                ToolStripDropDown next = ownerItem.Owner as ToolStripDropDown;
                if(next == null)
                    return parent;
                parent = next;
            }
            return null;
        }
        public static void RemoveItemAndSelectNext(this ListView lv, ListViewItem lvi) {
            lv.BeginUpdate();
            // Selects the item that moved into the removed slot, or the new last item when the
            // last one was removed: removing index 2 of 3 selects index 1. An item not in the list
            // changes nothing, and BeginUpdate and EndUpdate stay paired on every path.
            int index = lv.Items.IndexOf(lvi);
            if(index > -1 && index < lv.Items.Count) {
                lv.Items.RemoveAt(index);
                if(lv.Items.Count > 0) {
                    if(index < lv.Items.Count) {
                        lv.Items[index].Selected = true;
                        lv.EnsureVisible(index);
                    }
                    else {
                        index--;
                        if(index > -1 && index < lv.Items.Count) {
                            lv.Items[index].Selected = true;
                            lv.EnsureVisible(index);
                        }
                    }
                }
            }
            lv.EndUpdate();
        }
        public static void MoveSelectedItemUpAndDown(this ListView lv, bool fUp) {
            // Acts only when exactly one item is selected; that item is removed and reinserted one
            // slot up or down, and nothing happens at the top or bottom end.
            if(lv.SelectedItems.Count == 1) {
                int nSelectedIndex = lv.SelectedIndices[0];
                ListViewItem listViewItem = lv.SelectedItems[0];
                lv.BeginUpdate();
                if(fUp) {
                    if(nSelectedIndex != 0) {
                        lv.Items.Remove(listViewItem);
                        lv.Items.Insert(nSelectedIndex - 1, listViewItem);
                    }
                }
                else {
                    if(nSelectedIndex != lv.Items.Count - 1) {
                        lv.Items.Remove(listViewItem);
                        lv.Items.Insert(nSelectedIndex + 1, listViewItem);
                    }
                }
                lv.EndUpdate();
            }
        }
        public static void Insert(this TextBox tb, string str) {
            int start = tb.SelectionStart;
            // Replaces the current selection with str, then selects the inserted text; a null str
            // leaves an empty selection at the original start.
            tb.SelectedText = str;
            tb.SelectionStart = start;
            tb.SelectionLength = str == null ? 0 : str.Length;
            tb.Focus();
        }
        public static Image GetImageEnsureSize(this IBarButton barButton, int size) {
            // The larger image is requested when the target exceeds 16 pixels or the system
            // scaling is at least 1.5, and the result is always redrawn to size by size.
            Image img = barButton.GetImage(size > 16 || DpiManager.SystemScaling >= 1.5f);
            if(img != null) {
                return Graphic.CreateScaledBitmap(img, size, size, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
            }
            return null;
        }
        public static void DeleteAllValues(this RegistryKey rk) {
            try {
                string[] valueNames = rk.GetValueNames();
                foreach(string valueName in valueNames) {
                    // Only IOException is caught: values after the one that failed are left in
                    // place, and other exceptions propagate.
                    rk.DeleteValue(valueName, false);
                }
            }
            catch(IOException) { }
        }
        public static void DeleteAllSubKeyTrees(this RegistryKey rk) {
            try {
                string[] subKeyNames = rk.GetSubKeyNames();
                foreach(string subKeyName in subKeyNames) {
                    // Same pattern as DeleteAllValues, applied to whole subkey trees.
                    rk.DeleteSubKeyTree(subKeyName, false);
                }
            }
            catch(IOException) { }
        }
        public static bool HasValue(this RegistryKey rk, string subKeyName) {
            // True when the named subkey, or any key below it reached by recursion, holds at least
            // one value. A missing subkey gives false, and each opened key is closed by its using
            // block.
            using(RegistryKey hasKey = rk.OpenSubKey(subKeyName, false)) {
                if(hasKey != null) {
                    if(hasKey.ValueCount > 0)
                        return true;
                    foreach(string subKey in hasKey.GetSubKeyNames()) {
                        if(hasKey.HasValue(subKey))
                            return true;
                    }
                }
            }
            return false;
        }
        public static void SetValueSafe(this RegistryKey rk, string name, object value) {
            // Names and string-array elements pass through PathString.LimitLength with 2560,
            // single strings with 5120; any other value type is written unchanged.
            name = PathString.LimitLength(name, 2560);
            string strValue = value as string;
            if(strValue != null) {
                rk.SetValue(name, PathString.LimitLength(strValue, 5120));
            }
            else {
                string[] arrValue = value as string[];
                if(arrValue != null) {
                    // The caller's array is changed in place: null entries become empty strings
                    // and the others are replaced by their limited form.
                    for(int i = 0; i < arrValue.Length; i++) {
                        if(arrValue[i] == null) {
                            arrValue[i] = string.Empty;
                        }
                        else {
                            arrValue[i] = PathString.LimitLength(arrValue[i], 2560);
                        }
                    }
                    rk.SetValue(name, arrValue);
                }
                else {
                    rk.SetValue(name, value);
                }
            }
        }
        public static void SetStringArraySafe(this RegistryKey rk, string valName, string[] value) {
            // A null array writes nothing; null elements become empty strings in a new array, so
            // the caller's array is left as it was.
            if(value != null)
                rk.SetValue(valName, value.Select(s => s ?? string.Empty).ToArray());
        }
        public static RegistryKey OpenParent(this RegistryKey rk, bool writable = false) {
            // Derives the parent path from the key's full name and reopens it under
            // HKEY_CURRENT_USER, whatever hive rk came from. For example,
            // HKEY_CURRENT_USER\Software\A\B becomes Software\A once GetDirectoryName drops the
            // last part and the hive prefix is stripped.
            return rk == null ? null : Registry.CurrentUser.OpenSubKey(Regex.Replace(Path.GetDirectoryName(rk.Name),
                @"^HKEY_[^\\]+\\", string.Empty), writable);
        }
        public static Drawing::Rectangle InflateBy(this Drawing::Rectangle rct, int l, int t, int r, int b) {
            // Grows each side by its own amount: (10, 10, 100, 50) with 1, 2, 3, 4 becomes (9, 8,
            // 104, 56); negative amounts shrink it.
            rct.X -= l;
            rct.Width += (l + r);
            rct.Y -= t;
            rct.Height += (t + b);
            return rct;
        }
        public static Drawing::Rectangle TranslateClient(this Drawing::Rectangle rct, int widthParent, bool fRtl) {
            return fRtl ? Graphic.TranslateClientRectangleRTL(rct, widthParent) : rct;
        }
        public static Drawing::Rectangle TranslateWorld(this Drawing::Rectangle rct, Drawing::Rectangle rctWorld, bool fRtl) {
            return fRtl ? Graphic.TranslateRectangleRTL(rct, rctWorld) : rct;
        }
        public static Drawing::RectangleF TranslateWorld(this Drawing::RectangleF rct, Drawing::RectangleF rctWorld, bool fRtl) {
            return fRtl ? Graphic.TranslateRectangleRTL(rct, rctWorld) : rct;
        }
        public static Drawing::Rectangle ClipBy(this Drawing::Rectangle rct, Direction direction, int size, bool fRTLAware = true) {
            // Returns a strip size wide along the chosen edge, and with fRTLAware in a
            // right-to-left layout the edges swap. For X 0, width 100 and size 20, Left gives X 0
            // left-to-right and X 80 right-to-left. Other directions return rct unchanged.
            switch(direction) {
                case Direction.Left:
                    return (fRTLAware && QEnvironment.RightToLeft) ? new Drawing::Rectangle(rct.Right - size, rct.Y, size, rct.Height) :
                                                                     new Drawing::Rectangle(rct.X, rct.Y, size, rct.Height);
                case Direction.Right:
                    return (fRTLAware && QEnvironment.RightToLeft) ? new Drawing::Rectangle(rct.X, rct.Y, size, rct.Height) :
                                                                     new Drawing::Rectangle(rct.Right - size, rct.Y, size, rct.Height);
                default:
                    return rct;
            }
        }
        public static Drawing::Size ToDrawingSize(this Wpf::Size size) {
            // Rounds half away from zero through QMath.Round, so 10.5 by 2.5 becomes 11 by 3.
            return new Drawing::Size(QMath.Round(size.Width), QMath.Round(size.Height));
        }
        public static bool Contains(this Drawing::Size size1, Drawing::Size size2) {
            return size1.Width >= size2.Width && size1.Height >= size2.Height;
        }
        public static bool Contains(this Drawing::Size size1, Drawing::Rectangle rct) {
            // Compares dimensions only; the rectangle's position is ignored.
            return size1.Width >= rct.Width && size1.Height >= rct.Height;
        }
        public static Wpf::Thickness ToLogical(this Wpf::Thickness t, float scaling) {
            // Divides every side by scaling, e.g. 10 at scaling 2 becomes 5.
            return new Wpf::Thickness(t.Left / scaling, t.Top / scaling, t.Right / scaling, t.Bottom / scaling);
        }
        public static Bitmap Flip(this Bitmap bmp, bool fRtf) {
            // Mirrors the same bitmap in place and returns it.
            if(fRtf)
                bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
            return bmp;
        }
        public static Bitmap RotateByExif(this Bitmap bmp, out ExifOrientaion orientation) {
            // Only the three pure rotations are applied in place; any other orientation leaves the
            // bitmap unchanged but is still reported through orientation.
            orientation = Graphic.GetOrientation(bmp);
            switch(orientation) {
                case ExifOrientaion.Rotate90:
                    bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case ExifOrientaion.Rotate180:
                    bmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case ExifOrientaion.Rotate270:
                    bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
            }
            return bmp;
        }
        public static Bitmap Scale(this Drawing::Image img, bool fDispose = true, float scaling = 1f) {
            // Only scaling above 1 draws a new bitmap with bicubic interpolation, disposing img
            // afterwards when fDispose is set (using accepts null). At 1 or below, fDispose is not
            // acted on: a Bitmap comes back as the same instance and any other Image is copied
            // into a new Bitmap.
            if(scaling > 1f) {
                using(fDispose ? img : null) {
                    Drawing::Size size = Graphic.ScaleBy(scaling, img.Size);
                    Bitmap bmpNew = new Bitmap(size.Width, size.Height);
                    using(Drawing::Graphics g = Drawing::Graphics.FromImage(bmpNew)) {
                        g.InterpolationMode = Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        g.DrawImage(img, new Drawing::Rectangle(Drawing::Point.Empty, size),
                                         new Drawing::Rectangle(Drawing::Point.Empty, img.Size), Drawing::GraphicsUnit.Pixel);

                    }
                    return bmpNew;
                }
            }
            Bitmap bmp = img as Bitmap;
            if(bmp != null)
                return bmp;
            return new Bitmap(img);
        }
        public static Bitmap EnsureSize(this Bitmap bmp, int size) {
            Drawing::Size newSize = new Drawing::Size(size, size);
            // A bitmap of another size is replaced by a resized copy and the original is disposed;
            // a null or already matching bitmap is returned as is.
            if(bmp != null && bmp.Size != newSize) {
                using(bmp) {
                    return new Bitmap(bmp, newSize);
                }
            }
            return bmp;
        }
        public static Bitmap CloneEx(this Bitmap bmpSource, Drawing::Rectangle rct, System.Drawing.Imaging.PixelFormat pixelFormat =
            System.Drawing.Imaging.PixelFormat.Format32bppArgb) {
            var sourceSize = bmpSource.Size;
            // Draws the rct region of the source into a new bitmap of rct's size in the requested
            // format, 32-bit ARGB by default.
            Bitmap bmpDest = new Bitmap(rct.Width, rct.Height, pixelFormat);
            using(Drawing::Graphics g = Drawing::Graphics.FromImage(bmpDest)) {
                g.DrawImage(bmpSource, new Drawing::Rectangle(Drawing::Point.Empty, rct.Size), rct, Drawing::GraphicsUnit.Pixel);
            }
            return bmpDest;
        }
        public static int ToColoref(this Drawing::Color color) {
            // ColorTranslator.ToWin32 packs the color as 0x00BBGGRR, dropping alpha.
            return Drawing::ColorTranslator.ToWin32(color);
        }
        public static double WPFScaleBy(this double value, double scaling) {
            // Scales relative to the system scaling: 100 at scaling 2 with a system scaling of 1.5
            // gives about 133.3.
            return value * scaling / DpiManager.SystemScaling;
        }
        public static double WPFScaleBy(this int value, double scaling) {
            return value * scaling / DpiManager.SystemScaling;
        }
        public static Drawing::Rectangle Round(this Drawing::RectangleF rct) {
            return QMath.RectangleRound(rct);
        }
        public static void Play2(this SystemSound systemSound) {
            // Nothing plays unless PlaySoundForError is on. With PlaySoundsInAppVolume, the five
            // SystemSounds instances are matched by reference to sound aliases and played
            // asynchronously through PlaySound, and an unmatched instance plays nothing. Otherwise
            // SystemSound.Play is used.
            if(Config.Bool(Scts.PlaySoundForError)) {
                if(Config.Bool(Scts.PlaySoundsInAppVolume)) {
                    string sound = string.Empty;
                    if(ReferenceEquals(systemSound, SystemSounds.Asterisk))
                        sound = "SystemAsterisk";
                    else if(ReferenceEquals(systemSound, SystemSounds.Beep))
                        sound = "SystemDefault";
                    else if(ReferenceEquals(systemSound, SystemSounds.Exclamation))
                        sound = "SystemExclamation";
                    else if(ReferenceEquals(systemSound, SystemSounds.Hand))
                        sound = "SystemHand";
                    else if(ReferenceEquals(systemSound, SystemSounds.Question))
                        sound = "SystemQuestion";

                    if(sound.Length > 0)
                        PInvoke.PlaySound(sound, IntPtr.Zero, SND.ASYNC | SND.ALIAS);
                }
                else {
                    systemSound.Play();
                }
            }
        }
        public static IntPtr[] AllocatePidls(this IEnumerable<byte[]> idls) {
            List<IntPtr> list = new List<IntPtr>();
            foreach(byte[] idl in idls) {
                // Null or empty IDs and failed allocations are skipped, so the result can be
                // shorter than the input and its positions need not line up with it. FreePidls
                // releases such pointers with CoTaskMemFree, skipping zero entries.
                if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                    IntPtr ptidl = ShellMethods.CreateIDL(idl);
                    if(ptidl != IntPtr.Zero) {
                        list.Add(ptidl);
                    }
                }
            }
            return list.ToArray();
        }
        public static IntPtr[] AllocatePidls(this IEnumerable<string> paths) {
            List<IntPtr> list = new List<IntPtr>();
            foreach(string path in paths) {
                // Paths that do not parse are dropped the same way.
                var ptidl = PInvoke.SHParseDisplayName(path);
                if(ptidl != IntPtr.Zero) {
                    list.Add(ptidl);
                }
            }
            return list.ToArray();
        }
        public static void FreePidls(this IEnumerable<IntPtr> pidls) {
            foreach(IntPtr ptidl in pidls) {
                if(ptidl != IntPtr.Zero)
                    PInvoke.CoTaskMemFree(ptidl);
            }
        }
        public static string ReplaceEx(this Regex re, string input, string replacement, out bool fReplaced) {
            string result = re.Replace(input, replacement);
            // A change is detected by comparing text, so a replacement that yields identical text,
            // such as "a" for "a", reports false.
            fReplaced = result != input;
            return result;
        }
    }
}
