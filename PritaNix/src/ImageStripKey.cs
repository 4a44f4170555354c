/*
 * Keys the image strips, grouped by use and suffixed with a size. Values are implicit and follow
 * the order of declaration, starting at 0, so inserting a member shifts the value of every member
 * after it.
 */
namespace PritaNix {
    enum ImageStripKey {
        BuiltInCommand16,
        BuiltInCommand24,

        MenuCheck7Small,
        MenuCheck7Medium,

        MenuCheck8Small,
        MenuCheck8Medium,
        MenuCheck8Large,

        MenuCheck10Small,
        MenuCheck10Medium,
        MenuCheck10Large,

        MenuCheck10SmallDark,
        MenuCheck10MediumDark,
        MenuCheck10LargeDark,

        FileOperations16,
        FileOperations24,

        Option16,
        Option24,

        /// <summary>
        /// The Arrow and TabCloseButton sets use the suffixes 96, 120 and 144, not the 16 or 24 of
        /// the command strips.
        /// </summary>
        Arrow96,
        Arrow120,
        Arrow144,

        TabCloseButton96,
        TabCloseButton120,
        TabCloseButton144,

        Monotone16,
        Monotone24,
        MonotoneNightMode16,
        MonotoneNightMode24,
    }
}
