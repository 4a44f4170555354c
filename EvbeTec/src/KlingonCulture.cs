/*
 * Defines cultures that report Klingon names and the code tlh, or tlh-Qaak for the pIqaD variant.
 * Every other property, such as number and date formats, comes from en-US.
 */
using System.Globalization;

namespace EvbeTec {
    class KlingonCulture : CultureInfo {
        public KlingonCulture() : base("en-US") { }

        public override string DisplayName { get { return "Klingon"; } }
        public override string EnglishName { get { return "Klingon"; } }
        public override string Name { get { return "tlh"; } }    // code: "tlh"
        public override string NativeName { get { return "tlhIngan (Klingon)"; } }
        public override string ThreeLetterISOLanguageName { get { return "tlh"; } }
        /// <summary>
        /// Returns the instance itself instead of en-US's parent; the pIqaD subclass inherits this
        /// and so reports itself as its own Parent.
        /// </summary>
        public override CultureInfo Parent { get { return this; } }
    }

    sealed class KlingonpIqaDCulture : KlingonCulture {
        public override string DisplayName { get { return "Klingon (pIqaD)"; } }
        public override string EnglishName { get { return "Klingon (pIqaD)"; } }
        public override string Name { get { return "tlh-Qaak"; } }
        public override string NativeName { get { return "tlhIngan (Klingon, pIqaD)"; } }
        public override string ThreeLetterISOLanguageName { get { return "tlh"; } }
    }
}
