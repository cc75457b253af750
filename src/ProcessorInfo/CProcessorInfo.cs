namespace ProcessorInfo {
    public class CProcessorInfo {
        private unsafe InstructionSet* instructionSet;
        /// <summary>
        /// Pins the current thread to Affinity so the instruction sets are read on the chosen core.
        /// Afterwards the thread's previous mask is set back.
        /// </summary>
        public unsafe CProcessorInfo(ulong Affinity) {
            ulong previous = PInvoke.SetThreadAffinityMask(PInvoke.GetCurrentThread(), Affinity);
            InstructionSet* instructionSet = (InstructionSet*)PInvoke.@new(152ul);
            bool constructed = false;
            InstructionSet* result;
            try {
                if (instructionSet != null) {
                    PInvoke.ConstructInstructionSet((InstructionSet.InstructionSet_Internal*)instructionSet);
                    result = instructionSet;
                }
                else {
                    result = null;
                }
                constructed = true;
            }
            finally {
                // Frees the 152-byte block only if construction threw. On success the field owns
                // it, and it stays null if the allocation returned null.
                if (!constructed) {
                    PInvoke.delete(instructionSet, 152ul);
                }
            }
            this.instructionSet = result;
            PInvoke.SetThreadAffinityMask(PInvoke.GetCurrentThread(), previous);
        }

        public unsafe InstructionSet* GetInstructionSet() {
            return instructionSet;
        }
    }
}
