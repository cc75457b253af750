/*
 * Checks CProcessorInfo against Linux /proc data. For each logical processor in /proc/cpuinfo, it
 * pins an instance to that processor with a one-bit mask and compares the captured CPUID data with
 * that processor's entry. It then confirms that the thread's allowed CPUs again match the
 * process's, which shows the mask was restored.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics.X86;
using ProcessorInfo;
using Xunit;

public class ProcessorInfoTests {
    /// <summary>
    /// Takes the first line that starts with name and returns the trimmed text after its first
    /// colon.
    /// </summary>
    static string Field(string block, string name) =>
        block.Split('\n').First(line => line.StartsWith(name)).Split(':', 2)[1].Trim();

    [Fact]
    public unsafe void ReadsTheInstructionSetsOnEachCoreAndRestoresTheMask() {
        if (!X86Base.IsSupported) {
            Assert.Throws<PlatformNotSupportedException>(() => new CProcessorInfo(1));
            return;
        }
        var processors = File.ReadAllText("/proc/cpuinfo").Split("\n\n", StringSplitOptions.RemoveEmptyEntries);
        foreach (var processor in processors) {
            int n = int.Parse(Field(processor, "processor"));
            var info = new CProcessorInfo(1UL << n);
            var set = (InstructionSet.InstructionSet_Internal*)info.GetInstructionSet();
            // Bits 31 to 24 of CPUID leaf 1 EBX hold the initial APIC ID.
            Assert.Equal(uint.Parse(Field(processor, "initial apicid")), set->Leaf1Ebx >> 24);
            Assert.Equal(Field(processor, "vendor_id"), Marshal.PtrToStringAnsi((IntPtr)set->Vendor));
            Assert.Equal(Field(processor, "model name"), Marshal.PtrToStringAnsi((IntPtr)set->Brand).Trim());
            Assert.Equal(Field(File.ReadAllText("/proc/self/status"), "Cpus_allowed_list"),
                Field(File.ReadAllText("/proc/thread-self/status"), "Cpus_allowed_list"));
        }
    }
}
