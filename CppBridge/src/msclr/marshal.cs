using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr
{
  namespace interop
  {
    internal class NativeBufferHandle : context_node_base, IDisposable
    {
      private unsafe sbyte* _ptr;

      private unsafe void FreeBuffer()
      {
        Module1.FreeBuffer(_ptr);
        GC.KeepAlive(this);
      }

      /// <summary>
      /// Both branches free the same buffer through Module1.FreeBuffer, so calling Dispose twice
      /// passes the same pointer twice.
      /// </summary>
      protected virtual unsafe void Dispose(bool disposing)
      {
        if (disposing)
        {
          Module1.FreeBuffer(_ptr);
          GC.KeepAlive(this);
        }
        else
        {
          FreeBuffer();
        }
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
      }
    }

    internal partial class UnicodeStringHandle : context_node_base, IDisposable
    {
      private IntPtr _ip;

      public unsafe UnicodeStringHandle(char** _to_object, string _from_object)
      {
        // The copy is allocated with StringToHGlobalUni and written to *_to_object; the native
        // side must only borrow it, because FreeString releases it when this handle is disposed.
        _ip = Marshal.StringToHGlobalUni(_from_object);
        *_to_object = (char*)_ip.ToPointer();
        GC.KeepAlive(this);
      }

      /// <summary>
      /// Releases the StringToHGlobalUni copy made by the constructor.
      /// </summary>
      private void FreeString()
      {
        Marshal.FreeHGlobal(_ip);
        _ip = IntPtr.Zero;
      }

      protected virtual void Dispose(bool disposing)
      {
        if (disposing)
        {
          FreeString();
        }
        else
        {
          FreeString();
        }
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Represents a marshalling context for performing marshalling operations.
    /// </summary>
    internal class marshal_context : IDisposable
    {
      /// <summary>
      /// Cleanup objects are collected here; only entries that implement IDisposable are disposed,
      /// and only on explicit Dispose, not from a finalizer.
      /// </summary>
      internal readonly LinkedList<Object> _clean_up_list = new LinkedList<Object>();

      public unsafe string ToManagedString(std.wstring* _from)
      {
        string s = Module1.ToManagedString(_from);
        GC.KeepAlive(this);
        return s;
      }

      private void CleanUp()
      {
        foreach (Object o in this._clean_up_list)
        {
          IDisposable disposable = o as IDisposable;
          if (disposable != null)
            disposable.Dispose();
        }
      }

      protected virtual void Dispose(Boolean disposing)
      {
        if (disposing)
        {
          CleanUp();
        }
      }

      /// <summary>
      /// Releases the resources held by the <see cref="marshal_context"/> object.
      /// </summary>
      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      public class ConversionContext
      {
      }

      public class OutputContext
      {
      }

      public class StringMarshaler
      {
        /// <summary>
        /// The clean-up list is not used; the conversion returns a managed string that needs no
        /// cleanup.
        /// </summary>
        public static unsafe string marshal_as(std.wstring* _from, LinkedList<Object> _clean_up_list)
        {
          return Module1.ToManagedString(_from);
        }
      }
    }
  }
}
