/*
 * Keeps the color dialog's custom-color palette across uses. Each ShowDialog call loads the
 * palette from a per-user registry key before showing the dialog and writes it back afterwards,
 * whatever the result. The dialog opens fully expanded and accepts any color.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PritaNix
{
    internal sealed class ColorDialogEx : ColorDialog
    {
        public ColorDialogEx(Color colorInit)
        {
            FullOpen = true;
            AnyColor = true;
            Color = colorInit;
        }

        /// <summary>
        /// Both overloads hide the base methods rather than override them. A call made through a
        /// ColorDialog or CommonDialog reference skips the load and save steps.
        /// </summary>
        public new DialogResult ShowDialog() => ShowDialog(null);

        public new DialogResult ShowDialog(IWin32Window window)
        {
            LoadColors();
            var result = window == null ? base.ShowDialog() : base.ShowDialog(window);
            SaveColors();
            return result;
        }

        private void LoadColors()
        {
            // If the key does not exist, CustomColors is left as it is.
            using(var volatileColor = RegistryUtil.OpenUserRoot(@"Volatile\Colors", writable: false))
            {
                if(volatileColor != null)
                {
                    var tempList = new System.Collections.Generic.List<int>();
                    var valueNames = volatileColor.GetValueNames();
                    foreach(var valueName in valueNames)
                    {
                        // Stops at 16 entries, the size of the dialog's palette. Names beyond that
                        // are ignored, in whatever order the registry returns them.
                        if(tempList.Count == 16)
                        {
                            break;
                        }
                        // 0xffffff is the fallback passed for each value. The mask keeps the low
                        // 24 bits, so 0x12345678 becomes 0x345678.
                        tempList.Add(RegistryUtil.GetValueSafe(volatileColor, valueName, 0xffffff) & 0xffffff);
                    }
                    CustomColors = tempList.ToArray();
                }
            }
        }

        private void SaveColors()
        {
            using(var volatileColor = RegistryUtil.OpenUserRoot(@"Volatile\Colors", writable: true, create: true))
            {
                if(volatileColor != null)
                {
                    var colors = CustomColors;
                    for(int i = 0; i < colors.Length; ++i)
                    {
                        // Each color is stored under its index as the value name ("0", "1", …), so
                        // the next load finds them under the same key.
                        volatileColor.SetValue(i.ToString(), colors[i]);
                    }
                }
            }
        }
    }
}
