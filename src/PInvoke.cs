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

    internal static void* @new(ulong size) => NativeMemory.Alloc((nuint)size);

    internal static void delete(void* block, ulong size) => NativeMemory.Free(block);

    /// <summary>
    /// Constructs InstructionSet_Internal: clears the block and fills it by CPUID on the calling
    /// thread. A leaf above the highest one that the CPU reports stays zero.
    /// </summary>
    internal static void ConstructInstructionSet(InstructionSet.InstructionSet_Internal* self) {
        *self = default;
        var leaf0 = X86Base.CpuId(0, 0);
        self->MaxLeaf = (uint)leaf0.Eax;
        int* vendor = (int*)self->Vendor;
        vendor[0] = leaf0.Ebx;
        vendor[1] = leaf0.Edx;
        vendor[2] = leaf0.Ecx;
        self->MaxExtendedLeaf = (uint)X86Base.CpuId(unchecked((int)0x80000000), 0).Eax;
        if (self->MaxLeaf >= 1) {
            Read(&self->Leaf1Eax, 1);
        }
        if (self->MaxLeaf >= 7) {
            Read(&self->Leaf7Eax, 7);
        }
        if (self->MaxExtendedLeaf >= 0x80000001) {
            Read(&self->ExtendedLeaf1Eax, 0x80000001);
        }
        for (uint i = 0; i < 3 && self->MaxExtendedLeaf >= 0x80000002 + i; i++) {
            Read((uint*)self->Brand + 4 * i, 0x80000002 + i);
        }

        // Stores EAX, EBX, ECX and EDX of the leaf (subleaf 0) in that order.
        static void Read(uint* registers, uint leaf) {
            var (eax, ebx, ecx, edx) = X86Base.CpuId(unchecked((int)leaf), 0);
            registers[0] = (uint)eax;
            registers[1] = (uint)ebx;
            registers[2] = (uint)ecx;
            registers[3] = (uint)edx;
        }
    }
}
