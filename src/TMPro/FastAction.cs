/*
 * Callback lists for zero to three arguments that keep insertion order and reject duplicates. Each
 * class pairs a linked list, which Call walks from first to last, with a dictionary from each
 * delegate to its list node. The dictionary lets Add detect a repeat and lets Remove unlink a node
 * without searching the list.
 */
using System.Collections.Generic;
namespace TMPro
{
    public class FastAction
    {
        /// <summary>
        /// Holds the callbacks in the order they were added; Add and Remove keep lookup holding the
        /// same delegates.
        /// </summary>
        LinkedList<System.Action> delegates = new LinkedList<System.Action>();
        Dictionary<System.Action, LinkedListNode<System.Action>> lookup = new Dictionary<System.Action, LinkedListNode<System.Action>>();

        public void Add(System.Action rhs)
        {
            // Delegates compare equal when they have the same target and method, so adding the
            // same method on the same object twice keeps one entry. A null delegate makes the
            // dictionary throw.
            if (lookup.ContainsKey(rhs))
            {
                return;
            }

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action rhs)
        {
            LinkedListNode<System.Action> node = null;
            // Removing a delegate that was never added, or was already removed, does nothing.
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call()
        {
            // Invokes each callback synchronously in add order; an exception from one propagates
            // out and the remaining callbacks are not run.
            for (LinkedListNode<System.Action> current = delegates.First; current != null; current = current.Next)
            {
                current.Value();
            }
        }
    }

    /// <summary>
    /// Same scheme as FastAction, passing one argument to every callback.
    /// </summary>
    public class FastAction<A>
    {
        LinkedList<System.Action<A>> delegates = new LinkedList<System.Action<A>>();
        Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>> lookup = new Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>>();

        public void Add(System.Action<A> rhs)
        {
            if (lookup.ContainsKey(rhs))
            {
                return;
            }

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A> rhs)
        {
            LinkedListNode<System.Action<A>> node = null;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a)
        {
            for (LinkedListNode<System.Action<A>> current = delegates.First; current != null; current = current.Next)
            {
                // The same argument value goes to each callback in turn.
                current.Value(a);
            }
        }
    }

    /// <summary>
    /// Same scheme as FastAction, passing two arguments to every callback.
    /// </summary>
    public class FastAction<A, B>
    {
        LinkedList<System.Action<A, B>> delegates = new LinkedList<System.Action<A, B>>();
        Dictionary<System.Action<A, B>, LinkedListNode<System.Action<A, B>>> lookup = new Dictionary<System.Action<A, B>, LinkedListNode<System.Action<A, B>>>();

        public void Add(System.Action<A, B> rhs)
        {
            if (lookup.ContainsKey(rhs))
            {
                return;
            }

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A, B> rhs)
        {
            LinkedListNode<System.Action<A, B>> node = null;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b)
        {
            for (LinkedListNode<System.Action<A, B>> current = delegates.First; current != null; current = current.Next)
            {
                current.Value(a, b);
            }
        }
    }

    /// <summary>
    /// Same scheme as FastAction, passing three arguments to every callback.
    /// </summary>
    public class FastAction<A, B, C>
    {
        LinkedList<System.Action<A, B, C>> delegates = new LinkedList<System.Action<A, B, C>>();
        Dictionary<System.Action<A, B, C>, LinkedListNode<System.Action<A, B, C>>> lookup = new Dictionary<System.Action<A, B, C>, LinkedListNode<System.Action<A, B, C>>>();

        public void Add(System.Action<A, B, C> rhs)
        {
            if (lookup.ContainsKey(rhs))
            {
                return;
            }

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A, B, C> rhs)
        {
            LinkedListNode<System.Action<A, B, C>> node = null;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b, C c)
        {
            for (LinkedListNode<System.Action<A, B, C>> current = delegates.First; current != null; current = current.Next)
            {
                current.Value(a, b, c);
            }
        }
    }
}
