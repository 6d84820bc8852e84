/*
 * The part's object-model framework (s4ob), missing from the first commit and written from its callers:
 * undoable change objects (IBoxView), change-notifying nodes and their delegates, the deep-clone base,
 * and the context that holds the registered models, applies changes to them and keeps typed lists of
 * the nodes found in them (ObjectStream).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace s4ob
{
	/// <summary>A change to a model, applied by <see cref="IContext.Load"/>.</summary>
	public interface IBoxView
	{
		void Execute();
	}

	public delegate void PropertyChangedHandler(Type type, IChangeNotifier sender, PropertyChangedEventArgs args);

	public delegate void BoxesChangedHandler(IChangeNotifier sender, IEnumerable<IChangeNotifier> items);

	/// <summary>A node of a model; each implementer names its child enumerator in its own way.</summary>
	public interface IChangeNotifier
	{
		event PropertyChangedHandler Changed;
	}

	/// <summary>Key of the map from originals to clones used while a model tree is deep-cloned.</summary>
	public sealed class CloneKey : IEquatable<CloneKey>
	{
		private readonly object original;

		public CloneKey(object original)
		{
			this.original = original;
		}

		public bool Equals(CloneKey other)
		{
			return other != null && ReferenceEquals(original, other.original);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CloneKey);
		}

		public override int GetHashCode()
		{
			return original == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(original);
		}
	}

	/// <summary>Deep-clone base: lock the tree, make an empty clone, fill it, unlock.</summary>
	public abstract class CloneableModel
	{
		private int locks;

		/// <summary>Locks this node (and, through the hook, its children) against changes while it is cloned.</summary>
		public void LockForClone()
		{
			if (Interlocked.Increment(ref locks) == 1)
				LockForCloneImpl();
		}

		/// <summary>Releases the lock taken by <see cref="LockForClone"/>.</summary>
		public void UnlockAfterClone()
		{
			if (Interlocked.Decrement(ref locks) == 0)
				UnlockAfterCloneImpl();
		}

		/// <summary>Clones this node; a node met twice in one clone pass gives the same clone.</summary>
		public object Clone(IDictionary<CloneKey, object> clones)
		{
			var key = new CloneKey(this);
			object clone;
			if (clones.TryGetValue(key, out clone))
				return clone;
			clone = GetEmptyClone();
			clones[key] = clone;
			FillEmptyClone(clone, clones);
			return clone;
		}

		/// <summary>Deep clone of the whole tree below this node.</summary>
		public object Clone()
		{
			LockForClone();
			try
			{
				return Clone(new Dictionary<CloneKey, object>());
			}
			finally
			{
				UnlockAfterClone();
			}
		}

		protected virtual void LockForCloneImpl()
		{
		}

		protected virtual void UnlockAfterCloneImpl()
		{
		}

		// A node that does not override the two below cannot be cloned (as the definition's input descriptors in copy G).
		protected virtual object GetEmptyClone()
		{
			throw new NotSupportedException();
		}

		protected virtual void FillEmptyClone(object target, IDictionary<CloneKey, object> clones)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>The nodes of type T found in the models of a context, kept up to date as changes are applied.</summary>
	public class ObjectStream<T> where T : class
	{
		private readonly IContext context;
		private List<T> items = new List<T>();
		private bool active;

		internal ObjectStream(IContext context)
		{
			this.context = context;
		}

		public event Action<IEnumerable<T>> Added;

		public event Action<IEnumerable<T>> Removed;

		public event Action Reset;

		public IList<T> Items
		{
			get { return new List<T>(items); }
		}

		/// <summary>Fetches the nodes currently stored and starts following the context.</summary>
		public void Activate()
		{
			active = true;
			Refresh();
		}

		internal void Refresh()
		{
			if (!active)
				return;
			var now = context.Nodes().OfType<T>().Distinct().ToList();
			var added = now.Where(n => !items.Contains(n)).ToList();
			var removed = items.Where(n => !now.Contains(n)).ToList();
			items = now;
			if (removed.Count > 0)
				Removed?.Invoke(removed);
			if (added.Count > 0)
				Added?.Invoke(added);
			if (added.Count == 0 && removed.Count == 0)
				Reset?.Invoke();
		}
	}

	/// <summary>
	/// Holds the registered models, serialises access to them (Enter/Exit), applies changes (Load) and
	/// runs the commit views after each change, then brings its node streams up to date.
	/// </summary>
	public class IContext
	{
		private readonly object gate = new object();
		private readonly List<object> models = new List<object>();
		private readonly List<Action> streams = new List<Action>();
		private static readonly Dictionary<Type, MethodInfo[]> childGetters = new Dictionary<Type, MethodInfo[]>();

		/// <summary>Views executed after every applied change (e.g. re-preparing the engine).</summary>
		public IList<IBoxView> Views { get; set; } = new List<IBoxView>();

		public void Enter()
		{
			Monitor.Enter(gate);
		}

		public void Exit()
		{
			Monitor.Exit(gate);
		}

		public void Register(object model)
		{
			lock (gate)
				models.Add(model);
		}

		public IList<object> GetModels()
		{
			lock (gate)
				return new List<object>(models);
		}

		public ObjectStream<T> GetStream<T>() where T : class
		{
			var stream = new ObjectStream<T>(this);
			streams.Add(stream.Refresh);
			return stream;
		}

		/// <summary>Applies a change, then the commit views, then refreshes the streams.</summary>
		public void Load(IBoxView change)
		{
			lock (gate)
			{
				change.Execute();
				foreach (var view in Views)
					view.Execute();
			}
			foreach (var refresh in streams)
				refresh();
		}

		/// <summary>Every node reachable from the registered models.</summary>
		internal IEnumerable<object> Nodes()
		{
			var seen = new HashSet<object>(new ReferenceComparer());
			var pending = new Stack<object>(GetModels());
			while (pending.Count > 0)
			{
				var node = pending.Pop();
				if (node == null || !seen.Add(node))
					continue;
				yield return node;
				foreach (var getter in ChildGetters(node.GetType()))
					foreach (var child in (IEnumerable<IChangeNotifier>)getter.Invoke(node, null))
						pending.Push(child);
			}
		}

		// Each node type names its child enumerator differently (GetChildren, GetChildItems, GetDependencies, ...);
		// all of them are public, parameterless and give IEnumerable<IChangeNotifier>.
		private static MethodInfo[] ChildGetters(Type type)
		{
			lock (childGetters)
			{
				MethodInfo[] getters;
				if (!childGetters.TryGetValue(type, out getters))
				{
					getters = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
						.Where(m => m.GetParameters().Length == 0 && m.ReturnType == typeof(IEnumerable<IChangeNotifier>))
						.ToArray();
					childGetters[type] = getters;
				}
				return getters;
			}
		}

		private sealed class ReferenceComparer : IEqualityComparer<object>
		{
			public new bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
