/*
 * Wraps one memory buffer that is obtained through PInvoke.VirtualAlloc when the object is built
 * and handed to PInvoke.VirtualFree on Dispose. It also defines per-thread result containers and
 * enums that describe benchmark runs. Both result classes follow the same sequence: the
 * constructor sizes zeroed arrays, callers fill the slots, and CalculateTotals sums them. GetValue
 * and CompareTo read only the total fields, so they give meaningful figures only after
 * CalculateTotals has run.
 */
using System;

namespace FaMeBench {
    public class FaMeBenchLowLevel : IDisposable {
        /// <summary>
        /// Standard dispose pattern: the buffer is released through Dispose(true), and then
        /// finalization is suppressed.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public class CResults : IComparable<CResults> {
            /// <summary>
            /// Creates one slot per thread in each array. Zero threads gives empty arrays and
            /// totals of 0, and a negative count makes the array creation throw OverflowException.
            /// </summary>
            public CResults(int threads) {
                var bandwidth = new double[threads];
                Bandwidth = bandwidth;
                var bitsPerCycle = new double[threads];
                BitsPerCycle = bitsPerCycle;
                int i = 0;
                if (0 < threads) {
                    do {
                        bandwidth[i] = 0.0;
                        bitsPerCycle[i] = 0.0;
                        i = i + 1;
                    } while (i < threads);
                }
            }

            /// <summary>
            /// Resets both totals before summing, so calling this again gives the same figures
            /// instead of doubling them. The loop length comes from Bandwidth, so BitsPerCycle must
            /// have at least as many slots. For example, Bandwidth {2.0, 3.5} gives TotalBandwidth
            /// 5.5. Returns this so the call can be chained.
            /// </summary>
            public CResults CalculateTotals() {
                TotalBandwidth = 0.0;
                TotalBitsPerCycle = 0.0;
                int i = 0;
                if (0 < Bandwidth.Length) {
                    do {
                        TotalBandwidth += Bandwidth[i];
                        TotalBitsPerCycle += BitsPerCycle[i];
                        i = i + 1;
                    } while (i < Bandwidth.Length);
                }
                return this;
            }

            public double GetValue() => TotalBitsPerCycle;

            /// <summary>
            /// Orders by TotalBitsPerCycle alone, so two results compared before CalculateTotals
            /// both read 0 and count as equal; a null argument throws.
            /// </summary>
            public virtual int CompareTo(CResults obj) => TotalBitsPerCycle.CompareTo(obj.TotalBitsPerCycle);

            public double[] Bandwidth;

            public double[] BitsPerCycle;

            public double TotalBandwidth;

            public double TotalBitsPerCycle;
        }
        public class CCPUResults : IComparable<CCPUResults> {
            public CCPUResults(int threads) {
                var flops2 = new double[threads];
                FLOPS = flops2;
                var flopc2 = new double[threads];
                FLOPC = flopc2;
                var iops2 = new double[threads];
                IOPS = iops2;
                var iopc2 = new double[threads];
                IOPC = iopc2;
                int i = 0;
                if (0 < threads) {
                    do {
                        flops2[i] = 0.0;
                        flopc2[i] = 0.0;
                        iops2[i] = 0.0;
                        iopc2[i] = 0.0;
                        i = i + 1;
                    } while (i < threads);
                }
            }
            /// <summary>
            /// Uses the same reset-then-sum scheme as CResults, with the loop driven by the length
            /// of FLOPS; the other three arrays must be at least that long.
            /// </summary>
            public CCPUResults CalculateTotals() {
                TotalFLOPS = 0.0;
                TotalFLOPC = 0.0;
                TotalIOPS = 0.0;
                TotalIOPC = 0.0;
                int i = 0;
                if (0 < FLOPS.Length) {
                    do {
                        TotalFLOPS += FLOPS[i];
                        TotalFLOPC += FLOPC[i];
                        TotalIOPS += IOPS[i];
                        TotalIOPC += IOPC[i];
                        i = i + 1;
                    } while (i < FLOPS.Length);
                }
                return this;
            }

            /// <summary>
            /// Adds TotalIOPS and TotalFLOPS, so 4.0 and 6.0 give 10.0. TotalFLOPC and TotalIOPC
            /// are summed but never enter this value or the ordering.
            /// </summary>
            public double GetValue() => TotalIOPS + TotalFLOPS;

            public virtual int CompareTo(CCPUResults obj) => (TotalIOPS + TotalFLOPS).CompareTo(obj.TotalIOPS + obj.TotalFLOPS);

            public double[] FLOPS;

            public double[] FLOPC;

            public double[] IOPS;

            public double[] IOPC;

            public double TotalFLOPS;

            public double TotalFLOPC;

            public double TotalIOPS;

            public double TotalIOPC;
        }
        /// <summary>
        /// Byte count passed to the constructor, kept so GetBufferLength can report it.
        /// </summary>
        private ulong length;
        private unsafe void* buffer;
        public unsafe FaMeBenchLowLevel(UIntPtr length, bool cache) {
            // The length field is assigned inside this call's argument list. The last argument is
            // 64 when cache is true and 576 (512 | 64) when it is false, so turning caching off
            // adds the 512 bit. A null result becomes OutOfMemoryException.
            buffer = PInvoke.VirtualAlloc(0, this.length = length, 0x00003000, (uint)((cache ? 0 : 512) | 64));
            if (buffer == null) {
                throw new OutOfMemoryException();
            }
        }
        private unsafe void FreeBuffer() {
            PInvoke.VirtualFree(buffer, 0, 32768u);
        }
        public UIntPtr GetBufferLength() {
            var result = new UIntPtr(length);
            return result;
        }
        /// <summary>
        /// The buffer is handed to VirtualFree only when disposing is true; a call with false
        /// leaves it allocated.
        /// </summary>
        protected virtual unsafe void Dispose(bool disposing) {
            if (disposing) {
                PInvoke.VirtualFree(buffer, 0, 32768u);
            }
        }
        public enum CPUType {
            VIA1,
            VIM1,
            VIA1VIM2,
            VIA1VIM1,
            VIA2VIM1,
            VFA1,
            VFM1,
            VFA2VFM1,
            VFA1VFM1,
            VFA1VFM2,
            VFA2VIA1,
            VFA1VIA1,
            VFA1VIA2,
            VFM2VIA1,
            VFM1VIA1,
            VFM1VIA2,
            VFA2VIM1,
            VFA1VIM1,
            VFA1VIM2,
            VFM2VIM1,
            VFM1VIM1,
            VFM1VIM2,
            VFMA1,
            VFA2VFMA1,
            VFA1VFMA1,
            VFA1VFMA2,
            VFM2VFMA1,
            VFM1VFMA1,
            VFM1VFMA2,
            VFMA2VIA1,
            VFMA1VIA1,
            VFMA1VIA2,
            VFMA2VIM1,
            VFMA1VIM1,
            VFMA1VIM2
        };

        public enum InstructionSet {
            Library,
            IA32,
            IA64,
            MMX,
            SSE,
            SSE2,
            SSE41,
            SSE42,
            AVX,
            FMA,
            AVX2
        }
        public enum LatencyType {
            Linear,
            Random
        }
        public enum ReadWriteType {
            Read,
            Write,
            Copy,
            Sum,
            Instruction
        }
        public enum SubType {
            Arrays1,
            Arrays2,
            Arrays4,
            Arrays1SkipCache,
            Arrays2SkipCache,
            Arrays4SkipCache
        }
    }
}
