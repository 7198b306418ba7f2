using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Runtime.Serialization;
using System.Threading;

namespace CrtImplementationDetails
{
    [Serializable]
    internal class Exception : System.Exception
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="Exception"/> class
      /// with serialized data.
      /// </summary>
      /// <param name="info">
      /// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds 
      /// the serialized object data about the exception being thrown.
      /// </param>
      /// <param name="context">
      /// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains
      /// contextual information about the source or destination.
      /// </param>
      protected Exception(
        SerializationInfo info,
        StreamingContext context)
        : base(info, context)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Exception"/> 
      /// class with a specified error message and a reference to 
      /// the inner exception that is the cause of this exception. 
      /// </summary>
      /// <param name="message">
      /// The error message that explains the reason for the exception.
      /// </param>
      /// <param name="innerException">
      /// The exception that is the cause of the current exception. 
      /// </param>
      public Exception(
        String message,
        System.Exception innerException)
        : base(message, innerException)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Exception"/> class 
      /// with a specified error message. 
      /// </summary>
      /// <param name="message">
      /// The error message that explains the reason for the exception.
      /// </param>
      public Exception(
        String message)
        : base(message)
      {
      }
    }

    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
      /// <summary>
      /// Text for reporting a second failure raised while handling the first module-load failure.
      /// </summary>
      public const string Nested =
        "A nested exception occurred after the primary exception "
        + "that caused the C++ module to fail to load.\n";

      /// <summary>
      /// Initializes a new instance of the <see cref="ModuleLoadException"/> class
      /// with serialized data.
      /// </summary>
      /// <param name="info">
      /// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds 
      /// the serialized object data about the exception being thrown.
      /// </param>
      /// <param name="context">
      /// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains
      /// contextual information about the source or destination.
      /// </param>
      protected ModuleLoadException(
          SerializationInfo info,
          StreamingContext context)
        : base(info, context)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ModuleLoadException"/> 
      /// class with a specified error message and a reference to 
      /// the inner exception that is the cause of this exception. 
      /// </summary>
      /// <param name="message">
      /// The error message that explains the reason for the exception.
      /// </param>
      /// <param name="innerException">
      /// The exception that is the cause of the current exception. 
      /// </param>
      public ModuleLoadException(
        String message,
        System.Exception innerException)
        : base(message, innerException)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ModuleLoadException"/> class 
      /// with a specified error message. 
      /// </summary>
      /// <param name="message">
      /// The error message that explains the reason for the exception.
      /// </param>
      public ModuleLoadException(
        String message)
        : base(message)
      {
      }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
      /// <summary>
      /// Placeholders are, in order: exception type, message, primary (inner) exception text,
      /// nested exception text.
      /// </summary>
      private const string formatString =
        "\n{0}: {1}\n"
        + "--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n"
        + "\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

      /// <summary>
      /// Initializes a new instance of the <see cref="ModuleLoadExceptionHandlerException"/> 
      /// class with a specified error message, the inner exception and the nested exception.
      /// </summary>
      /// <param name="message">
      /// The error message that explains the reason for the exception.
      /// </param>
      /// <param name="innerException">
      /// The exception that is the cause of the current exception. 
      /// </param>
      /// <param name="nestedException">
      /// The nested exception.
      /// </param>
      public ModuleLoadExceptionHandlerException(
        String message,
        System.Exception innerException,
        System.Exception nestedException)
        : base(message, innerException)
      {
        NestedException = nestedException;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ModuleLoadExceptionHandlerException"/>
      /// class with serialized data.
      /// </summary>
      /// <param name="info">
      /// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds 
      /// the serialized object data about the exception being thrown.
      /// </param>
      /// <param name="context">
      /// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains
      /// contextual information about the source or destination.
      /// </param>
      protected ModuleLoadExceptionHandlerException(
          SerializationInfo info,
          StreamingContext context)
        : base(info, context)
      {
        // Reads back the value stored by GetObjectData under the same key; renaming the key on one
        // side breaks deserialization.
        NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
      }

      /// <summary>
      /// Gets and sets the nested exception.
      /// </summary>
      /// <value>
      /// The nested exception.
      /// </value>
      public System.Exception NestedException { get; set; }

      /// <summary>
      /// Creates and returns a string representation of the ModuleLoadExceptionHandlerException.
      /// </summary>
      /// <returns>
      /// A string representation of the ModuleLoadExceptionHandlerException.
      /// </returns>
      public override String ToString()
      {
        // Missing inner or nested exceptions become empty sections rather than the text "null", so
        // the formatted output keeps its four placeholders filled.
        String innerExceptionText = InnerException != null ? InnerException.ToString() : String.Empty;
        String nestedExceptionText = NestedException != null ? NestedException.ToString() : String.Empty;

        return String.Format(ModuleLoadExceptionHandlerException.formatString,
          GetType(),
          Message != null ? Message : String.Empty,
          innerExceptionText != null ? innerExceptionText : String.Empty,
          nestedExceptionText != null ? nestedExceptionText : String.Empty);
      }

      [SecurityCritical]
      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
        base.GetObjectData(info, context);

        // The nested exception is not part of the base serialized state, so it is stored
        // explicitly under the key that the serialization constructor reads.
        info.AddValue("NestedException", NestedException, typeof(System.Exception));
      }
    }

    /// <summary>
    /// Registered handlers are kept on a stack, so enumeration runs them newest first, the reverse
    /// of registration order. One instance is created by the static constructor and is hooked to
    /// both DomainUnload and ProcessExit.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
      #region Static Variables

      private static Object @lock = new Object();

      /// <summary>
      /// The one instance of this object
      /// </summary>
      internal static ModuleUninitializer _ModuleUninitializer;

      #endregion

      #region Constructors

      [SecurityCritical]
      static ModuleUninitializer()
      {
        ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
      }

      [SecuritySafeCritical]
      private ModuleUninitializer()
      {
        // A single delegate instance serves both events, so every registered handler runs on
        // domain unload and again on process exit.
        EventHandler eventHandler = new EventHandler(SingletonDomainUnload);

        AppDomain.CurrentDomain.DomainUnload += eventHandler;
        AppDomain.CurrentDomain.ProcessExit += eventHandler;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Adds a function to call for uninitialization
      /// </summary>
      /// <param name="handler">The method to call for uninit</param>
      [SecuritySafeCritical]
      internal void AddHandler(EventHandler handler)
      {
        // lockTaken is set by Monitor.Enter only once the lock is held, so the finally block
        // releases it only if it was actually acquired, even when Enter throws.
        bool lockTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
          RuntimeHelpers.PrepareConstrainedRegions();
          Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);

          // The handler is prepared when it is registered, so it is not first compiled during
          // unload.
          RuntimeHelpers.PrepareDelegate(handler);
          this.Push(handler);
        }
        finally
        {
          if (lockTaken == true)
            Monitor.Exit(ModuleUninitializer.@lock);
        }
      }

      /// <summary>
      /// Calls every registered handler
      /// </summary>
      /// <param name="source">Passed on to the handlers</param>
      /// <param name="arguments">Passed on to the handlers</param>
      [PrePrepareMethod]
      [SecurityCritical]
      private void SingletonDomainUnload(
        object source,
        EventArgs arguments)
      {
        // Taking the same lock as AddHandler keeps a handler from being pushed while the stack is
        // being enumerated, which would invalidate the enumerator.
        bool lockTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
          RuntimeHelpers.PrepareConstrainedRegions();
          Monitor.Enter(@lock, ref lockTaken);

          // This handler is subscribed to two events, so it can run once per event; registered
          // handlers must tolerate being called more than once.
          IEnumerator enumerator = this.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              ((EventHandler)enumerator.Current).Invoke(
                source,
                arguments);
            }
          }
          finally
          {
            // The enumerator is disposed only if it implements IDisposable; the Stack enumerator
            // may not, so the cast result is checked for null.
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
              disposable.Dispose();
          }
        }
        finally
        {
          if (lockTaken == true)
            Monitor.Exit(@lock);
        }
      }

      #endregion
    }

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="OpenMPWithMultipleAppdomainsException"/> class
      /// with serialized data.
      /// </summary>
      /// <param name="info">
      /// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds 
      /// the serialized object data about the exception being thrown.
      /// </param>
      /// <param name="context">
      /// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains
      /// contextual information about the source or destination.
      /// </param>
      protected OpenMPWithMultipleAppdomainsException(
          SerializationInfo info,
          StreamingContext context)
        : base(info, context)
      {
      }

      /// <summary>
      /// Creates a new instance of the <c>OpenMPWithMultipleAppdomainsException</c> class.
      /// </summary>
      public OpenMPWithMultipleAppdomainsException()
        : base()
      {
      }
    }
}
