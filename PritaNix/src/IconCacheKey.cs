/*
 * Keys four cached icons, with implicit values from Copy at 0 to CreateNew at 3.
 */
namespace PritaNix {
    enum IconCacheKey {
        Copy,
        Move,
        Link,
        CreateNew,
    }
}
