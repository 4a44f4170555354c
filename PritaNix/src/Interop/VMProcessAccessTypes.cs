/*
 * Access flags for process memory; 56 is 8, 16 and 32 combined.
 */
using System;

namespace PritaNix.Interop
{
    [Flags]
    internal enum VMProcessAccessTypes
    {
        PROCESS_VM_OPERATION = 8,
        PROCESS_VM_READ = 16,
        PROCESS_VM_WRITE = 32,
        PROCESS_VM_OPERATIONREADWRITE = 56,
    }
}
