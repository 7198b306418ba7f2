using System;
using System.Runtime;
using System.Runtime.CompilerServices;

#pragma warning disable 626

namespace CppBridge
{
    public class Wrapper
    {
        public ManagedGlmResult glmClientInit()
        {
            // KeepAlive keeps this wrapper reachable until the native call returns.
            var nativeReturn = Module1.glmClientInit();
            GC.KeepAlive((object)this);
            return (ManagedGlmResult)nativeReturn;
        }

        public void glmClientFree()
        {
            Module1.glmClientFree();
        }

        /// <summary>
        /// After the native free, ptr is written back with the same address it held before, so it
        /// is not cleared; the caller must not free or read it again.
        /// </summary>
        public unsafe void glmClientCharpFree(ref IntPtr ptr)
        {
            sbyte* data1 = (sbyte*)ptr.ToPointer();
            Module1.glmClientCharpFree(data1);
            ptr = new IntPtr((void*)data1);
        }

        /// <summary>
        /// Same write-back rule as glmClientCharpFree: ptr still holds the freed address
        /// afterwards.
        /// </summary>
        public unsafe void glmClientProfileFree(ref IntPtr ptr)
        {
            void* data1 = ptr.ToPointer();
            Module1.glmClientProfileFree(data1);
            ptr = new IntPtr(data1);
        }

        /// <summary>
        /// Same write-back rule: ptr keeps the freed address, so the caller must not use it again.
        /// </summary>
        public unsafe void glmDongleContentFree(ref IntPtr ptr)
        {
            void* data1 = ptr.ToPointer();
            Module1.glmDongleContentFree(data1);
            ptr = new IntPtr(data1);
        }
    }
}
