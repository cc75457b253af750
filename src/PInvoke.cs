using System.Runtime.InteropServices;
using System.Runtime.Intrinsics.X86;

/// <summary>
/// The native calls of the library: kernel32 (on Linux, stubs/kernel32.c built as libkernel32.so),
/// C++'s operator new and sized delete, and the constructor of InstructionSet_Internal.
/// </summary>
internal static unsafe class PInvoke {
    [DllImport("kernel32")]
    internal static extern void* VirtualAlloc(nint lpAddress, ulong dwSize, uint flAllocationType, uint flProtect);

    [DllImport("kernel32")]
    internal static extern int VirtualFree(void* lpAddress, ulong dwSize, uint dwFreeType);

    [DllImport("kernel32")]
    internal static extern ulong SetThreadAffinityMask(void* hThread, ulong dwThreadAffinityMask);

    [DllImport("kernel32")]
    internal static extern void* GetCurrentThread();

    /// <summary>The calling thread's handle.</summary>
    internal static void* wp => GetCurrentThread();

    internal static void* @new(ulong size) => NativeMemory.Alloc((nuint)size);

    internal static void delete(void* block, ulong size) => NativeMemory.Free(block);

    /// <summary>
    /// Constructs InstructionSet_Internal: clears the block and fills it by CPUID on the calling
    /// thread. A leaf above the highest one that the CPU reports stays zero.
    /// </summary>
    internal static void akk(InstructionSet.InstructionSet_Internal* self) {
        *self = default;
        var leaf = X86Base.CpuId(0, 0);
        self->MaxLeaf = (uint)leaf.Eax;
        int* vendor = (int*)self->Vendor;
        vendor[0] = leaf.Ebx;
        vendor[1] = leaf.Edx;
        vendor[2] = leaf.Ecx;
        self->MaxExtendedLeaf = (uint)X86Base.CpuId(unchecked((int)0x80000000), 0).Eax;
        if (self->MaxLeaf >= 1) {
            leaf = X86Base.CpuId(1, 0);
            self->Leaf1Eax = (uint)leaf.Eax;
            self->Leaf1Ebx = (uint)leaf.Ebx;
            self->Leaf1Ecx = (uint)leaf.Ecx;
            self->Leaf1Edx = (uint)leaf.Edx;
        }
        if (self->MaxLeaf >= 7) {
            leaf = X86Base.CpuId(7, 0);
            self->Leaf7Eax = (uint)leaf.Eax;
            self->Leaf7Ebx = (uint)leaf.Ebx;
            self->Leaf7Ecx = (uint)leaf.Ecx;
            self->Leaf7Edx = (uint)leaf.Edx;
        }
        if (self->MaxExtendedLeaf >= 0x80000001) {
            leaf = X86Base.CpuId(unchecked((int)0x80000001), 0);
            self->ExtendedLeaf1Eax = (uint)leaf.Eax;
            self->ExtendedLeaf1Ebx = (uint)leaf.Ebx;
            self->ExtendedLeaf1Ecx = (uint)leaf.Ecx;
            self->ExtendedLeaf1Edx = (uint)leaf.Edx;
        }
        int* brand = (int*)self->Brand;
        for (uint i = 0; i < 3 && self->MaxExtendedLeaf >= 0x80000002 + i; i++) {
            leaf = X86Base.CpuId(unchecked((int)(0x80000002 + i)), 0);
            brand[4 * i] = leaf.Eax;
            brand[4 * i + 1] = leaf.Ebx;
            brand[4 * i + 2] = leaf.Ecx;
            brand[4 * i + 3] = leaf.Edx;
        }
    }
}
