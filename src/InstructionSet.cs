using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The 152-byte native block that CProcessorInfo fills through PInvoke.ConstructInstructionSet. A
/// caller reads it through InstructionSet_Internal.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 152), NativeCppClass]
public struct InstructionSet {
    /// <summary>
    /// CPUID as read on one core: the highest standard and extended leaves, the vendor and brand
    /// as NUL-terminated ASCII, and the registers of leaf 1, leaf 7 subleaf 0 and leaf 0x80000001.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 152), NativeCppClass]
    public unsafe struct InstructionSet_Internal {
        public uint MaxLeaf;
        public uint MaxExtendedLeaf;
        public uint Leaf1Eax;
        public uint Leaf1Ebx;
        public uint Leaf1Ecx;
        public uint Leaf1Edx;
        public uint Leaf7Eax;
        public uint Leaf7Ebx;
        public uint Leaf7Ecx;
        public uint Leaf7Edx;
        public uint ExtendedLeaf1Eax;
        public uint ExtendedLeaf1Ebx;
        public uint ExtendedLeaf1Ecx;
        public uint ExtendedLeaf1Edx;
        public fixed byte Vendor[13];
        public fixed byte Brand[49];
    }
}
