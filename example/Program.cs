using System;
using System.Runtime.InteropServices;
using FaMeBench;
using ProcessorInfo;

// Usage: example MASK LENGTH. Reads the instruction sets on the cores of MASK, then commits a
// buffer of LENGTH bytes with cache on and another with cache off.
ulong mask = ulong.Parse(args[0]);
ulong length = ulong.Parse(args[1]);

unsafe {
    var info = new CProcessorInfo(mask);
    var set = (InstructionSet.InstructionSet_Internal*)info.GetInstructionSet();
    Console.WriteLine($"vendor: {Marshal.PtrToStringAnsi((IntPtr)set->Vendor)}");
    Console.WriteLine($"brand: {Marshal.PtrToStringAnsi((IntPtr)set->Brand)}");
    Console.WriteLine($"max leaf: {set->MaxLeaf:X8}, max extended leaf: {set->MaxExtendedLeaf:X8}");
    Console.WriteLine($"leaf 1: EAX {set->Leaf1Eax:X8} EBX {set->Leaf1Ebx:X8} ECX {set->Leaf1Ecx:X8} EDX {set->Leaf1Edx:X8}");
    Console.WriteLine($"leaf 7: EAX {set->Leaf7Eax:X8} EBX {set->Leaf7Ebx:X8} ECX {set->Leaf7Ecx:X8} EDX {set->Leaf7Edx:X8}");
    Console.WriteLine($"leaf 80000001: EAX {set->ExtendedLeaf1Eax:X8} EBX {set->ExtendedLeaf1Ebx:X8} ECX {set->ExtendedLeaf1Ecx:X8} EDX {set->ExtendedLeaf1Edx:X8}");
}

foreach (bool cache in new[] { true, false }) {
    using var bench = new FaMeBenchLowLevel(new UIntPtr(length), cache);
    Console.WriteLine($"buffer (cache {(cache ? "on" : "off")}): {bench.GetBufferLength()} bytes");
}
