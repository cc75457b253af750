/*
 * Declares fixed-size value types that each hold one field but set their total byte size through
 * the Size value of a sequential layout. This makes each one an opaque block of that many bytes.
 * The NativeCppClass attribute marks them as native C++ class types.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The long field covers only the first eight of the 35 bytes, and the remaining bytes have no
/// named field. UnsafeValueType flags the type as holding an unmanaged buffer that could be
/// overrun.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 35), NativeCppClass, UnsafeValueType]
internal struct NativeBlock35 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass, UnsafeValueType]
internal struct NativeBlock36 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 37), NativeCppClass, UnsafeValueType]
internal struct NativeBlock37 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 38), NativeCppClass, UnsafeValueType]
internal struct NativeBlock38 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 39), NativeCppClass, UnsafeValueType]
internal struct NativeBlock39 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass, UnsafeValueType]
internal struct NativeBlock40 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 41), NativeCppClass, UnsafeValueType]
internal struct NativeBlock41 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 42), NativeCppClass, UnsafeValueType]
internal struct NativeBlock42 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 43), NativeCppClass, UnsafeValueType]
internal struct NativeBlock43 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 44), NativeCppClass, UnsafeValueType]
internal struct NativeBlock44 {
    private long data;
}
/// <summary>
/// Each NativeBlock type differs from the others only in its Size, here 47. Any code that uses one
/// of them depends on that exact byte count, not on the field inside.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 47), NativeCppClass, UnsafeValueType]
internal struct NativeBlock47 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 49), NativeCppClass, UnsafeValueType]
internal struct NativeBlock49 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 50), NativeCppClass, UnsafeValueType]
internal struct NativeBlock50 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 51), NativeCppClass, UnsafeValueType]
internal struct NativeBlock51 {
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 52), NativeCppClass, UnsafeValueType]
internal struct NativeBlock52 {
    private long data;
}
/// <summary>
/// The IntBlock types carry an int rather than a long and, unlike the NativeBlock types, are not
/// marked UnsafeValueType.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct IntBlock20 {
    private int data;
}
[StructLayout(LayoutKind.Sequential, Size = 44), NativeCppClass]
internal struct IntBlock44 {
    private int data;
}
/// <summary>
/// Has the same Size and field as IntBlock20 but is a separate type, so the two are not
/// interchangeable as types even though their layouts match.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct IntBlock20Alt {
    private int data;
}
[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct IntBlock28 {
    private int data;
}
