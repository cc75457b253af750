/*
 * Tests FaMeBenchLowLevel and its two result types. Constructing a bench commits a buffer of the
 * requested length with or without caching, and a zero length throws OutOfMemoryException. For
 * each result type, CalculateTotals sums the per-item arrays, and sorting a list orders it by
 * GetValue, lowest first.
 */
using System;
using System.Collections.Generic;
using FaMeBench;
using Xunit;

public class FaMeBenchTests {
    [Fact]
    public void CommitsTheBufferCachedAndUncachedAndThrowsWhenAllocationFails() {
        // Both cache modes must report exactly the 1 << 20 bytes requested, and each bench is
        // disposed before the next one is built.
        foreach (bool cache in new[] { true, false }) {
            using var bench = new FaMeBenchLowLevel(new UIntPtr(1 << 20), cache);
            Assert.Equal(new UIntPtr(1 << 20), bench.GetBufferLength());
        }
        Assert.Throws<OutOfMemoryException>(() => new FaMeBenchLowLevel(UIntPtr.Zero, true));
    }

    /// <summary>
    /// The item count comes from bandwidth, so every call here passes arrays of equal length.
    /// </summary>
    static FaMeBenchLowLevel.CResults Memory(double[] bandwidth, double[] bitsPerCycle) =>
        new FaMeBenchLowLevel.CResults(bandwidth.Length) { Bandwidth = bandwidth, BitsPerCycle = bitsPerCycle };

    [Fact]
    public void MemoryResultsTotalAndOrderByBitsPerCycle() {
        var results = Memory(new[] { 2.0, 3.5, 1.0 }, new[] { 8.0, 16.0, 4.0 });
        // CalculateTotals returns the same instance, which is what lets the later calls chain it.
        Assert.Same(results, results.CalculateTotals());
        Assert.Equal(6.5, results.TotalBandwidth);
        Assert.Equal(28.0, results.TotalBitsPerCycle);
        Assert.Equal(28.0, results.GetValue());

        var empty = new FaMeBenchLowLevel.CResults(0).CalculateTotals();
        Assert.Equal(0.0, empty.TotalBandwidth);
        Assert.Equal(0.0, empty.TotalBitsPerCycle);

        // Bandwidth runs opposite to bits per cycle, so the sorted order (slow 3, results 28, fast
        // 100) shows that only total bits per cycle decides it.
        var fast = Memory(new[] { 1.0, 1.0 }, new[] { 50.0, 50.0 }).CalculateTotals();
        var slow = Memory(new[] { 90.0, 90.0 }, new[] { 1.0, 2.0 }).CalculateTotals();
        var list = new List<FaMeBenchLowLevel.CResults> { fast, results, slow };
        list.Sort();
        Assert.Equal(new[] { slow, results, fast }, list);
    }

    static FaMeBenchLowLevel.CCPUResults Cpu(double[] flops, double[] flopc, double[] iops, double[] iopc) =>
        new FaMeBenchLowLevel.CCPUResults(flops.Length) { FLOPS = flops, FLOPC = flopc, IOPS = iops, IOPC = iopc };

    [Fact]
    public void CpuResultsTotalAndOrderByIopsPlusFlops() {
        var results = Cpu(new[] { 1e9, 2e9 }, new[] { 4.0, 8.0 }, new[] { 3e9, 0.5e9 }, new[] { 1.0, 2.0 });
        Assert.Same(results, results.CalculateTotals());
        Assert.Equal(3e9, results.TotalFLOPS);
        Assert.Equal(12.0, results.TotalFLOPC);
        Assert.Equal(3.5e9, results.TotalIOPS);
        Assert.Equal(3.0, results.TotalIOPC);
        // This is 3.5e9 IOPS plus 3e9 FLOPS; the per-cycle totals play no part.
        Assert.Equal(6.5e9, results.GetValue());

        // perCycle has large per-cycle figures but a value of only 2e9, below 6.5e9 and
        // perSecond's 1e10, so it sorts first.
        var perCycle = Cpu(new[] { 1e9 }, new[] { 1000.0 }, new[] { 1e9 }, new[] { 1000.0 }).CalculateTotals();
        var perSecond = Cpu(new[] { 6e9 }, new[] { 1.0 }, new[] { 4e9 }, new[] { 1.0 }).CalculateTotals();
        var list = new List<FaMeBenchLowLevel.CCPUResults> { perSecond, results, perCycle };
        list.Sort();
        Assert.Equal(new[] { perCycle, results, perSecond }, list);
    }
}
