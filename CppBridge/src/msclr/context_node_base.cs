/*
 * The base flag _Needs_Context is true, and three subclasses hide it with static fields set to
 * false.
 */
namespace msclr
{
  namespace interop
  {
    internal class context_node_base
    {
      public static bool _Needs_Context = true;
    }

    internal class NoContextNodeA : context_node_base
    {
      /// <summary>
      /// new hides rather than overrides, so reading the flag through context_node_base still
      /// yields true.
      /// </summary>
      public static new bool _Needs_Context = false;
    }

    internal class NoContextNodeB : context_node_base
    {
      public static new bool _Needs_Context = false;
    }

    internal class NoContextNodeC : context_node_base
    {
      public static new bool _Needs_Context = false;
    }
  }
}
